using UnityEngine;

[AddComponentMenu("Utilities/HudPositionController")]
[ExecuteInEditMode]
public class HudPositionController : MonoBehaviour
{
	public Vector3 PositionOffset = Vector3.zero;

	// Use this for initialization
	void Start () 
	{
		//front of camera
		Vector3 cameraFront = Camera.main.transform.position;
		// One unit in front of the camera.
		cameraFront += Camera.main.transform.forward;

		transform.position = cameraFront;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetControllerPosition()
	{
		UpdateController();
		// Parented after placing, so the element then follows the camera.
		transform.parent = Camera.main.transform;
	}	

	public void UpdateController()
	{
		if (Camera.main != null)
		{
			Vector3 cameraFront = Camera.main.transform.position;
			cameraFront += Camera.main.transform.forward;

			cameraFront += PositionOffset.x * Camera.main.transform.right + PositionOffset.y * Camera.main.transform.up + PositionOffset.z * Camera.main.transform.forward;

			transform.position = cameraFront;

			// Looks at a point ahead of it along the camera's forward, which turns the element's
			// forward along the camera's forward so it shows face-on to the camera.
			transform.LookAt(transform.position + Camera.main.transform.forward, Camera.main.transform.up);
		}
	}
}
