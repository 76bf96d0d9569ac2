/*
 * A coin or item in the level that hides on contact and comes back three seconds later, and that
 * can also fly into a HUD slot. OnTriggerEnter hides the renderers and disables the collider, and
 * the invoked Reset restores them along with the position captured in Start. MoveToTarget swaps to
 * the HUD renderer and lets Update ease position, scale and rotation toward the target until each
 * one snaps into place. A static Particle setter keeps a single shared effect playing.
 */
using UnityEngine;


public class Collectable : MonoBehaviour
{
	public Transform displayObject;
	
	public Transform hudDisplayObject;
	
	public GameObject Wave;

	// Particle
	#region Particle
	private static ParticleSystem _Particle;

	#endregion

	public Animation animation;
	[HideInInspector]
	public AnimationState idleAnimation
	{
		// Looked up by clip name; Awake and Reset check the result before changing its speed.
		get { return animation.animation["Coin loop anim"]; }
	}
	
	// MoveToTarget
	#region MoveToTarget
	
	private Quaternion displayObjectOrginalRotation = Quaternion.identity;
		
	private Vector3 _targetLocalScale = Vector3.zero;

	private Vector3 _targetLocalPosition = Vector3.zero;

	private bool _moveToTargetEnabled = false;

	public float ToTargetSpeed = 4;
	
	#endregion

	private Vector3 initialPosition;

	public GameObject prefab;
	
	private GameObject shineEffect;
	
	public bool DontHideObject;

	/// <summary>
	/// Only one shared effect plays at a time: the previous one is stopped and hidden before the
	/// new one starts, and the value must be non-null because its renderer is enabled
	/// unconditionally.
	/// </summary>
	public static ParticleSystem Particle
	{
		set
		{
			if (_Particle != null)
			{
				_Particle.Stop();
				_Particle.renderer.enabled = false;
			}
			
			_Particle = value;
			
			_Particle.renderer.enabled = true;
			_Particle.Play();
		}
	}
	
	private void Awake()
	{
		if (displayObject != null)
		{
			displayObjectOrginalRotation = displayObject.transform.localRotation;
		}

		if (animation && idleAnimation)
		{
			idleAnimation.speed = 0.7f;
		}
	}

	private void Start()
	{
		initialPosition = transform.localPosition;
	}

	private void Update()
	{
		if (_moveToTargetEnabled)
		{
			// Lerp by deltaTime * ToTargetSpeed covers a fixed share of the remaining gap each
			// frame, about 6.7% at 60 fps with speed 4, so it never lands exactly; the snaps below
			// finish each move.
			transform.localPosition = Vector3.Lerp(transform.localPosition, _targetLocalPosition,
				Time.deltaTime * ToTargetSpeed);

			transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity,
				Time.deltaTime * ToTargetSpeed);

			transform.localScale = Vector3.Lerp(transform.localScale, _targetLocalScale, Time.deltaTime * ToTargetSpeed);

			displayObject.localRotation = Quaternion.Slerp(displayObject.localRotation, displayObjectOrginalRotation,
				Time.deltaTime * ToTargetSpeed);

			if ((transform.localPosition - _targetLocalPosition).magnitude < 0.001f)
			{
				transform.localPosition = _targetLocalPosition;
			}

			if ((transform.localScale - _targetLocalScale).magnitude < 0.01f)
			{
				transform.localScale = _targetLocalScale;
			}

			if (Quaternion.Angle(transform.localRotation, Quaternion.identity) < 0.5f)
			{
				transform.localRotation = Quaternion.identity;
			}

			if (Quaternion.Angle(displayObject.localRotation, displayObjectOrginalRotation) < 0.5f)
			{
				displayObject.localRotation = displayObjectOrginalRotation;
			}
			else if (Quaternion.Angle(displayObject.localRotation, displayObjectOrginalRotation) < 10)
			{
				displayObject.renderer.enabled = false;
				hudDisplayObject.renderer.enabled = true;
			}

			// Exact equality holds only after all four snaps have fired, and it ends the easing.
			if (transform.localPosition == _targetLocalPosition && transform.localScale == _targetLocalScale &&
				transform.localRotation == Quaternion.identity &&
				displayObject.localRotation == displayObjectOrginalRotation)
			{
				_moveToTargetEnabled = false;
			}
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.name == "Magnet")
		{
			return;
		}
		
		if (other.name == "PlayerMagnet")
		{
			return;
		}

		// A wave collider only collects objects named Item(Clone).
		if (other.name == "wave" && this.name != "Item(Clone)")
		{
			return;
		}

		if (other.name == "bullets")
		{
			return;
		}

		if (displayObject != null && !DontHideObject)
		{
			displayObject.renderer.enabled = false;
		}

		if (renderer != null)
		{
			renderer.enabled = false;
		}

		// Disabling the collider stops repeat triggers until Reset runs.
		collider.enabled = false;

		Invoke("Reset", 3);
	}

	public void Reset()
	{
		transform.localPosition = initialPosition;

		if (animation && idleAnimation)
		{
			idleAnimation.speed = 0.7f;
		}

		if (displayObject != null && !DontHideObject)
		{
			displayObject.renderer.enabled = true;
		}

		if (renderer != null)
		{
			renderer.enabled = true;
		}

		collider.enabled = true;
	}


	#region MoveToTarget

	public void MoveToTarget(Vector3 localPosition, Vector3 localScale)
	{
		_moveToTargetEnabled = true;
		_targetLocalScale = localScale;
		_targetLocalPosition = localPosition;
		
		// Both display renderers must be assigned before this is called.
		SetToHud();
	}

	#endregion

	public void SetToHud()
	{
		displayObject.renderer.enabled = false;
		hudDisplayObject.renderer.enabled = true;
	}
}
