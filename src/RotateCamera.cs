/*
 * Once the score from a KeepScore on this object or a parent passes turnStartScore, the camera
 * starts rolling about its z axis at turnSpeed degrees per second. With the default of 5000 that
 * is after 50 seconds, and the roll never stops.
 */
using UnityEngine;

public class RotateCamera : MonoBehaviour
{
    bool doRotation;
    public Transform tf;
    [Range(0, 20)]
    public float turnSpeed = 10;
    [Range(0, 10000)]
    public int turnStartScore = 5000;

    void Start()
    {
        doRotation = false;
        tf.rotation = Quaternion.identity;
    }

    void Update()
    {
        if(doRotation)
        {
            tf.Rotate(Vector3.forward * turnSpeed * Time.deltaTime);
        }

        if(gameObject.GetComponentInParent<KeepScore>().GetScore() > turnStartScore && !doRotation)
        {
            doRotation = true;
        }
    }

}
