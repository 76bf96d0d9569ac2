/*
 * Builds bonus-level coin trails, and also runs in edit mode. GenerateBonusLevel creates one group
 * object under this transform and fills it with coins spaced realItemDistance apart along z. Two
 * countdowns decide when the trail shifts sideways or up and down. GetXDirection and GetYDirection
 * pick each shift and turn it back at the lane and height limits. The groups are tracked so
 * OnDisable can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CollectableGenerator : MonoBehaviour
{
	public GameObject     CoinPrefab;
	public GameObject     TrackPrefab;
	
	public bool			UpdateInEditor						= false;
	public int				NumberOfLines									= 3;
	
	public bool			FlipUpForward								= false;

	public bool			isCurved							= false;
	public bool			additive								= false;

	// Generation
	#region Generation
	
	public bool			generateSplinePreset					= false;
	public float			fromPercentage							= 0;
	public float			distanceBetween							= 1;
	public float			distanceBetweenLines				= 1.85f;
	public float			toPercentage							= 100;
	public float			curveHeight							= 1;
	public int				line									= 0;
	public int				splineNum								= 0;
	public int				coins									= 20;

	public bool				generateBoxPresets						= false;
	
	public bool				jump									= true;
	public float			height									= 3;

	public CollectableGroup.GroupPosition		groupPosition				= CollectableGroup.GroupPosition.Middle;

	public float			xFactor									= 0.4f;
	public float			yFactor									= 0.4f;

	private List<GameObject> BonusCollectableGroups = new List<GameObject>();

	private MapNode node;

	public int startOffset;
	#endregion
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}

	/// <summary>
	/// Adds a CollectableGroup to a new object named preset and parents that object to this
	/// transform.
	/// </summary>
	private GameObject CreateCollectableGroup(int lineId, CollectableGroup.GroupPosition trackPosition)
	{
		GameObject preset = new GameObject();
		
		preset.AddComponent<CollectableGroup>();

		CollectableGroup cGroup = preset.GetComponent<CollectableGroup>();
		
		cGroup.LineId = lineId;
		cGroup.trackPosition = trackPosition;
		
		preset.transform.parent = transform;
		
		preset.name = "preset";
		
		return preset;
	}

	private int GetNumberOfObjects()
	{
		// This is a truncated count of gaps: height 3 with distanceBetween 1 gives (3 - 1) / 1 =
		// 2, so the loop in GenerateBonusLevel places 3 coins.
		return (int) ((height - distanceBetween) / distanceBetween);
	}

	private float GetRealItemDistance()
	{
		int numberOfObjects = GetNumberOfObjects();
		float restHeight = (height - distanceBetween)%distanceBetween;

		// Spreads the truncated remainder over the numberOfObjects gaps between the
		// numberOfObjects + 1 coins: height 3.5 with distanceBetween 1 gives 1 + 0.5 / 2 = 1.25.
		return distanceBetween + restHeight/numberOfObjects;
	}

	public void GenerateBonusLevel()
	{
		float realItemDistance = GetRealItemDistance();
		int numberOfObjects = GetNumberOfObjects();
		
		float lineOffset = distanceBetweenLines;
		float increaseDistanceValue = 1;
		float increaseDistanceBaseValue = lineOffset / 2;

		GameObject item;
		
		int XCurveCount = WorldManager.Random.Next(5, 10);

		int YCurveCount;

		// For integers this condition means YCurveCount equals XCurveCount, so the draw repeats
		// until the two countdowns differ.
		do
		{
			YCurveCount = WorldManager.Random.Next(10, 20);
		}
		while (YCurveCount < XCurveCount + 1 && YCurveCount > XCurveCount - 1);

		float xIncease = 0;
		float yIncease = 0;
		
		GameObject preset = CreateCollectableGroup(0, CollectableGroup.GroupPosition.Enter);
		
		BonusCollectableGroups.Add(preset);

		int xDouble = 0;
		int yDouble = 0;

		float number = 0f;
		float z = 0f;

		while (number <= numberOfObjects)
		{
			// A countdown that runs out near the end of the trail starts no new shift.
			if (XCurveCount == 0 && number < numberOfObjects - 1)
			{
				XCurveCount = WorldManager.Random.Next(5, 10);

				xIncease = GetXDirection(position.x);

				xDouble = 0;
			}

			if (YCurveCount == 0 && number < numberOfObjects - 1)
			{
				do
				{
					YCurveCount = WorldManager.Random.Next(10, 20);
				}
				while (YCurveCount < XCurveCount + 1 && YCurveCount > XCurveCount - 1);

				yIncease = GetYDirection(position.y);
				yDouble = 0;
			}

			position.y += yIncease;
			position.x += xIncease;

			// Each shift is applied on two consecutive coins and then zeroed, so x moves by a full
			// distanceBetweenLines and y by 1.
			if (xDouble == 1)
			{
				xIncease = 0;
			}

			xDouble++;

			if (yDouble == 1)
			{
				yIncease = 0;
			}
			yDouble++;

			// position is static, so its x and y carry over from earlier calls; only z is
			// restarted, through the local z.
			position.z = z;
			
			// The offset is added in world space, without this transform's rotation.
			item = (GameObject) Instantiate(CoinPrefab, transform.position + position, transform.rotation);

			item.transform.parent = preset.transform;

			XCurveCount--;
			YCurveCount--;
			number++;
			
			z += realItemDistance;
		}
	}

	private static int i = 0;
	private static Vector3 position = Vector3.zero;

	private void OnDisable()
	{
		foreach (GameObject preset in BonusCollectableGroups)
		{
			Destroy(preset);
		}

		BonusCollectableGroups.Clear();
	}

	private float GetXDirection(float position)
	{
		float random = 0f;

		// With the default 1.85 and a start at 0, x stays on -1.85, 0 or 1.85, because at either
		// edge the shift is forced back toward the middle.
		if (position >= distanceBetweenLines)
		{
			random += -distanceBetweenLines/2;
		}
		else if (position <= -distanceBetweenLines)
		{
			random += distanceBetweenLines/2;
		}
		else
		{
			float sign = WorldManager.Random.Next(0, 100);

			if (sign < 50)
			{
				random += -distanceBetweenLines / 2;
			}
			else
			{
				random += distanceBetweenLines / 2;
			}
		}

		return random;
	}

	private float GetYDirection(float position)
	{
		float value = 0f;

		// In the same way, y stays on 0, 1 or 2 when it starts at 0.
		if (position >= 2f)
		{
			value = -0.5f;
		}
		else if (position <= 0)
		{
			value = 0.5f;
		}
		else
		{
			float sign = WorldManager.Random.Next(0, 100);

			if (sign < 50)
			{
				value = -0.5f;
			}
			else
			{
				value = 0.5f;
			}
		}

		return value;
	}
}
