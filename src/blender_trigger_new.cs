/*
 * Counts what goes into the blender jug and uses that count to drive the cup, the dial and an n/3
 * label. In Study and Free mode, a matching cut piece is destroyed on entry and one of the preset
 * in_tomatos or in_pineapples models is shown in its place. Study also limits entry to step 3 and
 * reports success on the third piece. In any other mode real objects stay in the jug, tracked by
 * instance ID in in_fruits_blender; OnTriggerExit updates that dictionary and Mix_Fruit empties it
 * in Test mode. The first piece takes the cup away and the third makes the dial usable.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Valve.VR.InteractionSystem;

public class blender_trigger_new : MonoBehaviour
{
    [SerializeField]
    GameObject[] in_tomatos;
    [SerializeField]
    GameObject[] in_pineapples;
	/// <summary>
	/// Mix colours indexed by BlenderInFood.nType: 0 for tomato, 1 for pineapple, and 2 when the
	/// jug held both kinds.
	/// </summary>
	Color[] fruitColor = new Color[3] { Color.red, Color.yellow, new Color(1.0f, 0.3703f, 0.0f, 1.0f) };
	/// <summary>
	/// Result of the last Test-mode mix; nColorIdx stays -1 until Mix_Fruit sets it.
	/// </summary>
	public Color cCurrentColor = Color.white;
	public int nColorIdx = -1;
    int fruit_count;
    List<int> in_fruits_id = new List<int>();
    List<string> in_fruits = new List<string>();
	/// <summary>
	/// Keyed by GetInstanceID, so an object entering twice is counted once and an exit removes
	/// exactly that object.
	/// </summary>
	Dictionary<int, BlenderInFood> in_fruits_blender = new Dictionary<int, BlenderInFood>();
    bool success;
    public blender_switch dial;
    public TextMeshProUGUI count_text;
    GameMgr gamemgr;
    public Transform fruit_trans;
    [SerializeField]
    blender_cup cup;

    void Start(){
        gamemgr = GameObject.Find("GameManager").GetComponent<GameMgr>();
    }

    void OnTriggerEnter(Collider other) {
        // Blender parts are ignored.
        if(other.gameObject.name.Contains("blender")){
            return;
        }
        if(VRConfig.gamemode == VRConfig.Gamemode.Study){
            if(gamemgr.nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice || gamemgr.nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice){
                Debug.Log(VRConfig.gamemode);
                // Outside step 3 every object goes back without counting a failure.
                if(VRConfig.gamemode == VRConfig.Gamemode.Study && gamemgr.nCurStepNo != 3){
                    other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                    return;
                }
               // A fourth cut piece goes back as a failure, which keeps fruit_count at three or
               // below on this path.
               if(fruit_count >= 3){
                    if(other.name.Contains("tomato") || other.name.Contains("pineapple")){
                        if(other.name.Contains("stroage")){
                            other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                            GameMgr.GetInstance().FailPlay();
                            return;
                        }
                    }
                }
                if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice){  
                    // In classroom play the server first frees the hand holding the piece, by
                    // object name. The piece is then counted and destroyed, and Add_fruit shows a
                    // preset model in its place.
                    if(other.name.Contains("tomato") && other.name.Contains("stroage")){
                        if(VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                            GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                        }

                        Add_fruit();
                        Destroy(other.gameObject);
                    } else {
                        // Colliders tagged MixerColl are skipped silently; any other wrong object
                        // fails and goes back.
                        if(!other.gameObject.tag.Equals("MixerColl")){
                            gamemgr.FailPlay();
                            other.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                        }
                    }
                } else if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice){
                    if(other.name.Contains("pineapple") && other.name.Contains("stroage")){
                        if(VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                            GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                        }
                        Add_fruit();
                        Destroy(other.gameObject);
                    } else {
                        if(!other.gameObject.tag.Equals("MixerColl")){
                            gamemgr.FailPlay();
                            other.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
                if(VRConfig.gamemode == VRConfig.Gamemode.Study){
                    // success limits this to the first time the count reaches three.
                    if(fruit_count >= 3 && !success){
                        GameMgr.GetInstance().SuccessPlay();
                        other.gameObject.SendMessage("FinishEvent" , SendMessageOptions.DontRequireReceiver);
                        switch(gamemgr.nCurThemaNo)
                        {
                            case (int)ThemaInfo.Cook_Pineapple_Juice:{
                                GameObject.Find("Cook_Pineapple_Juice").GetComponent<EffectOn_Many>().All_EffectOff();
                            }break;
                            case (int)ThemaInfo.Cook_Tomato_Juice:{
                                GameObject.Find("Cook_Tomato_Juice").GetComponent<EffectOn_Many>().All_EffectOff();
                            }break;
                            default:break;
                        }
                        success = true;
                    }
                }
            } else {
                other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
            }
        } else if(VRConfig.gamemode == VRConfig.Gamemode.Free){
            // As in the lesson, a fourth cut fruit goes back as a failure; the blender holds three.
            if(fruit_count >= 3 && (other.name.Contains("tomato") || other.name.Contains("pineapple")) && other.name.Contains("stroage")){
                other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                gamemgr.FailPlay();
                return;
            }
            // Free mode accepts pieces the same way as Study but never checks the step or reports
            // success.
            if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice){  
                if(other.name.Contains("tomato") && other.name.Contains("stroage")){
                    if(VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                    }
                    Add_fruit();
                    Destroy(other.gameObject);
                } else {
                    if(!other.gameObject.tag.Equals("MixerColl")){
                        gamemgr.FailPlay();
                        other.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                    }
                }
            } else if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice){
                if(other.name.Contains("pineapple") && other.name.Contains("stroage")){
                    if(VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                    }
                    Add_fruit();
                    Destroy(other.gameObject);
                } else {
                    if(!other.gameObject.tag.Equals("MixerColl")){
                        gamemgr.FailPlay();
                        other.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        } else {
            // In other modes a full jug sends everything back.
            if(fruit_count >= 3){
                other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                return;
            }
            // Any object with tomato or pineapple in its name counts unless it is a shelf item;
            // the object itself stays in the jug.
            if(other.name.Contains("tomato") || other.name.Contains("pineapple")){
                if(!other.name.Contains("shelf")){
                    Add_fruit(other.gameObject);
                } else {
                    other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                    return;
                }
            } else {
                other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                return;
            }
            success = true;
        }
    }
	/// <summary>
	/// Remove_Fruit acts only on objects in in_fruits_blender, so exits in Study and Free mode
	/// change nothing.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
        if(other.name.Contains("tomato") || other.name.Contains("pineapple")){
            if(!other.name.Contains("shelf")){
                Remove_Fruit(other.gameObject);
            }
        }
	}

    /// <summary>
    /// Undoes Add_fruit(GameObject). An empty jug gives the cup back, and any count below three
    /// takes the dial away; going from 3 to 2, for example, disables the dial again.
    /// </summary>
    void Remove_Fruit(GameObject obj){
		if(in_fruits_blender.ContainsKey(obj.GetInstanceID())){
			in_fruits_blender.Remove(obj.GetInstanceID());
			fruit_count--;

			if(fruit_count == 0){
				cup.EarnComponent();
			}
			if(fruit_count < 3){
				dial.ReleaseComponent();            
			}
			count_text.text = fruit_count.ToString() + "/3";
		}
    }
    /// <summary>
    /// Adds an object once by instance ID. The cup is released when the count is 0 and the dial is
    /// enabled when it is 2, before the increment. Tomato names get type 0; everything else gets 1.
    /// </summary>
    void Add_fruit(GameObject obj){
        if(!in_fruits_blender.ContainsKey(obj.GetInstanceID())){
			if(fruit_count == 0){
				cup.ReleaseComponent();
			} else if(fruit_count == 2){
				dial.EarnComponent();
			}
            BlenderInFood inFood = new BlenderInFood();
            inFood.gameObject = obj;
            if(obj.name.Contains("tomato"))
                inFood.nType = 0;
            else
                inFood.nType = 1;
            in_fruits_blender.Add(obj.GetInstanceID(), inFood);
            fruit_count++;
			count_text.text = fruit_count.ToString() + "/3";
        }
    }
    /// <summary>
    /// Count-only variant used in Study and Free mode. The preset model at index fruit_count is
    /// shown before the increment, so pieces one to three light slots 0 to 2, and callers must keep
    /// the count below three. The cup and dial switch at the same counts as the other overload.
    /// </summary>
    void Add_fruit(){
        if(VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free){   
            switch(GameMgr.GetInstance().nCurThemaNo)
            {
                case (int)ThemaInfo.Cook_Pineapple_Juice:{
                    in_pineapples[fruit_count].SetActive(true);
                }break;
                case (int)ThemaInfo.Cook_Tomato_Juice:{
                    in_tomatos[fruit_count].SetActive(true);
                }break;
                default:break;
            }
        }
        if(fruit_count == 0){
            cup.ReleaseComponent();
        } else if(fruit_count == 2){
            dial.EarnComponent();
        }
        fruit_count ++;
        
        count_text.text = fruit_count.ToString() + "/3";
        // In Study mode, Success_Put_Fruit runs for the first two pieces only; the third is
        // reported by SuccessPlay in OnTriggerEnter.
        if(VRConfig.gamemode == VRConfig.Gamemode.Study && fruit_count < 3){
            GameMgr.GetInstance().Success_Put_Fruit();
        }
    }
    public void Mix_Fruit(){
        float delay = 1f;
        // Outside Test mode, the current theme's preset models are destroyed at 1, 2 and 3
        // seconds. The dial is then disabled and set to switch itself off three seconds later.
        if(VRConfig.gamemode != VRConfig.Gamemode.Test){            
            GameObject[] fruits = new GameObject[3];
            switch(GameMgr.GetInstance().nCurThemaNo)
            {
                case (int)ThemaInfo.Cook_Pineapple_Juice:{
                    fruits = in_pineapples;
                }break;
                case (int)ThemaInfo.Cook_Tomato_Juice:{
                    fruits = in_tomatos;
                }break;
                default:break;
            }
            for(int j = 0;j<fruits.Length;j++){
                Destroy(fruits[j] , delay);
                delay += 1f;
            }
            dial.ReleaseComponent();
            dial.Auto_Switch_Off();
        } else {
			// Every tracked object is destroyed one second apart. nColorIdx takes the type of the
			// first object, and any later object of a different type sets bDiffColor, which gives
			// index 2. So tomato plus pineapple in any order gives 2, while three pineapples give
			// 1.
			bool bDiffColor = false;
			nColorIdx = -1;

            foreach(int key in in_fruits_blender.Keys)
            {
                if(nColorIdx != -1 && in_fruits_blender[key].nType != nColorIdx)
				{
					bDiffColor = true;
                }
				else {
					nColorIdx = in_fruits_blender[key].nType;
				}
                Destroy(in_fruits_blender[key].gameObject, delay);
                delay += 1f;
            }
			if (bDiffColor)
				nColorIdx = 2;

			// With an empty dictionary nColorIdx stays -1 and this index throws, so Test-mode
			// mixing needs at least one tracked object.
			cCurrentColor = fruitColor[nColorIdx];
            // Only the dictionary is cleared; fruit_count is left as it is, and Set_fruit_count is
            // what sets it and the label.
            in_fruits_blender.Clear();
            dial.ReleaseComponent();
            dial.Auto_Switch_Off();
        }
        // delay ends one second after the last destruction, for example at 4 seconds for three
        // pieces, which is when is_mixing clears.
        Invoke("Complete_Mixing" , delay);
    }
    void Complete_Mixing(){
        dial.is_mixing = false;
    }
    public int Get_fruit_count(){
        return fruit_count;
    }
	/// <summary>
	/// Sets the count and label directly, without touching the cup, the dial or the tracked
	/// objects.
	/// </summary>
	public void Set_fruit_count(int count)
	{
		fruit_count = count;
        count_text.text = fruit_count.ToString() + "/3";
    }
}
