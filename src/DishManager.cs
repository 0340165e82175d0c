/*
 * Keeps a list of dish objects and toggles an effect on the plain ones. ShowEffect skips dishes
 * holding a steak or any bread, and drops destroyed entries as it walks the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DishManager : MonoBehaviour {

    public List<GameObject> lst_Dish = new List<GameObject>();

    public void AddDish(GameObject obj)
    {
        Debug.Log("DishManager obj name : " + obj.name);
        lst_Dish.Add(obj);
    }

    public void DelDish(GameObject obj)
    {
        lst_Dish.Remove(obj);
    }

    public void ShowEffect(bool state)
    {
        Debug.Log("lst_Dish Count : " + lst_Dish.Count);

        for (int i=0; i < lst_Dish.Count; i++)
        {
            if(lst_Dish[i] != null)
            {
                Dish_Free dish = lst_Dish[i].GetComponent<Dish_Free>();
                if(dish != null)
                {
                    if (dish.isSteak)
                        continue;

                    if (dish.nIdBread == 0)
                    {
                        Debug.Log("here effect");
                        dish.SetDishEffect(state);
                    }
                }
            }
            else
            {
                // A destroyed object compares equal to null, so its entry is removed and i is
                // stepped back to revisit the index the next item shifted into.
                DelDish(lst_Dish[i]);
                i--;
            }
        }
    }
}
