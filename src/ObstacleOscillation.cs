using UnityEngine;

/// <summary>
/// Pushes the obstacle along +x until its total speed reaches speed.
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
        // Total velocity is compared, so forward motion from other scripts also counts toward the
        // cap.
        if (rb.velocity.magnitude < speed)
        {
            rb.AddForce(Vector3.right);
        }
    }
}
