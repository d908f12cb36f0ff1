using System.Collections.Generic;
using PrineMex.DL.Repositories.Base;
using PrineMex.Domain;
using PrineMex.IDL.Features;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories;

public class FeatureRepository : RepositoryBase<Feature>, IFeatureRepository
{
    /// <summary>
    /// Matches the exact name, or any caption that starts with it. % or _ in the name act as
    /// wildcards in the LIKE. A null name becomes "%", which matches every caption that is not
    /// null.
    /// </summary>
    public List<Feature> GetByAssetIdAndFeatureName(int assetId, string featureName, IDbContext context) =>
        Query(context, "SELECT f.* FROM tblFeature f JOIN tblFeatureUni u ON u.featUniID = f.featUniID " +
            "WHERE f.AssetID = @a AND (u.featureName = @n OR u.featureCaption LIKE @c)", P("@a", assetId), P("@n", featureName), P("@c", featureName + "%"));
}
