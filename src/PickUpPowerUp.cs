/*
 * Removes this object on its first collision with anything.
 */
using UnityEngine;

public class PickUpPowerUp : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collider)
    {
        Destroy(gameObject);
    }
}
