/*
 * Counts fruit pieces dropped into the blender in the two juice themes and reports when three are
 * in. OnTriggerEnter sends anything back when it arrives outside those themes or outside step 3.
 * It accepts a piece whose name matches the current theme and passes Check_Fruit, and counts a
 * failure for anything else. Accepted objects stay in fruits so Mix_Fruit can destroy them and
 * later clear the dial's is_mixing.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class blender_trigger : MonoBehaviour
{
    /// <summary>
    /// Slots 0 to 2 in arrival order, with fruit_count as the next free slot; a fourth matching
    /// piece is turned away before it could be stored.
    /// </summary>
    GameObject[] fruits = new GameObject[3];
    int fruit_count;
    /// <summary>
    /// Names of accepted pieces, used by Check_Fruit to refuse a name it has seen before.
    /// </summary>
    List<string> in_fruits = new List<string>();
    bool success;
    public blender_switch dial;
    public TextMeshProUGUI count_text;
    GameMgr gamemgr;

    void Start(){
        gamemgr = GameObject.Find("GameManager").GetComponent<GameMgr>();
    }

    void OnTriggerEnter(Collider other) {
        if(other.gameObject.name.Contains("blender")){
            return;
        }
        if(gamemgr.nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice || gamemgr.nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice){
            // Outside step 3 everything goes back without counting a failure.
            if(gamemgr.nCurStepNo != 3){
                Debug.Log(gamemgr.nCurStepNo + " reposit");
                other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                return;
            }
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
                // A piece counts only if its name holds the theme fruit and stroage and isn't a
                // name already taken. Any other object, duplicates included, fails and goes back.
                if(other.name.Contains("tomato") && other.name.Contains("stroage") && Check_Fruit(other.gameObject)){
                    fruits[fruit_count] = other.gameObject;
                    fruit_count++;
                    Add_fruit(other.name);
                    other.gameObject.SendMessage("FinishEvent" , SendMessageOptions.DontRequireReceiver);
                } else {
                    gamemgr.FailPlay();
                    other.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                }
            } else if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice){
                if(other.name.Contains("pineapple") && other.name.Contains("stroage") && Check_Fruit(other.gameObject)){
                    fruits[fruit_count] = other.gameObject;
                    fruit_count++;
                    Add_fruit(other.name);
                    other.gameObject.SendMessage("FinishEvent" , SendMessageOptions.DontRequireReceiver);
                } else {
                    gamemgr.FailPlay();
                    other.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
                }
            }
            // success keeps this to one run: the third piece reports success, ends its event and
            // turns off the theme's effects.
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
        } else {
            other.gameObject.SendMessage("Reposit" , SendMessageOptions.DontRequireReceiver);
        }
    }
    void Add_fruit(string fruit_name){
        in_fruits.Add(fruit_name);
        count_text.text = fruit_count.ToString() + "/3";
        // Success_Put_Fruit is called for pieces one and two only; the third is reported by
        // SuccessPlay in OnTriggerEnter.
        if(fruit_count < 3){
            GameMgr.GetInstance().Success_Put_Fruit();
        }
    }
    /// <summary>
    /// Compares by name, so two objects with the same name count as one piece; an empty list
    /// accepts anything.
    /// </summary>
    bool Check_Fruit(GameObject fruit){
        if(in_fruits.Count == 0){
            return true;
        }
        for(int i = 0;i < in_fruits.Count;i ++){
            if(fruit.name.Equals(in_fruits[i])){
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Destroys the pieces at 1, 2 and 3 seconds. delay is then 4, so is_mixing clears one second
    /// after the last one goes.
    /// </summary>
    public void Mix_Fruit(){
        float delay = 1f;
        for(int j = 0;j<fruits.Length;j++){
            Destroy(fruits[j] , delay);
            delay += 1f;
        }
        Invoke("Complete_Mixing" , delay);
    }
    void Complete_Mixing(){
        dial.is_mixing = false;
    }
    public int Get_fruit_count(){
        return fruit_count;
    }
}
