using UnityEngine;

/// <summary>
/// Everything the shops sell or grant: upgrades (their level is kept in UserData), level unlocks,
/// coin packs, mission skips, the mystery box, chests, mystery cards and refills.
/// </summary>
public enum EItemType
{
	EIT_ENERGY,
	EIT_BONUSLEVEL,
	EIT_MULTIPLIER,
	EIT_GRENADES_UPGRADE,
	EIT_ROCKETS_UPGRADE,
	EIT_IMMORTAL,
	EIT_DIAMONDS,
	EIT_AQUAGEAR,
	EIT_JETPACK,
	EIT_COIN_PACK_1,
	EIT_COIN_PACK_2,
	EIT_COIN_PACK_3,
	EIT_COIN_PACK_4,
	EIT_COIN_PACK_5,
	EIT_SKIPMISSION_1,
	EIT_SKIPMISSION_2,
	EIT_SKIPMISSION_3,
	EIT_MYSTERYBOX,
	EIT_CHEST_DAILY,
	EIT_CHEST_STANDARD,
	EIT_CHEST_RARE,
	EIT_CHEST_EPIC,
	EIT_CHEST_LEGENDARY,
	EIT_MYSTERY_CARD,
	EIT_HEALTH,
	EIT_ROCKETS
}
