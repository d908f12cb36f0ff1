// What DiContainer registers and no file of the first commit calls (asset makers, groups and type exclusions,
// the radar's devices and the recognition queue, AD connection logs and tests, auto-update and catalog parts, the
// helpdesk's settings, logging, events, HTTP clients): each is the thinnest type that lets the container build
// and verify, grouped by namespace.

namespace PrineMex.IBL
{
    /// <summary>
    /// These interfaces declare no members. Anything added to one must also be implemented by its
    /// class in the BL namespaces, or the build fails.
    /// </summary>
    public interface IManufactorProvider { }
    public interface IAssetGroupManager { }
    public interface IAssetTypeMapper { }
    public interface IJsonImportManager { }
    public interface IWebsiteClickManager { }
    public interface IAlertMailingManager { }
}

namespace PrineMex.BL
{
    using PrineMex.IBL;

    /// <summary>
    /// Each empty class is the concrete type the container maps its interface to; it holds no state
    /// and does nothing.
    /// </summary>
    public class ManufactorProvider : IManufactorProvider { }
    public class AssetGroupManager : IAssetGroupManager { }
    public class AssetTypeMapper : IAssetTypeMapper { }
    public class JsonImportManager : IJsonImportManager { }
    public class WebsiteClickManager : IWebsiteClickManager { }
}

namespace PrineMex.IBL.AssetExclusion
{
    public interface IAssetTypeExcludeManager { }
    public interface IAssetExclusionReasonManager { }
}

namespace PrineMex.BL.AssetExclusion
{
    using PrineMex.IBL.AssetExclusion;

    public class AssetTypeExcludeManager : IAssetTypeExcludeManager { }
    public class AssetExclusionReasonManager : IAssetExclusionReasonManager { }
}

namespace PrineMex.IBL.Recognition
{
    public interface IAssetRadarDevicesContainer { }
    public interface IRecognitionDataDispatcher { }
    public interface IRecognitionQueueManager { }
    public interface IRecognitionConfigurationManager { }
}

namespace PrineMex.BL.Recognition
{
    using PrineMex.IBL.Recognition;

    public class AssetRadarDevicesContainer : IAssetRadarDevicesContainer { }
    public class RecognitionDataDispatcher : IRecognitionDataDispatcher { }
    public class RecognitionQueueManager : IRecognitionQueueManager { }
    public class RecognitionConfigurationManager : IRecognitionConfigurationManager { }
}

namespace PrineMex.BL.AlertMailing
{
    using PrineMex.IBL;

    /// <summary>
    /// The interface sits in PrineMex.IBL, while the class sits in PrineMex.BL.AlertMailing.
    /// </summary>
    public class AlertMailingManager : IAlertMailingManager { }
}

namespace PrineMex.IBL.ActiveDirectory
{
    public interface ILdapConnectionLogger { }
    public interface ILdapConnectionTester { }
}

namespace PrineMex.BL.ActiveDirectory
{
    using PrineMex.IBL.ActiveDirectory;

    public class LdapConnectionLogger : ILdapConnectionLogger { }
    public class LdapConnectionTester : ILdapConnectionTester { }
}

namespace PrineMex.IBL.AutoUpdater
{
    public interface IAutoUpdateApiManager { }
    public interface IAutoUpdateJobManager { }
    public interface IVersionManager { }
}

namespace PrineMex.BL.AutoUpdater
{
    using PrineMex.IBL.AutoUpdater;

    public class AutoUpdateApiManager : IAutoUpdateApiManager { }
    public class AutoUpdateJobManager : IAutoUpdateJobManager { }
    public class VersionManager : IVersionManager { }
}

namespace PrineMex.IBL.CatalogSoftware
{
    public interface ICatalogSoftwareFetcher { }
    public interface ICatalogSoftwareManager { }
}

namespace PrineMex.BL.CatalogSoftware
{
    using PrineMex.IBL.CatalogSoftware;

    public class CatalogSoftwareFetcher : ICatalogSoftwareFetcher { }
    public class CatalogSoftwareManager : ICatalogSoftwareManager { }
}

namespace PrineMex.IBL.Helpdesk
{
    public interface IHelpdeskConfig { }
    public interface IHelpdeskLogging { }
}

namespace PrineMex.BL.Helpdesk
{
    using PrineMex.IBL.Helpdesk;

    public class HelpdeskConfig : IHelpdeskConfig { }
    public class HelpdeskLogging : IHelpdeskLogging { }
    public class EmailQueue : IEmailQueue { }
}

namespace PrineMex.Logging
{
    public interface IScanLogging { }
    public interface ILogging { }
    /// <summary>
    /// ScanLogger maps to IScanLogging and DefaultLogging to ILogging; these names do not pair by
    /// prefix.
    /// </summary>
    public class ScanLogger : IScanLogging { }
    public class DefaultLogging : ILogging { }
}

namespace PrineMex.Utilities.EventAggregator
{
    /// <summary>
    /// This IEventAggregator is the PrineMex.Utilities one declared here, not a library type of the
    /// same name.
    /// </summary>
    public interface IEventAggregator { }
    public class EventAggregator : IEventAggregator { }
}

namespace PrineMex.Utilities.HttpClient
{
    /// <summary>
    /// This IHttpClientFactory is the one declared here, unrelated to the framework interface of
    /// the same name; ProxySupportedHttpClientFactory maps to it.
    /// </summary>
    public interface IHttpClientFactory { }
    public interface IClientProxySettingsProvider { }
    public interface IInternetAccessHelper { }
    public class ProxySupportedHttpClientFactory : IHttpClientFactory { }
    public class ClientProxySettingsProvider : IClientProxySettingsProvider { }
    public class InternetAccessHelper : IInternetAccessHelper { }
}

namespace PrineMex.BL.HTTP
{
    /// <summary>
    /// Declared in PrineMex.BL.HTTP together with its class, not under PrineMex.IBL like the rest.
    /// </summary>
    public interface IUrlChecker { }
    public class UrlChecker : IUrlChecker { }
}
