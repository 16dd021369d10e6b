// Stand-in for the Facebook SDK's example scenes (Facebook.Unity.Example): ConsoleBase, MenuBase, LogView and the main menu without a real GUI.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
	public class ConsoleBase : MonoBehaviour
	{
		List<string> pressed = new List<string>();
		List<string> buttons = new List<string>();

		public string Status { get; set; } = "Ready";
		public string LastResponse { get; set; } = string.Empty;

		// The menu as text: the buttons it showed the last time it was drawn, its status and last response.
		public string Screen
		{
			get { return "[" + string.Join("] [", buttons) + "]  status=\"" + Status + "\"  response=\"" + LastResponse.Trim().Replace("\n", " ") + "\""; }
		}

		// A tap on the button with that label, seen the next time the menu is drawn.
		public void Press(string label)
		{
			pressed.Add(label);
		}

		protected bool Button(string label)
		{
			buttons.Add(label);
			return pressed.Remove(label);
		}

		protected void BeginDraw()
		{
			buttons.Clear();
		}
	}

	public abstract class MenuBase : ConsoleBase
	{
		protected abstract void GetGui();

		void OnGUI()
		{
			BeginDraw();
			GetGui();
		}

		protected void HandleResult(IResult result)
		{
			if (result == null)
			{
				LastResponse = "Null Response\n";
				LogView.AddLog(LastResponse);
				return;
			}

			if (!string.IsNullOrEmpty(result.Error))
			{
				Status = "Error - Check log for details";
				LastResponse = "Error Response:\n" + result.Error;
			}
			else if (result.Cancelled)
			{
				Status = "Cancelled - Check log for details";
				LastResponse = "Cancelled Response:\n" + result.RawResult;
			}
			else if (!string.IsNullOrEmpty(result.RawResult))
			{
				Status = "Success - Check log for details";
				LastResponse = "Success Response:\n" + result.RawResult;
			}
			else
			{
				LastResponse = "Empty Response\n";
			}

			LogView.AddLog(result.ToString());
		}
	}

	// The example scene's main menu (not in the project): it initialises the SDK and signs in and out.
	public class MainMenu : MenuBase
	{
		protected override void GetGui()
		{
			if (Button("FB.Init"))
			{
				FB.Init();
				Status = "FB.Init() called with " + FB.AppId;
			}
			if (FB.IsInitialized && Button("Login")) FB.LogInWithReadPermissions(new[] { "public_profile" }, HandleResult);
			if (FB.IsInitialized && Button("Logout"))
			{
				FB.LogOut();
				Status = "Logout called";
			}
		}
	}

	public class LogView : ConsoleBase
	{
		static List<string> events = new List<string>();

		public static List<string> Events { get { return events; } }

		public static void AddLog(string log)
		{
			events.Insert(0, string.Format("{0}\n", log));
			Debug.Log("[Facebook example] " + log);
		}
	}
}
