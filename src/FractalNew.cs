using UnityEngine;

public class FractalNew : MonoBehaviour
{
    // Degrees per second about the object's own vertical axis. Read each frame, so a new value
    // takes effect at once.
    public float maxRotationSpeed;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, maxRotationSpeed * Time.deltaTime, 0);
    }
}
