/*
 * Turns a spill particle on while a held cup with visible water points at the floor. It works only
 * while the cup's parent name contains "Hand". It casts one ray forward and one along local +X
 * against layer 9, and shows the particle when either ray hits an object whose name contains
 * "floor_base".
 */
using UnityEngine;

public class RayCast_Cup : MonoBehaviour
{
    Vector3 vecRay = new Vector3(1f, 0f, 0f);

    RaycastHit frontHit;
    RaycastHit rightHit;

    [SerializeField]
    private GameObject objParticle;

    [SerializeField]
    private blender_cup cup;

    void Update()
    {
        // The right-side ray uses local +X scaled by 4.
        Vector3 vecRightDir = transform.TransformDirection(vecRay) * 4f;

        if (cup.objWater.activeSelf && cup.gameObject.transform.parent.name.Contains("Hand"))
        {
            //Layer 설정
            int layer = 1 << 9;

            bool isFront = Physics.Raycast(transform.position, transform.forward, out frontHit, Mathf.Infinity, layer);
            bool isRight = Physics.Raycast(transform.position, vecRightDir, out rightHit, Mathf.Infinity, layer);

            if (isFront)
            {
                string objName = frontHit.transform.name;

                if (objName.Contains("floor_base"))
                    objParticle.SetActive(true);

            }
            if (isRight)
            {
                string objName = rightHit.transform.name;

                if (objName.Contains("floor_base"))
                    objParticle.SetActive(true);

            }
            else if (!isFront)
            {
                objParticle.SetActive(false);
            }

        }

    }
}
