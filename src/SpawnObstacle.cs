/*
 * Spawns a random obstacle as a child at start, and again once more than spawnInterval seconds of
 * fixed time pass since the last spawn. After 50 seconds in the level, the hard obstacles are
 * appended to the pool once, so later picks draw from both sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnObstacle : MonoBehaviour
{
    [Range(0, 60)]
    public float spawnInterval = 5f;
    public List<GameObject> obstacles;
    public List<GameObject> hardObstacles;

    private float timeOfLastSpawn;
    private bool isHard;

    void Start()
    {
        timeOfLastSpawn = 0;
        isHard = false;
        SpawnNewObst();
    }

    void Update()
    {
        // Elapsed time since the last spawn.
        if(Time.fixedTime - timeOfLastSpawn > spawnInterval)
        {
            SpawnNewObst();
        }

        if(!isHard && Time.timeSinceLevelLoad > 50)
        {
            for(int i = 0; i < hardObstacles.Count; i++)
            {
                obstacles.Add(hardObstacles[i]);
            }
            isHard = true;
        }
    }

    void SpawnNewObst()
    {
        GameObject newObst = Instantiate(obstacles[Random.Range(0, obstacles.Count)], gameObject.transform);
        newObst.SetActive(true);

        timeOfLastSpawn = Time.fixedTime;

    }

    
}
