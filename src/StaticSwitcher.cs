/*
 * Editor context-menu tool that sets or clears isStatic on scene objects chosen by tag, layer,
 * exact name, name substring or an explicit list. Each non-empty filter runs in turn and stores
 * its matches in the shared go field, which Loop then walks, so an object matching several filters
 * is set more than once.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticSwitcher : MonoBehaviour {

	#region Lista
	
	[Header("Lista")]
	public bool GameObjectList;
	public GameObject[] Objects;
	
	#endregion
	
	#region Stringi
	
	[Header("Stringi")]
	public string Tag = string.Empty;
	public string Layer = string.Empty;
	public string Name = string.Empty;
	public string NameContain = string.Empty;
	GameObject[] go;
	
	#endregion
	
	[ContextMenu("Set Static")]
	void SetStatic() 
	{
		CheckMethod(true);
	}
		
		[ContextMenu("Unset Static")]
	void UnsetStatic() 
	{
		CheckMethod(false);
	}
	
	void CheckMethod(bool SetorUnset)
	{
		if (Tag != string.Empty)
		{
			// FindGameObjectsWithTag throws if the tag is not defined.
			go  = GameObject.FindGameObjectsWithTag (Tag);
			Loop(SetorUnset);
		}
		if (Layer != string.Empty)
		{
			// Starts from every active object and removes the ones that do not match; the i--
			// rechecks the element that shifts into the removed slot. An unknown layer name gives
			// -1, so nothing matches.
			List<GameObject> go2 = new List<GameObject>((FindObjectsOfType(typeof(GameObject))) as GameObject[]);
			for (int i =0; i < go2.Count; i++) 
			{
				if (go2[i].layer != LayerMask.NameToLayer(Layer))
				{
					go2.Remove(go2[i]);
					i--;
				}
			}
			go = go2.ToArray();
			Loop(SetorUnset);
		}
		
		if (Name != string.Empty)
		{
			List<GameObject> go2 = new List<GameObject>((FindObjectsOfType(typeof(GameObject))) as GameObject[]);
			for (int i =0; i < go2.Count; i++) 
			{
				if (go2[i].name != Name)
				{
					go2.Remove(go2[i]);
					i--;
				}
			}
			go = go2.ToArray();
			Loop(SetorUnset);
		}
		
		
		if (NameContain != string.Empty)
		{
			List<GameObject> go2 = new List<GameObject>((FindObjectsOfType(typeof(GameObject))) as GameObject[]);
			for (int i =0; i < go2.Count; i++) 
			{
				if (!go2[i].name.Contains(NameContain))
				{
					go2.Remove(go2[i]);
					i--;
				}
			}
			go = go2.ToArray();
			Loop(SetorUnset);
		}
			if (GameObjectList)
			{
			for (int i =0; i < Objects.Length; i++) 
			{
				Objects[i].isStatic = SetorUnset;
			}
		}
	}
	
	void Loop(bool setstat)
	{
		for (int i = 0; i < go.Length; i++) 
		{
			go[i].gameObject.isStatic = setstat;
		}
	}
}
