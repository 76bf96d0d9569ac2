using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The endless map. It lays map nodes ahead of the player from the segment prototypes, each node's
/// prefab placed where the lane ends of the node before it, and removes the nodes left behind.
/// Worlds follow one another by their probabilities, each from its start segment through its
/// middle segments to its end segment, and the player's world callbacks run on their first and
/// last segments.
/// </summary>
public class WorldManager : SingletonBehaviour<WorldManager>
{
	public enum EWorldType
	{
		Standard,
		Ufo,
		Balance,
		Platform,
		Shooting,
		BossBattle
	}

	public static System.Random Random;

	static WorldManager()
	{
		Random = new System.Random();
	}

	public SegmentWorld[] Worlds;

	public PrefabPrototype[] Prototypes;

	public PowerUps PowerUpManager;

	/// <summary>
	/// How many nodes stand ready ahead of the one the player is on.
	/// </summary>
	public int NodesAhead = 3;

	public MapNode currentNode;

	public event Action OnNodeEnd;

	/// <summary>
	/// Nodes laid since the run started.
	/// </summary>
	public int GenerationDepth;

	public bool SpawnActive;

	public bool BonusLevelEnabled;

	public bool DisableAnimations;

	public bool EndlessWorld;

	public Plane[] cameraPlanes;

	private List<MapNode> _nodes = new List<MapNode>();
	private SegmentWorld _world;
	private int _order;
	private int _segmentsLeft;
	private int _lastPrototype = -1;
	private bool _running;

	private void Awake()
	{
		PowerUpManager.Normalize();
		for (int i = 0; i < Prototypes.Length; i++)
		{
			Prototypes[i].Index = i;
		}
	}

	private void Start()
	{
		SegmentWorld start = Array.Find(Worlds, w => w.WorldStart) ?? Worlds[0];
		Build(start, transform.position, transform.rotation);
	}

	private void Update()
	{
		if (Camera.main != null)
		{
			cameraPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		}

		// The run starts from the menu: the player is sent off and the first node's world begins.
		if (!_running && SingletonBehaviour<GameManager>.Instance.State == GameManager.EGameState.Run)
		{
			_running = true;
			SpawnActive = true;
			SingletonBehaviour<CharacterManager>.Instance.OnRunStart();
			SingletonBehaviour<PlayerMove>.Instance.StartRun(false);
			EnterWorld(currentNode);
		}
	}

	private void FixedUpdate()
	{
		PlayerMove player = SingletonBehaviour<PlayerMove>.Instance;
		int lane = SingletonBehaviour<SplineMove>.Instance.currentSpline;
		while (player.pos > SplineManager.I[currentNode].lengths[0][lane] && currentNode.NodeExits.Count > 0)
		{
			player.pos -= SplineManager.I[currentNode].lengths[0][lane];
			NextNode();
		}
	}

	private void NextNode()
	{
		MapNode left = currentNode;
		currentNode = left.NodeExits[0];
		LeaveWorld(left);

		if (OnNodeEnd != null)
		{
			OnNodeEnd();
		}

		EnterWorld(currentNode);

		// One node stays behind the player.
		while (_nodes.IndexOf(currentNode) > 1)
		{
			Destroy(_nodes[0].RelatedNode);
			_nodes.RemoveAt(0);
		}

		Fill();
	}

	#region Generation

	/// <summary>
	/// Clears the map and lays it anew from the given world at the given place.
	/// </summary>
	private void Build(SegmentWorld world, Vector3 position, Quaternion rotation)
	{
		foreach (MapNode node in _nodes)
		{
			Destroy(node.RelatedNode);
		}
		_nodes.Clear();

		StartWorld(world);
		currentNode = AddNode(null, position, rotation);
		Fill();
	}

	private void Fill()
	{
		while (_nodes.Count - 1 - _nodes.IndexOf(currentNode) < NodesAhead)
		{
			MapNode last = _nodes[_nodes.Count - 1];
			SplineInfo info = SplineManager.I[last];
			Vector3[] middle = info.interpolatedPoints[0][info.lengths[0].Count / 2];
			AddNode(last, last.Position + middle[middle.Length - 1], last.TotalRotation);
		}
	}

