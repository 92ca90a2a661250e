/*
 * Serializable set of assets for one environment: background textures, scene objects, thumbnail,
 * audio clips and two data text assets.
 */
using UnityEngine;

[System.Serializable]
public class Environment
{
    // Variables
    public int m_WorldRotation;
    public Texture m_Background;
    public Texture Ori_Background;
    public GameObject SceneObjects;
    public Sprite m_Thumbnail;
    public AudioClip m_AmbientNoise;

    public AudioClip HeartbeatsAudio;

    public TextAsset NormalData;
    public TextAsset TidmarshData;
}
