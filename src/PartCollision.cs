/*
 * Reports one body part's trigger contacts. Entering passes the part's name and the collider to
 * the CharacterCollision on the root. Both enter and exit record the other collider's name and
 * position. That record stays set for collisionTime after the latest event, and then FixedUpdate
 * clears it.
 */
using UnityEngine;

public class PartCollision : MonoBehaviour {
	
	CharacterCollision parent;
	public bool IsColliding;
	public string CollsitionWith;
	public Vector3 CollisionPosition = Vector3.zero;
	
	float _collisionTimer = 0f;
	float collisionTime = 0.1f;
	
	void Start(){
		parent = transform.root.GetComponent<CharacterCollision>();
	}
	
	void Update () {}
	
	void FixedUpdate(){
		
		if (_collisionTimer > 0)  {
            _collisionTimer -= Time.fixedDeltaTime;

            if (_collisionTimer <= 0) {
                CollsitionWith = string.Empty;
                IsColliding = false;
            }
        }
		
	}
	
	void OnTriggerEnter(Collider other){

        parent.OnPartCollisionEnter(name, other);
		CollectInfo(other);
	}
	void OnTriggerExit(Collider other){

		IsColliding = false;
		CollectInfo(other);
	}
	
	void OnCollisionEnter(Collision collision){
		
	}
	
	void CollectInfo(Collider other){
		IsColliding = true;
        CollsitionWith = other.name;
        CollisionPosition = other.transform.position;
		_collisionTimer = collisionTime;
	}
	
}
