using UnityEngine;

public class RayCast_Cup : MonoBehaviour
{
    Vector3 vecRay = new Vector3(1f, 0f, 0f);

    RaycastHit hit;
    RaycastHit hit2;

    [SerializeField]
    private GameObject objParticle;

    [SerializeField]
    private blender_cup cup;

    void Update()
    {
        // vecRayDir is computed but not used; the right-side ray uses local +X scaled by 4.
        Vector3 vecRayDir = transform.TransformDirection(Vector3.forward) * 4f;
        Vector3 vecRayDir2 = transform.TransformDirection(vecRay) * 4f;

        // Only while the cup holds water and is parented to something named with "Hand".
        if (cup.objWater.activeSelf && cup.gameObject.transform.parent.name.Contains("Hand"))
        {
            //Layer 설정
            int layer = 1 << 9;

            bool isFront = Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, layer);
            bool isRight = Physics.Raycast(transform.position, vecRayDir2, out hit2, Mathf.Infinity, layer);

            // The particle turns on when either ray first hits "floor_base". A hit on anything
            // else leaves the particle as it was.
            if (isFront)
            {
                string objName = hit.transform.name;

                if (objName.Contains("floor_base"))
                    objParticle.SetActive(true);

            }
            if (isRight)
            {
                string objName = hit2.transform.name;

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
