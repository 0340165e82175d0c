/*
 * Hands out guest textures by index and fresh copies of the HP bar material. Food and recipe
 * textures are loaded from Resources folders in Start, replacing inspector values. GetMakeHpBar
 * returns a new material per call, so each bar can change independently.
 */
using UnityEngine;
using UnityEngine.UI;

public class Guest_Manager : MonoBehaviour
{
    [SerializeField]
    Texture[] texFood;
    [SerializeField]
    Texture[] texRecipe;

    [SerializeField]
    Texture[] texClothes;
    [SerializeField]
    Texture[] texEyes;

    [SerializeField]
    Material matHpBar;

    private void Start()
    {
        texFood = Resources.LoadAll<Texture>("Textures/Stroke");
        texRecipe = Resources.LoadAll<Texture>("Textures/Recipe");
    }

    public Texture GetTextureRecipe(int foodnum)
    {
        return texRecipe[foodnum];
    }

    public Texture GetTextureFood(int foodnum)
    {
        return texFood[foodnum];
    }

    public Texture GetTextureEyes(int idx)
    {
        return texEyes[idx];
    }

    public Texture GetTextureClothes(int idx)
    {
        return texClothes[idx];
    }

    public Material GetMakeHpBar()
    {
        return GameObject.Instantiate<Material>(matHpBar);
    }
}
