using UnityEngine;

public class FootFollowCamera : MonoBehaviour
{
    //Camera or object to point head 
    public GameObject eyeDirection;

    // Update is called once per frame
    void Update()
    {
        Vector3 rot = eyeDirection.transform.rotation.eulerAngles;
        // Keep only the yaw, so this object turns with the head but stays level.
        transform.rotation = Quaternion.Euler(0, rot.y, 0);
    }
}
