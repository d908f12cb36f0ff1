using System.Collections.Generic;
using PrineMex.DL.Repositories.Base;
using PrineMex.Domain;
using PrineMex.IDL;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories;

/// <summary>
/// There is no Key override here, so the base class's key column is used.
/// </summary>
public class GatedMigrationRepository : RepositoryBase<GatedMigration>, IGatedMigrationRepository
{
    protected override string Table => "tsysGatedMigrations";
}

public class NewFeatureRepository : RepositoryBase<NewFeature>, INewFeatureRepository
{
    protected override string Table => "tsysNewFeatures";
}

public class WebTabControlRepository : RepositoryBase<WebTabControl>, IWebTabControlRepository
{
    protected override string Table => "tsysWebTabControls";

    /// <summary>
    /// Controls whose State contains "&lt;url&gt;" anywhere are taken as the iframe ones. Both %
    /// wildcards are needed for a match in the middle of the text.
    /// </summary>
    public List<WebTabControl> GetIFrameControls(IDbContext context) =>
        Query(context, "SELECT * FROM tsysWebTabControls WHERE State LIKE @u", P("@u", "%<url>%"));

    /// <summary>
    /// This removes by the base class's key column, since this class does not override Key.
    /// </summary>
    public void RemoveIFrameControlById(int id, IDbContext context) => RemoveById(id, context);

    /// <summary>
    /// Only State is written. A control whose Id has no row changes nothing.
    /// </summary>
    public void UpdateIFrameControl(WebTabControl control, IDbContext context) =>
        Execute(context, "UPDATE tsysWebTabControls SET State = @s WHERE ID = @i", P("@s", control.State), P("@i", control.Id));
}

/// <summary>
/// The asset groups (tblAssetGroups) and their assets (tblAssetGroupLink); saving a group saves the assets it
/// holds that have no row yet and links each to it.
/// </summary>
public class AssetGroupRepository : RepositoryBase<AssetGroup>, IAssetGroupRepository
{
    protected override string Table => "tblAssetGroups";

    protected override string Key => "AssetGroupID";

    /// <summary>
    /// A missing group yields a new, unsaved group carrying the asked id, so callers never get
    /// null.
    /// </summary>
    public AssetGroup GetAssetGroupById(int id, IDbContext context) =>
        FindById(id, context) ?? new AssetGroup { AssetGroupID = id };

    /// <summary>
    /// This hides the base UpdateAndSave with new, not override. Through a
    /// RepositoryBase&lt;AssetGroup&gt; reference the base method runs, and no links are written.
    /// </summary>
    public new AssetGroup UpdateAndSave(AssetGroup group, IDbContext context)
    {
        foreach (var asset in group.Assets)
        {
            // Id 0 marks an asset with no row yet. It is saved before the link, because the link
            // row uses asset.Id.
            if (asset.Id == 0)
            {
                new AssetRepository().AddOrUpdateAndSave(asset, context);
            }

            // IF NOT EXISTS makes saving repeatable: an asset already in the group gets no second
            // link row.
            Execute(context, "IF NOT EXISTS (SELECT 1 FROM tblAssetGroupLink WHERE AssetGroupID = @g AND AssetID = @a) " +
                "INSERT INTO tblAssetGroupLink (AssetGroupID, AssetID) VALUES (@g, @a)", P("@g", group.AssetGroupID), P("@a", asset.Id));
        }

        return group;
    }
}
