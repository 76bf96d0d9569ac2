using UnityEngine;

/// <summary>
/// A wave of coins spawned as one piece: each showing puts every coin back on its place in the
/// wave.
/// </summary>
public class CollectableWaveController : MonoBehaviour
{
	private Collectable[] _coins;
	private Vector3[] _places;
	private ObjectCache _cache;

	private void Awake()
	{
		_cache = SingletonBehaviour<ObjectManager>.Instance.FindCashe("CoinWave");
	}

	public void Init()
	{
		if (_coins != null)
			return;

		_coins = GetComponentsInChildren<Collectable>(true);
		_places = new Vector3[_coins.Length];
		for (int i = 0; i < _coins.Length; i++)
		{
			_places[i] = _coins[i].transform.localPosition;
		}
	}

	public void UpdatePositions()
	{
		Init();
		for (int i = 0; i < _coins.Length; i++)
		{
			_coins[i].transform.localPosition = _places[i];
			_coins[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A wave taken from the "CoinWave" cache goes back to it.
	/// </summary>
	public void Disable()
	{
		if (_cache != null)
			_cache.ReleaseElement(gameObject);
	}
}
