/*
 * Logs the name of any object tagged PowerUp that this object collides with.
 */
using UnityEngine;

public class PowerUpManager : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collider)
    {
        if(collider.gameObject.tag == "PowerUp")
        {
            Debug.Log(collider.gameObject.name);

        }
    }
}
