using System;
using System.Collections.Generic;

/// <summary>
/// One entry of RewardSystemAcquiredList.acquired_list: the records of one reward type.
/// </summary>
[Serializable]
public class RewardSystemAcquiredRecord
{
	public int record_type;	// the number of a GlobalConsts.RewardRecordType value
	// Packed flags, 32 per int: bit j (value 1 << j) of chunk_list[k] is set when mandrake id
	// k * 32 + j was shared (msystem.CheckSNSResult reads list index = mandrake id).
	// Bit 31 makes the int negative.
	public List<int> chunk_list;
}
