/*
 * Adds a Clone extension that copies a Transform's world and local position and rotation, local
 * scale and parent into a new TransformData.
 */
using UnityEngine;

public static class TransformUtils
{
    public static TransformData Clone(this Transform transform)
    {
        // Vector3 and Quaternion are structs, so these values do not follow later moves, but
        // parent is still a live reference.
        return new TransformData
        {
            position = transform.position,
            localPosition = transform.localPosition,
            rotation = transform.rotation,
            localRotation = transform.localRotation,
            localScale = transform.localScale,
            parent = transform.parent
        };
    }
}
