using System.Collections;
using UnityEngine;

public class SkyboxController : LibraryController
{
    // Functions
    protected override IEnumerator Apply(Environment environment)
    {
        // The photo and its turn only. Interface sets _Exposure for the hour.
        RenderSettings.skybox.mainTexture = environment.m_Background;
        RenderSettings.skybox.SetFloat("_Rotation", environment.m_WorldRotation);
        yield break;
    }
}
