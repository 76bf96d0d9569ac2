using UnityEngine;
using System.Collections.Generic;

/// Execute the OnEnable and OnDisable delegates.
[AddComponentMenu("NGUI/Internal/Activation Event Trigger")]
public class ActivationEventTrigger : MonoBehaviour
{
    /// <summary>
    /// Set only while the delegates run, so handlers can see which trigger fired them; it is null
    /// at all other times.
    /// </summary>
    static public ActivationEventTrigger current;
	
    /// Event delegates called when the object is enabled and disabled.
    public List<EventDelegate> onEnable = new List<EventDelegate>();
    public List<EventDelegate> onDisable = new List<EventDelegate>();

    /// <summary>
    /// Runs on every enable, not just the first. Clearing current afterward stops the reference
    /// from outliving the call.
    /// </summary>
    void OnEnable ()
    {
        current = this;
        EventDelegate.Execute(onEnable);
        current = null;
    }

    void OnDisable ()
    {
        current = this;
        EventDelegate.Execute(onDisable);
        current = null;
    }

}
