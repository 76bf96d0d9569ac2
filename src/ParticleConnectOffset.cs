/*
 * Each frame places the billboard at _start, aims it at _end and sets its z scale to their
 * distance while keeping its x and y scale. It then scrolls the texture sideways.
 */
using UnityEngine;

public class ParticleConnectOffset : MonoBehaviour {

	public GameObject _start;
	public GameObject _end;
	public GameObject _billboard;
	private float offset;
	
	public float cycleDuration = 0.5f;
	// Use this for initialization
	void Start () {
		offset = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		_billboard.transform.position = _start.transform.position;
		_billboard.transform.LookAt(_end.transform.position, Camera.mainCamera.transform.forward);
		_billboard.transform.localScale = Vector3.forward * Vector3.Distance(_start.transform.position, _end.transform.position) + Vector3.right * _billboard.transform.localScale.x + Vector3.up * _billboard.transform.localScale.y;
		
		offset += Time.deltaTime/cycleDuration;
		// With cycleDuration 0.5 and 0.02 s frames, the offset grows by 0.04 per frame and wraps
		// after 25 frames.
		if(offset > 1f){
			offset--; 
		}
		_billboard.renderer.material.SetTextureOffset("_MainTex", Vector2.right*offset);
	}
}
