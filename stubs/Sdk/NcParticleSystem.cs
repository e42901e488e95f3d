// Stand-in for FXMaker's NcParticleSystem effect component.
using UnityEngine;

public class NcParticleSystem : MonoBehaviour
{
    // Reached by SendMessage("AddRenderEventCall") after the camera moved; the real one re-hooks the
    // renderer's pre-render event, and there is no renderer here, so nothing is left to do.
    void AddRenderEventCall()
    {
    }
}
