/*
 * Turns a skater into a ragdoll when an object named Player enters its trigger. It adds 25 coins,
 * leaves only Ragdoll-layer colliders enabled, wakes and zeroes the rigidbodies under it, stops
 * the animation and knocks the root body with an impulse based on the player's velocity. Reset
 * runs after resetTime seconds or when the component is disabled. It puts the root body back in
 * place, puts the bodies to sleep and restores the animation, the trigger and the gravity saved at
 * Start.
 */
using UnityEngine;

public class OtherSkateScript : MonoBehaviour {
	public Rigidbody rootRigidbody;
	public float collForce = 1000;
	public float resetTime = 3;
	
	private bool IsInit = true;
	
	private Vector3 orginalPosition = Vector3.zero;
	private Vector3 orginalGravity = Vector3.zero;
	// Use this for initialization
	void Start () {
		orginalPosition = rootRigidbody.transform.localPosition;
		// The scene's gravity, which the hit tilts and Reset puts back.
		orginalGravity = Physics.gravity;
		
		Rigidbody[] rigids = gameObject.GetComponentsInChildren<Rigidbody>();

		foreach(Rigidbody t in rigids){
			t.Sleep();
		}
	}
	
	void OnTriggerEnter(Collider other){
		if(other.gameObject.name != "Player") return;
		NGuiHud.AddCoin(25);
		Vector3 dir = (transform.position - other.transform.position).normalized;
		
		Physics.gravity = Vector3.zero;
				
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
		collider.enabled = false;
		foreach(Collider coll in colliders){
			
			if(coll.gameObject.layer == LayerMask.NameToLayer("Ragdoll")){
				coll.enabled = true;
			}else{
				coll.enabled = false;
			}
		}
		
		// Gravity is set scene-wide along this skater's down axis at 10 units, which affects every
		// rigidbody in the scene until Reset.
		Physics.gravity = transform.up*-10;
		
		Rigidbody[] rigids = gameObject.GetComponentsInChildren<Rigidbody>();
		
		foreach(Rigidbody t in rigids){
			
			t.WakeUp();
			t.velocity = Vector3.zero;
			t.angularVelocity = Vector3.zero;

		}
		
		gameObject.animation.enabled = false;
		
		Vector3 vel = SingletonBehaviour<PlayerMove>.Instance.rigidbody.velocity;
		// Example with collForce 1000, player velocity (0,0,10) and up (0,1,0): the forward part
		// is (0,0,10000) and the upward part is 3*1000*10/2 = 15000, giving an impulse of
		// (0,15000,10000).
		rootRigidbody.AddForce(vel*collForce + 3*transform.up*collForce*vel.magnitude/2, ForceMode.Impulse);
		
		Invoke("Reset",resetTime);
		
	}
	
	void OnDisable(){
		IsInit = false;
		Reset();
	}

	void Reset(){
		
		Rigidbody[] rigids = gameObject.GetComponentsInChildren<Rigidbody>();
		rootRigidbody.transform.localPosition = orginalPosition;
		
		foreach(Rigidbody t in rigids){  
			t.Sleep();
		}
		
		gameObject.animation.enabled = true;
		collider.enabled = true;
		Physics.gravity = orginalGravity;
		
	}
	
}
