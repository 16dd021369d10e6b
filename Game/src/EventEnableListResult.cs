using System;
using System.Collections.Generic;

/// <summary>
/// Reply of ajax_GetEventEnableList.aspx (JSON).
/// </summary>
[Serializable]
public class EventEnableListResult
{
	public List<EventState> event_state_list;
}
