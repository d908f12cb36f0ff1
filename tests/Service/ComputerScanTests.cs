using System.Data;
using System.Linq;
using PrineMex;
using PrineMex.DL.Infrastructure;
using PrineMex.Interfaces;
using Ralvorix.Scanning;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The computer scanner's steps on what is stored (IComputerScanning from the container), on the service's database.
    /// </summary>
    [Collection("Service")]
    public class ComputerScanTests
    {
        private readonly ServiceFixture service;

        public ComputerScanTests(ServiceFixture service)
        {
            this.service = service;
            // Tests in the "Service" collection share this fixture, and xUnit never runs them in
            // parallel with each other.
            service.Use();
        }

        [Fact]
        public void AScannedWindowsAssetTakesOverTheAwsAssetWithItsMacAndIsItselfKept()
        {
            const string Mac = "00:50:56:00:00:32";
            service.Execute("INSERT INTO tblAssets (AssetName, AssetUnique, Assettype) VALUES ('win', 'win-aws', -1), ('ec2', 'i-0aws', 32)");
            // ids[0] is taken to be the Windows asset and ids[1] the other one, following their
            // AssetID order.
            var ids = service.Rows("SELECT AssetID FROM tblAssets WHERE AssetUnique IN ('win-aws', 'i-0aws') ORDER BY AssetID").Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray();
            // Both assets get the same MAC. That shared MAC is what ties the scanned asset to the
            // other one.
            service.Execute("INSERT INTO tblAssetMacAddress (AssetID, Mac) VALUES (@p0, @p2), (@p1, @p2)", ids[0], ids[1], Mac);
            var asset = DiContainer.GetInstance<IAssetFactory>().Create();
            asset.AssetID = ids[0].ToString();
            asset.AssetUnique = "win-aws";
            asset.Mac = Mac;

            using (var conn = DB.Instance.NewDbConnection())
            {
                DB.Instance.OpenConn(conn);
                // The merge needs a connection that is already open.
                DiContainer.GetInstance<IComputerScanning>().AwsAssetCheckAndMerge(asset, conn);
            }

            // Only the scanned asset's row is left. The other row is gone, and the scanned row
            // keeps its AssetUnique.
            Assert.Equal(new[] { "win-aws" }, service.Rows("SELECT AssetUnique FROM tblAssets WHERE AssetUnique IN ('win-aws', 'i-0aws')").Rows.Cast<DataRow>().Select(r => (string)r[0]));
        }
    }
}
