/*
 * Runs in the editor as well as in play; after movement each frame, it keeps this object at the
 * main camera's position plus Offset in camera axes, facing the camera's forward with its up.
 */
using UnityEngine;



    [ExecuteInEditMode]
    public class CameraAligmentController : MonoBehaviour
    {
        public Vector3 Offset = Vector3.zero;

        void Start()
        {
	
        }

	
        void LateUpdate ()
        {
            transform.position = Camera.main.transform.position + Camera.main.transform.localToWorldMatrix.MultiplyVector(Offset);
            transform.LookAt(transform.position + Camera.main.transform.forward, Camera.main.transform.up);
        }
    }
