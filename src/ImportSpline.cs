/*
 * Turns the vertices of a spline mesh into world-space waypoints and splits them into equal rows,
 * one per spline. The instance GetWaypoints reads the mesh from this object's MeshFilter and
 * passes it to the static GetWaypoints. That method calls GetPoints to rotate, scale and move
 * every vertex, then reshapes the flat list. getDistance builds on it for one row.
 */
using UnityEngine;


[RequireComponent (typeof (MeshFilter))]
public class ImportSpline : MonoBehaviour {
	public int StartPoint;
	public int NumberOfWaypoints;
	public float YAxisOffset;
	public bool DoubleSpline;
	private bool bCalculatedW = false;
	
	// Use this for initialization
	void Start () 
	{
		bCalculatedW = false;
	}
	
	public Vector3[,] GetWaypoints(int num) 
	{	
		Mesh mMesh = GetComponent<MeshFilter>().sharedMesh;
		
		
		if(mMesh == null) 
		{
			throw new System.Exception("Missing spline mesh");
		}
		
		return GetWaypoints(mMesh, num, transform, Vector3.zero);
	}
	
	
	
	
	// Get waypoints from the mesh.
	public static Vector3[,] GetWaypoints(Mesh mMesh, int num, Transform transform, Vector3 posmod)
	{
		Vector3[,] result;
		Vector3[] base1 = GetPoints(mMesh, transform, posmod);
		// Every row must hold the same number of points. 12 vertices in 3 rows passes, 10 in 3
		// throws, and a num of zero fails on the modulo.
		if (base1.Length % num != 0) 
		{
			throw new System.Exception("Waypoints do not divide by num param");
		}
		
		int numFirst = base1.Length / num; //!!! division - assumes division is without any rest
		
		result = new Vector3[num, numFirst];
		for (int i = 0; i < base1.Length; i++) 
		{
			// Fills row by row in vertex order: with 4 points per row, vertex 5 lands at [1,1].
			result[i / numFirst, i % numFirst] = base1[i];
		}
		
		return (Vector3[,])result.Clone();
	}
	
	
	public float getDistance(int spnum, int num) 
	{
		Vector3[,] points = GetWaypoints(num);
		float result = 0;
		// Adds the lengths of point pairs taken two at a time (0→1, 2→3, …) along row spnum. With
		// 5 points per row, only those two pairs are counted.
		for(int i = 0; i < points.GetLength(1)-1; i+=2) 
		{
			result += (points[spnum, i+1]-points[spnum, i]).magnitude;
		}
		
		return result;
	}
	
	
	
	
	
	private static Vector3[] GetPoints(Mesh mMesh, Transform transform, Vector3 posmod) 
	{
		float YAxisOffset = 0;
		int StartPoint = 0;
		
		Vector3[] tmp = (Vector3[])mMesh.vertices.Clone();
		
		for(int i = 0; i < tmp.Length; i++) 
		{
			tmp[i] = transform.rotation * tmp[i];
			tmp[i].x *= transform.localScale.x;
			tmp[i].y *= transform.localScale.y;
			tmp[i].z *= transform.localScale.z;
			tmp[i] += transform.position + posmod;
			tmp[i].y += YAxisOffset;
		}
		
		if (StartPoint < 0 || StartPoint >= tmp.Length) 
		{
			int tmpOld = StartPoint;
			StartPoint = 0;
			Debug.Log(string.Empty + mMesh.name + " " + tmp.Length.ToString());
			throw (new System.Exception("There is no Waypoint number " + tmpOld));
		}
		
		
		if (StartPoint != 0) 
		{
			Vector3[] tmp2 = (Vector3[])tmp.Clone();
			int l = tmp.Length;
			for (int i = StartPoint; i < l; i++) 
			{
				tmp[i-StartPoint] = tmp2[i];
			}
			for (int i = 0; i < StartPoint; i++) 
			{
				tmp[l-StartPoint+i] = tmp2[i];
			}
		}
		return tmp;
	}
}
