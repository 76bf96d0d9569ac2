/*
 * Base for touchable menu buttons that show a highlight mesh while marked. Start hides the
 * highlight before calling Init, the hook for subclasses.
 */
using UnityEngine;

public abstract class MenuButton : Touchable {
	bool mMarked;
	
	[HideInInspector]
	public bool 			Marked											
	{	
		get { return mMarked; }
		set { mMarked = value; }	
	}
	
	public bool 			remainMarked;	
	public Material 		activeMaterial;	
	public MeshRenderer		activeMesh;
	public Material 		normalMaterial;
	public bool				mark = true;	
	
	
	void Start()
	{
		if(activeMesh != null)
			activeMesh.renderer.enabled = false;		
		
		Init();
	}
	
	protected virtual void Init() 
	{
	}	
	
	public void Mark()
	{
		// With mark off, Mark does nothing, while Unmark still hides the highlight.
		if(mark == false)
			return;
		
		if(activeMesh != null)
			activeMesh.renderer.enabled = true;
		
		Marked = true;
	}
	
	public void Unmark()
	{
		if(activeMesh != null)
			activeMesh.renderer.enabled = false;
		
		Marked = false;
	}
}
