/*
 * Plays the game's music and sound effects from one object that is kept across scene loads and
 * reached by a name lookup. Music changes run as coroutines started by name, which cross-fade the
 * menu tracks against game or tavern music over two seconds around default volumes captured in
 * Start. Repeated effects restart their clip, while weapon and coin sounds use Invoke timers to
 * extend, pause or defer playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Audio : MonoBehaviour
{
	public AudioSource UfoLandingSound;
	public AudioSource CoinSound;
	public AudioSource PowerUpSound;
	public AudioSource AHitSound;
	public AudioSource BHitSound;
	public AudioSource DoubleTap;
	public AudioSource ExplosionSound;
	public AudioSource JumpSound;
	
	public AudioSource RageCollectAudio;
	public AudioSource AxeHitAudio;
	public AudioSource AxePowerHitAudio;
	public AudioSource AxeThrowAudio;
	public AudioSource BosEnterAudio;
	public AudioSource BossDeathAudio;
	public AudioSource BosWinAudio;
	public AudioSource DeathAudio;
	public AudioSource NormalHitAudio;
	public AudioSource PerfectHitAudio;
	public AudioSource SideSpinAudio;
	public AudioSource SkeletonGrowlAudio;
	public AudioSource SkeletonHit;
	public AudioSource SkeletonPowerHit;
	public AudioSource SpinAudio;
	
	public AudioSource CrashAudio;
	public AudioSource SkeletonDeathAudio;
	public AudioSource MenuMusic;
	public AudioSource MenuAmbient;
	public AudioSource GameMusic;
	public AudioSource ReviveMusic;
	public AudioSource BossBattleMusic;
	public AudioSource TavernMusic;
	public AudioSource TavernAmbient;
	
	public AudioSource[] WeaponsSfx;
	
	public AudioSource GrenadeExplosionAudio;
	public AudioSource RocketExplosionAduio;
	public AudioSource RocketStartAduio;
	public AudioSource DestructWood;
	public AudioSource JumpAttack;
	
	float maxVolume = 1f;

	private float tavernMusicDefaultVolume;
	private float tavernAmbientDefaultVolume;
	private float menuMusicDefaultVolume;
	private float gameMusicDefaultVolume;
		
	/// <summary>
	/// Holds only the weapon sources, so MuteSFX and StopAllSfx leave every other source untouched.
	/// </summary>
	private List<AudioSource> _sfxList;
	
	public void PlayMenuMusic()
	{
		// The blend was started by name and must be stopped by name, or it keeps fading volumes
		// after this.
		StopCoroutine( "BlendGameMusic" );
		
		GameMusic.Stop();
		ReviveMusic.Stop();
		BossBattleMusic.Stop();
		
		MenuMusic.volume = menuMusicDefaultVolume;
		MenuAmbient.volume = menuMusicDefaultVolume;
		
		MenuMusic.Play();
		MenuAmbient.Play();
	}
	
	public void PlayGameMusic()
	{
		ReviveMusic.Stop();
		BossBattleMusic.Stop();
		
		EnableGameMusic( true );
	}
	
	public void PlayReviveMusic()
	{
		MenuMusic.Stop();
		MenuAmbient.Stop();
		GameMusic.Stop();
		BossBattleMusic.Stop();
		
		ReviveMusic.Play();
	}
	
	public void MuteSFX( bool mute )
	{
		// NGUI's global sound volume and each weapon source get the same level of 0 or 1.
		int volume = mute ? 0 : 1;
		
		NGUITools.soundVolume = 0f;
		NGUITools.soundVolume = volume;
		
		foreach( AudioSource audioSource in _sfxList )
		{
			audioSource.volume = volume;
		}
	}
	
	public void MuteBGS( bool mute )
	{
		// Toggles only the menu music and ambient components and leaves their volumes as they are.
		MenuMusic.enabled = !mute;
		MenuAmbient.enabled = !mute;
	}
	
	public void EnableTavernMusic( bool enable )
	{
		// Volumes are reset first because a fade-in reads the current volumes back as its
		// defaults, so an interrupted fade would otherwise lower them permanently.
		StopCoroutine( "BlendTavernMusic" );
		
		TavernMusic.volume = tavernMusicDefaultVolume;
		TavernAmbient.volume = tavernAmbientDefaultVolume;
		
		MenuMusic.volume = menuMusicDefaultVolume;
		MenuAmbient.volume = menuMusicDefaultVolume;
		GameMusic.volume = gameMusicDefaultVolume;
		
		StartCoroutine( "BlendTavernMusic", enable );
	}
	
	public void EnableGameMusic( bool enable )
	{
		StopCoroutine( "BlendGameMusic" );
		
		TavernMusic.volume = tavernMusicDefaultVolume;
		TavernAmbient.volume = tavernAmbientDefaultVolume;
		
		MenuMusic.volume = menuMusicDefaultVolume;
		MenuAmbient.volume = menuMusicDefaultVolume;
		GameMusic.volume = gameMusicDefaultVolume;
		
		StartCoroutine( "BlendGameMusic", enable );
	}
	
	/// <summary>
	/// With gameIn, the menu tracks fade to silence while game music rises from zero; without it,
	/// ratio runs from 1 to 0 and both directions reverse. When fading in, after 0.5 s blendTime is
	/// 1.5 and ratio is 0.25, so the menu plays at 75% and the game at 25% of default.
	/// </summary>
	IEnumerator BlendGameMusic( bool gameIn )
	{
		float blendTime = 2f;
		float ratio = 0f;
		
		if( gameIn )
		{
			gameMusicDefaultVolume = GameMusic.volume;
			menuMusicDefaultVolume = MenuMusic.volume;
			
			GameMusic.volume = 0f;
			GameMusic.Play();
		}
		
		// The final frame can drive blendTime below zero, and Mathf.Lerp clamps the out-of-range
		// ratio, so volumes land on their targets.
		while( blendTime > 0 )
		{
			blendTime -= Time.deltaTime;
			
			if( gameIn )
			{
				ratio = 1f - ( blendTime / 2f );
			}
			else
			{
				ratio = ( blendTime / 2f );
			}
			
			MenuMusic.volume = Mathf.Lerp( menuMusicDefaultVolume, 0f, ratio );
			MenuAmbient.volume = Mathf.Lerp( menuMusicDefaultVolume, 0f, ratio );
			GameMusic.volume = Mathf.Lerp( 0f, gameMusicDefaultVolume, ratio );
			
			yield return 0f;
		}
		
		// After a fade-out the game music is stopped and the volumes restored, so the next fade-in
		// captures the true defaults.
		if( !gameIn )
		{
			GameMusic.Stop();
			
			GameMusic.volume = gameMusicDefaultVolume;
			MenuMusic.volume = menuMusicDefaultVolume;
			MenuAmbient.volume = menuMusicDefaultVolume;
		}
		
		yield return 0f;
	}
	
	/// <summary>
	/// Runs the same cross-fade against both tavern sources; the menu tracks are only faded and
	/// never stopped, so a fade-out brings them back.
	/// </summary>
	IEnumerator BlendTavernMusic( bool tavernIn )
	{		
		float blendTime = 2f;
		float ratio = 0f;
		
		float defaultTavernMusic = 0f;
		
		if( tavernIn )
		{
			tavernMusicDefaultVolume = TavernMusic.volume;
			tavernAmbientDefaultVolume = TavernAmbient.volume;
			menuMusicDefaultVolume = MenuMusic.volume;
			
			TavernMusic.volume = 0f;
			TavernAmbient.volume = 0f;
			
			TavernMusic.Play();
			TavernAmbient.Play();
		}
		
		while( blendTime > 0 )
		{
			blendTime -= Time.deltaTime;
			
			if( tavernIn )
			{
				ratio = 1f - ( blendTime / 2f );
			}
			else
			{
				ratio = ( blendTime / 2f );
			}
			
			MenuMusic.volume = Mathf.Lerp( menuMusicDefaultVolume, 0f, ratio );
			MenuAmbient.volume = Mathf.Lerp( menuMusicDefaultVolume, 0f, ratio );
			TavernMusic.volume = Mathf.Lerp( 0f, tavernMusicDefaultVolume, ratio );
			TavernAmbient.volume = Mathf.Lerp( 0f, tavernAmbientDefaultVolume, ratio );
			
			yield return 0f;
		}
		
		if( !tavernIn )
		{
			TavernMusic.Stop();
			TavernAmbient.Stop();
			
			TavernMusic.volume = tavernMusicDefaultVolume;
			TavernAmbient.volume = tavernAmbientDefaultVolume;
			MenuMusic.volume = menuMusicDefaultVolume;
			MenuAmbient.volume = menuMusicDefaultVolume;
		}
		
		yield return 0f;
	}
	
	private static Audio _instance;
	public static Audio Instance {
		get{
			// Finds the object named Audio on every access; if there is no such object, the getter
			// throws.
			_instance = GameObject.Find("Audio").GetComponent<Audio>();
			return _instance;
		}
	}
	
	/// <summary>
	/// Time of the last coin pickup, and the streak level that PlayCoin turns into pitch.
	/// </summary>
	public float lastTimePickUp;
	public float pitch;
	
	void Awake()
	{
		DontDestroyOnLoad(this);
		lastTimePickUp = Time.timeSinceLevelLoad;
			
		CoinSound.volume = 1f;
		
		_sfxList = new List<AudioSource>();
		_sfxList.AddRange( WeaponsSfx );
	}
	
	void Start()
	{
		// Inspector volumes become the baseline that blends fade toward and restore.
		tavernMusicDefaultVolume = TavernMusic.volume;
		tavernAmbientDefaultVolume = TavernAmbient.volume;
		menuMusicDefaultVolume = MenuMusic.volume;
		gameMusicDefaultVolume = GameMusic.volume;
		
		MenuMusic.Play();
	}
	
	public static void EnableMusic( bool enable )
	{
		if( enable )
		{
			Instance.MenuAmbient.Play();
			Instance.MenuMusic.Play();
		}
		else
		{
			Instance.MenuAmbient.Pause();
			Instance.MenuMusic.Pause();
		}
	}
		
	public void StopAllSfx()
	{
		foreach( AudioSource audioSource in _sfxList )
		{
			audioSource.Stop();
		}
	}
	
	public void PlayShoot(float time)
	{
		// Indexes WeaponsSfx by the character's chosen weapon. A repeat call while the sound plays
		// cancels the pending pause so the sound continues, and weapons 2, 6, 7 and 8 restart
		// their clip.
		if(WeaponsSfx[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].isPlaying)
		{
			CancelInvoke("StopShoot");
			if(SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon == 2 || SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon == 6 || SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon == 7 || SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon == 8){
				WeaponsSfx[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Stop();
				WeaponsSfx[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Play();
			}
		}
		else
		{
			WeaponsSfx[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Play();
		}
		
		// Schedules the pause after time seconds; a call during playback replaces the earlier
		// schedule.
		Invoke("StopShoot",time);
	}
	
	private void StopShoot()
	{
		// Weapons 2, 7 and 8 finish their clip, and every other weapon sound is paused.
		if( SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon == 2 || SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon == 7 || SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon == 8 )
		{
			return;
		}
		
		WeaponsSfx[SingletonBehaviour<CharacterManager>.Instance.ChosenWeapon].Pause();
	}
	
	public void PlayRage()
	{
		RageCollectAudio.Stop();
			RageCollectAudio.time = 0;
			RageCollectAudio.Play();
	}
	
	public void PlayCoin()
	{
		// A coin sound less than 0.1 s old defers this call by the remainder, so at 0.03 it
		// retries after 0.07 s. The retry that plays cancels the other queued retries, so a burst
		// of pickups plays once.
		if( CoinSound.isPlaying && CoinSound.time < 0.1f )
		{
			Invoke( "PlayCoin", 0.1f - CoinSound.time );
		}
		else
		{
			CancelInvoke("PlayCoin");
				
			CoinSound.Play();
			
			// Pickups less than 0.15 s apart raise the streak by 0.1 up to 1, giving a pitch from
			// 0.7 to 2.7: a second quick pickup plays at 0.9 and a third at 1.1.
			if(Time.time - lastTimePickUp < 0.15f){
				pitch = Mathf.Clamp01(pitch + 0.1f);
				CoinSound.pitch = 0.7f + pitch * 2;	
			}
			else{
				pitch = 0;
				CoinSound.pitch = 0.7f + pitch * 2;
			}
			
			lastTimePickUp = Time.time;
		}
	}
	
	public void PlayPowerUp()
	{
		// A sound that is already playing is stopped and replayed so it restarts from the
		// beginning.
		if(!PowerUpSound.isPlaying)
			PowerUpSound.Play();
		else{
			PowerUpSound.Stop();
			PowerUpSound.Play();
		}
	}
	
	public void PlayExplosion()
	{
		if(!ExplosionSound.isPlaying)
			ExplosionSound.Play();
		else{
			ExplosionSound.Stop();
			ExplosionSound.Play();
		}
	}
	
	public void PlayJump(float pitch = 1f)
	{
		// This parameter hides the pitch field and sets only the jump source's pitch.
		JumpSound.pitch = pitch;
		if(!JumpSound.isPlaying)
			JumpSound.Play();
		else{
			JumpSound.Stop();
			JumpSound.Play();
		}
	}
}
