/*
 * Animates a lightning beam onto a target. While jumping, it lerps the start transform onto the
 * target, waits jumpTime, then lerps the end transform there too. It destroys its own game object
 * once the end arrives or the target is gone. Start only begins a jump if a target was set
 * beforehand.
 */
using UnityEngine;

public class LightningMissile : MonoBehaviour {
	public Transform currentTarget;
	public Transform startTransform;
	public Transform endTransform;
	public bool isJumping;
	private float _jumpTimer;
	public float laserRadius = 18f;
	public float laserSpeed = 50f;
	public float jumpTime = 0.5F;
	public float damage = 350f;
	public int ChainLength = 1;
	private bool isLaserConnected;
	private Transform targetEnemy;
	private Vector3 startPosition = Vector3.zero;
	
	
	protected void Start () {
		
		if (currentTarget != null)
		{
			isJumping = true;
			startPosition = transform.position;
			
			targetEnemy = currentTarget;
		}
	}

	protected void Update(){
		if(isJumping){
			// In Unity a destroyed target compares equal to null, so losing the target ends the
			// beam.
			if(currentTarget == null){
				ConnectionEnd();
				return;
			}
			if(isLaserConnected){
				// Once connected, the start transform follows the moving target every frame.
				startTransform.position = currentTarget.position;
				_jumpTimer-= Time.deltaTime;
				if(_jumpTimer<=0){
					// Lerp clamps its factor at 1, so at speed 50 any frame longer than 0.02
					// seconds snaps straight to the target.
					endTransform.position = Vector3.Lerp(endTransform.position,currentTarget.position,Time.deltaTime*laserSpeed);
					if((endTransform.position - currentTarget.position).magnitude<1){
						ConnectionEnd();
					}
					
				}
			}else{
				startTransform.position = Vector3.Lerp(startTransform.position,currentTarget.position,Time.deltaTime*laserSpeed);
				if((startTransform.position - currentTarget.position).magnitude<1){
					isLaserConnected = true;
					// Sets the delay before the end transform begins to follow.
					_jumpTimer = jumpTime;
					
					
					Debug.Log("LaserConnected");
					
					ChainLaser();
				}
				
			}
		}
	}
	
	public void BreakConnection()
	{	
	}
	
	public void ChainLaser()
	{		
		ChainLength--;
		if(ChainLength>0){
			Transform parent = transform.parent; 
			Transform nextTarget = null;
			
			if(nextTarget!=null){
			}
		}
	}
	
	private void ConnectionEnd()
	{
		endTransform.position = transform.position;
		startTransform.position = transform.position;
		isJumping = false;
		isLaserConnected = false;
		Destroy(gameObject);
	}
}
