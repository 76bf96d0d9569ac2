using UnityEngine;
using System.Collections.Generic;
using System;

// All data it the Node represents a prototpe parameter instance for segment in the game
// This adds all instance specific parameters not the same ones as in prototype
[Serializable]
public class MapNode
{
    [SerializeField]
    public Vector3 Position;

    [SerializeField]
    public PrefabPrototype NodePrefab;

    [HideInInspector]
    [SerializeField]
    public WorldManager.EWorldType WorldType;

    public GameObject RelatedNode;


    public List<MapNode> NodeExits = new List<MapNode>();

    [SerializeField]
    public int SegmentsInWorldLeft;

    public Quaternion TotalRotation = Quaternion.identity;

    private int _rotation = 0;

    private int _verticalRotation = 0;

    public int Rotation
    {
        set
        {
            // Kept modulo 4 as quarter turns; a negative value stays negative, so -1 stays -1 and
            // does not wrap to 3.
            _rotation = (value % 4);
        }
        get
        {
            return _rotation;
        }
    }

    public int VerticalRotation
    {
        set
        {
            _verticalRotation = (value % 4);
        }
        get
        {
            return _verticalRotation;
        }
    }

    public bool isVisible = false;

    [SerializeField]
    public int[] ID = new int[3];

    public int OrderNumber = -1;

    public System.Guid nodeIdentifier
    {
        get
        {
            // Identifiers are random each run, so this value is not stable across sessions or
            // after EditorInit. Example: Type Up (4) with ID {1,2,3} gives 256+16+8+3 = 283.
            return PrefabPrototype.nodeIdentifier[(int)NodePrefab.Type * 64 + ID[0]*16 + ID[1] * 4 + ID[2]];
        }
    }
}
