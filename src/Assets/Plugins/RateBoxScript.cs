/*
 * Configures and opens the RateBox rating prompt. It initialises the shared RateBox instance with
 * the review URL from GameURL, a condition requiring an internet connection, texts looked up by
 * key through Localization, and the iOS review flag, then calls Show.
 */
namespace PaperPlaneTools
{
    public class RateBoxScript
    {
        /// <summary>
        /// Localization keys. Trim strips surrounding whitespace before each lookup.
        /// </summary>
        private static string title = "#RateBoxTitle";
        private static string message = "#RateBoxMessage";
        private static string rateButton = "#RateBoxRate";
        private static string postponeButton = "#RateBoxLater";
        private static string rejectButton = string.Empty;

        private static string appStoreAppId = string.Empty;
        private static string playMarketAppBundleId = string.Empty;

        private static bool requireInternetConnection = true;
        private static bool logDebugMessages = true;

        private static bool clearOnStart;

        public static void Show(bool useIOSReview)
        {
            string appURLANdroid = GameURL.urlReview(false);
            RateBox.Instance.DebugMode = false;
            RateBox.Instance.Init(appURLANdroid,
                new RateBoxConditions()
                {
                    RequireInternetConnection = requireInternetConnection
                }
                ,
                new RateBoxTextSettings()
                {
                    Title = Localization.GetText(title.Trim()),
                    Message = Localization.GetText(message.Trim()),
                    RateButtonTitle = Localization.GetText(rateButton.Trim()),
                    PostponeButtonTitle = Localization.GetText(postponeButton.Trim()),
                    RejectButtonTitle = null
                },
                new RateBoxSettings()
                {
                    UseIOSReview = useIOSReview
                });
            // Called on every invocation. Whether the prompt actually appears is left to RateBox
            // and the conditions passed to Init.
            RateBox.Instance.Show();
        }
    }
}
