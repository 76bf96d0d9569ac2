/*
 * Wraps a shadow Renderer so other code can show or hide it, read or set its local scale and place
 * it.
 */
using UnityEngine;

public class PlaneShadow : MonoBehaviour
{
    public Renderer Shadow;
    
    void Start()
    {

    }
    void Update()
    {

    }

    public void Display(bool show)
    {
        Shadow.renderer.enabled = show;
    }

    public void SetShadowScale(Vector3 localScale)
    {
        Shadow.transform.localScale = localScale;
    }

    public Vector3 GetShadowScale()
    {
        return Shadow.transform.localScale;
    }

    public void SetShadowLocalPosition(Vector3 position)
    {
        Shadow.transform.position = position;
    }
}
