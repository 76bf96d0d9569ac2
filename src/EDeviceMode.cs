/// <summary>
/// Control mode chosen in the settings; saved by UserData as its int.
/// </summary>
public enum EDeviceMode
{
	EDM_HUD = 0
}
