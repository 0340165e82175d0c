/*
 * Accepts any prop name and returns true without storing it.
 */
using UnityEngine;

public class BowlSet : MonoBehaviour
{
    public bool AddProp(string name)
    {
        return true;
    }
}
