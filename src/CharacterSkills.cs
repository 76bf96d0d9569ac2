/*
 * Runs one selectable character skill as an on/off toggle. Each call to Use either starts or ends
 * the skill held in choosenSkill, and the timed skills queue a second Use call so they end on
 * their own. The per-skill handlers write the shared static CharacterState and switch effects on
 * the animator, movement, magnet and character manager. Both components must be found in Start
 * before Use is called.
 */
using UnityEngine;

public class CharacterSkills : MonoBehaviour
{
    public enum ECharacterSkills
    {
        None,
        Immortal,
        BulletTime,
        DoubleJump,
        JetPack,
        CoinBurst
    }

    public GameObject PlayerMagnet;
    public ParticleSystem JetWingsStartEffect;

    public bool IsUsingSkill;

    private MecanimController _animator;
    private PlayerMove _movement;

    /// <summary>
    /// Picked through SetSkill. Use reads it on both the start call and the end call, so changing
    /// it while a skill runs makes the end call switch off the newly chosen skill instead of the
    /// running one.
    /// </summary>
    private ECharacterSkills choosenSkill = ECharacterSkills.CoinBurst;

    /// <summary>
    /// Static, so every instance shares it; each handler sets it to its skill on start and back to
    /// None on end.
    /// </summary>
    public static ECharacterSkills CharacterState;

    public float TimeBulletTime = 1;
    public float TimeCoinBurst = 3;
    public float TimeImmortal = 5;
    public float TimeJetPack = 5;

	// Use this for initialization
	void Start ()
	{
	    _animator = GetComponent<MecanimController>();
        _movement = GetComponent<PlayerMove>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

    /// <summary>
    /// On a start call IsUsingSkill is false, so the handler gets true and a timed end call is
    /// queued; JetPack, for example, ends after TimeJetPack, 5 seconds by default. The flag then
    /// flips to true and the HUD glow resets. The end call passes false, queues nothing, flips the
    /// flag back and cancels any pending Use, so ending early leaves no timer that would start the
    /// skill again. DoubleJump queues no timer and stays on until Use is called again.
    /// </summary>
    public void Use()
    {
        switch (choosenSkill)
        {
            case ECharacterSkills.BulletTime:
                OnBulletTime(!IsUsingSkill);
                if (!IsUsingSkill) Invoke("Use", TimeBulletTime);
                break;

            case ECharacterSkills.CoinBurst:
                OnCoinBurst(!IsUsingSkill);
                if (!IsUsingSkill) Invoke("Use", TimeCoinBurst);
                break;

            case ECharacterSkills.DoubleJump:
                OnDoubleJump(!IsUsingSkill);
                break;

            case ECharacterSkills.Immortal:
                OnImmortal(!IsUsingSkill);
                if (!IsUsingSkill) Invoke("Use", TimeImmortal);
                break;

            case ECharacterSkills.JetPack:
                OnJetPack(!IsUsingSkill);
                if (!IsUsingSkill) Invoke("Use", TimeJetPack);
                break;

            // None lands here, yet the flag below still flips.
            default:
                break;
        }

        IsUsingSkill = !IsUsingSkill;

        if (IsUsingSkill)
        {
            NGuiHud.Instance.SkillGlow.Reset();
        }
        else
        {
            CancelInvoke("Use");
        }
    }

    public void SetSkill(ECharacterSkills skill)
    {
        choosenSkill = skill;
    }

    private void OnBulletTime(bool enable)
    {
        if (enable)
        {
            CharacterState = ECharacterSkills.BulletTime;
            // Slows the animator to a tenth of normal speed; the end call sets it back to 1.
            _animator.SetAnimationSpeed(0.1f);
        }
        else
        {
            CharacterState = ECharacterSkills.None;
        	_animator.SetAnimationSpeed(1);
        }
    }

    private void OnCoinBurst(bool enable)
    {
        CharacterState = enable ? ECharacterSkills.CoinBurst : ECharacterSkills.None;
        _movement.SetMaxBoost(enable);
		PlayerMagnet.SetActive(enable);
        CharacterManager.Instance.SetJetWings(enable);

        if (enable)
        {
            JetWingsStartEffect.Play();
            // Colliders go off for the burst, and a restore still pending from an earlier burst is
            // cancelled so it cannot turn them back on mid-burst.
            _movement.SetColliders(!enable);

            CancelInvoke("SetCollidersOn");
        }
        else
        {
            // Colliders come back one second after the burst ends rather than at once.
            Invoke("SetCollidersOn", 1.0f);
        }
    }

    private void SetCollidersOn()
    {
        _movement.SetColliders(true);
    }

    private void OnDoubleJump(bool enable)
    {
        CharacterState = enable ? ECharacterSkills.DoubleJump : ECharacterSkills.None;
    }

    private void OnImmortal(bool enable)
    {
        CharacterState = enable ? ECharacterSkills.Immortal : ECharacterSkills.None;
        // The power-up is added when the skill starts and taken away when it ends.
        if (enable)
            CharacterManager.Instance.AddPowerUp(CollectableManager.PowerUpType.Immortality);
        else
            CharacterManager.Instance.RemoveImmortal();
    }

    private void OnJetPack(bool enable)
    {
        CharacterState = enable ? ECharacterSkills.JetPack : ECharacterSkills.None;
		_movement.UseJetPack (enable);
    }
}
