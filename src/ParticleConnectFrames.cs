using UnityEngine;

/// <summary>
/// Stretches a billboard from _start to _end and picks a random frame of a vertical texture strip
/// every frameDuration.
/// </summary>
public class ParticleConnectFrames : MonoBehaviour {

	public GameObject _start;
	public GameObject _end;
	public GameObject _billboard;
	private float timer_offset;
	private float offset;
	private float scale;
	public float frameDuration = 0.1f;
	public float scaleSpeed = 4f;
	public int frameCount = 8;
	
	// Use this for initialization
	void Start () {
		timer_offset = 0f;
		scale = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		_billboard.transform.position = _start.transform.position;
		_billboard.transform.LookAt(_end.transform.position, Camera.mainCamera.transform.forward);
		// Z scale is the point distance, so a mesh one unit long in Z spans the gap; X and Y keep
		// their current scale.
		_billboard.transform.localScale = Vector3.forward * Vector3.Distance(_start.transform.position, _end.transform.position) + Vector3.right * _billboard.transform.localScale.x + Vector3.up * _billboard.transform.localScale.y;
		
		// Horizontal tiling shrinks at scaleSpeed per second and wraps to 1 below 0.2; at 4 per
		// second that is about 0.2 s per cycle. Vertically one frame of the strip shows.
		scale = scale - Time.deltaTime*scaleSpeed;
		_billboard.renderer.material.SetTextureScale("_MainTex", Vector2.right*scale + Vector2.up*(1f/frameCount));
		
		if(scale < 0.2){
			scale = 1;
		}
		
		timer_offset += Time.deltaTime;
		
		if(timer_offset > frameDuration){
		
			// A random frame index times 1/frameCount; with 8 frames the offsets are 0, 0.125 …
			// 0.875.
			offset = (int)(Random.value*frameCount)%frameCount*1f/frameCount;
			_billboard.renderer.material.SetTextureOffset("_MainTex", Vector2.up*offset);
			
			timer_offset = 0f;
			if(offset > 1f){
				offset = 0f;
			}
		}
	}
}
