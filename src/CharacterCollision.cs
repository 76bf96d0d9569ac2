/*
 * Turns this physics step's contacts between the character's part colliders and the world into hit
 * and death states, and handles named trigger volumes such as pickups, power-ups, danger zones and
 * crossings. OnPartCollisionEnter and OnPartCollisionStay set direction flags through
 * SetCollisions. The next FixedUpdate reads those flags in UpdateBlock, applies a rage penalty or
 * death, and then CleanCollisions clears them, so each step sees only contacts reported since the
 * previous one. OnTriggerEnter dispatches on the other collider's exact name. It also raises
 * CrossEnterEvent and ExitTrigerEnterEvent, while OnTriggerExit raises ExitTrigerExitEvent.
 */
using UnityEngine;

/// <summary>
///     Complise character behaviours while collision with others object.
/// </summary>
public class CharacterCollision : SingletonBehaviour<CharacterCollision>
{
		/// <summary>
		/// Parameterless signature shared by the cross and exit trigger events below.
		/// </summary>
		public delegate void TriggerEventHandler ();

		/// <summary>
		/// When false, SetCollisions records no part contacts, so UpdateBlock sees no contact flags
		/// in that step.
		/// </summary>
		public bool IsCollisionEnabled = true;

        public float timeleft;
		public float invTime = .01f;
		
		/// <summary>
		/// Is character is collising any object
		/// </summary>
		public bool IsCollision;

		/// <summary>
		/// Is character is collising any object
		/// </summary>
		public bool IsSideCollision;
		/// <summary>
		/// Chooses UpdateBlock's rule set: side-change rules built on the four side and front-side
		/// flags when true, front and buffer rules when false.
		/// </summary>
		public bool SideCollisionEnabled;

		/// <summary>
		/// Is character is collising obstacle on right side
		/// </summary>
		public bool IsCollisionOnRight;

		/// <summary>
		/// Is character is collising obstacle on left side
		/// </summary>
		public bool IsCollisionOnLeft;

        /// <summary>
        /// Is character is collising obstacle on right front side
        /// </summary>
        public bool IsCollisionOnFrontRight;

        /// <summary>
        /// Is character is collising obstacle on left front side
        /// </summary>
        public bool IsCollisionOnFrontLeft;

		/// <summary>
		/// Is character is collising obstacle on front
		/// </summary>
        public bool IsFrontCollision;

        /// <summary>
        /// Jest kolizja buffora_ table animacji
        /// </summary>
        public bool IsBufforCollision;

        /// <summary>
        /// Is character is collising underground from above
        /// </summary>
        public bool IsSurfaceCollision;

		/// <summary>
		/// Is character is collising terrain hole cover
		/// </summary>
        public bool IsManHoleCollision;

		/// <summary>
		/// Character is running normaly on level
		/// </summary>
		public bool IsOnElementSurface;
		/// <summary>
		/// IsOffTrack and RightTurn are set together by the GameTrigger and GameTrigger2 volumes;
		/// DangerZoneLevel runs 0 to 3 from the DangerZone volumes and is reset to 0 on going off
		/// track.
		/// </summary>
		public bool IsOffTrack;
		public int DangerZoneLevel;
		public bool RightTurn;
		/// <summary>
		/// True from entering a SplineBlocker volume until leaving it.
		/// </summary>
		public bool IsSplineBlocked;

        /// <summary>
        /// Character is blocked and it must to die
        /// </summary>
        public bool IsBlocked;
    


		/// <summary>
		/// Character is partaily blocked and it skip speed
		/// </summary>
        private bool IsPartiallyBlocked;


        public bool isChangeLineCollision;

        /// <summary>
        /// Character is in side blocked
        /// </summary>
        private bool IsSideJumpBlocked;
        /// <summary>
        /// True only for the step in which a lane change hit both the front-side and side collider
        /// on the side it is moving toward.
        /// </summary>
        public bool isSideHit;


        private MecanimController _animation;
		private CharacterManager _manager;
        private PlayerMove _movement;

		private GameObject anim;
		private Quaternion rotation;
		private GameObject Player;

        private Vector3 _lastHitItemPosition = Vector3.zero;
		/// <summary>
		/// World position of the last off-track trigger handled; entering a trigger at that same
		/// position again does nothing, so SkillOf runs once per trigger object even when it is
		/// re-entered.
		/// </summary>
		private Vector3 lastOfTrackPosition = Vector3.zero;
        /// <summary>
        /// Latch that keeps a partial block lasting several steps from costing rage more than once.
        /// </summary>
        private bool IsDamaged = false;


