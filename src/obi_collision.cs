/*
 * Watches an Obi fluid emitter's particles to decide whether a juice pour landed in a glass or
 * spilled. Each particle counts once, either against the glass or against the floor. More than 8
 * glass hits mark a success and more than 40 floor hits a spill, and each outcome is handled by
 * game mode. The collision handler is subscribed only while the component is enabled, and in Study
 * the theme manager is looked up one second after Awake.
 */
using UnityEngine;
using Obi;

[RequireComponent(typeof(ObiSolver))]
public class obi_collision : MonoBehaviour
{
    ObiSolver solver;
    ObiSolver.ObiCollisionEventArgs frame;
    GameObject cup;
    int glass_collision;
    bool success;
    bool spill;
    int floor_collision;
    /// <summary>
    /// One flag per emitter particle, indexed by the particle's index in the emitter. The glass and
    /// floor counts share it, so no particle is counted twice.
    /// </summary>
    bool[] emitter_collision_check;
    public Juice set_thema;
    ThemaMgr juice_thema;
    ObiEmitter emitter;
    int count;
    /// <summary>
    /// Juice color index passed to GlassCup.Set_Juice in Test mode.
    /// </summary>
    public int nColorIdx = -1;
 
    public enum Juice
    {
        Tomato,
        Pineapple
    }

	void Awake()
	{
		solver = GetComponent<ObiSolver>();
        emitter = GetComponent<ObiEmitter>();

        // Sized from the emitter's particle count in Awake, which runs before OnEnable clears it.
        emitter_collision_check = new bool[emitter.NumParticles];

        for(int i = 0; i < emitter_collision_check.Length; ++i)
        {
            emitter_collision_check[i] = false;
        }
        // Study only: Set runs one second later to find the theme manager for set_thema.
        if(VRConfig.gamemode == VRConfig.Gamemode.Study)
            Invoke("Set", 1.0f);
    }

    void Start()
    {
        // cup is found by name, so a "blender_cup" object must exist when Start runs.
        cup = GameObject.Find("blender_cup").gameObject;
    }

    void Set()
    {
        switch (set_thema)
        {
            case Juice.Tomato:
                juice_thema = GameObject.Find("Cook/Cook_Tomato_Juice").GetComponent<TomatoJuiceManager>();
                break;
            case Juice.Pineapple:
                juice_thema = GameObject.Find("Cook/Cook_Pineapple_Juice").GetComponent<PineappleJuiceManager>();
                Debug.Log("juice_thema = " + juice_thema.name);
                break;
            default:
                break;
        }
    }

    void OnEnable()
	{
		solver.OnCollision += Solver_OnCollision;
		// An emitter shown again after a pour counts the next pour from the start.
		success = spill = false;
		glass_collision = floor_collision = 0;
		System.Array.Clear(emitter_collision_check, 0, emitter_collision_check.Length);
	}
	
	void OnDisable()
	{
		solver.OnCollision -= Solver_OnCollision;
	}

	private void Solver_OnCollision(object sender, ObiSolver.ObiCollisionEventArgs e)
    {

        if (e == null && e.contacts.Count == 0) return;

        for (int i = 0; i < e.contacts.Count; i++)
        {
            // Only contacts closer than 0.001 whose collider is registered with Obi are
            // considered.
            if (e.contacts.Data[i].distance < 0.001f && ObiColliderBase.idToCollider.TryGetValue(e.contacts.Data[i].other, out var col))
            {
                // particleToActor maps the solver-wide particle index to its actor, and
                // indexInActor gives the slot in emitter_collision_check.
                var p = solver.particleToActor[e.contacts.Data[i].particle];
                if (col.name.Contains("glass") && !emitter_collision_check[p.indexInActor])
                {
                    ++glass_collision;
                    emitter_collision_check[p.indexInActor] = true;
                    // Counted in distinct particles: the ninth new particle to reach the glass
                    // marks a success, and the success flag keeps it from repeating.
                    if (glass_collision > 8 && !success)
                    {
                        success = true;
                        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                        {
                            if (VRConfig.gamemode == VRConfig.Gamemode.Free)
                            {                               
                                if (!VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
                                {
                                    GameMgr.GetInstance().SendSwitch(11, 0);
                                }
                            }

                            // Study: fills the glass through set_juice, finishes the blender cup
                            // and marks it empty, then removes this fluid object and reports
                            // success.
                            col.gameObject.GetComponent<set_juice>().Set_juice();
                            cup.SendMessage("FinishEvent", SendMessageOptions.DontRequireReceiver);
                            cup.SendMessage("SetEmpty", true, SendMessageOptions.DontRequireReceiver);
                            Destroy(gameObject);
                            GameMgr.GetInstance().SuccessPlay();
                        }
                        else if(VRConfig.gamemode == VRConfig.Gamemode.Test)
                        {
                            // Test: colors the glass with nColorIdx, empties the cup and only
                            // hides the fluid.
                            col.gameObject.GetComponent<GlassCup>().Set_Juice(nColorIdx);
                            cup.SendMessage("SetEmpty", true, SendMessageOptions.DontRequireReceiver);
                            gameObject.SetActive(false);
                        }
                        
                        // Leaves the contact loop once the outcome is handled.
                        break;
                    }
                }
                else if (col.gameObject.transform.parent != null && col.gameObject.transform.parent.name.Contains("Obi_with_Respawn") && !emitter_collision_check[p.indexInActor])
                {
                    // Floor hits come from colliders whose parent name contains
                    // "Obi_with_Respawn".
                    emitter_collision_check[p.indexInActor] = true;
                    ++floor_collision;
                    // The 41st distinct particle on the floor counts as a spill, which is handled
                    // once.
                    if (floor_collision > 40 && !spill)
                    {
                        spill = true;
                        if(VRConfig.gamemode != VRConfig.Gamemode.Test)
                        {
                            cup.SendMessage("FinishEvent", SendMessageOptions.DontRequireReceiver);
                            if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                            { 
                                // In Study the manager for the current theme restarts the juice
                                // step. Free destroys the fluid, and Test hides it.
                                switch (GameMgr.GetInstance().nCurThemaNo)
                                {
                                    case (int)ThemaInfo.Cook_Pineapple_Juice:
                                        juice_thema = GameObject.Find("Cook/Cook_Pineapple_Juice").GetComponent<PineappleJuiceManager>();
                                        ((PineappleJuiceManager)juice_thema).Reset_Juice();
                                        break;
                                    case (int)ThemaInfo.Cook_Tomato_Juice:
                                        juice_thema = GameObject.Find("Cook/Cook_Tomato_Juice").GetComponent<TomatoJuiceManager>();
                                        ((TomatoJuiceManager)juice_thema).Reset_Juice();
                                        break;
                                }
                            }
                            else
                            {
                                Destroy(gameObject);
                            }
                        }
                        else
                        {
                            Debug.Log("juice destroy");
                            gameObject.SetActive(false);
                        }
                        
                        break;
                    }
                }

            }
			
        }
	}
}
