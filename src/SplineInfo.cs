/*
 * Turns grids of spline nodes into dense polylines and answers position, ratio and rotation
 * queries by distance along them. The constructor takes one Vector3[,] per spline mesh, where rows
 * are lines and columns are nodes. It samples Bezier segments into interpolatedPoints, stores the
 * running arc length at each point in progresses, and stores total lengths in lengths. Each query
 * takes a mesh index and a row index, finds the segment holding a distance with getIdx, and
 * interpolates inside it. getRotation keeps fallback directions in fields, so its result can
 * depend on earlier calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineInfo
{
    /// <summary>
    /// Each Bezier is sampled at t = 0, 1/32, ..., 31/32, and then once more at t = 1, which gives
    /// 33 points per segment.
    /// </summary>
    const int resolution = 32;

	public List<Vector3[,]> splineNodes;
	/// <summary>
	/// Indexed as [mesh][row][point]. progresses uses the same shape, holding the arc length from
	/// the row's first point; lengths holds each row's total length.
	/// </summary>
	public List<List<Vector3[]>> interpolatedPoints = new List<List<Vector3[]>>(); 
	public List<List<float>> lengths = new List<List<float>>();
	public List<List<float[]>> progresses = new List<List<float[]>>();

	/// <summary>
	/// SplineManager fills this with the node's right, up and forward axes, one entry per piece.
	/// </summary>
	public List<Vector3[]> worldOrientation = new List<Vector3[]>();

	/// <summary>
	/// These keep the last non-zero forward directions. getRotation falls back to them when a
	/// direction collapses to zero.
	/// </summary>
	private Vector3 lastForward1 = Vector3.forward;
	private Vector3 lastForward2 = Vector3.forward;
	private Quaternion prevRot = Quaternion.identity;

	public int Pieces;

	public SplineInfo (List<Vector3[,]> splines, int pieces)
	{
		splineNodes = splines;

		foreach(Vector3[,] spline in splineNodes)
		{
		
			List<float[]> linProgresses = new List<float[]>();
			List<float> lens = new List<float>();
			List<Vector3[]> points = new List<Vector3[]>();
			for (int i = 0; i < spline.GetLength(0); i++)
			{
				List<Vector3> interpolated = new List<Vector3>();
				// The columns are split into pieces chunks of columns/pieces nodes each. Example:
				// 8 columns and 1 piece give one chunk that starts at node 0. The step must be
				// positive, so there must be at least as many columns as pieces.
				for(int j=0; j<spline.GetLength(1); j+= spline.GetLength(1)/pieces)
				{
					interpolated.Add(spline[i,j]);
					// Builds one Bezier per pair of node steps. In the example, s = 1 uses nodes 0
					// to 3 and s = 3 uses nodes 2 to 5, then the loop stops at s = 5 because 5 < 6
					// fails. That gives 1 + 66 points before the last node is added.
					for(int s = j+1; s<j + spline.GetLength(1)/pieces - 2; s+= 2)
					{
						Bezier b = new Bezier(spline[i,s],spline[i,s] - spline[i,s-1],spline[i,s+1] - spline[i,s+2],spline[i,s+2]);
						for(int k=0; k<resolution; k++)
						{
							interpolated.Add(b.GetPointAtTime((1f/(float)(resolution))*k));
						}
						interpolated.Add(b.GetPointAtTime(1));
					}
				}
				// Appending the final node makes the example row 68 points long.
				interpolated.Add(spline[i,spline.GetLength(1)-1]);
				points.Add(interpolated.ToArray());


				// helper[j] is the arc length from point 0 to point j, so it rises with j and
				// getIdx can binary search it.
				float l = 0;
				List<float> helper = new List<float>();
				helper.Add(0);
				for (int j = 1; j < interpolated.Count; j++) 
				{
					l += (interpolated [j] - interpolated [j - 1]).magnitude;
					helper.Add(l);
				}
				lens.Add(l);


				linProgresses.Add(helper.ToArray());
			}
			
			progresses.Add (linProgresses);
			interpolatedPoints.Add(points);
			lengths.Add(lens);
		}

	}

    public Quaternion getRotation(int splineMeshNum, int spline, float distance, Transform localWorld)
    {
        float L = lengths[splineMeshNum][spline]; // calculated lenth for a Spline.
        float[] progs = progresses[splineMeshNum][spline]; // progresses for our distance from the path start.
        Vector3[] points = interpolatedPoints[splineMeshNum][spline]; // calculated points for a Spline.


		// With the index found by getIdx and decremented, progs[idx] < distance <= progs[idx+1].
		// The segment being used is therefore idx to idx+1.
		int idx = progs.Length / 2;
		idx = getIdx(0, progs.Length - 1, distance, progs);
		if(idx > 0)
			idx--;

        Quaternion rotation = Quaternion.identity;
		
		int sp = progs.Length / Pieces;

		Vector3 right = localWorld.right;
		Vector3 up = localWorld.up;
		Vector3 forward = localWorld.forward;

		// Near the start, the direction comes from the first two raw nodes; near the end, from the
		// last two. In between, the code blends the current and next sampled segments.
		if(idx < 1)
		{
			Vector3 next = (splineNodes[splineMeshNum][spline,1]-splineNodes[splineMeshNum][spline,0]).normalized;

			next = VectorCut(next);
			next.Normalize();

			if(next == Vector3.zero)
			{
				next = lastForward1;
			}
			lastForward1 = next;

			// right is built from the caller's up axis, and up is then rebuilt so that the frame
			// is orthogonal. When the direction is parallel to up, the cross product is zero and
			// localWorld.right is used instead.
			right = Vector3.Cross(up, next);
			right.Normalize();
		
		if(right == Vector3.zero)
			{
				
				right = localWorld.right;

			}
		
			up = Vector3.Cross(next, right).normalized;

			rotation = Quaternion.LookRotation(next, up);
		}
		else if(idx >= points.GetLength(0) - 2)
		{
			Vector3 last = (splineNodes[splineMeshNum][spline,splineNodes[splineMeshNum].GetLength(1)-1]-splineNodes[splineMeshNum][spline,splineNodes[splineMeshNum].GetLength(1)-2]).normalized;

			last = VectorCut(last);
			last.Normalize();

			if(last == Vector3.zero)
			{
				last = lastForward1;
			}
			lastForward1 = last;

			right = Vector3.Cross(up, last);
			right.Normalize();
			
			if(right == Vector3.zero)
			{	right = localWorld.right;
			}
			
			up = Vector3.Cross(last, right).normalized;
			
			rotation = Quaternion.LookRotation(last, up);
		}
		else
		{
			
			// fraction is how far the distance lies into segment idx. It stays 0 when the two
			// points coincide.
			float len = (points [idx + 1] - points [idx]).magnitude;
			float dist = distance - progs [idx];
        float fraction = 0;
        if(len != 0)
		    fraction = dist / len;
			
			Vector3 current = (interpolatedPoints[splineMeshNum][spline] [idx+1] - interpolatedPoints[splineMeshNum][spline] [idx]).normalized;

			current = VectorCut(current);
			current.Normalize();

			if(current == Vector3.zero)
			{
				current = lastForward1;
			}
			lastForward1 = current;
			right = Vector3.Cross(up, current);
			right.Normalize();
			
			if(right == Vector3.zero)
			{
				
				right = localWorld.right;

			}
		
			Vector3 currentUp = Vector3.Cross(current, right).normalized;
			
			Vector3 next = (interpolatedPoints[splineMeshNum][spline] [idx+2]- interpolatedPoints[splineMeshNum][spline] [idx+1]).normalized;

			next = VectorCut(next);
			next.Normalize();

			if(next == Vector3.zero)
			{
				next = lastForward2;
			}
			lastForward2 = next;
			right = Vector3.Cross(up, next);
			right.Normalize();
			
			if(right == Vector3.zero)
			{
				
				right = localWorld.right;

			}
		
			Vector3 nextUp = Vector3.Cross(next, right).normalized;

        if (dist / len > 1)
            Debug.Log("Ratio: " + dist / len);

        // Slerps from the frame of segment idx to the frame of segment idx+1 by fraction, so the
        // rotation turns smoothly across sample points.
        rotation = Quaternion.Slerp (Quaternion.LookRotation (current, currentUp), Quaternion.LookRotation(next, nextUp), fraction);
		
		}
		prevRot = rotation;
			

        return rotation;
    }

	/// <summary>
	/// Zeroes components smaller than 0.01 in size, so tiny noise does not tilt the direction. A
	/// vector that ends up all zero triggers the fallbacks.
	/// </summary>
	private Vector3 VectorCut(Vector3 vector)
	{
		vector.x = Mathf.Abs(vector.x) < 0.01f ? 0 : vector.x;
		vector.y = Mathf.Abs(vector.y) < 0.01f ? 0 : vector.y;
		vector.z = Mathf.Abs(vector.z) < 0.01f ? 0 : vector.z;

		return vector;
	}

	/// <summary>
	/// Binary search for the first index whose progress is at least value, or e if none is.
	/// Example: progs {0, 2, 5, 9} with value 4 returns 2, and callers then step back to segment 1.
	/// </summary>
	private int getIdx(int s, int e, float value, float[] prg)
    {
        if (e == s)
            return e;
		if (value <= prg[(s + e) / 2])
        {
			return getIdx(s, (s + e) / 2, value, prg);
        }
        else
        {
			return getIdx((s + e) / 2 + 1, e, value, prg);
        }
    }
	
	public float GetDistance(int splineMeshNum, int spline, float ratio)
	{
		float L = lengths[splineMeshNum][spline];

		return L * ratio;
	}

	/// <summary>
	/// The ratio is based on point index, not arc length: (idx + fraction) / (points - 1). Example:
	/// 68 points, idx 10, halfway through the segment gives 10.5/67 ≈ 0.157. Any distance past the
	/// end returns 1.
	/// </summary>
	public float GetRatio(int splineMeshNum, int spline, float distance)
	{
		float L = lengths[splineMeshNum][spline];
		int arraylength = interpolatedPoints[splineMeshNum][spline].Length - 1;
		float[] progs = progresses[splineMeshNum][spline];
		Vector3[] points = interpolatedPoints[splineMeshNum][spline];

		int idx = progs.Length / 2;
		idx = getIdx (0, progs.Length - 1, distance, progs);


		if(idx > 0)
			idx--;

		if(distance > L)
		{
			return 1;
		}

		float dist = distance - progs [idx];		
		float len = (points [idx + 1] - points [idx]).magnitude;
		
		float ratioAtPoint = dist / len;
		

		float ret = (float)idx / (float)arraylength + ratioAtPoint * (1f / (float)(arraylength));
		return ret;
	}

	/// <summary>
	/// Finds the segment index and fraction on spline, then returns the arc length at the same
	/// index and fraction on nextSpline. nextSpline needs at least idx+2 progress entries.
	/// </summary>
	public float GetRelativeDistance(int splineMeshNum, int spline, float distance, int nextSpline)
	{
		float L = lengths[splineMeshNum][spline];
		float[] progs = progresses[splineMeshNum][spline];
		float[] progsNext = progresses[splineMeshNum][nextSpline];
		

		int idx = progs.Length / 2;
		idx = getIdx (0, progs.Length - 1, distance, progs);


		if(idx > 0)
			idx--;

		if(distance > L)
		{
			
			return 1;
		}

		float dist = progs[idx + 1] - progs[idx];		
		float ratioAtPoint = (distance - progs [idx]) / dist;

		float len = distance - progs [idx];
			
		float ret = progsNext[idx] + ratioAtPoint*(progsNext[idx+1]-progsNext[idx]);
		return ret;
	}

	public Vector3 GetNormalizedPosition(int splineMeshNum, int spline, float ratio)
	{
		float L = lengths[splineMeshNum][spline];
		float d = L * ratio;
		bool val;
		return getPos(splineMeshNum, spline, d, out val);
	}
	
	/// <summary>
	/// A distance past the end returns Vector3.zero with success false. A negative distance gives a
	/// negative t, which Vector3.Lerp clamps, so the result is the first point.
	/// </summary>
	public Vector3 getPos (int splineMeshNum, int spline, float distance, out bool success)
	{
		success = false;
		float L = lengths[splineMeshNum][spline];
		float[] progs = progresses[splineMeshNum][spline];
		Vector3[] points = interpolatedPoints[splineMeshNum][spline];

		int idx = progs.Length / 2;
		idx = getIdx(0, progs.Length - 1, distance, progs);
		if(idx > 0)
		   idx--;
		
		if(distance > L)
		{
			return Vector3.zero;
		}
		
		float dist = distance  - progs [idx];
		
		float len = (points [idx + 1] - points [idx]).magnitude;
		
		success = true;
		return Vector3.Lerp (points [idx], points [idx + 1], dist / len);
	}
}
