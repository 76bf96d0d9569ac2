// Stand-in for NGUI's UICenterOnChild: on a grid inside a scrolled panel, CenterOn(child) moves the
// panel above so that the child sits at the panel's centre, at once (no spring).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        Transform parent = transform.parent;
        UIPanel panel = parent != null ? parent.GetComponentInParent<UIPanel>() : null;
        if (panel == null) return;
        Transform pt = panel.transform;
        Vector3 offset = pt.InverseTransformPoint(target.position);
        offset.z = 0f;
        pt.localPosition -= offset;
        panel.clipOffset += new Vector2(offset.x, offset.y);
    }
}
