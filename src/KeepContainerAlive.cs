/*
 * Keeps the first instance alive across scene loads and at once destroys the GameObject of each
 * later copy.
 */
using UnityEngine;

public class KeepContainerAlive : MonoBehaviour {

	private static bool objectCreated = false;
	
	void Awake(){
		if (!objectCreated) {
			objectCreated = true;
			DontDestroyOnLoad(gameObject);
		}else{
			DestroyImmediate(gameObject);
		}
	}
}
