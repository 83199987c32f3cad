using UnityEngine;

/// <summary>
/// Swings the obstacle along x between min and max at speed, heading for target.
/// </summary>
public class ObstacleOscillation : MonoBehaviour
{
    Rigidbody rb;
    Transform tf;
    float target;

    [Range(-12f, 12f)]
    public float min;
    [Range(-12f, 12f)]
    public float max;
    public float speed;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        tf = GetComponent<Transform>();
        target = max;
    }

    void FixedUpdate()
    {
        // Switches target to the other end once there; only the sideways speed is set, so forward
        // motion from other scripts goes on.
        if (tf.position.x >= max)
        {
            target = min;
        }
        else if (tf.position.x <= min)
        {
            target = max;
        }
        rb.AddForce(Vector3.right * ((target > tf.position.x ? speed : -speed) - rb.velocity.x), ForceMode.VelocityChange);
    }
}
