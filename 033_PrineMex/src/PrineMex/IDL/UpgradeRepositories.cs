using System.Collections.Generic;
using PrineMex.Domain;
using PrineMex.IDL.Base;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IDL
{
    public interface IGatedMigrationRepository : IRepository<GatedMigration>
    {
    }

    public interface INewFeatureRepository : IRepository<NewFeature>
    {
    }

    public interface IWebTabControlRepository : IRepository<WebTabControl>
    {
        /// <summary>
        /// The controls that show web pages (their state has a url).
        /// </summary>
        List<WebTabControl> GetIFrameControls(IDbContext context);

        void RemoveIFrameControlById(int id, IDbContext context);

        /// <summary>
        /// Writes the control's state.
        /// </summary>
        void UpdateIFrameControl(WebTabControl control, IDbContext context);
    }

    public interface IAssetGroupRepository : IRepository<AssetGroup>
    {
        AssetGroup GetAssetGroupById(int id, IDbContext context);
    }
}

namespace PrineMex.IDL.AlertMailing
{
}

namespace PrineMex.IDL.Helpdesk
{
}
