/// <summary>
/// The menu panels MenuManager.ChangePanel switches between, with Close and Previous.
/// </summary>
public enum EPanelType
{
	Close,
	Previous,
	More,
	Hero,
	ShopCoins,
	ShopDiamonds,
	ShopItems,
	ShopUpgrades,
	CollectableSettings,
	Missions,
	DailyChallange,
	MysteryBox,
	LeaderBoards,
	Map,
	Settings,
	Summary,
	Records,
	FreeCoins
}
