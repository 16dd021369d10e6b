
/// <summary>
/// Currency and item kinds. MONEY, STAR and HEART are the indexes of those counters in
/// msystem.LoadUserData(); WATERINGCAN is the watering can's item id (Memory.WateringPotSlotID).
/// </summary>
public enum ItemType {
	NONE = 0,
	MONEY = 1,
	STAR = 2,
	HEART = 8,
	WATERINGCAN = 140,
}
