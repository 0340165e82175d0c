/*
 * Trigger volume that decides for each entering object whether to send it back with Reposit or
 * destroy it. Tool props and the on-shelf pineapple or tomato are always sent back, while the
 * bowl, cup, dish, storage fruit, listed ingredients and other fruit are sent back only in Study
 * or Free mode and destroyed otherwise. Players and MixerColl are ignored, and anything else is
 * destroyed.
 */
using UnityEngine;

public class RespawnZone : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
        string strTag = other.gameObject.tag;

        // Reposit is sent with DontRequireReceiver, so an object with no Reposit handler raises no
        // error and simply stays where it is.
        if (strTag.Equals("ToolProp"))
        {
            other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
        }
        else if (strTag.Equals("fruit"))
        {
            // These names are matched with Contains, so a name with extra text around it, such as
            // a clone suffix, still matches.
            if(other.gameObject.name.Contains("pineapple_on_shelf") || other.gameObject.name.Contains("tomato_on_shelf"))
            {
                other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
            }
            else if (VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
            {
				other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
			}
			else
            {
				Destroy(other.gameObject);
			}
        }
        else if (strTag.Equals("FoodProp") && other.gameObject.name.Equals("Bowl"))
        {
            // Bowl must match its name exactly, unlike the Contains checks used for fruit and
            // storage props.
            if (VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
            {
				other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Destroy(other.gameObject);
			}
		}
        else if (strTag.Equals("FoodProp") && (other.gameObject.name.Equals("glass_cup") || other.gameObject.name.Equals("Dish")))
        {
			if (VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
			{
				other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Destroy(other.gameObject);
			}
		}
        else if (strTag.Equals("Prop") && (other.gameObject.name.Contains("tomato_on_stroage") || other.gameObject.name.Contains("pineapple_on_stroage")))
        {
			if (VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
			{
				other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Destroy(other.gameObject);
			}
		}
        else if (strTag.Equals("Prop") && (other.gameObject.name.Equals("Steak") || other.gameObject.name.Equals("noodle") || other.gameObject.name.Equals("bread") ||
            other.gameObject.name.Equals("Ham") || other.gameObject.name.Equals("Cabbage_leaves")))
        {
			if (VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
			{
				other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Destroy(other.gameObject);
			}
		}
        else if(strTag.Equals("Players") || strTag.Equals("MixerColl"))
        {

        }
        else
        {
            // Anything not matched above, including untagged objects, is destroyed regardless of
            // game mode.
            Destroy(other.gameObject);
        }
	}
}
