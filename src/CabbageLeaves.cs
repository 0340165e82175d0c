using UnityEngine;

/// <summary>
/// This adds no behaviour to ThrowObject; its own Start and Update are empty.
/// </summary>
public class CabbageLeaves : ThrowObject
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
