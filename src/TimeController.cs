using System.Collections;
using UnityEngine;

/// <summary>
/// Game clock. Pause and Run stop and restart the whole game the tutorial way, easing
/// Time.timeScale down or up; GameTimeScale slows only the run's forward motion.
/// </summary>
public class TimeController : SingletonBehaviour<TimeController>
{
	public static float GameTimeScale = 1f;

	public float TimeScale
	{
		get { return GameTimeScale; }
		set { GameTimeScale = value; }
	}

	public static void Pause()
	{
		Instance.Ease(SingletonBehaviour<TutorialController>.Instance.SmoothPauseRoutine());
	}

	public static void Run()
	{
		Instance.Ease(SingletonBehaviour<TutorialController>.Instance.SmoothResumeRoutine());
	}

	/// <summary>
	/// A newer pause or run replaces the one still easing.
	/// </summary>
	private void Ease(IEnumerator routine)
	{
		StopAllCoroutines();
		StartCoroutine(routine);
	}
}
