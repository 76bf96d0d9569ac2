/*
 * Menu button that saves its device mode and moves a shared marker onto itself.
 */
using UnityEngine;

public class deviceSelector : MenuButton
{
    public GameObject marker;
    public EDeviceMode deviceType;

    public override void OnTouch()
    {
        UserData.deviceMode = this.deviceType;
        UserData.Save();

        marker.transform.position = this.gameObject.transform.position;
        return;
    }

    public void Update()
    {
        // Each frame, only the selector whose type matches the saved mode repositions the marker.
        if (UserData.deviceMode == this.deviceType)
        marker.transform.position = this.gameObject.transform.position;
    }
}
