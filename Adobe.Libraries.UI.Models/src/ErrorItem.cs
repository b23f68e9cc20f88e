/*
 * Carries the state of the error banner, the notification banner and the panel error. Both
 * messages start empty, every flag starts hidden and the banner display time starts at 4000. It
 * raises no change events, so the UI sees new values only when it reads them again.
 */
namespace Adobe.Libraries.UI.Models
{
    public class ErrorItem
    {
        public ErrorItem()
        {
            BannerErrorMessage = "";
            BannerNotificationMessage = "";

            IsBannerErrorVisible = false;
            IsPanelErrorVisible = false;
            IsBannerNotificationMessageVisible = false;

            BannerDisplayTimeInMS = 4000;
        }

        public double BannerDisplayTimeInMS { get; set; }
        public bool IsBannerErrorVisible { get; set; }
        public bool IsBannerNotificationMessageVisible { get; set; }
        public string BannerErrorMessage { get; set; }
        public string BannerNotificationMessage { get; set; }
        public bool IsPanelErrorVisible { get; set; }
    }
}
