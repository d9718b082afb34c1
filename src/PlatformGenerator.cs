/*
 * On Start, spawns a random number of platform prefabs, one per index, each at a position redrawn
 * until it is within jump reach of the previous platform and at least 1 unit from every earlier
 * one, then stretched to a random width. Accepted positions are kept in a list that the position
 * search both reads and appends to.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject platformPrefab;

    [SerializeField]
    private int minPlatforms = 5;

    [SerializeField]
    private int maxPlatforms = 10;

    [SerializeField]
    private float minX = -10f; 
    [SerializeField]
    private float maxX = 10f;   

    [SerializeField]
    private float minY = -4f;

    [SerializeField]
    private float maxY = -2f;
    [SerializeField]
    private float spacing = 3f;  

    [SerializeField]
    private float minPlatformWidth = 3f; 
    [SerializeField]
    private float maxPlatformWidth = 6f; 

    [SerializeField]
    private float maxJumpHeight = 5f; 

    private List<Vector3> platformPositions = new List<Vector3>();

    void Start()
    {
        GenerateRandomPlatforms();
    }

    void GenerateRandomPlatforms()
    {
        // The int overload excludes its upper bound, hence the +1: with defaults this yields 5 to
        // 10 platforms.
        int numPlatforms = Random.Range(minPlatforms, maxPlatforms + 1);

        for (int i = 0; i < numPlatforms; i++)
        {
            Vector3 spawnPosition = GetValidPlatformPosition(i);

            GameObject newPlatform = Instantiate(platformPrefab, spawnPosition, Quaternion.identity);
            float randomWidth = Random.Range(minPlatformWidth, maxPlatformWidth);
            newPlatform.transform.localScale = new Vector3(randomWidth, 1f, 1f);
        }
    }

    Vector3 GetValidPlatformPosition(int index)
    {
        Vector3 newPosition = Vector3.zero;
        bool validPosition = false;

        while (!validPosition)
        {
            float randomX = Random.Range(minX, maxX);
            // The band climbs by spacing per index: with defaults index 2 draws y from 2 to 4 and
            // index 1 from -1 to 1, so the gap stays between 1 and 5.
            float randomY = Random.Range(minY, maxY) + index * spacing;


            if (index > 0)
            {
                // Only the last accepted position is compared, which is the previous index since
                // each call appends exactly one.
                float previousY = platformPositions[platformPositions.Count - 1].y;
                if (Mathf.Abs(randomY - previousY) > maxJumpHeight)
                {
                    continue;
                }
            }

            newPosition = new Vector3(randomX, randomY, 0);
            validPosition = true;

            foreach (var position in platformPositions)
            {
                if (Vector3.Distance(position, newPosition) < 1f)
                {
                    validPosition = false;
                    break;
                }
            }
        }

        platformPositions.Add(newPosition);
        return newPosition;
    }
}
