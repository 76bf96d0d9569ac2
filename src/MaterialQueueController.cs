/*
 * Sets each listed material's render queue once at Start, in edit mode as in play mode.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(MeshRenderer))]
[ExecuteInEditMode]
public class MaterialQueueController : MonoBehaviour
{
    public MaterialQueue[] queue;

    private void Start()
    {
        foreach (var q in queue)
        {
            // Every renderer sharing this Material object draws in the new queue.
            q.material.renderQueue = q.Queue;
        }
    }

    private void Update()
    {
    }
}

[Serializable]
public class MaterialQueue
{
    public Material material;
    public int Queue;
}
