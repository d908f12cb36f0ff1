/*
 * Prunes and refreshes the AD users stored in the database. Cleanup loads the users, excluding the
 * unavailable domains, on one connection and DatabaseContext. It then runs up to three passes in a
 * fixed order, each switched on by a flag on the server row. RMADUSER removes users not found in
 * AD, RMDIUSER removes disabled users along with their asset relations, and REFRADUSERS looks each
 * remaining user up again. The first two passes return only the users they kept, so a later pass
 * never sees a user an earlier one dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.DL;
using PrineMex.Domain.ActiveDirectory;
using PrineMex.IBL;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities.Data;
using PrineMex.Interfaces;

namespace PrineMex.AdCleanup
{
	public class AdUserCleanup
	{
		private readonly IDB db;

		private readonly ITsysASServersCachedRow server;

		private readonly IActiveDirectory activeDirectory;

		private readonly IAdUserManager adUserManager;

		/// <summary>
		/// Lookups use the lowercased domain name, so only lowercase keys match; the table also
		/// goes to every directory call made here.
		/// </summary>
		private readonly Hashtable domainsNotAvailableList;

		private readonly IAssetUserRelationManager assetUserRelationManager;

		public AdUserCleanup(IDB db, ITsysASServersCachedRow server, IActiveDirectory activeDirectory, IAdUserManager adUserManager, IAssetUserRelationManager assetUserRelationManager, Hashtable domainsNotAvailableList)
		{
			this.db = db ?? throw new ArgumentNullException("db");
			this.server = server ?? throw new ArgumentNullException("server");
			this.activeDirectory = activeDirectory ?? throw new ArgumentNullException("activeDirectory");
			this.adUserManager = adUserManager ?? throw new ArgumentNullException("adUserManager");
			this.assetUserRelationManager = assetUserRelationManager ?? throw new ArgumentNullException("assetUserRelationManager");
			this.domainsNotAvailableList = domainsNotAvailableList ?? throw new ArgumentNullException("domainsNotAvailableList");
		}

		public void Cleanup()
		{
			using (IDbConnection iDbConnection = db.NewDbConnection(38, "Cleanup", "C:\\TeamCity\\buildAgent\\work\\b3ba9e5f7c4c8471\\Service\\AdCleanup\\AdUserCleanup.cs"))
			{
				using (DatabaseContext databaseContext = new DatabaseContext(iDbConnection))
				{
					global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, "Cleanup AD users");
					// The keys are cast to string, so a key of any other type makes Cast throw
					// InvalidCastException here.
					List<AdUser> allWindowsUsers = adUserManager.GetAll(databaseContext, domainsNotAvailableList.Keys.Cast<string>().ToList());
					if (server.RMADUSER)
					{
						// Reassigning the list feeds only the surviving users into the next pass.
						allWindowsUsers = CleanupRMADUSER(databaseContext, allWindowsUsers);
					}
					if (server.RMDIUSER)
					{
						allWindowsUsers = CleanupRMDIUSER(databaseContext, allWindowsUsers);
					}
					if (server.REFRADUSERS)
					{
						CleanupREFRADUSERS(databaseContext, allWindowsUsers, iDbConnection);
					}
				}
			}
		}

		/// <summary>
		/// Returns the users that exist in AD. Users in an unavailable domain, users removed and
		/// users whose removal failed are all left out of the result. For example, 10 users with 2
		/// in an unavailable domain and 3 missing from AD give back 5. If the outer catch fires,
		/// only the users kept so far are returned.
		/// </summary>
		private List<AdUser> CleanupRMADUSER(DatabaseContext dbcontext, List<AdUser> adUsersInDb)
		{
			List<AdUser> list = new List<AdUser>();
			try
			{
				global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, $"Cleanup RMADUSER ({adUsersInDb.Count})");
				foreach (AdUser item in adUsersInDb)
				{
					if (domainsNotAvailableList.ContainsKey(item.Userdomain.ToLowerInvariant()))
					{
						global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, "Cleanup RMADUSER - " + item.Userdomain + "\\" + item.Username + " skipped due to domain unavailable");
					}
					else if (!activeDirectory.ObjectExistsInAD(item.Username, item.Userdomain, domainsNotAvailableList, LogSection.BATCH))
					{
						try
						{
							adUserManager.RemoveBy(item.Username, item.Userdomain, dbcontext);
							global::PrineMex.Logging.Logger.DBG("Cleanup RMADUSER - " + item.Userdomain + "\\" + item.Username + " removed by AD user cleanup (does not exist in AD)");
						}
						catch (Exception ex3)
						{
							global::PrineMex.Logging.Logger.DBG(ex3, "Error during remove users not in AD: RMADUSER");
						}
					}
					else
					{
						list.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				global::PrineMex.Logging.Logger.Info(ex, "Error during remove users not in AD: CLEANUP RMADUSER ");
			}
			return list;
		}

		/// <summary>
		/// Works like CleanupRMADUSER but tests for disabled accounts. The returned list holds only
		/// enabled users in reachable domains, or a partial list if the outer catch fires.
		/// </summary>
		private List<AdUser> CleanupRMDIUSER(DatabaseContext dbcontext, List<AdUser> adUsersInDb)
		{
			List<AdUser> list = new List<AdUser>();
			try
			{
				global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, $"Cleanup RMDIUSER ({adUsersInDb.Count})");
				foreach (AdUser item in adUsersInDb)
				{
					if (domainsNotAvailableList.ContainsKey(item.Userdomain.ToLowerInvariant()))
					{
						global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, "Cleanup RMDIUSER - " + item.Userdomain + "\\" + item.Username + " skipped due to domain unavailable");
					}
					else if (activeDirectory.ObjectDisabledInAD(item.Username, item.Userdomain, domainsNotAvailableList, LogSection.BATCH))
					{
						try
						{
							adUserManager.RemoveBy(item.Username, item.Userdomain, dbcontext);
							// Asset relations are removed after the user row, so if the user
							// removal throws, the relations stay in place.
							assetUserRelationManager.RemoveBy(item.Username, item.Userdomain, dbcontext);
							global::PrineMex.Logging.Logger.DBG("Cleanup RMDIUSER - " + item.Userdomain + "\\" + item.Username + " removed by AD disabled user cleanup (disabled in AD)");
						}
						catch (Exception ex3)
						{
							global::PrineMex.Logging.Logger.DBG(ex3, "RMDIUSER");
						}
					}
					else
					{
						list.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				global::PrineMex.Logging.Logger.Info(ex, "CLEANUP RMDIUSER ");
			}
			return list;
		}

		/// <summary>
		/// Filters out unavailable domains and groups the users by Userdomain, which uses
		/// case-sensitive keys, so "Corp" and "corp" form separate groups. A new objectEntries
		/// dictionary is created for each domain and passed by ref, so lookups within one domain
		/// share it. Any exception is logged at Info level and stops all remaining lookups.
		/// </summary>
		private void CleanupREFRADUSERS(DatabaseContext dbcontext, List<AdUser> adUserInDb, IDbConnection conn)
		{
			try
			{
				global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, "Cleanup REFRADUSERS");
				Dictionary<string, List<AdUser>> dictionary = (from db in adUserInDb
					where !domainsNotAvailableList.ContainsKey(db.Userdomain.ToLowerInvariant())
					group db by db.Userdomain).ToDictionary((IGrouping<string, AdUser> db) => db.Key, (IGrouping<string, AdUser> db) => db.ToList());
				foreach (KeyValuePair<string, List<AdUser>> item in dictionary)
				{
					Dictionary<string, object> objectEntries = new Dictionary<string, object>();
					// First is safe here because every group produced by group-by has at least one
					// user.
					global::PrineMex.Logging.Logger.LogSection(LogSection.BATCH, LogLevel.AllExtra, $"Cleanup REFRADUSERS - domain: {item.Value.First().Userdomain} ({item.Value.Count})");
					foreach (AdUser item2 in item.Value)
					{
						activeDirectory.UserLookup(item2.Username, item2.Userdomain, domainsNotAvailableList, conn, ref objectEntries, true);
					}
				}
			}
			catch (Exception ex)
			{
				global::PrineMex.Logging.Logger.Info(ex, "CLEANUP REFRADUSERS ");
			}
		}
	}
}
