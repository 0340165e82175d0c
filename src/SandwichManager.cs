using UnityEngine;

/// <summary>
/// The sandwich lesson (theme 4). Once the first bread lies on the dish, Respawn puts a new bread
/// where it was (Props/Bread/bread), for the top layer.
/// </summary>
public class SandwichManager : ThemaMgr
{
    public void Respawn()
    {
        GameObject bread = Instantiate(Resources.Load<GameObject>("Thema/bread"), transform.Find("Props/Bread"));
        bread.name = "bread";
    }
}
