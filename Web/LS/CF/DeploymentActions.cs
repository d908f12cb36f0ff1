using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LS.Models.Deployment;

namespace LS.CF
{
    /// <summary>
    /// The deployment packages (tsysPackages) that deployment/CurrentPackages.aspx lists, 25 a page.
    /// </summary>
    public static class DeploymentActions
    {
        private const int PageSize = 25;

        public static int PackagesCount()
        {
            return Convert.ToInt32(DB.ExecuteScalar("SELECT COUNT(1) FROM tsysPackages"));
        }

        /// <summary>
        /// The packages of a page, sorted by the column of the header (1 enabled, else 2, the name)
        /// in the order asked ("desc", else ascending, then by name). The page is the one that holds
        /// the selected package when one is selected, and at most the last page.
        /// </summary>
        public static List<DeploymentPackage> LoadPackages(ref int page, int sort, string order, int total, int selectedPackageId)
        {
            var direction = string.Equals(order, "desc", StringComparison.OrdinalIgnoreCase) ? " DESC" : string.Empty;
            var packages = DB.ExecuteDataset("SELECT PackageID, PackageName, Enabled FROM tsysPackages ORDER BY " + (sort == 1 ? "Enabled" + direction + ", PackageName" : "PackageName" + direction))
                .AsEnumerable().Select(row => new DeploymentPackage { PackageId = row.Field<int>("PackageID"), PackageName = row.Field<string>("PackageName"), Enabled = row.Field<bool>("Enabled") }).ToList();
            var selected = packages.FindIndex(package => package.PackageId == selectedPackageId);
            page = Math.Min(selected >= 0 ? selected / PageSize : page, Math.Max(0, (total - 1) / PageSize));
            return packages.Skip(page * PageSize).Take(PageSize).ToList();
        }
    }
}
