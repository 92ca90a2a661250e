/*
 * Holds the selectable environments and a skybox controller reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhotoLibrary : MonoBehaviour
{
    // Variables
    public SkyboxController m_SkyboxController;
    public List<Environment> m_Environments;
}