        /// <summary>
        /// Raised from the trigger callbacks for the CrossTrigger and ExitTrigger names
        /// respectively.
        /// </summary>
        public event TriggerEventHandler CrossEnterEvent;
		public event TriggerEventHandler ExitTrigerEnterEvent;
		public event TriggerEventHandler ExitTrigerExitEvent;

		#region Unity events

        /// <summary>
        /// Caches the shared PlayerMove and CharacterManager instances; UpdateBlock reads the
        /// lane-change direction from PlayerMove.
        /// </summary>
        void Start ()
        {
			Player = SingletonBehaviour<PlayerMove>.Instance.gameObject;
			rotation = Player.transform.localRotation;
		    _animation = GetComponent<MecanimController>();
            _movement = SingletonBehaviour<PlayerMove>.Instance;
			_manager = SingletonBehaviour<CharacterManager>.Instance;
        }

        void Update ()
        {
        }

        /// <summary>
        /// The order matters: block states are computed from this step's flags, then damage and
        /// death are applied, and only then are the flags cleared for the next batch of contact
        /// callbacks.
        /// </summary>
        void FixedUpdate()
        {
            // Once the character is dead, block states are no longer recomputed and keep their
            // last values.
            if (!_manager.IsDead)
            {
                UpdateBlock();
            }

			if (IsPartiallyBlocked) {
				// Example: a partial block held for five steps calls UpdateRage(-90, true) only on
				// the first; one step without a partial block resets IsDamaged, so the next hit is
				// charged again.
				if (!IsDamaged) {
					IsDamaged = true;

					// If UpdateRage reports false, IsBlocked is set here and the death branch
					// below runs in this same step.
					if (SingletonBehaviour<CharacterManager>.Instance.UpdateRage (-90, true))
					{
						Audio.Instance.BHitSound.audio.Play();
						Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Hit);
						_animation.PlayHit();
						SingletonBehaviour<CharacterManager>.Instance.AttackSystem.OnEndAttack();
						_manager.HitParticles.Play();
					}
					else
					{
						IsBlocked = true;
					}
				}
			} else {
				IsDamaged = false;
			}

            // Rage is set through UpdateRage(0, true) before OnDeath; IsBlocked is not cleared
            // here, so this repeats on every step it stays true.
            if (IsBlocked) {
				
				SingletonBehaviour<CharacterManager>.Instance.UpdateRage(0, true);
				SingletonBehaviour<CharacterManager>.Instance.OnDeath();
			}

