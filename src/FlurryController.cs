/*
 * Starts a Flurry analytics session in Awake, before any Start method runs.
 */
using Prime31;
using UnityEngine;

public class FlurryController : SingletonBehaviour<FlurryController> {
    void Awake() {
        FlurryAnalytics.startSession(PluginsConfiguration.flurryAndroidId, false);
    }
}
