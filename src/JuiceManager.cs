/*
 * Runs the juice station. Start caches the "glass_trans" child as the placement anchor, and
 * Set_glass replaces the "glass_trigger" child with a tray glass spawned at that anchor under
 * "Cook". The Server_ methods act on the serialized glass cup and blender: pouring fills the cup
 * and empties the blender, and serving releases the hand and snaps the cup onto the anchor.
 */
using System;
using UnityEngine;

public class JuiceManager : MonoBehaviour
{
	private GameObject glass;

	public Transform glass_trans;

	[SerializeField]
	private GameObject objGlassCup;

	[SerializeField]
	private GameObject objBlender;

	private void Start()
	{
		// Set_glass and Server_Cup_Tray read glass_trans, so they rely on Start having run and on
		// this child existing.
		this.glass_trans = base.gameObject.transform.Find("glass_trans");
	}

	public void Set_glass()
	{
		UnityEngine.Object.Destroy(base.gameObject.transform.Find("glass_trigger").gameObject);
		this.glass = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Thema/glass_cup_on_tray_juice"), this.glass_trans.position, this.glass_trans.rotation);
		this.glass.transform.SetParent(GameObject.Find("Cook").transform);
	}

	public void Server_Cup_Tray()
	{
		GlassCup glassCup = this.objGlassCup.GetComponent<GlassCup>();
		if (glassCup != null)
		{
			GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(this.objGlassCup.name);
			Debug.Log("juice complete : " + glassCup.GetComplete().ToString());
			// Result is reported only for a completed cup, but the cup is parked on the anchor
			// either way.
			if (glassCup.GetComplete())
			{
				GameMgr.GetInstance().Result();
			}
			glassCup.RemoveAllComponent_NoColiider();
			// Parenting and then zeroing the local position and rotation snaps the cup exactly
			// onto glass_trans.
			glassCup.gameObject.transform.SetParent(this.glass_trans.transform);
			glassCup.gameObject.transform.localPosition = Vector3.zero;
			glassCup.gameObject.transform.localRotation = Quaternion.identity;
			GameMgr.GetInstance().PlayEffect2(SoundEffect.Drop);
		}
	}

	public void Server_Blender_Reposit()
	{
		// The hand is released before the null check, so it happens even when the blender has no
		// blender_cup component.
		GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(this.objBlender.name);
		blender_cup blenderCup = this.objBlender.GetComponent<blender_cup>();
		if (blenderCup != null)
		{
			blenderCup.ImmediatelyReposit();
		}
	}

	public void Server_Blender_Cup()
	{
		Debug.Log("Server_Blender_Cup");
		blender_cup blenderCup = this.objBlender.GetComponent<blender_cup>();
		if (blenderCup != null)
		{
			GlassCup glassCup = this.objGlassCup.GetComponent<GlassCup>();
			if (glassCup != null)
			{
				Debug.Log("Server_Blender_Cup in fill");
				glassCup.isFill = true;
				glassCup.Set_juice();
				blenderCup.SetEmpty(true);
				blenderCup.FinishEvent();
				// SuccessPlay is called only in Study mode, after the fill and the blender events.
				if (VRConfig.gamemode == VRConfig.Gamemode.Study)
				{
					GameMgr.GetInstance().SuccessPlay();
				}
			}
		}
	}
}
