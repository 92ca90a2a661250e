/*
 * Plays the Animator's "Show" or "Hide" trigger to select or deselect this icon. Awake must run
 * first to fetch the Animator.
 */
using UnityEngine;

public class SceneIcon : MonoBehaviour
{
    // References
    private Animator m_Animator;

    // Functions
    private void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    public void Select()
    {
        m_Animator.SetTrigger("Show");
    }

    public void Deselect()
    {
        m_Animator.SetTrigger("Hide");
    }
}
