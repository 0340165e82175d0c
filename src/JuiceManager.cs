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
		this.glass_trans = base.gameObject.transform.Find("glass_trans");
	}

	public void Set_glass()
	{
		// Callable once only: a second call finds no glass_trigger child and throws.
		UnityEngine.Object.Destroy(base.gameObject.transform.Find("glass_trigger").gameObject);
		this.glass = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Thema/glass_cup_on_tray_juice"), this.glass_trans.position, this.glass_trans.rotation);
		this.glass.transform.SetParent(GameObject.Find("Cook").transform);
	}

	public void Server_Cup_Tray()
	{
		GlassCup component = this.objGlassCup.GetComponent<GlassCup>();
		bool flag = component != null;
		if (flag)
		{
			// Releases the player's hold before the cup is reparented onto the tray.
			GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(this.objGlassCup.name);
			Debug.Log("juice complete : " + component.GetComplete().ToString());
			bool flag2 = component.GetComplete();
			// Only a complete cup triggers scoring; an incomplete one is still placed.
			if (flag2)
			{
				GameMgr.GetInstance().Result();
			}
			component.RemoveAllComponent_NoColiider();
			// Snaps the cup exactly onto glass_trans, the child found in Start.
			component.gameObject.transform.SetParent(this.glass_trans.transform);
			component.gameObject.transform.localPosition = Vector3.zero;
			component.gameObject.transform.localRotation = Quaternion.identity;
			GameMgr.GetInstance().PlayEffect2(SoundEffect.Drop);
		}
	}

	public void Server_Blender_Reposit()
	{
		GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(this.objBlender.name);
		blender_cup component = this.objBlender.GetComponent<blender_cup>();
		bool flag = component != null;
		if (flag)
		{
			component.ImmediatelyReposit();
		}
	}

	public void Server_Blender_Cup()
	{
		Debug.Log("Server_Blender_Cup");
		blender_cup component = this.objBlender.GetComponent<blender_cup>();
		bool flag = component != null;
		if (flag)
		{
			GlassCup component2 = this.objGlassCup.GetComponent<GlassCup>();
			bool flag2 = component2 != null;
			if (flag2)
			{
				Debug.Log("Server_Blender_Cup in fill");
				// Marks the cup filled before setting the juice; the blender empties only when the
				// cup exists.
				component2.isFill = true;
				component2.Set_juice();
				component.SetEmpty(true);
				component.FinishEvent();
				// Success feedback plays only in game mode 0.
				bool flag3 = VRConfig.gamemode == 0;
				if (flag3)
				{
					GameMgr.GetInstance().SuccessPlay();
				}
			}
		}
	}
}
