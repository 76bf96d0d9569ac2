/*
 * Fills a grid of GenerationDepth rows by three lanes with a random path that shifts at most one
 * lane per pair of rows, and draws each cell as a gizmo sphere, red where marked and white
 * elsewhere. Start creates every row before Generate runs, because Generate indexes rows directly.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MovableGenerator : MonoBehaviour
{

    public GameObject MovablePrefab;
    private List<bool[]> SpawnOrder = new List<bool[]>();
    public float spaceDistance = 2;
    public float obstacleSize = 5;
    public int GenerationDepth = 100;
    private int linesCount = 3;
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < GenerationDepth; i++)
            SpawnOrder.Add(new bool[3]);
        Generate();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private int atPointIndex;
    private int prevPointIndex;
    private int distance;

    void Generate()
    {
        distance++;
        prevPointIndex = WorldManager.Random.Next()%linesCount;
        
        // Rows are filled in pairs, i-1 and i; with an odd GenerationDepth the last row stays
        // empty.
        for (int i = 1; i < GenerationDepth; i+= 2) {
            int r = WorldManager.Random.Next();
            // For a non-negative r this gives a step of -1, 0 or +1 lanes.
            atPointIndex = r % 3 - 1;
            
            //Edge case
            if (prevPointIndex == 0 && atPointIndex == -1) {
                // A step off either edge, -1 at lane 0 or +1 at lane 2, keeps the lane for this
                // row pair and leaves prevPointIndex as it is.
                SpawnOrder[i][prevPointIndex] = true;
                SpawnOrder[i-1][prevPointIndex] = true;
                continue;
            }
            else if(prevPointIndex == 2 && atPointIndex == 1) {
                SpawnOrder[i][prevPointIndex] = true;
                SpawnOrder[i-1][prevPointIndex] = true;
                continue;
            }
            
            // From lane 1, r = 5 gives step +1 and lane 2: rows i and i-1 mark lane 2, and row i-1
            // also marks lane 1 below, linking the two lanes.
            atPointIndex = prevPointIndex + atPointIndex;
            Debug.Log("Size: "+SpawnOrder[i].Length+" prev: "+prevPointIndex+ "index: "+atPointIndex);

            SpawnOrder[i][atPointIndex] = true;
            SpawnOrder[i-1][atPointIndex] = true;
            if (atPointIndex != prevPointIndex)
                SpawnOrder[i-1][prevPointIndex] = true;
            
            prevPointIndex = atPointIndex;
        }
    }

    void OnDrawGizmos()
    {
        Vector3 at = Vector3.zero;
        float z = 0;
        foreach (var lines in SpawnOrder) {
            float x = 0;
            foreach (bool spawn in lines) {
                if (spawn) {
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere(at + Vector3.forward * z + Vector3.right * x, 0.5f);
                }
                    
                else {
                    Gizmos.color = Color.white;
                    Gizmos.DrawSphere(at + Vector3.forward * z + Vector3.right * x, 0.5f);
                }
                x++;
            }
            // Lanes sit one unit apart on x, rows obstacleSize apart on z.
            z += obstacleSize;
        }
    
    }
}
