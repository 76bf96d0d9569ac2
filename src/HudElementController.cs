using UnityEngine;

[AddComponentMenu("Utilities/HudElementController")]
[ExecuteInEditMode]
public class HudElementController : MonoBehaviour
{
	/// <summary>
	/// Each value names a screen border point used as a viewport anchor in AlignToScreen.
	/// </summary>
	public enum BorderPart : int { LeftBottom, LeftMiddle, LeftTop, TopMiddle, RightTop, RightMiddle, RightBottom, BottomMiddle }

	//Small utility script that enables us to pin object to another object, 
	//and also on any of screen borders.

	//other object to pin this one to
	public Transform ParentObject;
	//any of border pivots
	public bool IsHeightRelative;
	public bool IsWidthRelative;
	public bool IsScreenAligned;
	public BorderPart AlignPosition;
	//if this object should align with screen size
	//offset from where ever this object should be pinned
	public Vector3 ObjectRelativeOffset = Vector3.zero;
	//position offset from screen boreder part selected
	public Vector3 ScreenPositionOffset = Vector3.zero;
	//if the parent object is hud element, we can align it to its width
	public float WidthScale = 1;
	//same as width, only for height
	public float HeightScale = 1;
	//camera position z-offset
	public float Zdistance = 0.8f; 
	public float ZdistanceOffset;

	public bool Updated;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void LateUpdate()
	{
	}

	//Update position 
	public void UpdateElement()
	{
		// Keeps the element just beyond the near clip plane so the camera does not clip it;
		// ZdistanceOffset sets how far past it.
		Zdistance = Camera.main.nearClipPlane + ZdistanceOffset;

		// Screen alignment takes priority over pinning to ParentObject.
		if (IsScreenAligned)
		{
			transform.position = AlignToScreen();
		}
		else if (ParentObject != null)
		{
			transform.position = PinToObject();
		}
	}

	Vector3 AlignToScreen()
	{
		Vector3 position = Vector3.zero;

		switch (AlignPosition)
		{
			case BorderPart.LeftBottom:
				// Viewport space runs 0 to 1 from bottom left, so (0.5, 1) is the top middle of
				// the screen.
				position = new Vector3(0,	0,	Zdistance);
				break;

			case BorderPart.LeftMiddle:
				position = new Vector3(0,	0.5f,	Zdistance);
				break;

			case BorderPart.LeftTop:
				position = new Vector3(0,	1,	Zdistance);
				break;

			case BorderPart.TopMiddle:
				position = new Vector3(0.5f, 1,	Zdistance);
				break;

			case BorderPart.RightTop:
				position = new Vector3(1,	1,	Zdistance);
				break;

			case BorderPart.RightMiddle:
				position = new Vector3(1,	0.5f,	Zdistance);
				break;

			case BorderPart.RightBottom:
				position = new Vector3(1,	0,	Zdistance);
				break;

			case BorderPart.BottomMiddle:
				position = new Vector3(0.5f, 0,	Zdistance);
				break;
		}

		// The offset is also in viewport units, so 0.1 in x shifts the element by a tenth of the
		// screen width.
		return Camera.main.ViewportToWorldPoint(position + ScreenPositionOffset);
	}

	Vector3 PinToObject()
	{
		Vector3 position = Vector3.zero;

		// Without a renderer there are no bounds, so only the object-relative offset is applied
		// from the world origin.
		if(ParentObject.renderer != null)
		{
			var bounds = ParentObject.renderer.bounds;
			float width = bounds.size.x;
			float height = bounds.size.y;

			position = ParentObject.position;

			// A WidthScale of 1 moves the element one full bounds width along the parent's right
			// axis.
			if (IsWidthRelative) position += ParentObject.transform.right * width * WidthScale;
			
			if (IsHeightRelative)position += ParentObject.transform.up * height * HeightScale;

		}

		//offset relative to its own axis
		return position + transform.localToWorldMatrix.MultiplyVector(ObjectRelativeOffset);
	}
}
