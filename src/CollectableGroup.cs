/*
 * Holds a row of child coins and shows them, hides them, or swaps one for a power-up. Awake runs
 * Init once to cache the children's Collectable components and an optional
 * CollectableWaveController. Show staggers the coins' idle animations and activates them; the
 * overload also puts a power-up where one random coin was. Hide, which also runs on disable,
 * deactivates them all.
 */
using UnityEngine;

public class CollectableGroup : MonoBehaviour
{

	public enum GroupPosition
	{
		Enter,
		Exit,
		Middle
	}

	public int LineId;
	
	public int Size = 0;

	public GroupPosition trackPosition = GroupPosition.Middle;

	public Collectable[] collectable;
	
	private CollectableWaveController Wave;
	
	public bool IsInit = false;
	
	public bool OpponentSpawnPoint = false;

	private bool AutomaticWaveEnabled = false;
	
	private void Init()
	{
		if (!IsInit)
		{
			Wave = GetComponent<CollectableWaveController>();

			if (Wave != null)
			{
				AutomaticWaveEnabled = true;
				Wave.Init();
			}

			// The array is built from the children present at init time, so children added later
			// are not included.
			Size = transform.GetChildCount();
			collectable = new Collectable[transform.childCount];
			for (int i = 0; i < transform.childCount; i++)
			{
				collectable[i] = transform.GetChild(i).GetComponent<Collectable>();
			}

			IsInit = true;
		}
	}

	private void Awake()
	{
		Init();
	}

	public void Show()
	{
		if (AutomaticWaveEnabled)
		{
			Wave.UpdatePositions();
		}

		float singleAnimationLength = 0f;
		// Needs at least one child, and the first child must carry a Collectable.
		AnimationState state = collectable[0].idleAnimation;
		// Each coin starts 20% of a clip later than the one before: with a 1-second clip the times
		// are 0, 0.2, 0.4 and so on, wrapping to 0 once the running time passes the clip length.
		singleAnimationLength = state.length * 0.2f;

		float gameTime = 0f;

		foreach (Collectable unit in collectable)
		{
			unit.idleAnimation.time = gameTime;
			gameTime += singleAnimationLength;

			if (gameTime > collectable[0].idleAnimation.length)
			{
				gameTime = 0f;
			}

			unit.gameObject.SetActive(true);
		}
	}

	public void Show(CollectableManager.PowerUpType powerUp)
	{
		int Lucky = -1;
		
		// Counting Lucky down once per coin selects the coin at this index.
		Lucky = WorldManager.Random.Next(0, collectable.Length);
	
		GameObject powerUpObj = null;

		// The group shows first; the lucky coin is then hidden for the power-up.
		Show();

		foreach (Collectable unit in collectable)
		{
			if (Lucky == 0)
			{
				Vector3 pos = unit.transform.position;
				
				unit.gameObject.SetActive(false);
				
				if (powerUp == CollectableManager.PowerUpType.BonusLevel)
				{
				}
				else if (powerUp == CollectableManager.PowerUpType.Life)
				{
					powerUpObj = SingletonBehaviour<WorldManager>.Instance.PowerUpManager.PrefabPowerUpLife;
				}
				else if (powerUp == CollectableManager.PowerUpType.CollectAll)
				{
					powerUpObj = SingletonBehaviour<WorldManager>.Instance.PowerUpManager.PrefabCollectAll;
				}
				else if (powerUp == CollectableManager.PowerUpType.DoublePoints)
				{
					powerUpObj = SingletonBehaviour<WorldManager>.Instance.PowerUpManager.PrefabDoublePoints;
				}
				else if (powerUp == CollectableManager.PowerUpType.Tower)
				{
					powerUpObj =
						Instantiate(SingletonBehaviour<WorldManager>.Instance.PowerUpManager.PrefabTower, pos,
							Quaternion.identity) as GameObject;
				}

				// The object placed is whatever GetPowerUp returns; it is deactivated while it is
				// moved under this group's parent to the coin's position.
				powerUpObj = SingletonBehaviour<WorldManager>.Instance.GetPowerUp();

				if (powerUpObj != null)
				{
					powerUpObj.SetActive(false);

					powerUpObj.transform.parent = transform.parent;

					powerUpObj.transform.position = pos;

					powerUpObj.transform.rotation = transform.rotation;

					powerUpObj.SetActive(true);
				}
			}

			Lucky--;
		}

		// With no power-up, Show runs again and the hidden coin reappears.
		if (powerUpObj == null)
		{
			Show();
		}
	}

	public void Hide()
	{
		foreach (Collectable unit in collectable)
		{
			unit.gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
		Hide();
	}
}
