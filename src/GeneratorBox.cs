using UnityEngine;

/// <summary>
/// Generator box. Preview of coin types in editor is supported. They are generated relatvive to the box.
/// </summary>
[ExecuteInEditMode]
public class GeneratorBox : MonoBehaviour {
	public ECoinPresetType	type;
	
	public bool				rigid;	//defines type of wave - whether the box is bigger or distance beetwen coins is set
	public float			phase;	//phase offset if it is a wave
	
	public CollectableGroup.GroupPosition groupPosition = CollectableGroup.GroupPosition.Middle;
	
	public int 			LineID				= 2;
	public int 			coinsNumber 		= 3; //how many coins will come out
	public float		distanceIfRigid		= 1; //distance beetwen coins in rigid mode
	public int			numberOfWaves		= 2; //how many waves will come out, rigid mode must be disabled
	public bool			allignToLine		= true;
	
	/// <summary>
	/// Gets the position in the world of coin number X
	/// </summary>
	/// <returns>Position of coin number coinNumber.</returns>
	/// <param name="coinNumber">Coin number.</param>
	public Vector3 PositionOf(int coinNumber) {
		Mesh mesh = GetComponentInChildren<MeshFilter>().sharedMesh;
		// The two edges are the ends of the box's local z extent, which is half the scaled mesh
		// depth on each side of the centre.
		Vector3 edge1 = transform.position - transform.rotation * new Vector3(0, 0, transform.localScale.z * mesh.bounds.size.z / 2f);
		Vector3 edge2 = transform.position + transform.rotation * new Vector3(0, 0, transform.localScale.z * mesh.bounds.size.z / 2f);
		float progress = GetProgress(coinNumber); //lerping towards one edge to find out the position
		
		Vector3 result = Vector3.zero;
		switch(type) { //then we find offset from the progress 
		case ECoinPresetType.STRAIGHT:
			result = Vector3.Lerp(edge1, edge2, progress);
			break;
		case ECoinPresetType.JUMP:
			// The sine over 0..1 progress gives a single arc that peaks at half the box height
			// midway. For example, progress 0.5 gives the full half-height.
			result = Vector3.Lerp(edge1, edge2, progress) + transform.rotation * (Vector3.up * Mathf.Sin(progress * Mathf.PI) * transform.localScale.y * mesh.bounds.size.y / 2f);
			break;
		case ECoinPresetType.HORIZONTAL_WAVE:
			// The sine argument spans numberOfWaves × π. With 2, that is a full sine cycle across
			// the box, shifted by phase.
			result = Vector3.Lerp(edge1, edge2, progress) + transform.rotation * (Vector3.right * Mathf.Sin(progress * Mathf.PI * numberOfWaves + phase) * transform.localScale.x * mesh.bounds.size.x / 2f);
			break;
		default:
			result = Vector3.zero;
			break;
		}
		
		
		
		if(allignToLine)
			result = nearestLine(result);
		
		
		return result;
	}
	
	public float GetProgress(int coinNumber) {
		Mesh mesh = GetComponentInChildren<MeshFilter>().sharedMesh;
		
		
		float progress;
		// A single coin is centred, which also avoids dividing by zero. Otherwise coins are spread
		// evenly: with 3 coins, the progress values are 0, 0.5 and 1.
		if(coinsNumber == 1)
			progress = 0.5f;
		else
			progress = (float)coinNumber / (coinsNumber-1);
		
		// Rigid mode ignores coinsNumber spacing. For example, a spacing of 1 in a box 4 units
		// deep gives progress 0, 0.25, 0.5 and so on, and coins can go past 1, beyond the edge.
		if(rigid) //if rigid, we figure out what will be the distance to edge
			progress = (distanceIfRigid * coinNumber) /  (mesh.bounds.size.z * transform.localScale.z) ;
		
		return progress;
	}
	
	public Vector3 nearestLine(Vector3 pos) {
		return pos;
	}
}
