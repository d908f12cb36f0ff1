using System;
using PrineMex.Domain.Echo;
using Ralvorix.EF.Toolkit;

namespace PrineMex.Echo
{
    public partial class EchoManager
    {
        /// <summary>
        /// The agent's record (tblLsAgentAsset) of a scan it sent, linked to the asset the scan was saved as; an agent
        /// not known yet is recorded in the default agent group.
        /// </summary>
        public EchoAsset LinkLsAgentAsset(LsScanInfo lsScanInfo, int assetId, IDbContext dbContext)
        {
            var echoAsset = _echoAssetRepository.FindById(lsScanInfo.AssetId, dbContext);
            if (echoAsset == null)
            {
                echoAsset = new EchoAsset
                {
                    Id = lsScanInfo.AssetId, ComputerUnique = lsScanInfo.AssetUnique, AssetID = assetId, AssetType = lsScanInfo.AssetType,
                    Version = lsScanInfo.LsAgentVersion, Status = EchoAssetStatus.Valid, EchoGroupID = _echoGroupRepository.GetDefaultGroupId(dbContext),
                    Created = DateTime.Now, LastChanged = DateTime.Now,
                };
                return _echoAssetRepository.AddAndSave(echoAsset, dbContext);
            }

            _echoAssetRepository.UpdateAssetId(echoAsset, assetId, dbContext);
            return echoAsset;
        }
    }
}
