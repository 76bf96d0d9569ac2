/*
 * Drags a content transform along its local z axis with vertical touch movement and moves a scroll
 * bar in the opposite direction. A touch records the start and arms movement, and each hold
 * applies that frame's delta. After release, a coroutine keeps applying the last delta at a speed
 * that falls by dampingForce per second.
 */
using UnityEngine;
using System.Collections;

public class MenuSwipeContent : Touchable
{
	public Vector3 prevPosition = Vector3.zero;
	public Vector3 deltaPosition = Vector3.zero;
	public Vector3 goalPosition = Vector3.zero;	
	
	public Transform SwipeTransform;
	
	public float maxOffset = 2f;
	public float minOffset = - 2f;
	public float offset;
	
	public float speed = 10;
	public float dampingForce = 1;
	
	public Transform BarTransform;
	
	public float barMaxOffset;
	public float barMinOffset;
	
	private bool isHold = false;
	private bool movmentStart = false;
	
	private float slowSpeed;
	
	void Start()
	{
	}
	
	void Update()
	{			
			if(!isHold && movmentStart)
			{ 
				slowSpeed = speed;
				
				StopCoroutine("DampMovment");
				StartCoroutine("DampMovment");
				
				movmentStart = false;
			}
			
			// OnHold must set this again before the next Update; otherwise the content counts as
			// released and damping starts.
			isHold = false;
	}
	
	
	public override void OnTouch ()
	{		
	}
	
	public override void OnTouch (Vector3 position)
	{

		prevPosition = position;		
		isHold = true;
		movmentStart = true;
		
		slowSpeed = 0.0f;
	}
	
	public override void OnHold (Vector3 position)
	{
		if(movmentStart)
		{
			base.OnHold (position);

			deltaPosition = position - prevPosition;			
			UpdatePosition(speed);		
			
			prevPosition = position;
			isHold = true;
		}
	}
	
	IEnumerator DampMovment()
	{
		while(slowSpeed > 0)
		{		
			UpdatePosition(slowSpeed);
			slowSpeed -= dampingForce * Time.deltaTime;
			
			yield return 0;
		}
	}
	
	public void UpdatePosition(float multiplier)
	{		
		Vector3 newPosition = SwipeTransform.localPosition;
		
		// The lerp covers multiplier times deltaTime of the step. For example, speed 10 at 0.02 s
		// moves 0.2 of the vertical delta.
		newPosition.z = Mathf.Lerp(SwipeTransform.localPosition.z,SwipeTransform.localPosition.z + deltaPosition.y, multiplier * Time.deltaTime);
		
		newPosition.z = Mathf.Clamp(newPosition.z,minOffset,maxOffset);
		
		SwipeTransform.localPosition = newPosition;
		
		// Position as a fraction of the range, from 0 at minOffset to 1 at maxOffset.
		float t_bar = ((newPosition.z-minOffset)/(maxOffset-minOffset));
		
		newPosition = BarTransform.localPosition;		
		// The bar moves opposite to the content: content at maxOffset (t_bar 1) puts the bar at
		// barMinOffset.
		newPosition.z = barMinOffset + (barMaxOffset - barMinOffset)*(1-t_bar);
		
		BarTransform.localPosition = newPosition;
	}
}
