namespace Facebook.Unity.Example
{
    using Facebook.Unity;
    using UnityEngine;

    internal class AppLinks : MenuBase
    {
        // To get App Link data for the current app:
        // First, one needs to setup an App Link URL for Social Sharing in the App Dashboard -> Settings -> Advanced
        // Once setup, one can go to the https://developers.facebook.com/tools/app-links/?id=<YOUR_FACEBOOK_APP_ID>  to test if it has been setup properly.
        protected override void GetGui()
        {
            if (this.Button("Get App Link"))
            {
                // The outcome is shown through the inherited HandleResult.
                FB.GetAppLink(this.HandleResult);
            }

            // IsMobile is checked first, so on other platforms the button is never drawn or
            // pressed.
            if (Constants.IsMobile && this.Button("Fetch Deferred App Link"))
            {
                FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
            }
        }
    }
}
