// Stand-in for NGUI's EventDelegate: a callback stored either as a C# delegate or as a target script
// plus a method name (called by reflection, private methods too). Serializable, so Instantiate copies
// the target and method name and points the target at the clone.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    /// <summary>Removed from its list after it has run once (static Execute).</summary>
    public bool oneShot;

    [NonSerialized] Callback mCallback;

    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public void Set(Callback call)
    {
        Clear();
        if (call == null) return;
        mCallback = call;
        // A named method on a script is also kept as target + name, so a clone calls its own copy.
        MonoBehaviour mb = call.Target as MonoBehaviour;
        if (mb != null && call.GetInvocationList().Length == 1 && !call.Method.Name.Contains("<"))
        {
            mTarget = mb;
            mMethodName = call.Method.Name;
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mCallback = null;
    }

    /// <summary>Calls the delegate; returns false when there was nothing to call.</summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            MonoBehaviour owner = mCallback.Target as MonoBehaviour;
            if (!ReferenceEquals(owner, null) && owner == null) return false;
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        MethodInfo m = FindMethod(mTarget.GetType(), mMethodName);
        if (m == null)
        {
            Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName + "()");
            return false;
        }
        try { m.Invoke(mTarget, null); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        return true;
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, Type.EmptyTypes, null);
            if (m != null) return m;
        }
        return null;
    }

    bool Matches(Callback call)
    {
        if (call == null) return false;
        if (mCallback != null) return mCallback.Equals(call);
        return mTarget != null && ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName;
    }

    /// <summary>Runs every delegate of the list in order; one-shot ones are taken out after they ran.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null || !list.Contains(del)) continue;
            try { del.Execute(); }
            catch (Exception e) { Debug.LogException(e); }
            if (del.oneShot) list.Remove(del);
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    /// <summary>Adds the callback unless the list already has it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list) if (d != null && d.Matches(callback)) return d;
        EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }
}
