// Stand-in for the Bezier script: one cubic Bezier curve from p0 to p3. As its caller
// (SplineInfo.cs) passes them, the middle two vectors are handles relative to their ends: the curve
// leaves p0 towards p0 + handle0 and arrives at p3 from p3 + handle3.
using UnityEngine;

public class Bezier
{
    readonly Vector3 _p0;
    readonly Vector3 _c1;
    readonly Vector3 _c2;
    readonly Vector3 _p3;

    public Bezier(Vector3 p0, Vector3 handle0, Vector3 handle3, Vector3 p3)
    {
        _p0 = p0;
        _c1 = p0 + handle0;
        _c2 = p3 + handle3;
        _p3 = p3;
    }

    /// <summary>The point at t in [0, 1]: p0 at 0, p3 at 1.</summary>
    public Vector3 GetPointAtTime(float t)
    {
        float u = 1f - t;
        return _p0 * (u * u * u) + _c1 * (3f * u * u * t) + _c2 * (3f * u * t * t) + _p3 * (t * t * t);
    }
}
