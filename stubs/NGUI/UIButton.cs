// Stand-in for NGUI's UIButton: when its object gets the "OnClick" message it runs its onClick
// delegates, if the button is enabled and its collider (if any) is on.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>Clickable: the script is enabled and the object's collider, if there is one, is enabled.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            Collider c = collider;
            return c == null || c.enabled;
        }
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
