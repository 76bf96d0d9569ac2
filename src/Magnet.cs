/*
 * Pulls collectables toward this object. Items entering the trigger sphere, which Start sizes to
 * maxRangeRadius, are listed, and LateUpdate moves each active one closer and drops inactive ones.
 * Movable magnets also circle their local position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Magnet : MonoBehaviour {
	public bool 			IsMovableMagnet;
	
	public float 			maxRangeRadius 		= 5;
	public float 			maxMagnetForce 		= 1;
	private float 			timer;
	
	List<Collectable> 		coins;
	List<Collectable> 		coinsToDelete;
	
	private int itemCount;
	
	// Use this for initialization
	void Start () 
	{
		(collider as SphereCollider).radius 	= maxRangeRadius;
		coins 		= new List<Collectable> ();
		coinsToDelete 	= new List<Collectable> ();		
		timer		= 0;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.name == "Item(Clone)")		
			coins.Add(other.GetComponent<Collectable>() as Collectable);		
	}
	
	/// <summary>
	/// Moves coins and add to a list coins which have already been taken.
	/// </summary>
	void LateUpdate () 
	{
		if(IsMovableMagnet)
		{
			timer += Time.deltaTime;
			collider.transform.localPosition = new Vector3(1.5f * Mathf.Cos(timer * 6), 1, 5 + 1.5f * Mathf.Sin(timer * 3));
		}
		foreach (Collectable item in coins)
		{		
			float itemDist = 0;			
				
			if (item.gameObject.activeInHierarchy)					
				itemDist = (item.transform.position - transform.position).magnitude;
				
			if (item.transform != null && item.gameObject.activeInHierarchy)
			{				
				// Equals maxMagnetForce * ((R - d) / R)^2, so the pull fades to zero at the range
				// edge. With R 5, d 2.5 and force 1, the coin moves a quarter of the way in. A
				// step at least as long as the distance snaps the coin onto the magnet.
				float power = maxMagnetForce / Mathf.Pow(maxRangeRadius / (maxRangeRadius-itemDist), 2);
				Vector3 vect = (transform.position - item.transform.position)*power;
				if(vect.magnitude < itemDist)
					item.transform.position += (transform.position - item.transform.position)*power;
				else
					item.transform.position = transform.position;
			}
			else
			{
				coinsToDelete.Add(item);
			}
		}
		
		// Items are removed after the loop, since a List cannot change during a foreach over it.
		foreach (Collectable item in coinsToDelete)
		{
			coins.Remove(item);
		}
		
		coinsToDelete.Clear();
		
		
		itemCount = coins.Count;
	}	
}
