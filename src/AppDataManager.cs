/*
 * The app version and ad id sent with every web request.
 */
public class AppDataManager
{
    public static readonly AppDataManager Instance = new AppDataManager();

    /// <summary>The version Panel_AppVersion read from the shipped version text.</summary>
    public string GetCurAppVerCode
    {
        get { return string.Join(".", GameOption.appversion); }
    }

    /// <summary>There is no advertising id on this platform.</summary>
    public string Get_Ads_ID()
    {
        return string.Empty;
    }
}
