using UnityEngine;

/// <summary>
/// Positions, rotations and distances on the three lanes of the map, measured along a lane from
/// the start of the current node. A distance past the node's end is carried on into the nodes
/// after it. Spline -1 means the current lane; positions are relative to the current node.
/// </summary>
public class SplineMove : SingletonBehaviour<SplineMove>
{
	public int currentSpline = 1;

	public bool IsOnVirtualSpline;

	public int virtualReferenceSpline;

	public Vector3 GetPosition(float distance, int spline)
	{
		MapNode node;
		int lane = Lane(spline);
		SplineInfo info = Resolve(ref distance, lane, out node);
		bool inside;
		Vector3 position = info.getPos(0, lane, distance, out inside);
		// Past the last node there is nothing further, so the lane's end stands in.
		if (!inside)
			position = info.getPos(0, lane, info.lengths[0][lane], out inside);
		return node.Position - SingletonBehaviour<WorldManager>.Instance.currentNode.Position + position;
	}

	public Quaternion GetRotation(float distance, int spline)
	{
		MapNode node;
		int lane = Lane(spline);
		SplineInfo info = Resolve(ref distance, lane, out node);
		return info.getRotation(0, lane, distance, node.RelatedNode.transform);
	}

	public Vector3 CheckPosition(float distance, int spline)
	{
		return GetPosition(distance, spline);
	}

	/// <summary>
	/// The distance on the current lane carried over to the same point of another lane.
	/// </summary>
	public float CheckRelativeDistance(float distance, int spline)
	{
		MapNode node;
		int lane = Lane(-1);
		int nextLane = Lane(spline);
		SplineInfo info = Resolve(ref distance, lane, out node);
		float before = 0f;
		for (MapNode n = SingletonBehaviour<WorldManager>.Instance.currentNode; n != node; n = n.NodeExits[0])
			before += SplineManager.I[n].lengths[0][nextLane];
		return before + info.GetRelativeDistance(0, lane, Mathf.Min(distance, info.lengths[0][lane]), nextLane);
	}

	private int Lane(int spline)
	{
		return spline < 0 ? currentSpline : spline;
	}

	/// <summary>
	/// Finds the node a distance on a lane falls in and turns the distance into one on that node.
	/// </summary>
	private SplineInfo Resolve(ref float distance, int lane, out MapNode node)
	{
		node = SingletonBehaviour<WorldManager>.Instance.currentNode;
		SplineInfo info = SplineManager.I[node];
		while (distance > info.lengths[0][lane] && node.NodeExits.Count > 0)
		{
			distance -= info.lengths[0][lane];
			node = node.NodeExits[0];
			info = SplineManager.I[node];
		}
		return info;
	}
}
