// What DiContainer registers for the Windows sections whose titles are kept once (autoruns, boot configurations,
// features, groups, hotfixes, services, shares): no file of the first commit calls these managers, so each is the
// thinnest type that lets the container build and verify. The title managers are the IUniCleanupManager collection
// (the unused titles themselves are removed by UniTableManager).

namespace PrineMex.IBL.Autorun
{
    public interface IAutorunManager { }
    public interface IAutorunUniManager { }
    public interface IAutorunLocManager { }
}

namespace PrineMex.BL.Autorun
{
    using PrineMex.IBL.Autorun;
    using PrineMex.IBL.UniTables;

    public class AutorunManager : IAutorunManager { }
    public class AutorunUniManager : IAutorunUniManager, IUniCleanupManager { }
    public class AutorunLocManager : IAutorunLocManager { }
}

namespace PrineMex.IBL.Boot
{
    public interface IBootConfigurationManager { }
    public interface IBootConfigurationUniManager { }
}

namespace PrineMex.BL.Boot
{
    using PrineMex.IBL.Boot;
    using PrineMex.IBL.UniTables;

    public class BootConfigurationManager : IBootConfigurationManager { }
    public class BootConfigurationUniManager : IBootConfigurationUniManager, IUniCleanupManager { }
}

namespace PrineMex.IBL.Features
{
    public interface IFeatureManager { }
    public interface IFeatureUniManager { }
}

namespace PrineMex.BL.Features
{
    using PrineMex.IBL.Features;
    using PrineMex.IBL.UniTables;

    public class FeatureManager : IFeatureManager { }
    public class FeatureUniManager : IFeatureUniManager, IUniCleanupManager { }
}

namespace PrineMex.IBL.Groups
{
    public interface IGroupManager { }
    public interface IGroupUniManager { }
}

namespace PrineMex.BL.Groups
{
    using PrineMex.IBL.Groups;
    using PrineMex.IBL.UniTables;

    public class GroupManager : IGroupManager { }
    public class GroupUniManager : IGroupUniManager, IUniCleanupManager { }
}

namespace PrineMex.IBL.QuickFixes
{
    public interface IQuickFixEngineeringManager { }
    public interface IQuickFixEngineeringUniManager { }
    public interface IQuickFixEngineeringInstalledByManager { }
}

namespace PrineMex.BL.QuickFixes
{
    using PrineMex.IBL.QuickFixes;
    using PrineMex.IBL.UniTables;

    public class QuickFixEngineeringManager : IQuickFixEngineeringManager { }
    public class QuickFixEngineeringUniManager : IQuickFixEngineeringUniManager, IUniCleanupManager { }
    public class QuickFixEngineeringInstalledByManager : IQuickFixEngineeringInstalledByManager { }
}

namespace PrineMex.IBL.Services
{
    public interface IAssetServiceManager { }
    public interface IAssetServiceUniManager { }
    public interface IAssetServiceStartModeManager { }
    public interface IAssetServiceStateManager { }
}

namespace PrineMex.BL.Services
{
    using PrineMex.IBL.Services;
    using PrineMex.IBL.UniTables;

    public class AssetServiceManager : IAssetServiceManager { }
    public class AssetServiceUniManager : IAssetServiceUniManager, IUniCleanupManager { }
    public class AssetServiceStartModeManager : IAssetServiceStartModeManager { }
    public class AssetServiceStateManager : IAssetServiceStateManager { }
}

namespace PrineMex.IBL.Shares
{
    public interface IShareManager { }
    public interface IShareUniManager { }
}

namespace PrineMex.BL.Shares
{
    using PrineMex.IBL.Shares;
    using PrineMex.IBL.UniTables;

    public class ShareManager : IShareManager { }
    public class ShareUniManager : IShareUniManager, IUniCleanupManager { }
}

namespace PrineMex.IBL.UniTables
{
    /// <summary>
    /// A manager of the titles of a Windows section that are kept once (DiContainer collects them).
    /// </summary>
    public interface IUniCleanupManager { }
}
