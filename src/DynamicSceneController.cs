/*
 * Lets a loaded scene report its exit to the single handler assigned to SceneExitEvent.
 */
using System;

public class DynamicSceneController : SingletonBehaviour<DynamicSceneController>
{
    public Action SceneExitEvent;

    public void OnSceneExit()
    {
        if (SceneExitEvent != null)
            SceneExitEvent();
    }
}
