/*
 * Pools instances of one prefab in two lists, available and in use. Initialize pre-creates
 * InitialSize instances parked at outOfTheWay, inactive unless AlwaysActive; GetElement moves the
 * front available one into use or creates a new one, and ReleaseElement or ReleaseAll move them
 * back. GetFirstElement reclaims the oldest in-use element when none is free, and
 * GetNextElementInCache cycles through a list without moving elements between lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class ObjectCache
{
    public string NameId = string.Empty;
    public GameObject Prefab;
    public int InitialSize;
    private int ExceededElements;
    public bool AlwaysActive;
    public Transform Parent;

    private List<GameObject> availableList = new List<GameObject>();
    private List<GameObject> inUseList = new List<GameObject>();

    public ObjectCache()
    {
    }

    /// <summary>
    /// Prefab must not be null; the default initialSize of -1 creates nothing up front.
    /// </summary>
    public ObjectCache(GameObject prefab, int initialSize = -1, Transform parent = null, bool alwaysActive = false)
    {
        this.Prefab = prefab;
        NameId = Prefab.name;
        this.InitialSize = initialSize;
        this.Parent = parent;
        this.AlwaysActive = alwaysActive;
        Initialize();
    }
	
    public void Initialize()
    {
        GameObject newGO = null;
        for (int i = 0; i < InitialSize; i++) {
            newGO = UnityEngine.Object.Instantiate(Prefab, outOfTheWay, Quaternion.identity) as GameObject;
            newGO.transform.parent = Parent;
            newGO.name = Prefab.name;
            newGO.SetActive(AlwaysActive);
            availableList.Add(newGO);
        }
    }

    /// <summary>
    /// Only shrinks list capacity; no pooled object is destroyed.
    /// </summary>
    public void CleanUp()
    {
        inUseList.TrimExcess();
        availableList.TrimExcess();
    }

    public int InUse {
        get { return inUseList.Count; }
    }

    public int Available {
        get { return availableList.Count; }
    }
    
    private static Vector3 outOfTheWay = new Vector3(20000, 20000, -20000);
    /// <summary>
    /// The element is added to availableList whether or not Remove found it in inUseList.
    /// </summary>
    public void ReleaseElement(GameObject element, bool SetOutOfTheWay = false)
    {
        if (SetOutOfTheWay)
            element.transform.position = outOfTheWay;
        if (!AlwaysActive) element.SetActive(false);
        inUseList.Remove(element);
        availableList.Add(element);
    }

    public GameObject GetFirstElement()
    {
        // With nothing free, the oldest in-use element is taken back without being deactivated;
        // both lists empty makes inUseList[0] throw.
        if (Available == 0) {
            GameObject obj = inUseList [0];
            inUseList.Remove(obj);
            availableList.Add(obj);
        }
        return GetElement();
    }

    public GameObject GetElement()
    {
        GameObject element = null;
        // Only this branch counts in ExceededElements; neither branch activates the element, so
        // with AlwaysActive false the caller does.
        if (availableList.Count == 0) {
            element = UnityEngine.Object.Instantiate(Prefab, outOfTheWay, Quaternion.identity) as GameObject;
            element.SetActive(AlwaysActive);
            element.name = Prefab.name;
            element.transform.parent = Parent;
            inUseList.Add(element);
            ExceededElements++;
        }
        else {
            element = availableList [0];
            availableList.RemoveAt(0);
            inUseList.Add(element);
        }
        return element;
    }

    public GameObject GetNextElementInCache()
    {
        GameObject element = null;
        // The front element goes to the back of its own list, so repeated calls cycle, and an
        // element still in use can come back here.
        if (availableList.Count == 0) {
            element = inUseList [0];
            inUseList.RemoveAt(0);
            inUseList.Add(element);
        }
        else {
            element = availableList [0];
            availableList.RemoveAt(0);
            availableList.Add(element);
        }
        return element;
    }
    
    public void ReleaseAll(){
        foreach (GameObject element in inUseList) {
            if (!AlwaysActive) element.SetActive(false);
            availableList.Add(element);
        }
        inUseList.Clear();
    }

}
