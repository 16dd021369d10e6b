using System;

/// <summary>
/// Reply of ajax_GetQuestion.aspx, ajax_IsItCorrectAnswer.aspx and ajax_ChangePassword.aspx (JSON).
/// </summary>
[Serializable]
public class SimpleResult
{
	public bool is_success;
	public string result_text;
}
