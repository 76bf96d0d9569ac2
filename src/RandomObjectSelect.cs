/*
 * Keeps exactly one random entry of SelectableObjects active: Awake hides them all, each enable
 * shows a fresh pick, and disable hides that pick.
 */
using System;
using UnityEngine;

public class RandomObjectSelect : MonoBehaviour {
    public GameObject[] SelectableObjects;

    private GameObject _selectedObject;

    void Awake()
    {
        foreach(GameObject g in SelectableObjects)
        {
            g.SetActive(false);
        }
    }
    void OnEnable()
    {
        // The modulo keeps the index inside the array; an empty array would make it divide by
        // zero.
        _selectedObject = SelectableObjects[WorldManager.Random.Next() % SelectableObjects.Length];
        _selectedObject.SetActive(true);
    }
    void OnDisable()
    {


        if(SelectableObjects != null)
            _selectedObject.SetActive(false);
    }
}
