using UnityEngine;

/// <summary>
/// The boss of the boss battle; killing it scores and ends the battle.
/// </summary>
public class BossController : MonoBehaviour
{
	public void Kill()
	{
		SingletonBehaviour<NGuiHud>.Instance.AddBonusPoints(100, transform.position);
		SingletonBehaviour<GameManager>.Instance.EndBossBattle();
	}
}
