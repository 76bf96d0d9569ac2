/*
 * Serializable settings for one world type: exclusion and endless flags, a display name whose
 * default uses a Unity rich-text colour tag, a selection weight, a minimum run length and segment
 * indices.
 */
using UnityEngine;
using System;

[Serializable]
public class SegmentWorld
{
    [SerializeField]
    public bool Exclude;

    [SerializeField]
    public bool Endless;

    [SerializeField]
    public string Name = "<color=\"green\">World</color>";

    [SerializeField]
    public WorldManager.EWorldType WorldType = WorldManager.EWorldType.Standard;

    [SerializeField]
    public float WorldProbability = 0.1f;

    [SerializeField]
    public int MinimumSegmentsInRow = 1;

    [SerializeField]
    public bool WorldStart;

    [SerializeField]
    public int StartSegment;

    [SerializeField]
    public int EndSegment;

    [SerializeField]
    public int[] SegmentList;

}
