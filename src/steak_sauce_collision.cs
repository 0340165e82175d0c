/*
 * Steak sauce handler with rules per mode. In Study mode, during the steak theme, touching
 * contacts on an object whose name contains Dish are counted, and any other hit removes the
 * particle. Past 100, the event finishes once, particles clear and the dish gets Add_Sauce. In
 * Test mode, hits on Steak are counted, other hits leave particles alive, and each time the count
 * passes 100 it resets, the particles clear and Add_Sauce is sent, so the sauce can be added
 * repeatedly. Other modes do nothing.
 */
using UnityEngine;
using Obi;

public class steak_sauce_collision : sauce_collision
{
    /// <summary>
    /// Counts touching contacts, not particles, and in Test mode it restarts after each sauce.
    /// </summary>
    private int dish_collision;
    protected override void Solver_OnCollision(object sender, ObiSolver.ObiCollisionEventArgs e)
    {
        Debug.Log("e : " + e);
        for (int i = 0; i < e.contacts.Count; ++i)
        {
            if (e.contacts.Data[i].distance < 0.001f)
            {
                Component other;
                if (ObiColliderBase.idToCollider.TryGetValue(e.contacts.Data[i].other, out other))
                {
                    ObiSolver.ParticleInActor pa = solver.particleToActor[e.contacts.Data[i].particle];
                    if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                    {
                        // In mode 0, a particle that hits anything other than the theme-6 dish
                        // is killed, just like the base class does.
                        if (other.name.Contains("Dish") && GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Steak)
                        {
                            dish_collision++;
                            if (dish_collision > 100 && !success)
                            {
                                success = true;
                                transform.parent.gameObject.GetComponent<ThrowObject>().FinishEvent();
                                emitter.KillAll();
                                // DontRequireReceiver avoids an error when the hit object has no
                                // Add_Sauce.
                                other.SendMessage("Add_Sauce", SendMessageOptions.DontRequireReceiver);

                            }
                        }
                        else
                            emitter.KillParticle(pa.indexInActor);
                    }
                    else if (VRConfig.gamemode == VRConfig.Gamemode.Test)
                    {
                        if (other.name.Contains("Steak"))
                        {
                            Debug.Log("Staak.. dish_collision : " + dish_collision);

                            dish_collision++;
                            // Test mode has no success flag, so this fires again every 101 counted
                            // contacts (0 → 101, then reset).
                            if (dish_collision > 100)
                            {
                                dish_collision = 0;
                                emitter.KillAll();
                                other.SendMessage("Add_Sauce", SendMessageOptions.DontRequireReceiver);
                            }
                        }
                        else{
                            Debug.Log("collider name : " + other.name);
                        }
                    }
                }
                else
                {
                    // Contacts whose collider id is not registered are only logged.
                    Debug.Log("none");
                }
            }
        }
    }
}
