/*
 * Builds and caches one SplineInfo per MapNode, keyed by nodeIdentifier, behind a lazily created
 * single instance I.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SplineManager {

	private static SplineManager mgr;

	private Dictionary<System.Guid, SplineInfo> segments = new Dictionary<System.Guid, SplineInfo>();

	private SplineManager()
	{

	}

	/// <summary>
	/// Passed to ImportSpline.GetWaypoints for every mesh.
	/// </summary>
	static int num = 3;

	public static SplineManager I
	{
		get
		{
			if(mgr == null)
			{
				mgr = new SplineManager();
			}

			return mgr;
		}
	}
	
	public SplineInfo this[MapNode m]
	{
		get
		{
			if(segments.ContainsKey(m.nodeIdentifier))
			{
				return segments[m.nodeIdentifier];
			}
			else
			{
				List<Vector3[,]> linesGathered = new List<Vector3[,]>();

                // GetComponentsInChildren also returns the node's own transform, so the node
                // itself counts if it is tagged.
                Transform[] geometries = m.RelatedNode.GetComponentsInChildren<Transform>();

				int pieces = 0;

				List<Vector3[]> worldOri = new List<Vector3[]>();

                foreach (Transform t in geometries)
                {
                    if (t.tag == "SplineMesh")
                    {
						pieces++;

						Vector3 nodeOffset = -m.RelatedNode.transform.position;

                        linesGathered.Add(ImportSpline.GetWaypoints(t.gameObject.GetComponent<MeshFilter>().mesh, num, t, nodeOffset));

						worldOri.Add(new Vector3[]{m.RelatedNode.transform.right, m.RelatedNode.transform.up, m.RelatedNode.transform.forward});
                    }
                }
				

				// First throws when no child is tagged, so this runs before the pieces check.
				Vector3[,] lines = linesGathered.First();

				// Appends the columns of each further mesh to the rows of the first. Example: two
				// 3x8 grids become one 3x16 grid. Every mesh needs the same number of rows.
				foreach(Vector3[,] linesHere in linesGathered.Skip(1))
				{
					Vector3[,] newLines = new Vector3[lines.GetLength(0), lines.GetLength(1) + linesHere.GetLength(1)];

					for(int i=0; i<newLines.GetLength(0);++i)
					{
					for(int j=0; j<lines.GetLength(1); ++j)
						{
						newLines[i,j] = lines[i,j];
						}
						for(int j=lines.GetLength(1); j<newLines.GetLength(1); ++j)
						{
							newLines[i,j] = linesHere[i,j-lines.GetLength(1)];
						}
					}

					lines = newLines;
				}

				linesGathered.Clear();
				linesGathered.Add(lines);
                
				if (pieces > 0)
                {
                    // Passing pieces as the count lets the constructor split the joined columns
                    // back into one chunk per mesh: 16/2 = 8 in the example.
                    SplineInfo tempSp = (new SplineInfo(linesGathered, pieces));
                    tempSp.Pieces = pieces;
					tempSp.worldOrientation = worldOri;
					segments.Add(m.nodeIdentifier, tempSp);
                }
			}

			return segments[m.nodeIdentifier];
		}
	}
}