	private MapNode AddNode(MapNode previous, Vector3 position, Quaternion rotation)
	{
		MapNode node = new MapNode();
		node.NodePrefab = NextPrototype();
		node.WorldType = _world.WorldType;
		node.OrderNumber = _order - 1;
		node.SegmentsInWorldLeft = _segmentsLeft;
		node.Position = position;
		node.TotalRotation = rotation;

		if (previous != null)
		{
			// The exit the player leaves by turns the map a quarter turn per side.
			ConnectionPoint[] exits = previous.NodePrefab.Exits;
			ConnectionPoint exit = exits != null && exits.Length > 0 ? exits[Random.Next(exits.Length)] : null;
			int turn = exit == null ? 0 : exit.Direction == WorldDirection.Left ? -1 : exit.Direction == WorldDirection.Right ? 1 : 0;
			node.Rotation = previous.Rotation + turn;
			node.TotalRotation = previous.TotalRotation * Quaternion.AngleAxis(90f * turn, Vector3.up);
			previous.NodeExits.Add(node);
		}

		// Nodes of one prototype turned the same way share their lanes in SplineManager.
		node.ID[0] = (node.Rotation % 4 + 4) % 4;
		node.ID[1] = (node.VerticalRotation % 4 + 4) % 4;
		node.ID[2] = Array.FindAll(Prototypes, p => p.Type == node.NodePrefab.Type).Length > 1
			? Array.FindIndex(Array.FindAll(Prototypes, p => p.Type == node.NodePrefab.Type), p => p == node.NodePrefab) % 4 : 0;

		// Each node gets a fresh budget of spawns, coins or enemies.
		SpawnPoint.SpawnPool = SingletonBehaviour<GameManager>.Instance.MonsterCount;
		SpawnPoint.SpawnType = Random.Next(2) == 0 ? SpawnPoint.ESpawnType.Coins : SpawnPoint.ESpawnType.Enemies;

		node.RelatedNode = Instantiate(node.NodePrefab.Prefab, node.Position, node.TotalRotation) as GameObject;
		node.isVisible = true;
		_nodes.Add(node);

		foreach (CollectableGroup group in node.RelatedNode.GetComponentsInChildren<CollectableGroup>())
		{
			if (Random.NextDouble() < PowerUpManager.Probability)
				group.Show(CollectableManager.PowerUpType.Life);
			else
				group.Show();
		}

		if (BonusLevelEnabled)
		{
			foreach (CollectableGenerator generator in node.RelatedNode.GetComponentsInChildren<CollectableGenerator>())
			{
				generator.GenerateBonusLevel();
			}
		}

		if (_running)
		{
			GenerationDepth++;
		}

		return node;
	}

	private void StartWorld(SegmentWorld world)
	{
		_world = world;
		_order = 0;
		// A world runs at least its minimum number of segments and at most twice that.
		_segmentsLeft = Mathf.Max(1, world.MinimumSegmentsInRow + Random.Next(world.MinimumSegmentsInRow + 1));
		EndlessWorld = world.Endless;
	}

	private SegmentWorld PickWorld()
	{
		float total = 0f;
		foreach (SegmentWorld world in Worlds)
		{
			if (!world.Exclude) total += world.WorldProbability;
		}

		float r = (float)Random.NextDouble() * total;
		foreach (SegmentWorld world in Worlds)
		{
			if (world.Exclude) continue;
			if (r < world.WorldProbability) return world;
			r -= world.WorldProbability;
		}
		return Worlds[0];
	}

	/// <summary>
	/// The bonus level takes its bonus segments; otherwise a world begins with its start segment,
	/// ends with its end segment, and takes its middle segments from its list. An endless world
	/// keeps to its middle segments until EndlessWorld is cleared.
	/// </summary>
	private PrefabPrototype NextPrototype()
	{
		if (BonusLevelEnabled)
		{
			PrefabPrototype[] bonus = Array.FindAll(Prototypes, p => p.Type == PrefabPrototype.ESegmentType.Bonus);
			if (bonus.Length > 0)
				return bonus[Random.Next(bonus.Length)];
		}

		if (_segmentsLeft <= 0)
			StartWorld(PickWorld());

		int index;
		if (_order == 0)
		{
			index = _world.StartSegment;
		}
		else if (_segmentsLeft == 1 && !EndlessWorld)
		{
			index = _world.EndSegment;
		}
		else
		{
			index = _world.SegmentList[Random.Next(_world.SegmentList.Length)];
			if (index == _lastPrototype && Prototypes[index].DontRepeat && _world.SegmentList.Length > 1)
				index = _world.SegmentList[(Array.IndexOf(_world.SegmentList, index) + 1) % _world.SegmentList.Length];
		}

		_order++;
		if (!EndlessWorld || _segmentsLeft > 2)
			_segmentsLeft--;

		_lastPrototype = index;
		return Prototypes[index];
	}

