/*
 * Describes one segment prototype: its type, size, entrance and exit connection points, and the
 * prefab to place. A static table of random Guids is filled when the class is first used.
 * MapNode.nodeIdentifier reads this table, indexed by segment type and three small indices. The
 * Guids come from NewGuid, so they differ on every run and after each EditorInit.
 */
using UnityEngine;
using System;

#region EnumerationType

[Serializable]
public class ConnectionPoint
{
    public WorldDirection Direction;

    public VerticalDirection Vertical;

    public int Field;

    public int splineConnection;

    public WorldManager.EWorldType NextWorld;
}




#endregion



[Serializable]
public class PrefabPrototype
{
    public enum ESegmentType { Forward, Bonus, TurnLeft, TurnRight, Up, Down, Cross, SpeedUpLevel, Menu, Hill, RuraF, RuraG, Fork,Dom, DomExit }

    private static System.Guid[] nodeIdentifierTab;

    public static System.Guid[] nodeIdentifier
    {
        get
        {
            return nodeIdentifierTab; 
        }
    }

    static PrefabPrototype()
    {

        PrefabPrototype.nodeIdentifierTab = new System.Guid[]{
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid(),
            System.Guid.NewGuid()
        };

        // 960 entries cover the index MapNode builds: Type*64 + ID[0]*16 + ID[1]*4 + ID[2]. With
        // IDs in 0..3 and 15 enum values, the largest index is 14*64+63 = 959. For example, Up (4)
        // with IDs {1,2,3} gives 256+16+8+3 = 283.
        PrefabPrototype.nodeIdentifierTab = new Guid[320 * 3];
        Int32 count = PrefabPrototype.nodeIdentifierTab.Length;

        for (int i = 0; i < count; ++i)
        {
            PrefabPrototype.nodeIdentifierTab[i] = System.Guid.NewGuid();
        }
    }

    /// <summary>
    /// Builds a fresh table, so identifiers read before the call no longer match those read after
    /// it.
    /// </summary>
    public static void EditorInit()
    {
        PrefabPrototype.nodeIdentifierTab = new Guid[320*3];
        int count = PrefabPrototype.nodeIdentifierTab.Length;

        for (int i = 0; i < count; ++i)
        {
            PrefabPrototype.nodeIdentifierTab[i] = System.Guid.NewGuid();
        }
    }
    

    public int Index = -1;

    public string name;

    public ESegmentType Type;

    public float Width;

    public float Height;

    public ConnectionPoint Entrance;

    public ConnectionPoint[] Exits;

    public GameObject Prefab;

    public bool DontRepeat;
}