			// Only contact flags are cleared; block states and trigger-driven fields carry over.
			CleanCollisions();
		}

		/// <summary>
		/// Trigger events
		/// </summary>
		/// <param name="other"></param>
		public void OnTriggerEnter (Collider other)
		{
			// Matching uses the exact object name, so a pickup that is instantiated at run time is
			// matched by its "(Clone)" name, and any name not listed is ignored.
			switch (other.name) {
				
			case "GameTrigger":
				// Entering a trigger at the stored position again is ignored, so one trigger sends
				// the character off track only once.
				if (lastOfTrackPosition != other.transform.position) {
					IsOffTrack = true;
					DangerZoneLevel = 0;
					RightTurn = false;
					lastOfTrackPosition = other.transform.position;
					
					_manager.SkillOf();
				}
				break;
				
			case "GameTrigger2":
				// Same as GameTrigger, except that the turn is recorded as a right turn.
				if (lastOfTrackPosition != other.transform.position) {
					IsOffTrack = true;
					DangerZoneLevel = 0;
					RightTurn = true;
					lastOfTrackPosition = other.transform.position;
					
					_manager.SkillOf();
				}
				break;
				
			case "CrossTrigger":
				CrossEnterEvent ();
				break;
				
			case "ExitTrigger":
				ExitTrigerEnterEvent ();
				break;
				
			case "SplineBlocker":
				IsSplineBlocked = true;
				break;

			// Each DangerZone volume overwrites the level, so the most recently entered zone sets
			// it.
			case "DangerZone1":
				DangerZoneLevel = 1;
				break;
				
			case "DangerZone2":
				DangerZoneLevel = 2;
				break;
				
			case "DangerZone3":
				DangerZoneLevel = 3;
				break;
				
			case "BoostTrigger":
				// Each entry raises the follow camera's speed level by one step.
				Camera.main.GetComponent<SmoothFollow>().SpeedLevel ++;
				break;

            case "Item(Clone)":

                // A coin adds 1 to the HUD count and 1 to the coin achievement, plays the coin
                // sound and notifies the manager.
                NGuiHud.AddCoin(1);
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Coins, true, 1, false);
                Audio.Instance.PlayCoin();
                _manager.OnCollect();

                break;

            case "Rage(Clone)":

                // A rage pickup adds 8 rage; for scale, a partial hit removes 90.
                SingletonBehaviour<CharacterManager>.Instance.UpdateRage(8f, false);
                Audio.Instance.PlayRage();

                break;


			case "BonusLevel":
				Debug.Log("BONUS LEVEL!!");
				SingletonBehaviour<GameManager>.Instance.OnBonusLevelEnter();
				break;

			case "DoublePointsPowerUp":
				SingletonBehaviour<CharacterManager>.Instance.AddPowerUp(CollectableManager.PowerUpType.DoublePoints);
				Audio.Instance.PowerUpSound.Play();
				break;

			case "CollectAllPowerUp":
				SingletonBehaviour<CharacterManager>.Instance.AddPowerUp(CollectableManager.PowerUpType.Magnet);
				break;

			case "Life":
				// A life restores 90 rage, the same amount one partial hit removes in FixedUpdate.
				SingletonBehaviour<CharacterManager>.Instance.UpdateRage(90, false);
				Audio.Instance.PowerUpSound.Play();
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Collect, true, 1, false);
				break;

			case "Shield":
				SingletonBehaviour<CharacterManager>.Instance.ActivateShield();
				Audio.Instance.PowerUpSound.Play();
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Collect, true, 1, false);
				break;

			case "DoubleDamage":
				SingletonBehaviour<CharacterManager>.Instance.ActivateDoubleDamage();
				Audio.Instance.PowerUpSound.Play();
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Collect, true, 1, false);
				break;

			case "PowerBoost":
				SingletonBehaviour<CharacterManager>.Instance.ActivateBerserkerBoost();
				Audio.Instance.PowerUpSound.Play();
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Collect, true, 1, false);
				break;

			case "Card":
				SingletonBehaviour<ChestManager>.Instance.AddChest(ChestManager.EChestType.MysteryCard);
				Audio.Instance.PowerUpSound.Play();
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Collect, true, 1, false);
				break;

			case "Challenge":
				// The collected element's transform is passed on so the daily challenge can tell
				// which element was picked up.
				DailyChallenge.CollectElement(other.transform);
				break;
	
			case "Grenade":
				SingletonBehaviour<CharacterManager>.Instance.AddGrenade();
				Audio.Instance.PowerUpSound.Play();
				break;
	
			case "Rocket":
				SingletonBehaviour<CharacterManager>.Instance.AddRockets();
				Audio.Instance.PowerUpSound.Play();
				SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Collect, true, 1, false);
				break;
			}
		}

		void OnTriggerExit(Collider other)
		{
			// Only these two names are handled on exit; the other trigger states set on entry are
			// not undone here.
			if (other.name == "SplineBlocker")
			{
				IsSplineBlocked = false;
			}

			if (other.name == "ExitTrigger")
			{
				ExitTrigerExitEvent ();
			}
		}

		#endregion
		
		#region Private Methods
		
		/// <summary>
		/// Reset all colliders state
		/// </summary>
		public void CleanCollisions ()
		{
			// Clears the per-step contact flags that SetCollisions fills; IsBlocked,
			// IsPartiallyBlocked and isSideHit are left for UpdateBlock.
			IsCollision = false;
			IsCollisionOnLeft = false;
			IsCollisionOnRight = false;
		    IsCollisionOnFrontRight = false;
		    IsCollisionOnFrontLeft = false;
		    IsFrontCollision = false;
		    IsBufforCollision = false;
            IsSurfaceCollision = false;
			IsManHoleCollision = false;

        }

		#endregion

		#region Public Methods

		/// <summary>
		/// Enter and Stay both go through SetCollisions, so a contact that persists sets its flag
		/// again after every clear.
		/// </summary>
		public void OnPartCollisionEnter (string partName, Collider collider)
		{
			SetCollisions (partName, collider);
		}
		public void OnPartCollisionStay (string partName, Collider collider)
		{
			SetCollisions (partName, collider);
		}

		/// <summary>
		/// Maps the reporting part's name to its flag; each check stands alone, and an unknown part
		/// name sets nothing.
		/// </summary>
		private void SetCollisions (string partName, Collider collider)
		{
			
			// While the character can destroy obstacles, contacts with obstacle-tagged colliders
			// are dropped before any flag is set, so they can neither block nor hurt.
			if (SingletonBehaviour<CharacterManager>.Instance.canDestroyObstacles
			    && collider.tag == "obstacle") {
				
				return;
			}
			
			if (IsCollisionEnabled) {
				
				if (partName == "LeftCollider") {
					
					IsCollisionOnLeft = true;
				}
				
				if (partName == "RightCollider") {
					
                    IsCollisionOnRight = true;
				}
				
				if (partName == "FrontRightCollider") {
					
					IsCollisionOnFrontRight = true;
				}
				
				if (partName == "FrontLeftCollider") {
					
					IsCollisionOnFrontLeft = true;
				}

                if (partName == "BufforCollider") {

                    IsBufforCollision = true;
                }

                if (partName == "SurfaceCollider") {
					
					IsSurfaceCollision = true;
				}
				
				if (partName == "FrontCollider") {
					
					IsFrontCollision = true;
					
					// A front contact with an object named ManHole also raises IsManHoleCollision
					// alongside IsFrontCollision.
					if (collider.name == "ManHole") {
						
						IsManHoleCollision = true;
					}
				}
			}
		}

		/// <summary>
		/// Upadate block state
		/// </summary>
		private void UpdateBlock ()
		{
		    // Cleared on every run, so isSideHit reflects only the current step.
		    isSideHit = false;
			
            if (SideCollisionEnabled)
            {
                // SideJump

                if (_movement.changing == PlayerMove.splineChangeDirection.left)
                {
                    if (IsCollisionOnFrontLeft && IsCollisionOnLeft)
                    {
                        IsPartiallyBlocked = true;
                        isSideHit = true;
                    }
                    else if (IsCollisionOnFrontLeft && IsCollisionOnFrontRight)
                    {
                        IsBlocked = true;
                    }
                    else if (IsCollisionOnFrontLeft)
                    {
                        IsBlocked = true;
                    }
                    else if (IsCollisionOnFrontRight)
                    {
                        IsPartiallyBlocked = true;
                    }
                    else if (IsCollisionOnLeft)
                    {
                        IsPartiallyBlocked = true;
                    }
                }
                else if (_movement.changing == PlayerMove.splineChangeDirection.right)
                {
                    if (IsCollisionOnFrontRight && IsCollisionOnRight)
                    {
                        IsPartiallyBlocked = true;
                        isSideHit = true;

                        Debug.Log("SideHit");
                    }
                    else if (IsCollisionOnFrontLeft && IsCollisionOnFrontRight)
                    {
                        IsBlocked = true;
                    }
                    else if (IsCollisionOnFrontRight)
                    {
                        IsBlocked = true;
                    }
                    else if (IsCollisionOnFrontLeft)
                    {
                        IsPartiallyBlocked = true;
                    }
                    else if (IsCollisionOnRight)
                    {
                        IsPartiallyBlocked = true;
                    }
                }
            }
            else
            {
				// Front contact is fatal, with or without a buffer contact; a buffer contact alone
				// only partially blocks.
				if ((IsFrontCollision || IsBufforCollision) && !_manager.IsDead)
				{
					if (IsFrontCollision == false)
					{
						IsBlocked = false;
						IsPartiallyBlocked = true;
					}
					else
					{
						IsBlocked = true;
						IsPartiallyBlocked = false;
					}
				}
				else
				{

					// With no front or buffer contact, a pending side-jump block becomes one
					// partial block, except in bonus levels; otherwise both block states are
					// cleared.
					if (IsSideJumpBlocked && !GameManager.IsBonusLevel)
					{
						IsSideJumpBlocked = false;
						IsPartiallyBlocked = true;
					}
					else
					{
						IsPartiallyBlocked = false;
						IsBlocked = false;
						IsSideJumpBlocked = false;
					}


				}
			}

			// Partaily block must not hit when full block just hit

			if (IsBlocked) {
				// A full block takes priority, so FixedUpdate does not also charge the
				// partial-block penalty in the same step.
				IsPartiallyBlocked = false;
            }

        }


#endregion


    }
