/*
 * Orbits this object around center about the down axis at speed degrees per second, while its
 * height follows a fast sine wave.
 */
using UnityEngine;

public class AroundCenter : MonoBehaviour
{
    public Transform center;
    public float speed = 60;

    // Update is called once per frame
    void Update()
    {
        var wave = Mathf.Sin(Time.time * 100);
        transform.RotateAround(center.position, Vector3.down, speed * Time.deltaTime);
        // Height is replaced, not added to, so world y stays within -1 to 1.
        transform.position = new Vector3(transform.position.x, wave, transform.position.z);
        Debug.Log(wave);
    }
}
