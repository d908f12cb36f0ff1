using System;
using System.Collections.Generic;
using PrineMex.Domain.ChromeOs;
using PrineMex.Domain.Linux;
using PrineMex.Domain.Mac;
using PrineMex.IDL.Base;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IDL.Base
{
    /// <summary>
    /// A repository of rows that belong to an asset, looked up by a condition.
    /// </summary>
    public interface IAssetDataRepository<T> : IRepository<T>
        where T : class
    {
        bool Any(Func<T, bool> predicate);

        T FirstOrDefault(Func<T, bool> predicate, IDbContext context);

        /// <summary>
        /// Adds the row when it has no key yet, else updates it.
        /// </summary>
        T AddOrUpdateAndSave(T entity, IDbContext context);
    }
}

namespace PrineMex.IDL.Linux
{
    public interface ILinuxSystemRepository : IAssetDataRepository<LinuxSystem>;
}

namespace PrineMex.IDL.Mac
{
    public interface IMacOsInfoRepository : IAssetDataRepository<MacOsInfo>;
}

namespace PrineMex.IDL.ChromeOs
{
    public interface IChromeOsRepository : IAssetDataRepository<Domain.ChromeOs.ChromeOs>;
}

namespace PrineMex.IDL
{
    /// <summary>
    /// The applications of Mac assets (tblMacApplications), with their software titles.
    /// </summary>
    public interface IMacApplicationRepository : IRepository<MacApplication>
    {
        List<MacApplication> GetByAssetId(int assetId, IDbContext context);

        void BulkDeleteAndSave(IEnumerable<MacApplication> applications, IDbContext context);

        void BulkInsertAndSave(IEnumerable<MacApplication> applications, IDbContext context);

        void BulkUpdateAndSave(IEnumerable<MacApplication> applications, IDbContext context);
    }
}
