/// <summary>
/// Upgrade tier of a legacy shop button; its int is the level, and 0 unequips.
/// </summary>
public enum EItemUpgrade
{
	EIU_NONE,
	EIU_LEVEL_1,
	EIU_LEVEL_2,
	EIU_LEVEL_3,
	EIU_LEVEL_4,
	EIU_LEVEL_5
}
