// Stand-in for UnityEngine.Camera: Camera.main by the "MainCamera" tag, one projection (perspective or
// orthographic, over the screen size the host sets) used both ways, and GeometryUtility's frustum test.
// Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera")); }
        }
        public static Camera mainCamera { get { return main; } }

        /// <summary>
        /// targetTexture is ignored here, so the rect is always scaled by the screen size, while
        /// Unity uses the render texture's size when one is set.
        /// </summary>
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// Setting aspect does nothing in this stub, so the ratio always follows pixelRect; in
        /// Unity the set value holds until ResetAspect is called.
        /// </summary>
        public float aspect { get { return pixelHeight > 0 ? pixelRect.width / pixelRect.height : 1f; } set { } }
        /// <summary>
        /// Render draws nothing here, unlike Unity, where it renders the camera once at the call.
        /// </summary>
        public void Render() { }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (orthographic)
                return new Vector3(l.x / (orthographicSize * aspect) * 0.5f + 0.5f, l.y / orthographicSize * 0.5f + 0.5f, l.z);
            float z = Mathf.Abs(l.z) < 1E-6f ? 1E-6f : l.z;
            return new Vector3(l.x / (z * TanHalf * aspect) * 0.5f + 0.5f, l.y / (z * TanHalf) * 0.5f + 0.5f, l.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float nx = (v.x - 0.5f) * 2f, ny = (v.y - 0.5f) * 2f;
            Vector3 l = orthographic
                ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, v.z)
                : new Vector3(nx * TanHalf * aspect * v.z, ny * TanHalf * v.z, v.z);
            return transform.position + transform.rotation * l;
        }
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
        public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
    }

    public static class GeometryUtility
    {
        /// <summary>Left, right, bottom, top, near and far planes, their normals pointing inside.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera cam)
        {
            float n = cam.nearClipPlane, f = cam.farClipPlane;
            Vector3 nbl = cam.ViewportToWorldPoint(new Vector3(0, 0, n)), nbr = cam.ViewportToWorldPoint(new Vector3(1, 0, n));
            Vector3 ntl = cam.ViewportToWorldPoint(new Vector3(0, 1, n)), ntr = cam.ViewportToWorldPoint(new Vector3(1, 1, n));
            Vector3 fbl = cam.ViewportToWorldPoint(new Vector3(0, 0, f)), fbr = cam.ViewportToWorldPoint(new Vector3(1, 0, f));
            Vector3 ftl = cam.ViewportToWorldPoint(new Vector3(0, 1, f)), ftr = cam.ViewportToWorldPoint(new Vector3(1, 1, f));
            Plane[] planes =
            {
                new Plane(nbl, fbl, ftl), new Plane(nbr, ntr, ftr), new Plane(nbl, nbr, fbr),
                new Plane(ntl, ftl, ftr), new Plane(nbl, ntl, ntr), new Plane(fbl, fbr, ftr)
            };
            Vector3 inside = cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, (n + f) * 0.5f));
            for (int i = 0; i < planes.Length; i++)
                if (planes[i].GetDistanceToPoint(inside) < 0) planes[i] = new Plane(-planes[i].normal, -planes[i].distance);
            return planes;
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 v = bounds.center;
                Vector3 e = bounds.extents;
                Vector3 far = new Vector3(v.x + (p.normal.x >= 0 ? e.x : -e.x), v.y + (p.normal.y >= 0 ? e.y : -e.y), v.z + (p.normal.z >= 0 ? e.z : -e.z));
                if (p.GetDistanceToPoint(far) < 0) return false;
            }
            return true;
        }
    }
}
