using UnityEngine;

/// <summary>
/// A UFO target: a touch scores it like a broken obstacle and takes it away.
/// </summary>
public class UfoTargetController : MonoBehaviour
{
	public void Touched()
	{
		SingletonBehaviour<NGuiHud>.Instance.AddBonusPoints(20, transform.position);
		gameObject.SetActive(false);
	}
}
