/*
 * Removes AD groups stored in the database whose account can no longer be found in Active
 * Directory, but only when the server row's RemoveNotFoundAdGroups flag is set. Cleanup opens a
 * connection and a DatabaseContext, loads every stored group through the group manager and passes
 * them to CleanupRemoveNotFoundAdGroups. That method checks each group against the directory. The
 * shared domainsNotAvailableList table marks the domains whose groups are left untouched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using PrineMex.DL;
using PrineMex.Domain.ActiveDirectory;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities.Data;
using PrineMex.Interfaces;

namespace PrineMex.AdCleanup
{
	public class AdGroupCleanup
	{
		private readonly IDB db;

		private readonly ITsysASServersCachedRow server;

		private readonly IActiveDirectory activeDirectory;

		private readonly IAdGroupManager adGroupManager;

		/// <summary>
		/// Lookups here use the lowercased domain name, so only lowercase keys ever match; the same
		/// table is also handed on to ObjectExistsInAD.
		/// </summary>
		private readonly Hashtable domainsNotAvailableList;

		public AdGroupCleanup(IDB db, ITsysASServersCachedRow server, IActiveDirectory activeDirectory, IAdGroupManager adGroupManager, Hashtable domainsNotAvailableList)
		{
			this.db = db ?? throw new ArgumentNullException("db");
			this.server = server ?? throw new ArgumentNullException("server");
			this.activeDirectory = activeDirectory ?? throw new ArgumentNullException("activeDirectory");
			this.adGroupManager = adGroupManager ?? throw new ArgumentNullException("adGroupManager");
			this.domainsNotAvailableList = domainsNotAvailableList ?? throw new ArgumentNullException("domainsNotAvailableList");
		}

		public void Cleanup()
		{
			using (IDbConnection iDbConnection = db.NewDbConnection(33, "Cleanup", "C:\\TeamCity\\buildAgent\\work\\b3ba9e5f7c4c8471\\Service\\AdCleanup\\AdGroupCleanup.cs"))
			{
				using (DatabaseContext databaseContext = new DatabaseContext(iDbConnection))
				{
					global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, "Cleanup AD groups");
					// The groups are loaded before the flag is checked, so this query runs even
					// when no cleanup follows.
					List<AdGroup> adGroup = adGroupManager.GetAll(databaseContext);
					if (server.RemoveNotFoundAdGroups)
					{
						CleanupRemoveNotFoundAdGroups(databaseContext, adGroup);
					}
				}
			}
		}

		/// <summary>
		/// Groups without an AdObject, or in an unavailable domain, are skipped, and groups that
		/// still exist are kept; all others are removed. A failed removal is logged at debug level
		/// and the loop goes on. Any other exception is caught by the outer handler, logged at Info
		/// level, and ends the pass, so the groups after it are not checked.
		/// </summary>
		private void CleanupRemoveNotFoundAdGroups(DatabaseContext dbcontext, List<AdGroup> adGroupsInDb)
		{
			try
			{
				global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, $"Cleanup RemoveNotFoundAdGroups ({adGroupsInDb.Count})");
				foreach (AdGroup item in adGroupsInDb)
				{
					if (item.AdObject == null)
					{
						global::PrineMex.Logging.Logger.DBG("Cleanup RemoveNotFoundAdGroups - " + item.Name + " missing AdObject");
						continue;
					}
					// Skipping unreachable domains keeps a group from being deleted only because
					// its directory could not be queried.
					if (domainsNotAvailableList.ContainsKey(item.AdObject.Domain.ToLowerInvariant()))
					{
						global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, "Cleanup RemoveNotFoundAdGroups - " + item.AdObject.Domain + "\\" + item.AdObject.SamAccountName + " skipped due to domain unavailable");
						continue;
					}
					if (activeDirectory.ObjectExistsInAD(item.AdObject.SamAccountName, item.AdObject.Domain, domainsNotAvailableList, LogSection.BATCH))
					{
						continue;
					}
					try
					{
						adGroupManager.Remove(item, dbcontext);
						global::PrineMex.Logging.Logger.DBG("Cleanup RemoveNotFoundAdGroups - " + item.Name + " removed by AD group cleanup (does not exist in AD)");
					}
					catch (Exception ex2)
					{
						global::PrineMex.Logging.Logger.DBG(ex2, "Error during remove groups not in AD: RemoveNotFoundAdGroups");
					}
				}
			}
			catch (Exception ex)
			{
				global::PrineMex.Logging.Logger.Info(ex, "Error during remove groups not in AD: CLEANUP RemoveNotFoundAdGroups ");
			}
		}
	}
}
