using System;
using UnityEngine;

public class AnimatorEvents : MonoBehaviour
{
	public Action StartAttackEvent;
	public Action EndAttackEvent;
	
	public int AnimationAttackPhase; //0=null/idle, 1=idle to attack, 2=attack, 3=attack to idle
	public int AnimationAttackType; //0=axehead, 1=bomb

	private void Start() { }

	private void Update() { }

	//Animation Events
	public void OnAttackPhase(int phase)
	{
		// Phase arrives as type*10 + phase, so 12 means bomb (type 1) in attack phase 2.
		int nextPhase = phase % 10;

		// Both actions are called with no null check, so they must be assigned before animation
		// events fire.
		if (AnimationAttackPhase != 0 && nextPhase == 0) //attack to idle
			EndAttackEvent();

		if (AnimationAttackPhase == 0 && nextPhase != 0) //idle to attack
			StartAttackEvent();

		// This must come after the checks, which compare against the previous phase.
		AnimationAttackPhase = nextPhase; 
		AnimationAttackType = phase / 10;
	}

	public void OnThrow(int type)
	{
		if (type == 0) //axe head
		{
			SingletonBehaviour<CharacterManager>.Instance.AttackSystem.ThrowAxe();
		}
		else //bomb (type 1)
		{
			SingletonBehaviour<CharacterManager>.Instance.AttackSystem.ThrowGranade();
		}
	}
}
