/*
 * Adds a visible ingredient layer to the owning dish, chosen by whether the given name contains
 * Bread, Cabbage, Ham or Tomato, tested in that order. Each match raises the stacking offset,
 * places a new instance at that local z under the dish's transMaterial, records it in the
 * Dish_Free_Coll dictionaries and rescales. Other names do nothing.
 */
using UnityEngine;

public class Sandwich_Free : MonoBehaviour
{
    [SerializeField]
    private GameObject[] objMaterial;

    public const int MAX_MAKE_COUNT = 5;

    private float fCalc;
    private float fBase = 0.015f;

    public void MakeMaterial(string name)
    {
        int index = 0;

        if(name.Contains("Bread"))
        {
            index = 0;
            fCalc = 0.01f;
        }
        else if (name.Contains("Cabbage"))
        {
            index = 1;
            fCalc = 0.01f;
        }
        else if (name.Contains("Ham"))
        {
            index = 2;
            fCalc = 0.0125f;
        }
        else if (name.Contains("Tomato"))
        {
            index = 3;
            fCalc = 0.0125f;
        }
        else
        {
            index = -1;
        }

        if (index != -1)
        {
            // The offset grows before placement: from 0.015, Bread then Ham sit at z 0.025 and
            // 0.0375.
            fBase += fCalc;
            
            Dish_Free_Coll dishColl = gameObject.GetComponent<Dish_Free_Coll>();
            Dish_Free parent = dishColl.GetParent();
            GameObject prefab_instance = Instantiate(objMaterial[index], parent.transMaterial);

            Transform pos = prefab_instance.transform;

            prefab_instance.transform.localPosition = new Vector3(pos.localPosition.x, pos.localPosition.y, fBase);
            prefab_instance.SetActive(true);

            if (!dishColl.in_dish_object.ContainsKey(prefab_instance.GetInstanceID()))
            {
                dishColl.in_dish_object.Add(prefab_instance.GetInstanceID(), prefab_instance);
            }

            // The sandwich dictionary fills only when the dish has a nonzero nIdBread.
            if (parent.nIdBread != 0 && !dishColl.in_dish_sandwich.ContainsKey(prefab_instance.GetInstanceID()))
            {
                dishColl.in_dish_sandwich.Add(prefab_instance.GetInstanceID(), prefab_instance);
            }

            // The Rigidbody is removed after half a second, leaving the placed layer static.
            Destroy(prefab_instance.GetComponent<Rigidbody>(), 0.5f);
            dishColl.DynamicScale();
        }
    }
}
