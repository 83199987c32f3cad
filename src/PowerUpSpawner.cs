/*
 * Spawns one power-up as a child at start from a 100-entry weighted list: powerUps[0] fills 86
 * slots and each of powerUps[1] to [7] fills 2, giving 86% and 2% each.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpSpawner : MonoBehaviour
{
    public List<GameObject> powerUps;

    void Start()
    {
        List<GameObject> powerWeight = new List<GameObject>();

        for(int i = 0; i < 86; i++)
        {
            powerWeight.Add(powerUps[0]);
        }
        for(int i = 1; i < 8; i++)
        {
            powerWeight.Add(powerUps[i]);
            powerWeight.Add(powerUps[i]);
        }

        Instantiate(powerWeight[Random.Range(0, 100)], gameObject.transform);
    }
}
