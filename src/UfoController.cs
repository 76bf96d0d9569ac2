using UnityEngine;

/// <summary>
/// The UFO event of the UFO world: its targets show while it runs.
/// </summary>
public class UfoController : MonoBehaviour
{
	public void StartUfo()
	{
		gameObject.SetActive(true);
		foreach (UfoTargetController target in GetComponentsInChildren<UfoTargetController>(true))
		{
			target.gameObject.SetActive(true);
		}
	}

	public void OnUfoEnd()
	{
		gameObject.SetActive(false);
	}
}
