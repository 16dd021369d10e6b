
public static class GlobalConsts {

	// Equip slots as the server numbers them: slot 1 holds the badge, slot 2 the emoticon.
	public enum BadgeSlotNumber {
		BadgeSlot1 = 1,
		BadgeSlot2 = 2,
	}

	// Reward records for sharing a found mandrake; the value is the mandrake type (0 normal,
	// 1 rare, 2 mix).
	public enum RewardRecordType {
		TwitterShareMandrakeNormal = 0,
		TwitterShareMandrakeRare = 1,
		TwitterShareMandrakeMix = 2,
	}
}
