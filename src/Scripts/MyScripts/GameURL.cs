// Ссылки игры: страница в магазине (отзыв), другие игры разработчика, помощь, группы в соцсетях.
// app = true - ссылка для приложения (магазин, соцсеть), false - та же страница в браузере
public static class GameURL
{
    /// <summary>
    /// The developer name, support mail and social handle are combined into the store, mail and
    /// social links below.
    /// </summary>
    private const string Developer = "NorsaVio";
    private const string HelpMail = "support@norsavio.com";
    private const string Social = "norsavio";

    /// <summary>
    /// Review page for the current market, built from the bundle id. When app is true it returns
    /// the scheme the store app opens; when false, the same page on the web.
    /// </summary>
    public static string urlReview(bool app)
    {
        string id = BuildSettings.bundle;
        switch (BuildSettings.Market)
        {
            case TargetMarket.AMAZON:
                return app ? "amzn://apps/android?p=" + id : "https://www.amazon.com/gp/mas/dl/android?p=" + id;
            case TargetMarket.RUSTORE:
                return app ? "rustore://apps.rustore.ru/app/" + id : "https://apps.rustore.ru/app/" + id;
            case TargetMarket.IOS:
                return app ? "itms-apps://itunes.apple.com/app/" + id + "?action=write-review" : "https://apps.apple.com/app/" + id;
            default:
                // Any market without its own case, including GOOGLE_PLAY, gets these links.
                return app ? "market://details?id=" + id : "https://play.google.com/store/apps/details?id=" + id;
        }
    }

    /// <summary>
    /// Store listing of the developer's other apps, searched or listed by the Developer name.
    /// </summary>
    public static string urlMoreApps(bool app)
    {
        switch (BuildSettings.Market)
        {
            case TargetMarket.AMAZON:
                return app ? "amzn://apps/android?s=" + Developer : "https://www.amazon.com/s?i=mobile-apps&k=" + Developer;
            case TargetMarket.RUSTORE:
                // Returns only a web link here; app is ignored for this market.
                return "https://apps.rustore.ru/developer/" + Developer;
            case TargetMarket.IOS:
                return app ? "itms-apps://apps.apple.com/developer/" + Developer : "https://apps.apple.com/developer/" + Developer;
            default:
                return app ? "market://search?q=pub:" + Developer : "https://play.google.com/store/apps/developer?id=" + Developer;
        }
    }

    public static string urlHelp(bool app)
    {
        // When app is true, opens a mail draft with the bundle id as the subject; when false,
        // opens a support page.
        return app ? "mailto:" + HelpMail + "?subject=" + BuildSettings.bundle : "https://norsavio.com/support";
    }

    public static string urlVK(bool app)
    {
        // The social links share one handle. When app is true they use the scheme the site's app
        // handles; when false, the web page.
        return app ? "vk://vk.com/" + Social : "https://vk.com/" + Social;
    }

    public static string urlFB(bool app)
    {
        return app ? "fb://facewebmodal/f?href=https://www.facebook.com/" + Social : "https://www.facebook.com/" + Social;
    }

    public static string urlYoutube(bool app)
    {
        return app ? "vnd.youtube://www.youtube.com/@" + Social : "https://www.youtube.com/@" + Social;
    }
}
