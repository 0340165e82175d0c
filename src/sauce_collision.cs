/*
 * Reacts to fluid particle collisions from the ObiSolver on the same object, and subscribes only
 * while enabled. Each contact closer than 0.001 is resolved to its collider. A particle that
 * touches anything but the sandwich is removed. Touches on a sandwich at step 5 are counted, and
 * once the count passes 100, the sandwich gets its prop, success is reported once, the parent's
 * ThrowObject event finishes and all particles are cleared.
 */
using UnityEngine;
using Obi;
using Valve.VR.InteractionSystem;

[RequireComponent(typeof(ObiSolver))]
public class sauce_collision : MonoBehaviour {
    /// <summary>
    /// Protected so that subclasses can override Solver_OnCollision and reuse the solver, emitter
    /// and success flag.
    /// </summary>
    protected ObiSolver solver;
    private ObiSolver.ObiCollisionEventArgs frame;
    protected ObiEmitter emitter;
    /// <summary>
    /// Counts contact events, not distinct particles, so a particle touching over several frames
    /// adds more than once.
    /// </summary>
    protected int prop_collision;
    protected bool success = false;

    private void Awake()
    {
        solver = GetComponent<ObiSolver>();
        emitter = GetComponent<ObiEmitter>();
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps the handler active only while
        // this component is enabled.
        solver.OnCollision += Solver_OnCollision;
    }

    private void OnDisable()
    {
        solver.OnCollision -= Solver_OnCollision;
    }

    protected virtual void Solver_OnCollision(object sender, ObiSolver.ObiCollisionEventArgs e)
    {
        for (int i = 0; i < e.contacts.Count; ++i)
        {
            // Only contacts at near-zero distance count as real hits.
            if (e.contacts.Data[i].distance < 0.001f)
            {
                Component other;
                // Contacts whose collider id is not registered are skipped.
                if (ObiColliderBase.idToCollider.TryGetValue(e.contacts.Data[i].other, out other))
                {
                    ObiSolver.ParticleInActor pa = solver.particleToActor[e.contacts.Data[i].particle];

                    // A particle that hits anything other than the sandwich is removed, so sauce
                    // never piles up elsewhere.
                    if (other.name.Contains("sandwich_set"))
                    {           
                        if (other.gameObject.GetComponent<make_sandwich>().GetStep() == 5)
                        {
                            prop_collision++;
                            Debug.Log(prop_collision);
                            // success keeps the completion step to a single run even though
                            // contacts keep arriving.
                            if (prop_collision > 100 && !success)
                            {
                                other.gameObject.GetComponent<make_sandwich>().AddProp();
                                GameMgr.GetInstance().SuccessPlay();
                                success = true;
                                // The parent object must carry a ThrowObject.
                                transform.parent.gameObject.GetComponent<ThrowObject>().FinishEvent();
                                emitter.KillAll();
                            }
                        }
                    }
                    else
                        emitter.KillParticle(pa.indexInActor);
                }
            }
        }
    }
}
