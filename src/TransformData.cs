using UnityEngine;

/// <summary>
/// A copy of a transform's values and parent (TransformUtils.Clone), not tied to the live Transform.
/// </summary>
public class TransformData
{
    public Vector3 position;
    public Vector3 localPosition;
    public Quaternion rotation;
    public Quaternion localRotation;
    public Vector3 localScale;
    public Transform parent;
}
