/*
 * Runs the player character during a run. SetCharacter spawns the prefab chosen in the menu under
 * Model, finds hand and grenade bones by name suffix and passes the weapon holders to AttackSystem
 * through SwitchWeapon. After that, ChosenWeapon indexes both the weapon children and the stats
 * table. LateUpdate adds points and counts down the magnet and multiplier timers, but only while
 * the player is alive and the game state is Run. Damage goes through UpdateRage or UpdateLife into
 * OnDeath, which calls Respawn when immortal and Finish otherwise, while the On*World handlers
 * switch input flags and camera targets as world segments begin and end.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// An empty menu path keeps this component out of Unity's Add Component menu.
/// </summary>
[AddComponentMenu("")]
public class CharacterManager : SingletonBehaviour<CharacterManager>
{
	public PlayerAttack AttackSystem;
	public GameObject[] characters;

	public GameObject Ufo;
	public GameObject SpaceUfo;
	public GameObject Model;
	public Transform UfoTrail;
	public Transform SpaceUfoTrail;
	public CameraTargets Cameras;
	public GameObject chosenCharacter;
	public GameObject Magnet;
	public float MagnetTimer;

	public Transform JetPackParent;
	public Transform JetPackTool;
	public ParticleSystem[] jetPackParticle;

	public Transform JetWingsTool;
	public ParticleSystem[] JetWingsParticle;


	public Transform MotorTool;

	public ParticleSystem SmashParticle;
	public bool HitDeath;

	private Transform chosenTool;
	private Vector3 chosenToolPosition;
	private Quaternion chosenToolRotation;

	public int activeCharacter;

	public Upgrades CharacterUpgrades;
	/// <summary>
	/// One row per weapon, read by WeaponStats, Damage and WeaponScoreMultiplier at index
	/// ChosenWeapon, so ChosenWeapon must stay between 0 and 11. For example, weapon 2 gives Damage
	/// 2 and CritChance 0.15. Every row has ScoreMulitplier 1.
	/// </summary>
	private WeaponStats[] _weaponStats = new WeaponStats[]
	{
		new WeaponStats {Speed = 1, MaxAmmo = 1, ReloadTime = 1, Damage = 1, CritChance = 0.05f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 2, MaxAmmo = 2, ReloadTime = 1, Damage = 1, CritChance = 0.1f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 2, MaxAmmo = 2, ReloadTime = 1, Damage = 2, CritChance = 0.15f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 2, MaxAmmo = 2, ReloadTime = 2, Damage = 2, CritChance = 0.2f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 2, MaxAmmo = 2, ReloadTime = 2, Damage = 3, CritChance = 0.2f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 3, MaxAmmo = 2, ReloadTime = 2, Damage = 3, CritChance = 0.25f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 3, MaxAmmo = 2, ReloadTime = 3, Damage = 4, CritChance = 0.25f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 3, MaxAmmo = 3, ReloadTime = 3, Damage = 4, CritChance = 0.25f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 3, MaxAmmo = 3, ReloadTime = 3, Damage = 4, CritChance = 0.3f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 4, MaxAmmo = 4, ReloadTime = 3, Damage = 3, CritChance = 0.35f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 4, MaxAmmo = 4, ReloadTime = 3, Damage = 4, CritChance = 0.4f, ScoreMulitplier = 1},
		new WeaponStats {Speed = 4, MaxAmmo = 4, ReloadTime = 4, Damage = 4, CritChance = 0.5f, ScoreMulitplier = 1},

	};

	public WeaponStats WeaponStats
	{
		get { return _weaponStats[ChosenWeapon]; }
	}

	public int Damage
	{
		get { return _weaponStats[ChosenWeapon].Damage; }
	}

	public int WeaponScoreMultiplier
	{
		get { return _weaponStats[ChosenWeapon].ScoreMulitplier; }
	}

	/// <summary>
	/// Life is the number of hearts shown by NGuiHud. OnRunStart sets MaxLife to BaseMaxLife +
	/// MaxLifePerLevel * energy upgrade level, so level 3 gives 2 + 1 * 3 = 5.
	/// </summary>
	public int Life = 5;
	public int MaxLife = 5;
	public int BaseMaxLife = 2;
	public int MaxLifePerLevel = 1;
	/// <summary>
	/// Number of Immortality uses the player has left. Each use lowers it by one and saves it to
	/// UserData.upgradeLevel_immortal, and OnRunStart reads it back.
	/// </summary>
	public int ImmortalityNumber = 100;

	/// <summary>
	/// OnRunStart computes MultiplierTime as BaseMultiplierTime + BaseMultiplierPerLevel *
	/// multiplier level, so level 2 gives 5 + 1.5 * 2 = 8 seconds.
	/// </summary>
	public float BaseMultiplierTime = 5f;	
	public float BaseMultiplierPerLevel = 1.5f;

	public float MultiplierTime = 10f;
	private float _MultiplierTimer = 0;
	public float ImmortalTime = 10f;
	/// <summary>
	/// SetImmortal sets this to ImmortalTime and RemoveImmortal sets it to 0. While it is positive,
	/// AddPowerUp does not restart the HUD immortality timer.
	/// </summary>
	public float _ImmortalTimer = 0;

	private PlayerMove CharacterMovment;
	public MecanimController _animatorController;

	public GameObject TrailLeft;
	public GameObject TrailRigt;

	public ParticleSystem FireLeft;
	public ParticleSystem FireRight;
	public ParticleSystem Dust;

	public GameObject CollectEffectPrefab;
	private ObjectCache CollectEffectsPool;
	
	/// <summary>
	/// _skills has to be assigned before SetSkill runs, because SetSkill reads
	/// _skills.IsUsingSkill. The pool starts with three collect effects.
	/// </summary>
	void Awake()
	{
		_skills = GetComponent<CharacterSkills>();
		_animatorController = GetComponent<MecanimController>();

		CollectEffectsPool = new ObjectCache(CollectEffectPrefab, 3);

		SetSkill(ChosenSkill);
	}

	/// <summary>
	/// Takes a pooled effect, moves it to the prefab's parent and local position, and calls
	/// Stop(true) before Play(true). That restarts the effect from the beginning even if it is
	/// still playing from an earlier pickup.
	/// </summary>
	public void OnCollect()
	{
		ParticleSystem effect = CollectEffectsPool.GetFirstElement().GetComponent<ParticleSystem>();
		effect.gameObject.SetActive(true);
		effect.transform.parent = CollectEffectPrefab.transform.parent;
		effect.transform.localPosition = CollectEffectPrefab.transform.localPosition;
		effect.Stop(true);
		effect.Play(true);
	}

	public ParticleSystem Energy;
	public ParticleSystem LifeUp;
	public ParticleSystem DieEffect;
	public ParticleSystem ImmportalParticles;

	public ParticleSystem ChangeLineParticleLeft;
	public ParticleSystem ChangeLineParticleRight;

	public ParticleSystem LandingParticles;
	public ParticleSystem HitParticles;
	public ParticleSystem JetWingsParticles;
	public ParticleSystem SwipeDownParticles;
	public ParticleSystem JumpParticles;

	public ParticleSystem MaleSpawnParticles;
	public ParticleSystem FemaleSpawnParticles;

	//particles
	public GameObject SacredGroundEffectPrefab;


	// Use this for initialization
	void Start()
	{
		// Start runs after every Awake, so PlayerMove.Instance is set by now. OnMenu(true) reads
		// chosenCharacter.name, so chosenCharacter must already be assigned.
		CharacterMovment = PlayerMove.Instance;
		SetImmortalEffects(false);

		OnMenu(true);

		NGuiHud.Instance.MultiplierLabel.text = "x" + NGuiHud.AchievementsMultiplier;
		NGuiHud.Instance.SetHearts(Life);
	}

	public bool IsImmortal = false;
	public bool canDestroyObstacles;

	public float _addPointTimer = 0;
	public float AddPointTime = 0.1f;

	/// <summary>
	/// With AddPointTime at 0.1, a point is added about every tenth of a second, roughly 10 per
	/// second. The timer still resets while the tutorial is running, but no points are added until
	/// TutorialController.IsDone.
	/// </summary>
	private void LateUpdate()
	{
		if (IsDead == false && GameManager.Instance.State == GameManager.EGameState.Run)
		{
			if (_addPointTimer > 0)
			{
				_addPointTimer -= Time.deltaTime;
			}
			else
			{
				if (TutorialController.IsDone)
				{
					NGuiHud.AddPoints();
				}

				_addPointTimer = AddPointTime;
			}

			// The magnet and double points last as long as AddPowerUp set their timers.
			if (MagnetTimer > 0)
			{
				MagnetTimer -= Time.deltaTime;
				if (MagnetTimer <= 0) Magnet.SetActive(false);
			}

			if (_MultiplierTimer > 0)
			{
				_MultiplierTimer -= Time.deltaTime;
				if (_MultiplierTimer <= 0)
				{
					// When double points runs out, the point multiplier goes back to 1 and the
					// label shows only the achievements multiplier.
					GameManager.Instance.PointMultiplier = 1;
					NGuiHud.Instance.MultiplierLabel.text = "x" + NGuiHud.AchievementsMultiplier;
				}
			}
		}
	}

	/// <summary>
	/// If no prefab was chosen in the menu, the first child already under Model is kept as the
	/// character.
	/// </summary>
	public void SetCharacter()
	{
		if (MenuCharacters.chosenPrefab != null)
		{
			// DestroyImmediate removes the child at once, so childCount drops and the loop ends. A
			// deferred Destroy would leave the child in place until the end of the frame, and the
			// loop would never finish.
			while (Model.transform.childCount > 0)
				DestroyImmediate(Model.transform.GetChild(0).gameObject);

			chosenCharacter = Instantiate(MenuCharacters.chosenPrefab) as GameObject;

			chosenCharacter.name = MenuCharacters.chosenPrefab.name;
			chosenCharacter.transform.parent = Model.transform;
			chosenCharacter.transform.localPosition = Vector3.zero;
			chosenCharacter.transform.localRotation = Quaternion.identity;
			chosenCharacter.transform.localScale = new Vector3(1, 1, 1);

			// Only the first SkinnedMeshRenderer found is moved to the Character layer.
			chosenCharacter.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = LayerMask.NameToLayer("Character");

			GameObject[] Bones;
			
			// Bones are matched by name suffix and the first match is used. A character named
			// exactly "Male" fills the Male holders, and any other name fills the Female holders.
			Bones = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("LeftHand")).Select(j => j.gameObject).ToArray();
			if (Bones.Length > 0)
			{
				if (chosenCharacter.name == "Male")
				{
					MaleVikingWeaponsLeft = Bones[0].transform.FindChild("weapons");
				}
				else
				{
					FemaleVikingWeaponsLeft = Bones[0].transform.FindChild("weapons");
				}
			}

			Bones = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("Grenade")).Select(j => j.gameObject).ToArray();
			if (Bones.Length > 0)
			{
				AttackSystem.GrenadeOrigin = Bones[0].transform;
			}

			Bones = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("RightHand")).Select(j => j.gameObject).ToArray();
			if (Bones.Length > 0)
			{
				

				if (chosenCharacter.name == "Male")
				{
					MaleVikingWeaponsRight = Bones[0].transform.FindChild("weapons");
				}
				else
				{
					FemaleVikingWeaponsRight = Bones[0].transform.FindChild("weapons");
				}
			}

			// Every weapon is hidden here, so SwitchWeapon then leaves only the chosen index
			// visible in each hand.
			if (chosenCharacter.name == "Male")
			{
				foreach (Transform weapon in MaleVikingWeaponsRight)
				{
					weapon.gameObject.SetActive(false);
				}

				foreach (Transform weapon in MaleVikingWeaponsLeft)
				{
					weapon.gameObject.SetActive(false);
				}

				MaleSpawnParticles.Play();

			}
			else
			{
				foreach (Transform weapon in FemaleVikingWeaponsRight)
				{
					weapon.gameObject.SetActive(false);
				}

				foreach (Transform weapon in FemaleVikingWeaponsLeft)
				{
					weapon.gameObject.SetActive(false);
				}

				FemaleSpawnParticles.Play();

			}

			// The animator is told about the new character first, then the weapon is re-applied to
			// the new holders, and only then does AttackSystem receive the new character.
			GetComponent<MecanimController>().OnCharacterSwitch();
			SwitchWeapon(ChosenWeapon);
			AttackSystem.UpdateCharacterInfo(chosenCharacter);
		}
		else
		{
			chosenCharacter = Model.transform.GetChild(0).gameObject;
		}

		// In both branches, every plain MeshRenderer under the character is moved to the "Swiatlo"
		// layer.
		MeshRenderer[] mesh = chosenCharacter.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer m in mesh)
		{
			m.gameObject.layer = LayerMask.NameToLayer("Swiatlo");
		}

	}
	/// <summary>
	/// ShowCharacter and HideCharacter toggle the renderer of one entry in characters by array
	/// index.
	/// </summary>
	private void ShowCharacter(int id)
	{
		characters[id].renderer.enabled = true;
	}

	public int ChosenWeapon;
	public Transform MaleVikingWeaponsLeft;
	public Transform MaleVikingWeaponsRight; 
	public Transform FemaleVikingWeaponsLeft;
	public Transform FemaleVikingWeaponsRight;

	private void HideCharacter(int id)
	{
		characters[id].renderer.enabled = false;
	}

	/// <summary>
	/// The next index wraps using the right-hand child count. With 4 weapons, index 3 becomes (3 +
	/// 1) % 4 = 0.
	/// </summary>
	public void OnNextWeapon()
	{
		if (chosenCharacter.name == "Male")
		{
			int nextWeapon = ((ChosenWeapon + 1) % (MaleVikingWeaponsRight.childCount));
			SwitchWeapon(nextWeapon);
		}
		else
		{
			int nextWeapon = ((ChosenWeapon + 1) % (FemaleVikingWeaponsRight.childCount));
			SwitchWeapon(nextWeapon);
		}

	}

	/// <summary>
	/// The previous index wraps using the left-hand child count. With 4 weapons, index 0 becomes 3,
	/// so both hands need the same number of weapon children.
	/// </summary>
	public void OnPrevWeapon()
	{
		if (chosenCharacter.name == "Male")
		{
			int prevWeapon = (ChosenWeapon > 0 ? ChosenWeapon - 1 : MaleVikingWeaponsLeft.childCount - 1);
			SwitchWeapon(prevWeapon);
		}
		else
		{
			int prevWeapon = (ChosenWeapon > 0 ? ChosenWeapon - 1 : FemaleVikingWeaponsLeft.childCount - 1);
			SwitchWeapon(prevWeapon);
		}
	}

	/// <summary>
	/// The old weapon is hidden using ChosenWeapon before that field is updated at the end. If
	/// index equals ChosenWeapon, the weapon is hidden and then shown again, so it stays visible.
	/// </summary>
	public void SwitchWeapon(int index)
	{
		GameObject leftWeapon;
		GameObject rightWeapon;

		if (chosenCharacter.name == "Male")
		{
			MaleVikingWeaponsRight.GetChild(ChosenWeapon).gameObject.SetActive(false);
			
			rightWeapon = MaleVikingWeaponsRight.GetChild(index).gameObject;
			rightWeapon.SetActive(true);

			MaleVikingWeaponsLeft.GetChild(ChosenWeapon).gameObject.SetActive(false);
			leftWeapon = MaleVikingWeaponsLeft.GetChild(index).gameObject;
			leftWeapon.SetActive(true);
		}
		else
		{
			FemaleVikingWeaponsRight.GetChild(ChosenWeapon).gameObject.SetActive(false);
			
			rightWeapon = FemaleVikingWeaponsRight.GetChild(index).gameObject;
			rightWeapon.SetActive(true);

			FemaleVikingWeaponsLeft.GetChild(ChosenWeapon).gameObject.SetActive(false);
			leftWeapon = FemaleVikingWeaponsLeft.GetChild(index).gameObject;
			leftWeapon.SetActive(true);
		}

		AttackSystem.SetChosenWeapon(index, rightWeapon, leftWeapon);

		ChosenWeapon = index;
	}

	public int _rageMax = 500;
	public float _rageValue = 0;

	/// <summary>
	/// Rage starts at half the maximum. For example, max 500 gives a starting value of 250.
	/// </summary>
	public void SetRage(int max)
	{
		_rageMax = max;
		_rageValue = 0.5f * max;
	}

	/// <summary>
	/// During the tutorial, a hit of more than 20 can be absorbed if TutorialController.OnHit
	/// returns true. Death is checked before the cap is applied, and rage is capped only at
	/// _rageMax, never at 0. For example, 100 plus -150 gives -50, which calls OnDeath and returns
	/// false.
	/// </summary>
	public bool UpdateRage(float value, bool hit)
	{
		HitDeath = hit;

		if (value < -20f && TutorialController.Instance.OnHit())
		{
			SmoothFollow.Instance.StopShake();
		}
		else
		{
			_rageValue += value;
		}
		
		bool deathState = _rageValue <= 0;
		_rageValue = Mathf.Min(_rageValue, _rageMax);

		NGuiHud.Instance.UpdateRage(_rageValue / _rageMax);

		if (deathState)
		{
			OnDeath();
		}

		return !deathState;
	}

	/// <summary>
	/// Adds or removes one heart, keeping Life between 0 and MaxLife, and updates the HUD. Reaching
	/// 0 calls OnDeath. For example, Life 1 with remove set drops to 0 and the method returns
	/// false.
	/// </summary>
	public bool UpdateLife(bool remove, Transform heart = null)
	{
		if (!remove)
		{
			Life = Mathf.Min(Life + 1, MaxLife);
			NGuiHud.Instance.SetHearts(Life);
		}
		else
		{
			Life = Mathf.Max(Life - 1, 0);
			NGuiHud.Instance.SetHearts(Life);
		}
		
		bool deathState = (Life == 0 ? true : false);

		if (deathState)
		{
			OnDeath();
		}

		return !deathState;
	}

	public bool IsDead = false;
	/// <summary>
	/// The IsDead guard ignores any repeated death. When immortal, Respawn also removes
	/// immortality, so the next death goes on to Finish.
	/// </summary>
	public void OnDeath()
	{
		if (IsDead)
			return;
		
		Audio.Instance.AHitSound.Play();

		if (IsImmortal)
		{
			Respawn();
		}
		else
		{
			Finish();
		}
	}

	/// <summary>
	/// The coroutine is started by name so StopPlayerUp can stop it by the same name. Until then it
	/// raises the player 20 units per second.
	/// </summary>
	public void MovePlayerUp()
	{
		StartCoroutine("PlayerUp");
	}

	IEnumerator PlayerUp()
	{
		while (true)
		{
			transform.position += Vector3.up * 20f * Time.deltaTime;
			yield return 0;
		}
	}

	public void StopPlayerUp()
	{
		StopCoroutine("PlayerUp");
	}

	/// <summary>
	/// BonusLevel only shows its HUD timer while no magnet is running. A Magnet picked up while one
	/// is active does not extend it. DoublePoints always restarts its timer, but only shows a new
	/// HUD timer when none was running. Immortality spends one stored use and saves it.
	/// </summary>
	public void AddPowerUp(CollectableManager.PowerUpType powerUp)
	{
		switch (powerUp)
		{
			case CollectableManager.PowerUpType.BonusLevel:
				if (MagnetTimer <= 0)
				{
					NGuiHud.Instance.SetPowerUpTimer(powerUp, GameManager.Instance.BonusLevelTime);
				}
				break;

			case CollectableManager.PowerUpType.Magnet:
				if (MagnetTimer <= 0)
				{
					NGuiHud.Instance.SetPowerUpTimer(powerUp, GameManager.Instance.BonusLevelTime);
					MagnetTimer = GameManager.Instance.BonusLevelTime;
					Magnet.SetActive(true);
					
				}
			
				break;

			case CollectableManager.PowerUpType.DoublePoints:
				if (_MultiplierTimer <= 0)
				{
					NGuiHud.Instance.SetPowerUpTimer(powerUp, MultiplierTime);
				}
				
				_MultiplierTimer = MultiplierTime;
				GameManager.Instance.PointMultiplier = 2;
				NGuiHud.Instance.MultiplierLabel.text = "x" + (NGuiHud.AchievementsMultiplier + 2);

				break;

			case CollectableManager.PowerUpType.Immortality:
				if (ImmortalityNumber > 0)
				{
					Audio.Instance.DoubleTap.Play();

					if (_ImmortalTimer <= 0)
					{
						NGuiHud.Instance.SetPowerUpTimer(powerUp, ImmortalTime);
					}
					ImmortalityNumber--;
					UserData.upgradeLevel_immortal = ImmortalityNumber;
					UserData.Save();

					SetImmortal();
				}
	
				break;

		}
	}

	/// <summary>
	/// Immortality turns on the leg trails and makes the next OnDeath call Respawn instead of
	/// Finish.
	/// </summary>
	public void SetImmortal()
	{
		SetImmortalEffects(true);
		_ImmortalTimer = ImmortalTime;
		
		IsImmortal = true;
	}

	public void RemoveImmortal()
	{
		IsImmortal = false;
		SetImmortalEffects(false);
		_ImmortalTimer = 0;
	}

	private void SetImmortalEffects(bool enable)
	{
		TrailLeft.active = enable;
		TrailRigt.active = enable;
	}

	/// <summary>
	/// Turns every skinned renderer on the character back on before the heal effect plays.
	/// </summary>
	public void PlayRespawnEffect()
	{
		foreach (SkinnedMeshRenderer smr in chosenCharacter.GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			smr.enabled = true;
		}

		LifeUp.Play();
	}

	public UfoController UfoEvent;

	public void StartUfo()
	{
	}

	public bool IsUfoPlaying()
	{
		bool playing = false;

		return playing;
	}

	/// <summary>
	/// Moves Model back beside Ufo, under the same parent. With animations disabled, it is lifted
	/// 0.2 units on a jetpack and 0.4 units otherwise.
	/// </summary>
	public void ResetModel()
	{
		Model.transform.parent = Ufo.transform.parent;
		if (!WorldManager.Instance.DisableAnimations)
		{
			Model.transform.localPosition = Vector3.zero;
		}
		else
		{
			if (PlayerMove.instance.isJetPack)
			{
				Model.transform.localPosition = new Vector3(0, 0.2f, 0f);
			}
			else
			{
				Model.transform.localPosition = new Vector3(0, 0.4f, 0f);

			}
		}

		Model.transform.localRotation = Quaternion.identity;

		Ufo.SetActive(false);
		Audio.Instance.UfoLandingSound.Stop();
	}

	public void HideTool()
	{
		if (chosenTool != null)
		{
			chosenTool.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// SetTools can change chosenTool, so the stored local pose is applied to whichever tool it
	/// chooses.
	/// </summary>
	public void ShowTool()
	{
		if (chosenTool != null)
		{
			chosenTool.gameObject.SetActive(true);
			SetTools();
			chosenTool.localPosition = chosenToolPosition;
			chosenTool.localRotation = chosenToolRotation;
		}
	}

	/// <summary>
	/// The character needs a bone whose name ends in "Spine2", because the first match is indexed
	/// directly. With animations disabled, the motor is attached to the character root instead.
	/// Otherwise both tools are hidden and chosenTool is left as it was.
	/// </summary>
	void SetTools()
	{
		if (CharacterMovment.isJetPack)
		{
			JetPackTool.gameObject.SetActive(true);
			MotorTool.gameObject.SetActive(false);
			JetPackTool.parent =  chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("Spine2")).Select(j => j.transform).ToArray()[0];
			chosenTool = JetPackTool;
		}
		else if (WorldManager.Instance.DisableAnimations)
		{
			JetPackTool.gameObject.SetActive(false);
			MotorTool.gameObject.SetActive(true);
			MotorTool.parent = chosenCharacter.transform;
			chosenTool = MotorTool;
		}
		else
		{
			JetPackTool.gameObject.SetActive(false);
			MotorTool.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Even when disabling, this re-attaches the jetpack to the spine bone and makes it chosenTool.
	/// SetJetWings works the same way for the wings.
	/// </summary>
	public void SetJetPack(bool enable)
	{
		JetPackTool.gameObject.SetActive(enable);
		JetPackTool.parent = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("Spine2")).Select(j => j.transform).ToArray()[0];
		chosenTool = JetPackTool;

		foreach (ParticleSystem ps in jetPackParticle)
		{
			ps.gameObject.SetActive(enable);
		}
	}

	public void SetJetWings(bool enable)
	{
		JetWingsTool.gameObject.SetActive(enable);
		JetWingsTool.parent = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("Spine2")).Select(j => j.transform).ToArray()[0];
		chosenTool = JetWingsTool;

		foreach (ParticleSystem ps in JetWingsParticle)
		{
			ps.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// The death sound plays only for the Male character, and the blood effect plays only when
	/// UserData.IsBlood is set.
	/// </summary>
	public void PlayOnDie()
	{
		if (chosenCharacter.name == "Male")
		{
			Audio.Instance.DeathAudio.Play();
		}

		if (UserData.IsBlood)
		{
			DieEffect.Play();
		}
		
	}

	void SpawneDeathParticle()
	{
	}

	/// <summary>
	/// Maximum rage is 100 per heart. For example, energy level 3 gives MaxLife 5 and rage max 500,
	/// starting at 250. The trails are then attached to the ankle bones of the current character.
	/// </summary>
	public void OnRunStart()
	{
		MaxLife = BaseMaxLife + MaxLifePerLevel * UserData.upgradeLevel_energy;
		SetRage((BaseMaxLife + MaxLifePerLevel * UserData.upgradeLevel_energy) * 100);
		MultiplierTime = BaseMultiplierTime + BaseMultiplierPerLevel * UserData.upgradeLevel_multiplier;
		ImmortalityNumber = UserData.upgradeLevel_immortal;
		Life = MaxLife;

		//Trails
		GameObject[] Bones;
		
		Bones = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("LLegAnkle")).Select(j => j.gameObject).ToArray();
		if (Bones.Length > 0)
		{
			TrailLeft.transform.parent = Bones[0].transform;
			TrailLeft.transform.localPosition = Vector3.zero;
		}

		Bones = chosenCharacter.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name.EndsWith("RLegAnkle")).Select(j => j.gameObject).ToArray();
		if (Bones.Length > 0)
		{
			TrailRigt.transform.parent = Bones[0].transform;
			TrailRigt.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// The respawn effects play before movement respawns, and RemoveImmortal runs last, so one
	/// immortal use absorbs one death.
	/// </summary>
	public void Respawn()
	{
		ImmportalParticles.gameObject.SetActive(true);
		PlayRespawnEffect();
		ImmportalParticles.Play();
		CharacterMovment.Respawn();
		RemoveImmortal();

	}

	/// <summary>
	/// Life becomes 2 + energy level, which equals MaxLife only with the default base and per-level
	/// values. SetRage(_rageMax) refills rage to half of the current maximum.
	/// </summary>
	public void Revive()
	{
		CharacterMovment.Revive();

		if (chosenCharacter.name == "Male")
		{
			MaleSpawnParticles.Play();
		}
		else
		{
			FemaleSpawnParticles.Play();
		}

		Audio.Instance.PlayGameMusic();
		Life = 2 + UserData.upgradeLevel_energy;
		SetRage(_rageMax);
		NGuiHud.Instance.SetHearts(Life);
		AttackSystem.OnRevive();
		
	}

	/// <summary>
	/// IsDead is set before UpdateRage runs, so the OnDeath that UpdateRage triggers returns at
	/// once and does not call Finish again. Passing -_rageMax empties the rage bar on the HUD.
	/// </summary>
	public void Finish()
	{
		CharacterMovment.Restart();

		IsDead = true;

		NGuiHud.Instance.SetDangerUI(false);

		if (HitDeath)
		{
			Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Deadth);
		}
		
		AttackSystem.OnDeath();

		SingletonBehaviour<CharacterManager>.Instance.UpdateRage(-SingletonBehaviour<CharacterManager>.Instance._rageMax, true);
	}

	#region skills
	//skills
	public CharacterSkills _skills;
	/// <summary>
	/// _skills.Use acts as a toggle here. OnSkillUse only starts a skill when none is active,
	/// SkillOf only ends an active one, and SetSkill ends any active skill before switching.
	/// </summary>
	public CharacterSkills.ECharacterSkills ChosenSkill;

	public void OnSkillUse()
	{
		if (!_skills.IsUsingSkill)
		{
			_skills.Use();
		}
	}

	public void SkillOf()
	{
		if (_skills.IsUsingSkill)
		{
			_skills.Use();
		}
	}

	public void SetSkill(CharacterSkills.ECharacterSkills skill)
	{
		if (_skills.IsUsingSkill)
		{
			_skills.Use();
		}

		_skills.SetSkill(skill);
		ChosenSkill = skill;

	}
	#endregion

	/// <summary>
	/// Each world handler receives firstSegment or lastSegment and applies input flags and a camera
	/// target for that part of the world.
	/// </summary>
	public void OnStandardWorld(bool firstSegment)
	{
		if (firstSegment)
		{
			CharacterController.Instance.HMoveEnabled = true;
			CharacterController.Instance.VMoveEnabled = true;

			CharacterController.Instance.AccelerometrEnabled = false;
			CharacterController.Instance.SkillEnabled = true;

			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);

			if (!TutorialController.IsDone)
			{
				TutorialController.Instance.StartTutorial();
			}
		}
	}

	/// <summary>
	/// Entering a UFO world reverses the world and ends any active skill. Later segments lock
	/// movement, switch to the Ufo camera and start the UFO event.
	/// </summary>
	public void OnUfoWorld(bool firstSegment)
	{
		if (firstSegment)
		{
			WorldManager.Instance.SetReverWorld(true);
			if (_skills.IsUsingSkill)
			{
				_skills.Use();
			}
		

			CharacterController.Instance.AccelerometrEnabled = false;
			CharacterController.Instance.SkillEnabled = false;
		}
		else
		{
			CharacterController.Instance.HMoveEnabled = false;
			CharacterController.Instance.VMoveEnabled = false;

			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Ufo);

			if (!firstSegment)
			{
				UfoEvent.StartUfo();
			}
		}
	}

	public void OnUfoWorldEnd(bool lastSegment)
	{
		if (lastSegment)
		{
			UfoEvent.OnUfoEnd();
			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);

			CharacterController.Instance.HMoveEnabled = true;
			CharacterController.Instance.VMoveEnabled = true;

			CharacterController.Instance.SkillEnabled = true;
			WorldManager.Instance.SetReverWorld(false);
		}
		
	}

	public void OnShootingFieldEnd(bool lastSegment)
	{
		if (lastSegment)
		{
			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);

			CharacterController.Instance.HMoveEnabled = true;
			CharacterController.Instance.VMoveEnabled = true;

			CharacterController.Instance.SkillEnabled = true;

			TargetDetector.Instance.OnDetecorEnd();
		}

	}

	public void OnBalanceWorldEnd(bool lastSegment)
	{
		if (lastSegment)
		{
		}
		else
		{
			CharacterController.Instance.HMoveEnabled = true;
			CharacterController.Instance.VMoveEnabled = true;
			CharacterController.Instance.AccelerometrEnabled = false;
			CharacterController.Instance.SkillEnabled = true;

		}
	}

	public void OnPlatformWorld(bool firstSegment)
	{
		if (firstSegment)
		{
			CharacterController.Instance.SkillEnabled = false;
			if (_skills.IsUsingSkill)
			{
				_skills.Use();
			}

		}
		else
		{
			CharacterController.Instance.HMoveEnabled = false;
			CharacterController.Instance.VMoveEnabled = true;
			CharacterController.Instance.AccelerometrEnabled = false;
			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Side);
		}
	}

	public void OnPlatformWorldEnd(bool lastSegment)
	{
		if (lastSegment)
		{
			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
			
		}
	}

	/// <summary>
	/// A balance world hands steering to the accelerometer after its first segment, with both move
	/// directions off.
	/// </summary>
	public void OnBalanceWorld(bool firstSegment)
	{
		if (firstSegment)
		{
			CharacterController.Instance.SkillEnabled = false;
			if (_skills.IsUsingSkill)
			{
				_skills.Use();
			}
		}
		else
		{
			CharacterController.Instance.HMoveEnabled = false;
			CharacterController.Instance.VMoveEnabled = false;
			CharacterController.Instance.AccelerometrEnabled = true;
			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
		}
	}

    public void OnShootingWorld(bool firstSegment)
    {
        if (firstSegment)
        {
			CharacterController.Instance.HMoveEnabled = false;
			CharacterController.Instance.VMoveEnabled = false;
		
			CharacterController.Instance.AccelerometrEnabled = false;
			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Shoulder);

			CharacterController.Instance.SkillEnabled = false;
			if (_skills.IsUsingSkill)
			{
				_skills.Use();
			}
        }
        else
        {
        }
    }

	/// <summary>
	/// On entry to a boss battle, the game music stops, the berserker boost is cut short, and the
	/// boss music starts one second after the entry sound.
	/// </summary>
	public void OnBossBattleWorld(bool firstSegment)
	{
		if (firstSegment)
		{
            Audio.Instance.GameMusic.Stop();
			DisableBerserkerBoost();
			GameManager.Instance.StartBossBattle();
            Audio.Instance.BosEnterAudio.Play();
            Audio.Instance.BossBattleMusic.PlayDelayed(1);
		}
		else
		{

		}
	}

	public void OnBossBattleWorldEnd(bool lastSegment)
	{
		if (lastSegment)
		{
          
		}
		else
		{
			GameManager.Instance.EndBossBattle();

		
		}
	}

	/// <summary>
	/// In the menu all input is off and the camera uses the gender-specific menu target. Leaving
	/// the menu turns movement and skills back on with the standard camera.
	/// </summary>
	public void OnMenu(bool enable)
	{
		if (enable)
		{
			CharacterController.Instance.HMoveEnabled = false;
			CharacterController.Instance.VMoveEnabled = false;

			CharacterController.Instance.AccelerometrEnabled = false;
			CharacterController.Instance.SkillEnabled = false;
			if (chosenCharacter.name == "Male")
			{
				SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuMale);
			}
			else
			{
				SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.MenuFemale);
			}
		}
		else
		{
			CharacterController.Instance.HMoveEnabled = true;
			CharacterController.Instance.VMoveEnabled = true;

			CharacterController.Instance.AccelerometrEnabled = false; 
			CharacterController.Instance.SkillEnabled = true;

			SmoothFollow.Instance.SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
		}
	}


	#region Player Move
	

	/// <summary>
	/// Enabling the shield turns the player's colliders off. TurnOffShield turns them back on after
	/// 2 seconds, whatever value was passed.
	/// </summary>
	public void SetShield(bool enable)
	{
		CharacterMovment.SetColliders(!enable);
		Invoke("TurnOffShield", 2f);
	}

	public void TurnOffShield()
	{
		CharacterMovment.SetColliders(true);
	}

	public void SetModelRotationX(float angle)
	{
		Model.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.right);
	}

	public void MoveUp()
	{
		if (!IsDead)
		{
			CharacterMovment.Jump(1);
		}
	}

	/// <summary>
	/// In an air freeze, pressing down becomes a smash attack with the attack zone on. Either way,
	/// the freeze timer is reset before moving down.
	/// </summary>
	public void MoveDown()
	{
		if (CharacterMovment.AirFreeze)
		{
			Audio.Instance.PlayJump(0.8f);
			_animatorController.SetAttackZone(true);
			AttackSystem.Smash(true);
			Audio.Instance.JumpAttack.Play();

		}
		else
		{
			Audio.Instance.SpinAudio.Play();
			_animatorController.SetAttackZone(false);
		}
		CharacterMovment.ResetAirFreezeTimer();
		CharacterMovment.Down();
	}

	/// <summary>
	/// These flags limit left and right moves to one per 0.1 seconds in each direction.
	/// </summary>
	bool _lockLeft = false;
	bool _lockRight = false;

	private void UnlockLeft()
	{
		_lockLeft = false;
	}

	private void UnlockRight()
	{
		_lockRight = false;
	}

	/// <summary>
	/// The attack zone is on only when DestructableDetector reports a target on that side.
	/// </summary>
	public void MoveLeft()
	{
		if (!_lockLeft)
		{
			_animatorController.SetAttackZone(AttackSystem.DestructableDetector.IsLeftTarget);

			Audio.Instance.SideSpinAudio.Play();
			CharacterMovment.GoLeft();
			_lockLeft = true;
			Invoke("UnlockLeft", 0.1f);
		}
		
	}

	public void MoveRight()
	{
		if (!_lockRight)
		{
			_animatorController.SetAttackZone(AttackSystem.DestructableDetector.IsRightTarget);
			Audio.Instance.SideSpinAudio.Play();
			CharacterMovment.GoRight();
			_lockRight = true;
			Invoke("UnlockRight", 0.1f);
		}
	}
	#endregion

	#region Weapons

	public void ThrowAxe()
	{
		if (AttackSystem.AxeCount > 0)
		{
			_animatorController.PlayThrow();
		}
	}

	public void UseSpecialWeapon()
	{
		_animatorController.PlayThrowBeer();
	}

	public void UseRockets()
	{
		AttackSystem.ThrowRockets();
	}

	public void AddGrenade()
	{
		// The stored grenade count goes up by one, up to MaxGranadeCount. AddRockets does the same
		// for rockets.
		UserData.GrenadesCount = Mathf.Min(UserData.GrenadesCount + 1, AttackSystem.MaxGranadeCount);
		NGuiHud.Instance.GrenadesCount = UserData.GrenadesCount;
	}

	public void AddRockets()
	{
		UserData.RocketsCount = Mathf.Min(UserData.RocketsCount + 1, AttackSystem.MaxRocketsCount);
		NGuiHud.Instance.RocketsCount = UserData.RocketsCount;
	}

	#endregion

	#region Bonuses
	/// <summary>
	/// CancelInvoke runs before Invoke, so a second pickup restarts the countdown and an earlier
	/// pending DisableShield cannot end the new shield early. The shield lasts MultiplierTime
	/// seconds.
	/// </summary>
	public void ActivateShield()
	{
		CancelInvoke("DisableShield");
		AttackSystem.SetImmune(true);
		Invoke("DisableShield", MultiplierTime);
	}

	void DisableShield()
	{
		AttackSystem.SetImmune(false);
	}

	public void ActivateDoubleDamage()
	{
		CancelInvoke("DisableDoubleDamage");
		AttackSystem.SetDoubleDamage(true);
		Invoke("DisableDoubleDamage", 5f);
	}

	void DisableDoubleDamage()
	{
		AttackSystem.SetDoubleDamage(false);
	}

	/// <summary>
	/// The boost lasts 2.5 seconds and the energy field stays on 0.5 seconds longer. Both pending
	/// disables are cancelled first, so triggering it again restarts the whole sequence.
	/// </summary>
	public void ActivateBerserkerBoost()
	{
		CancelInvoke("DisableEnergyField");
		CancelInvoke("DisableBerserkerBoost");
	
		CharacterMovment.Boost(2f);
		AttackSystem.SetEnergyField(true);
		Invoke("DisableBerserkerBoost", 2.5f);
        AttackSystem.transform.localScale = new Vector3(3, 3, 3);
		StartCoroutine("BersekerRimAnimation", 2.5f);

        //Animation
		Model.GetComponent<TweenScale>().ResetToBeginning();
		Model.GetComponent<TweenScale>().PlayForward();

	}

	/// <summary>
	/// sin((timer / time) * 10π) completes five cycles over the duration, so _RimPower swings
	/// between 0.1 and 1.5. The timer is clamped to time so the last step lands exactly at the end,
	/// and _RimPower is then set to 0.
	/// </summary>
	private IEnumerator BersekerRimAnimation(float time)
	{
		float timer = 0;

		SkinnedMeshRenderer mesh = chosenCharacter.GetComponentInChildren<SkinnedMeshRenderer>();

		while (timer < time)
		{
			timer += Time.deltaTime;
			if (timer > time)
			{
				timer = time;
			}

			float ratio = Mathf.Sin((timer / time) * Mathf.PI *(10));

			mesh.material.SetFloat("_RimPower", 0.8f + (ratio * 0.7f));

			yield return 0;
		}


		mesh.material.SetFloat("_RimPower", 0);
	}

    /// <summary>
    /// Only raises a flag on MenuManager for the mystery card panel.
    /// </summary>
    public void OnMysteryCardCollected()
    {
        Debug.Log("Card Collected");
        MenuManager.OpenMysteryCardPanel = true;
    }

	/// <summary>
	/// Scale goes back to 1 at once, while the energy field turns off 0.5 seconds later.
	/// </summary>
	void DisableBerserkerBoost()
	{
		Invoke("DisableEnergyField", 0.5f);
		Model.transform.localScale = new Vector3(1, 1, 1);
        AttackSystem.transform.localScale = new Vector3(1, 1, 1);
    }

	void DisableEnergyField()
	{
		AttackSystem.SetEnergyField(false);
	}
	#endregion

    /// <summary>
    /// Fills grenades to the maximum and returns true. If they are already full, it shows "FULL"
    /// and returns false. RefillRockets works the same way.
    /// </summary>
    public bool RefillGrenades()
    {
        if (UserData.GrenadesCount < AttackSystem.MaxGranadeCount)
        {
			UserData.GrenadesCount = AttackSystem.MaxGranadeCount;
            return true;
        }
        else
        {
            MenuManager.SetText("FULL");
            return false;
        }
        
    }


    public bool RefillRockets()
    {
        if (UserData.RocketsCount < AttackSystem.MaxRocketsCount)
        {
            UserData.RocketsCount = AttackSystem.MaxRocketsCount;
            return true;
        }
        else
        {
            MenuManager.SetText("FULL");
            return false;
        }
       
    }
}
