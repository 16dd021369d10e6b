
/// <summary>
/// Named sound effects, cast to int for System_Sound.PlaySE_ID. "close" is the same effect as
/// the literal PlaySE_ID(1) used when windows close; the rest follow the literal ids 0..20.
/// </summary>
public enum se_list {
	close = 1,
	go = 21,
	goguma_appear = 22,
	goguma_box_get = 23,
	goguma_get = 24,
	plant_move = 25,
	crystal_1 = 26,
}
