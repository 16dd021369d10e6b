/*
 * Shows one menu button that logs a fixed achievement-unlocked app event with a description
 * parameter and no value to sum. It then writes a log line pointing to the analytics page for the
 * current app id.
 */
namespace Facebook.Unity.Example
{
    using System.Collections.Generic;
    using UnityEngine;

    internal class AppEvents : MenuBase
    {
        /// <summary>
        /// Logs an app event that will show up under https://www.facebook.com/analytics/<FACEBOOK_APP_ID>
        /// </summary>
        protected override void GetGui()
        {
            if (this.Button("Log FB App Event"))
            {
                this.Status = "Logged FB.AppEvent";

                string eventName = Facebook.Unity.AppEventName.AchievementUnlocked;
                // A null value to sum means the event is logged with only its name and parameters.
                float? valueToSum = null;
                Dictionary<string, object> parameters = new Dictionary<string, object>() 
                { 
                    { Facebook.Unity.AppEventParameterName.Description, "Clicked 'Log AppEvent' button" } 
                };

                FB.LogAppEvent(eventName, valueToSum, parameters);

                LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
            }
        }
    }
}
