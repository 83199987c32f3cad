/*
 * Spins the object about its local z axis by speed × direction degrees per second; a negative
 * direction reverses it.
 */
using UnityEngine;

public class ObstacleSpinning : MonoBehaviour
{
    private Transform tf;

    public float speed = 10;
    [Range(-1, 1)]
    public float direction;
    
    void Start()
    {
        tf = GetComponent<Transform>();
    }

    void Update()
    {
        tf.Rotate(Vector3.forward * speed * direction * Time.deltaTime);
    }
}