	#endregion

	#region Worlds

	private void EnterWorld(MapNode node)
	{
		if (!_running || BonusLevelEnabled)
			return;

		CharacterManager character = SingletonBehaviour<CharacterManager>.Instance;
		bool first = node.OrderNumber == 0;
		switch (node.WorldType)
		{
			case EWorldType.Standard: character.OnStandardWorld(first); break;
			case EWorldType.Ufo: character.OnUfoWorld(first); break;
			case EWorldType.Balance: character.OnBalanceWorld(first); break;
			case EWorldType.Platform: character.OnPlatformWorld(first); break;
			case EWorldType.Shooting: character.OnShootingWorld(first); break;
			case EWorldType.BossBattle: character.OnBossBattleWorld(first); break;
		}
	}

	private void LeaveWorld(MapNode node)
	{
		if (!_running || BonusLevelEnabled)
			return;

		CharacterManager character = SingletonBehaviour<CharacterManager>.Instance;
		bool last = node.SegmentsInWorldLeft == 0;
		switch (node.WorldType)
		{
			case EWorldType.Ufo: character.OnUfoWorldEnd(last); break;
			case EWorldType.Balance: character.OnBalanceWorldEnd(last); break;
			case EWorldType.Platform: character.OnPlatformWorldEnd(last); break;
			case EWorldType.Shooting: character.OnShootingFieldEnd(last); break;
			case EWorldType.BossBattle: character.OnBossBattleWorldEnd(last); break;
		}
	}

	/// <summary>
	/// The UFO world plays without spawns.
	/// </summary>
	public void SetReverWorld(bool enable)
	{
		SpawnActive = !enable;
	}

	#endregion

	#region Bonus level

	/// <summary>
	/// The map is laid anew from the bonus segments where the player is, and the player flies.
	/// </summary>
	public void OnBonusLevel()
	{
		BonusLevelEnabled = true;
		SpawnActive = false;
		PlayerMove player = SingletonBehaviour<PlayerMove>.Instance;
		Build(_world, player.GetNeutralPosition(), currentNode.TotalRotation);
		player.pos = 0f;
		player.StartFly();
	}

	/// <summary>
	/// Back from the bonus level the map is laid anew from a new world and the run starts again on
	/// it; after a respawn the map stays as it is.
	/// </summary>
	public void OnNormalLevel(bool prevBonus)
	{
		BonusLevelEnabled = false;
		SpawnActive = true;
		if (prevBonus)
		{
			PlayerMove player = SingletonBehaviour<PlayerMove>.Instance;
			Build(PickWorld(), player.GetNeutralPosition(), currentNode.TotalRotation);
			player.StartRun(true);
		}
	}

	#endregion

	#region Power-ups

	/// <summary>
	/// A new power-up by the normalised probabilities, or null when the one picked has nothing to
	/// give (the daily challenge is complete).
	/// </summary>
	public GameObject GetPowerUp()
	{
		double r = Random.NextDouble();
		GameObject prefab;
		if (r < PowerUpManager.LifeSpawnProbability)
			prefab = PowerUpManager.PrefabPowerUpLife;
		else if (r < PowerUpManager.BonusLevelSpawnProbability)
			prefab = PowerUpManager.PrefabPowerUpBonus;
		else if (r < PowerUpManager.DoublePointsSpawnProbability)
			prefab = PowerUpManager.PrefabDoublePoints;
		else if (r < PowerUpManager.CollectAllSpawnProbability)
			prefab = PowerUpManager.PrefabCollectAll;
		else if (r < PowerUpManager.DailyChallangeProbability)
			prefab = SingletonBehaviour<DailyChallenge>.Instance.GetCollectable();
		else
			prefab = PowerUpManager.PrefabMysteryBox;

		return prefab != null ? Instantiate(prefab) as GameObject : null;
	}

	#endregion
}
