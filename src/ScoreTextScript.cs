/*
 * Floating score label that rises one unit per second and fades from opaque white to transparent
 * over fadeTime seconds, then destroys itself.
 */
using UnityEngine;

public class ScoreTextScript : MonoBehaviour {
	public float fadeTime = 1;
	private float startTime;
	
	void Start () {
		startTime = Time.time;
	}
	
	
	void Update () {
		transform.Translate( 0, Time.deltaTime * 1, 0);
		float life = 1 - (Time.time - startTime) / fadeTime;
		GetComponent<TextMesh>().color = new Color(1, 1, 1, life);
		if(life <= 0)
		{
			Destroy(gameObject);
		}
	}
}
