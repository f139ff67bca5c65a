/*
 * Builds the server URLs and relative file names for remote configs and the data archive. The path
 * is made of the app code, data folder, environment, platform and app version, plus a paying or
 * not-paying segment for feature configs. Zenject must call Construct first, because every field
 * stays empty until it runs.
 */
using System;
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

public class UrlService
{
    private string m_appCode = string.Empty;
    private string m_platform = string.Empty;
    private string m_url = string.Empty;
    private string m_dataFolder = string.Empty;
    private string m_environment = string.Empty;
    private string m_appVersion = string.Empty;
    private string m_nameZipArchiv = string.Empty;

    /// <summary>
    /// Zenject calls this method after construction; values are read from the container once and
    /// then kept in the fields.
    /// </summary>
    [Inject]
    public void Construct()
    {
        m_appCode = ApplicationContainer.Instance.GlobalConst.APP_CODE;
        m_platform = ApplicationContainer.Instance.GlobalConst.APP_PLATFORM;
        // The app code is used as a subdomain of the configured server host.
        m_url = $"https://{m_appCode}.{ApplicationContainer.Instance.GlobalConst.APP_SERVER_URL}";
        m_dataFolder = ApplicationContainer.Instance.GlobalConst.APP_SERVER_DATA_FOLDER;
        // Debug builds fetch from the "dev" tree and all other builds from "prod".
        m_environment = ApplicationContainer.Instance.IsDebugMode ? "dev" : "prod";
        m_appVersion = UnityEngine.Application.version;
        m_nameZipArchiv = ApplicationContainer.Instance.GlobalConst.ZIP_ARCHIVE_NAME;
    }

    /// <summary>
    /// Full URL of the zip archive, placed directly under the versioned app folder.
    /// </summary>
    public string GetRootDiricktory => GetMainAppUrl() + "/" + m_nameZipArchiv;

    private string GetMainAppUrl()
    {
        // With folder F, environment prod, code C, platform P and version 1.2 this yields
        // {m_url}/F/prod/C/P/1.2.
        return $"{m_url}/{m_dataFolder}/{m_environment}/{m_appCode}/{m_platform}/{m_appVersion}";
    }
    
    public string GetSettingsUrl(string configGroup, UrlType type)
    {
        // Settings URLs are the versioned root plus the relative file name with ".xml" added;
        // GetSettingsFileName returns the name without that extension.
        return $"{GetMainAppUrl()}/{GetSettingsFileName(configGroup, type)}.xml";
    }

    public string GetSettingsFileName(string configGroup, UrlType type)
    {
        string fileName;
        // Every case uses the same Configs/Features/{group}/{Paying or NotPaying}/ prefix and
        // differs only in the final file name.
        switch (type)
        {
            case UrlType.BotSettings:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/bot_settings";
                break;
            case UrlType.OfferSettings:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/offer_settings";
                break;
            case UrlType.DifficultySettings:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/difficulty_settings";
                break;
            case UrlType.EventConfigBags:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/bags";
                break;
            case UrlType.EventConfigFlowers:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/flowers";
                break;
            case UrlType.PopupSettings:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/popup_settings";
                break;
            case UrlType.CupScenario:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/scenario_cups";
                break;
            case UrlType.EventLoosePriority:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/loose_priority_scenario";
                break;
            case UrlType.Cups:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/cups";
                break;
            case UrlType.WaterfallOffer:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/waterfall_offer";
                break;
            case UrlType.DailyCalendarRewards:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/daily_calendar_rewards";
                break;
            case UrlType.DailyTarotRewards:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/daily_tarot_rewards";
                break;
            case UrlType.StarterPackOffer:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/starter_pack_offer";
                break;
            case UrlType.SnakeOffer:
                fileName = $"Configs/Features/{configGroup}/{CheckPaying()}/snake_offer";
                break;
            default:
                // A UrlType with no case here throws instead of producing a path.
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
        
        return fileName;
    }

    public string GetFeatureConfigScenarioUrl(string configGroup)
    {
        return $"{GetMainAppUrl()}/{GetFeatureConfigScenarioFileName(configGroup)}.xml";
    }
    
    public string GetFeatureConfigUrl(string configGroup)
    {
        return $"{GetMainAppUrl()}/{GetFeatureConfigFileName(configGroup)}.xml";
    }
    

    /// <summary>
    /// These file names have no ".xml" extension; the matching Url methods add it.
    /// </summary>
    public string GetFeatureConfigScenarioFileName(string configGroup)
    {
        return $"Configs/Features/{configGroup}/{CheckPaying()}/scenario";
    }
    public string GetFeatureConfigFileName(string configGroup)
    {
        return $"Configs/Features/{configGroup}/{CheckPaying()}/feature_config";
    }
    /// <summary>
    /// This is evaluated on every call, so the segment follows the purchase controller's
    /// session-start paying flag at the time each URL is built.
    /// </summary>
    private string CheckPaying()
    {
        string path = "NotPaying";
        if (ApplicationContainer.Instance.PurchaseController.IsPayingUserOnSessionStart)
        {
            Debug.Log("[URLServic] IsPayeng = true");
            path = "Paying";
        }
        return path;
    }
}
