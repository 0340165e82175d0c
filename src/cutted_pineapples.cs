/*
 * A cut pineapple prop that cancels any pending Set_NextEffect and uses the shelf effect under
 * Cook/Pre_Pineapple as its next effect.
 */
using UnityEngine;

public class cutted_pineapples : stroage_props
{
    public override void Start(){
        base.Start();
        CancelInvoke("Set_NextEffect");
        objNextEffect = GameObject.Find("Cook/Pre_Pineapple/Shelf_Effect");
    }
    public override void Reposit(){
        base.Reposit();
    }
}
