using System.Collections.Generic;
using PrineMex.Domain;
using PrineMex.IDL.Base;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IDL.Features;

public interface IFeatureRepository : IRepository<Feature>
{
    /// <summary>
    /// The asset's Windows features of the name (tblFeatureUni's name, or a caption starting with it).
    /// </summary>
    List<Feature> GetByAssetIdAndFeatureName(int assetId, string featureName, IDbContext context);
}
