using UnityEngine;

/// <summary>
/// This adds no behaviour to ThrowObject; its own Start only runs ThrowObject's, and its Update is
/// empty.
/// </summary>
public class CabbageLeaves : ThrowObject
{
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
