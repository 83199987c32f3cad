/*
 * Pushes the obstacle toward negative z each physics step while its speed is below obstacleSpeed,
 * and destroys it once it passes z = -10.
 */
using UnityEngine;

public class ObstacleMovement : MonoBehaviour
{
    private Rigidbody rb;
    private Transform tf;

    [Range(0, 50)]
    public float obstacleSpeed = 25f;
    public float moveForce = 50f;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        tf = GetComponent<Transform>();   
    }

    void FixedUpdate()
    {
        if(rb.velocity.magnitude < obstacleSpeed)
        {
            rb.AddForce(Vector3.back * moveForce);
        }

        if (tf.position.z < -10f)
        {
            Destroy(gameObject);
        }
    }
}
