/*
 * Moves the player sideways from input and keeps it within ±boundarySize. Hitting an obstacle
 * freezes the score, stops the trail, swaps the mesh for exploding pieces and slows time to a
 * quarter. Half a second of fixed time later, MenuManager is flagged as game over.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    private Rigidbody rb;
    private Transform tf;
    bool explode;
    float explodeTimer;

    public GameObject GameManager;
    public GameObject explodingPieces;

    public ParticleSystem trailParticles, explosionParticles;
    public AudioSource soundtrack, trailEffect, explosion;

    [Range(0, 100)]
    public float moveSpeed = 50f;
    [Range(10, 25)]
    public float boundarySize = 15f;

    
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        tf = GetComponent<Transform>();
    }

    void FixedUpdate()
    {
        rb.AddForce(Vector3.right * Input.GetAxis("Horizontal") * moveSpeed * Time.deltaTime, ForceMode.VelocityChange);

        //keeps the player withing the bounds
        if (tf.position.x < -boundarySize)
        {
            // Assigning a vector along x also resets y and z to 0.
            tf.position = Vector3.right * -boundarySize;
        }
        if (tf.position.x > boundarySize)
        {
            tf.position = Vector3.right * boundarySize;
        }

        // fixedTime is scaled, so at timeScale 0.25 the 0.5 s wait lasts about 2 real seconds; the
        // flag is set again on every later step.
        if(explode && Time.fixedTime - explodeTimer > 0.5f)
        {
            GameManager.GetComponent<MenuManager>().gameOver = true;
        }
    }
    
    private void OnCollisionEnter(Collision collider)
    {
        if(collider.gameObject.tag == "Obstacle")
        {
            gameObject.GetComponent<KeepScore>().EndScore();
            soundtrack.Stop();
            trailEffect.Stop();
            trailParticles.Stop();
            explodePlayer();
            Time.timeScale = 0.25f;
        }
    }

    void explodePlayer()
    {
        gameObject.GetComponent<MeshRenderer>().enabled = false;
        explodingPieces.SetActive(true);
        explosionParticles.Play();
        explosion.Play();
        explode = true;
        explodeTimer = Time.fixedTime;
    }
}
