
/// <summary>
/// Named background music, cast to int for System_Sound.PlayBGM_ID (the literal ids 3 and 4 are
/// used elsewhere).
/// </summary>
public enum bgm_list {
	move_end = 5,
}
