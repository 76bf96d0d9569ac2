using UnityEngine;

/// <summary>
/// Turns the player's swipes and taps into moves and throws. While the tutorial runs, it sees them
/// first, and only what it accepts moves the player.
/// </summary>
public class CharacterController : SingletonBehaviour<CharacterController>
{
	public bool HMoveEnabled = true;
	public bool VMoveEnabled = true;
	public bool AccelerometrEnabled;
	public bool SkillEnabled = true;

	/// <summary>
	/// How long the finger has been held without swiping; a throw reads and clears it.
	/// </summary>
	public float touchTime;

	private TouchManager.SwipeDirection _lastSwipe = TouchManager.SwipeDirection.None;

	private bool _tapDone;

	/// <summary>
	/// Reported on every frame of a touch with the swipe it started, so a swipe acts once, when it
	/// is first recognised.
	/// </summary>
	public void OnSwipe(TouchManager.SwipeDirection direction)
	{
		_tapDone = false;
		if (direction == _lastSwipe)
			return;

		_lastSwipe = direction;

		if (direction == TouchManager.SwipeDirection.None || !IsRunning)
			return;

		if (!TutorialController.IsDone && !SingletonBehaviour<TutorialController>.Instance.OnSwipe(direction))
			return;

		CharacterManager character = SingletonBehaviour<CharacterManager>.Instance;
		switch (direction)
		{
			case TouchManager.SwipeDirection.Left:
				if (HMoveEnabled) character.MoveLeft();
				break;
			case TouchManager.SwipeDirection.Right:
				if (HMoveEnabled) character.MoveRight();
				break;
			case TouchManager.SwipeDirection.Up:
				if (VMoveEnabled) character.MoveUp();
				break;
			case TouchManager.SwipeDirection.Down:
				if (VMoveEnabled) character.MoveDown();
				break;
		}
	}

	/// <summary>
	/// A tap throws an axe. It is reported on every frame while the lifted finger waits for a
	/// second tap, so it acts once, on the first.
	/// </summary>
	public void OnDoubleTap()
	{
		_lastSwipe = TouchManager.SwipeDirection.None;

		if (_tapDone)
			return;

		_tapDone = true;

		if (!IsRunning)
			return;

		if (!TutorialController.IsDone && !SingletonBehaviour<TutorialController>.Instance.OnTouch())
			return;

		if (SkillEnabled)
			SingletonBehaviour<CharacterManager>.Instance.ThrowAxe();
	}

	public void TouchLength(TouchManager.SwipeDirection direction)
	{
		if (direction == TouchManager.SwipeDirection.None)
			touchTime += Time.deltaTime;
		else
			touchTime = 0f;
	}

	private bool IsRunning
	{
		get { return SingletonBehaviour<GameManager>.Instance.State == GameManager.EGameState.Run; }
	}
}
