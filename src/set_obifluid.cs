/*
 * At start, copies the assigned particle renderers into the main camera's ObiFluidRenderer slots
 * and hands tranParentGuest to the game manager.
 */
using UnityEngine;
using Obi;

public class set_obifluid : MonoBehaviour
{
    public ObiParticleRenderer[] particles;

    public Transform tranParentGuest;

    // Start is called before the first frame update
    void Start()
    {
        ObiParticleRenderer[] fluidRenderers = Camera.main.GetComponent<ObiFluidRenderer>().particleRenderers;
        // The loop runs over the camera's array length, so particles needs at least that many
        // entries.
        for(int i=0; i < fluidRenderers.Length; i++)
        {
            fluidRenderers[i] = particles[i];
        }

        GameMgr.GetInstance().transParentGuest = tranParentGuest;
    }
}
