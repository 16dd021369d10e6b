using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetCompleteCollectQuestList.aspx (JSON): the collection quests already completed.
/// </summary>
[Serializable]
public class CompleteCollectQuestList
{
	public int result;
	// Packed flags, 32 per int: bit j (value 1 << j) of complete_chunk[k] is set when collect
	// quest id k * 32 + j + 1 is complete. Send enough chunks to cover every quest id.
	public List<int> complete_chunk;

	/// <summary>
	/// One flag per quest, index = collect quest id - 1.
	/// </summary>
	public List<bool> ToListFromCompleteChunk()
	{
		return RewardSystemAcquiredList.ConvertChunkTypeToBoolList(complete_chunk);
	}
}
