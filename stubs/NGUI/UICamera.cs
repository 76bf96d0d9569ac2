// Stand-in for NGUI's UICamera: the script on the UI camera that turns touches into NGUI's messages.
// There are no real touches here: the host calls the stand-in's own static methods below.
//   UICamera.Click(go)          - a tap on go: OnPress(true), OnPress(false), then OnClick, each sent
//                                 to go with SendMessage(..., DontRequireReceiver), as NGUI does.
//   UICamera.IsClickable(go)    - whether a tap on go would do something (a button on screen).
//   UICamera.FindClickables()   - every active object that IsClickable, in scene order.
//   UICamera.FindClickable(name)- the first of those with that name (null when none).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>The object last pressed (NGUI's selection). No OnSelect message is sent.</summary>
    public static GameObject selectedObject;

    static readonly Dictionary<Type, bool> _receivers = new Dictionary<Type, bool>();

    /// <summary>
    /// Host entry (the stand-in's own): a tap on go. Sends OnPress(true), OnPress(false) and OnClick
    /// to go, each only while it is still active. Returns false when go is missing or inactive.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        selectedObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        if (go != null) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    /// <summary>
    /// Host entry (the stand-in's own): true when go is active, its collider (if it has one) is on,
    /// and a tap would reach something: an enabled UIButton, a UIEventListener with a delegate, a
    /// UIPlayTween / UIPlayAnimation triggered by clicks on an object with a collider, or any other
    /// script with an OnClick or OnPress method (SendMessage reaches disabled scripts too).
    /// </summary>
    public static bool IsClickable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider c = go.collider;
        if (c != null && !c.enabled) return false;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            if (mb is UIButton) { if (((UIButton)mb).isEnabled) return true; continue; }
            if (mb is UIEventListener) { if (((UIEventListener)mb).HasHandlers) return true; continue; }
            // NGUI's own trigger scripts are reached only through a collider; labels carry them too.
            if (mb is UIPlayTween) { if (c != null && Clicky(((UIPlayTween)mb).trigger)) return true; continue; }
            if (mb is UIPlayAnimation) { if (c != null && Clicky(((UIPlayAnimation)mb).trigger)) return true; continue; }
            if (HasReceiver(mb.GetType())) return true;
        }
        return false;
    }

    /// <summary>Host entry (the stand-in's own): every active clickable object.</summary>
    public static GameObject[] FindClickables()
    {
        return FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(IsClickable).ToArray();
    }

    /// <summary>Host entry (the stand-in's own): the first active clickable object of that name, or null.</summary>
    public static GameObject FindClickable(string name)
    {
        return FindClickables().FirstOrDefault(g => g.name == name);
    }

    static bool Clicky(AnimationOrTween.Trigger t)
    {
        return t == AnimationOrTween.Trigger.OnClick || t == AnimationOrTween.Trigger.OnPress
            || t == AnimationOrTween.Trigger.OnPressTrue || t == AnimationOrTween.Trigger.OnPressFalse;
    }

    static bool HasReceiver(Type type)
    {
        bool found;
        if (_receivers.TryGetValue(type, out found)) return found;
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && !found; t = t.BaseType)
            found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Any(m => (m.Name == "OnClick" || m.Name == "OnPress") && m.GetParameters().Length <= 1);
        _receivers[type] = found;
        return found;
    }
}
