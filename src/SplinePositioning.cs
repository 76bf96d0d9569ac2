/*
 * Holds a map node, a spline and geometry selection, and a position, and it also runs in edit
 * mode.
 */
using UnityEngine;



[ExecuteInEditMode]
public class SplinePositioning : MonoBehaviour {

	public MapNode node;

	public int currentSpline;
	public int selectedGeometry;

	public float position;
}
