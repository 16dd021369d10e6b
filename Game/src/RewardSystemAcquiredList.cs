using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetRewardSystemAcquiredList.aspx (JSON): which rewards (SNS shares of a normal,
/// rare or mixed mandrake) the account has already received.
/// </summary>
[Serializable]
public class RewardSystemAcquiredList
{
	public int result;
	// One entry per record type; a type with no entry has nothing acquired.
	public List<RewardSystemAcquiredRecord> acquired_list;

	//============================================================================
	// Functions
	//============================================================================
	/// <summary>
	/// The packed chunks of one record type (empty when the reply has none).
	/// </summary>
	public List<int> GetAcquiredRecordChunkList(GlobalConsts.RewardRecordType arg_Type)
	{
		if (acquired_list != null)
		{
			for (int i = 0; i < acquired_list.Count; i++)
			{
				if (acquired_list[i].record_type == (int)arg_Type && acquired_list[i].chunk_list != null)
					return acquired_list[i].chunk_list;
			}
		}
		return new List<int>();
	}

	/// <summary>
	/// Unpacks 32 flags per chunk, lowest bit first: index k * 32 + j is bit j of chunk k.
	/// </summary>
	public static List<bool> ConvertChunkTypeToBoolList(List<int> arg_Chunks)
	{
		List<bool> list = new List<bool>();
		if (arg_Chunks == null)
			return list;

		for (int k = 0; k < arg_Chunks.Count; k++)
		{
			for (int j = 0; j < 32; j++)
				list.Add((arg_Chunks[k] & (1 << j)) != 0);
		}
		return list;
	}
}
