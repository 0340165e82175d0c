// The serving game's places (gamemode 1), around the kitchen: the tray on the counter (Tray_Free)
// where dishes are put, a bell per chair at the counter's front (Bell -> Game_Player.Delivery), the
// delivery places at its back where a served dish goes (their effects beside them, not under them:
// a game's end removes what is under a place), and across the counter three chairs
// ("Chair" triggers) the guests walk to from the door (the guest prefab, GameMgr.prefabGuest; slot 3,
// "Stop", is where a guest finding every chair taken turns back). Under the kitchen floor the
// respawn zone, under the guests' floor the delivery respawn zone: a prop let go of there comes back.
// The ready cue's clip, the coin clips whose events pay the coins one by one (CoinReceiver), and
// the guest's clips for sitting down and for being happy.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>World x of the three chairs, and z of the chairs and of the door (kitchen local).</summary>
        static readonly float[] ChairX = { -1f, 0f, 1f };
        const float ChairZ = 2.8f, DoorZ = 5f;

        static partial void BuildServing(GameMgr gameMgr, Game_Player gamePlayer, GameObject kitchen)
        {
            Obj("Tray", gameMgr.transParentTray).Box(0.3f, 0.1f, 0.3f, true).AddComponent<Tray_Free>();
            GameObject particle = Engine.BuildAsset(() => Obj("BellParticle", null));
            Bell[] bells = new Bell[3];
            GameObject[] places = new GameObject[3], effects = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject bell = Obj("Bell" + i, kitchen, 0.35f * (i - 1), 1.2f, 0.5f).Grabbable(0.1f);
                bell.GetComponent<Throwable>().attachmentFlags = 0;
                bells[i] = bell.AddComponent<Bell>().Set("objParticle", particle).Set("tranChild", bell.transform).Set("gamePlayer", gamePlayer);
                bells[i].nIndex = i;
                bells[i].meshRender = bell.AddComponent<MeshRenderer>();
                places[i] = Obj("Delivery" + i, kitchen, ChairX[i], 1, 2.1f);
                effects[i] = Obj("DeliveryEffect" + i, kitchen, ChairX[i], 1, 2.1f).Inactive();
                Obj("Chair", Obj("Seat" + i, kitchen, ChairX[i], 0, ChairZ), 0, 0.7f, 0).Box(0.5f, 1, 0.5f, true);
            }
            gameMgr.bell = bells;
            gamePlayer.objDeliveryParent = places;
            gamePlayer.objDeliveryEffect = effects;

            Vector3 door = kitchen.transform.position + new Vector3(0, 0, DoorZ);
            Obj("Finish", kitchen, 0, 0.5f, DoorZ).Box(0.6f, 1, 0.6f, true);
            Obj("Stop", kitchen, 0, 0.5f, DoorZ - 0.9f).Box(0.5f, 1, 0.3f, true);
            gameMgr.Set("prefabGuest", Engine.BuildAsset(() => BuildGuest(door, kitchen.transform.position)));
            gameMgr.GetComponent<Guest_Manager>().Set("matHpBar", Mat("HpBar"));

            Obj("RespawnZone", kitchen, 0, -0.1f, 0.2f).Box(8, 0.1f, 3.4f, true).AddComponent<RespawnZone>();
            Obj("RespawnDeliveryZone", kitchen, 0, -0.1f, 3.5f).Box(8, 0.1f, 3, true).AddComponent<RespawnDeliveryZone>();

            kitchen.transform.Find("Ready").GetComponent<Animator>().States[0] = new AnimationClip { name = "Ready", length = 3 };
            Animator coin = gamePlayer.objGameUI.transform.Find("Coin").GetComponent<Animator>();
            coin.StateParameter = "EarnCoin";
            for (int n = 1; n <= 4; n++) coin.States[n] = CoinClip(n);
        }

        /// <summary>A guest (tag "Players": the respawn zones leave it be) at the door, with its order
        /// bubble and patience timer hidden; the chairs and the turning-back place as its goals; its
        /// kinematic Rigidbody meets the chairs' triggers; its animator (parameter State) plays a clip
        /// for sitting down (0) and one for being happy (5).</summary>
        static GameObject BuildGuest(Vector3 door, Vector3 kitchen)
        {
            GameObject go = Obj("Guest", null, door.x, door.y, door.z).Tagged("Players").Box(0.4f, 1.6f, 0.4f).Body(true);
            Guest guest = go.AddComponent<Guest>();
            guest.nv = go.AddComponent<NavMeshAgent>();
            guest.vecGoal = new Vector3[4];
            for (int i = 0; i < 3; i++) guest.vecGoal[i] = kitchen + new Vector3(ChairX[i], 0, ChairZ);
            guest.vecGoal[3] = kitchen + new Vector3(0, 0, DoorZ - 0.9f);
            GameObject bubble = Obj("Bubble", go, 0, 2, 0).Inactive();
            GameObject timer = Obj("Timer", go, 0, 1.8f, 0).Inactive();
            guest.gst = timer.AddComponent<GuestTimer>().Set("text", Obj("Text", timer).Tmp()).Set("imgFill", Obj("Fill", timer).AddComponent<Image>());
            Animator anim = go.AddComponent<Animator>();
            anim.StateParameter = "State";
            anim.States[0] = new AnimationClip { name = "cat_sit", length = 1 };
            anim.States[5] = new AnimationClip { name = "cat_happy", length = 1 };
            return guest.Set("anim", anim).Set("objBubble", bubble).Set("objCoinEffect", Obj("Coin", go).Inactive())
                .Set("matRecipe", Mat("Recipe")).Set("matFood", Mat("Food"))
                .Set("imgFood", Obj("Food", bubble).AddComponent<Image>()).Set("imgRecipe", Obj("Recipe", bubble).AddComponent<Image>()).gameObject;
        }

        /// <summary>The coin animation for n coins: each coin rings and is counted as it lands.</summary>
        static AnimationClip CoinClip(int n)
        {
            AnimationEvent[] events = new AnimationEvent[2 * n];
            for (int k = 0; k < n; k++)
            {
                events[2 * k] = new AnimationEvent { functionName = "PlayEarnCoinSound", time = 0.2f + 0.3f * k };
                events[2 * k + 1] = new AnimationEvent { functionName = "EarnCoin", time = 0.2f + 0.3f * k };
            }
            return new AnimationClip { name = "Coin" + n, length = 0.4f + 0.3f * n, events = events };
        }
    }
}
