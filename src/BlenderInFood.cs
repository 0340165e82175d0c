/*
 * Plain holder pairing a scene object with an integer type code.
 */
using UnityEngine;

public class BlenderInFood
{
    public GameObject gameObject;
    public int nType;
}
