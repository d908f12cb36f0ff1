/*
 * Writes the Mac part of a scanned asset's results into the database, with one table for each
 * section of the scan. SaveMacInfo is the single entry point. For each section it either calls a
 * saver or, when the scan has no data for that section, deletes the asset's rows from the
 * section's table so nothing stale is left. Most savers load the current rows into a DataTable,
 * build a clone holding the scanned rows, reconcile the two through DataSetSync and write the
 * first table back with DataTableSaver; applications instead go through a database context and the
 * two shared repositories. The memory and hardware savers also update the memory and processor
 * columns of tblassets, and failures are logged and swallowed at each level so one failing section
 * does not stop the others.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Ralvorix.EF.Toolkit;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Toolkit;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Mac;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.Softwares;
using PrineMex.IDL;
using PrineMex.IDL.Softwares;
using PrineMex.Logging;
using PrineMex.Utilities.DateSources;

namespace PrineMex.Mac
{
	public class MacRepository
	{
		/// <summary>
		/// Process-wide lock held by SaveNewProducts, so that concurrent scans read the stored Mac
		/// software names and insert new ones as one step and two threads do not both add the same
		/// name.
		/// </summary>
		private static readonly object SaveApplicationLock = new object();

		/// <summary>
		/// Resolved once from the DI container when the class is first used, then shared by every
		/// instance and thread, as is the repository below.
		/// </summary>
		private static readonly IMacApplicationRepository
			MacApplicationRepository = DiContainer.GetInstance<IMacApplicationRepository>();

		private static readonly ISoftwareUniRepository
			SoftwareUniRepository = DiContainer.GetInstance<ISoftwareUniRepository>();

		/// <summary>
		/// Each saver catches and logs its own exceptions, so the outer catch mainly sees failures
		/// in the checks themselves, such as a null MacScanResult. The connection is passed through
		/// to every step and is never opened or closed here.
		/// </summary>
		public void SaveMacInfo(ScanningAsset myMac, IDbConnection sqlcon)
		{
			try
			{
				int assetId = myMac.AssetIdNumeric;

				// A null or empty hard disk list clears tblmacpartitions for the asset rather than
				// leaving the old partitions in place.
				if (!IsNullOrEmpty(myMac.MacScanResult.MacHardDisks))
				{
					SaveMacHardDisks(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblmacpartitions", assetId, sqlcon);
				}

				// Check whether there was any data for the Mac Os
				if (myMac.MacScanResult.MacOSInfo != null)
				{
					SaveMacOSInfo(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacOSInfo", assetId, sqlcon);
				}

				// Check whether there was any data for the Hardware
				if (myMac.MacScanResult.MacHwOverview != null)
				{
					SaveMacHwOverview(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacHwOverview", assetId, sqlcon);
				}

				if (!IsNullOrEmpty(myMac.MacScanResult.MacApplicationList))
				{
					SaveApplications(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacApplications", assetId, sqlcon);
				}

				if (!IsNullOrEmpty(myMac.MacScanResult.MacDiscBurning))
				{
					SaveMacDiscBurnings(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacDiscBurning", assetId, sqlcon);
				}

				// Memory is saved when there are per-slot modules or when the hardware overview
				// carries a memory string, because SaveMacMemories can fall back to that string
				// for the asset total. The table is cleared only when both are missing.
				if (!IsNullOrEmpty(myMac.MacScanResult.MacMemories) ||
				    !string.IsNullOrWhiteSpace(myMac.MacScanResult.MacHwOverview?.Memory))
				{
					SaveMacMemories(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacMemory", assetId, sqlcon);
				}

				if (!IsNullOrEmpty(myMac.MacScanResult.MacModems))
				{
					SaveMacModems(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacModems", assetId, sqlcon);
				}

				if (!IsNullOrEmpty(myMac.MacScanResult.MacDisplays))
				{
					SaveMacDisplays(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacDisplays", assetId, sqlcon);
				}

				if (!IsNullOrEmpty(myMac.MacScanResult.MacFireWires))
				{
					SaveMacFireWires(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacFireWires", assetId, sqlcon);
				}

				if (!IsNullOrEmpty(myMac.MacScanResult.MacNetworkVolumes))
				{
					SaveMacNetworkVolumes(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacNetworkVolumes", assetId, sqlcon);
				}

				if (!IsNullOrEmpty(myMac.MacScanResult.MacNetworks))
				{
					SaveMacNetworks(myMac, assetId, sqlcon);
				}
				else
				{
					EmptyMacSubtable("tblMacNetwork", assetId, sqlcon);
				}
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}
		}

		private static void EmptyMacSubtable(string tablename, int assetId, IDbConnection sqlcon)
		{
			try
			{
				// Deletes every row of the named table for the asset. Errors are logged with the
				// table name and are not rethrown, so the next section still runs.
				DB.Instance.ExecuteNonQuery(sqlcon, "Delete from " + tablename + " where assetID = " + assetId);
			}
			catch (Exception ex1)
			{
				Logger.Info(ex1, "Empty table " + tablename);
			}
		}

		/// <summary>
		/// Writes one row per network service, reconciled against the stored rows with AssetID and
		/// Mac passed as the key columns.
		/// </summary>
		private static void SaveMacNetworks(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();
			try
			{
				// The select loads only this asset's rows, and this same adapter is the one
				// UpdateTable later uses to write the changes back.
				da0.SelectCommand = DB.Instance.NewDbCommand("select * from tblMacNetwork where AssetID = " + assetId,
					sqlcon);
				da0.Fill(sqltable);
				// lastchanged is made nullable before cloning so that addedtable inherits the
				// setting and scanned rows, which never set lastchanged, pass the column
				// constraint. Every DataTable saver below follows the same order.
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();
				foreach (MacNetwork macnetwork in myMac.MacScanResult.MacNetworks)
				{
					DataRow dr = addedtable.NewRow();
					// "Gateway = IPv4 router + IPv6 router
					string gate = "";

					dr["AssetID"] = assetId;
					dr["Name"] = macnetwork.Name;
					dr["ServiceOrder"] = Convert.ToInt32(macnetwork.ServiceOrder);
					dr["Hardware"] = macnetwork.Hardware;
					dr["BSDDeviceName"] = macnetwork.BSDDeviceName;
					dr["Type"] = macnetwork.Type;

					if (macnetwork.Ethernet != null)
						dr["Mac"] = macnetwork.Ethernet.MacAddress;

					if (macnetwork.IPv4 != null)
					{
						// Several addresses or masks are stored comma-separated in one column, in
						// the order the scan lists them.
						dr["Ipv4"] = string.Join(",", macnetwork.IPv4.Addresses);
						dr["Ipv4Mask"] = string.Join(",", macnetwork.IPv4.SubnetMasks);
						if (!string.IsNullOrWhiteSpace(macnetwork.IPv4.Router))
							gate += macnetwork.IPv4.Router + ",";
					}

					if (macnetwork.IPv6 != null)
					{
						dr["Ipv6"] = string.Join(",", macnetwork.IPv6.Addresses);
						dr["Ipv6Prefix"] = string.Join(",", macnetwork.IPv6.SubnetMasks);
						if (!string.IsNullOrWhiteSpace(macnetwork.IPv6.Router))
							gate += macnetwork.IPv6.Router + ",";
					}

					dr["Gateway"] = gate.TrimEnd(',');

					addedtable.Rows.Add(dr);
				}

				// Only sqltable is handed to UpdateTable, so this reconciliation is what carries
				// the scanned rows into it before the write.
				DataSetSync.CompareDatasets("MAC", sqltable, addedtable, "tblMacNetwork", myMac, sqlcon,
					new string[] {"AssetID", "Mac"}, null, null);

				DataTableSaver.UpdateTable(da0, "MACNETWORK", sqltable, sqlcon, false);
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			// Disposal comes after the catch, and the catch swallows every exception, so these
			// objects are released on both success and failure.
			sqltable.Dispose();
			addedtable.Dispose();
			da0.Dispose();
		}

		private static void SaveMacNetworkVolumes(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();
			try
			{
				da0.SelectCommand = DB.Instance.NewDbCommand(
					"select * from tblMacNetworkVolumes where AssetID = " + assetId,
					sqlcon);
				da0.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();
				foreach (MacNetworkVolume macnetworkvolume in myMac.MacScanResult.MacNetworkVolumes)
				{
					DataRow dr = addedtable.NewRow();
					dr["AssetID"] = assetId;
					dr["Name"] = macnetworkvolume.Name;
					// Scanner yes/no text becomes "true" or "false" whatever its case; null or any
					// other text becomes DBNull.
					dr["AutoMounted"] = macnetworkvolume.AutoMounted == null
						? DBNull.Value
                        : macnetworkvolume.AutoMounted.ToLower() == "yes"
							? "true"
							: macnetworkvolume.AutoMounted.ToLower() == "no"
								? "false"
								: DBNull.Value;

					dr["MountedFrom"] = macnetworkvolume.mntfromname;
					dr["MountPoint"] = macnetworkvolume.Fsmtnonname;
					dr["Type"] = macnetworkvolume.Fstypename;
					addedtable.Rows.Add(dr);
				}

				// Volumes are reconciled with AssetID and Name as the key columns.
				DataSetSync.CompareDatasets("MAC", sqltable, addedtable, "tblMacNetworkVolumes", myMac, sqlcon,
					new string[] {"AssetID", "Name"}, null, null);

				DataTableSaver.UpdateTable(da0, "MACNETWORKVOLUMES", sqltable, sqlcon, false);
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable.Dispose();
			da0.Dispose();
		}

		private static void SaveMacFireWires(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();
			try
			{
				da0.SelectCommand =
					DB.Instance.NewDbCommand("select * from tblMacFireWires where AssetID = " + assetId, sqlcon);
				da0.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();
				foreach (MacFireWire macfirewires in myMac.MacScanResult.MacFireWires)
				{
					DataRow dr = addedtable.NewRow();
					dr["AssetID"] = assetId;
					dr["Name"] = macfirewires.Name;
					dr["MaxSpeed"] = macfirewires.MaxSpeed;
					addedtable.Rows.Add(dr);
				}

				// Unlike the keyed CompareDatasets calls, FireWire rows go to MergeRows with no
				// key columns given.
				DataSetSync.MergeRows("MAC", sqltable, addedtable, "tblMacFireWires", myMac, sqlcon);

				DataTableSaver.UpdateTable(da0, "MACFIREWIRES", sqltable, sqlcon, false);
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable.Dispose();
			da0.Dispose();
		}

		private static void SaveMacDisplays(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();
			try
			{
				da0.SelectCommand =
					DB.Instance.NewDbCommand("select * from tblMacDisplays where AssetID = " + assetId, sqlcon);
				da0.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();
				// Each entry is a parent that holds several displays; the outer loop only supplies
				// the Name written on each child row.
				foreach (MacDisplayDataType mymacdisplaydata in myMac.MacScanResult.MacDisplays)
				{
					string mainname = mymacdisplaydata.Name;
					// One row is written per display under its parent's name. Rows are matched by
					// MergeRows rather than on AssetID plus Name, so several displays under one
					// parent are not forced onto a single key.
					foreach (MacDisplay mymacdisplay in mymacdisplaydata.displays)
					{
						DataRow dr = addedtable.NewRow();
						dr["AssetID"] = assetId;
						dr["Name"] = mainname;
						dr["DeviceType"] = mymacdisplay.DeviceType;
						dr["DisplayType"] = mymacdisplay.DisplayType;
						// BuiltIn, Main and Online use the same yes/no mapping: "Yes" gives
						// "true", "no" gives "false", and anything else gives DBNull.
						dr["BuiltIn"] = mymacdisplay.BuiltIn == null
							? DBNull.Value
                            : mymacdisplay.BuiltIn.ToLower() == "yes"
								? "true"
								: mymacdisplay.BuiltIn.ToLower() == "no"
									? "false"
									: DBNull.Value;

						dr["Depth"] = mymacdisplay.Depth;
						dr["Main"] = mymacdisplay.Main == null
							? DBNull.Value
                            : mymacdisplay.Main.ToLower() == "yes"
								? "true"
								: mymacdisplay.Main.ToLower() == "no"
									? "false"
									: DBNull.Value;

						dr["Mirror"] = mymacdisplay.Mirror;
						dr["Online"] = mymacdisplay.Online == null
							? DBNull.Value
                            : mymacdisplay.Online.ToLower() == "yes"
								? "true"
								: mymacdisplay.Online.ToLower() == "no"
									? "false"
									: DBNull.Value;

						dr["Resolution"] = mymacdisplay.Resolution;
						dr["CoreImage"] = mymacdisplay.CoreImage;
						dr["QuartzExtreme"] = mymacdisplay.QuartzExtreme;
						addedtable.Rows.Add(dr);
					}
				}

				DataSetSync.MergeRows("MAC", sqltable, addedtable, "tblMacDisplays", myMac, sqlcon);

				DataTableSaver.UpdateTable(da0, "MACDISPLAYS", sqltable, sqlcon, false);
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable.Dispose();
			da0.Dispose();
		}

		private static void SaveMacModems(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();
			try
			{
				da0.SelectCommand =
					DB.Instance.NewDbCommand("select * from tblMacModems where AssetID = " + assetId, sqlcon);
				da0.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();
				foreach (MacModem macmodems in myMac.MacScanResult.MacModems)
				{
					DataRow dr = addedtable.NewRow();
					dr["AssetID"] = assetId;
					dr["Model"] = macmodems.Model;
					dr["InterfaceType"] = macmodems.InterfaceType;
					dr["Modulation"] = macmodems.Modulation;
					dr["HwVersion"] = macmodems.HwVersion;
					dr["DriverInfo"] = macmodems.DriverInfo;
					dr["CountryInfo"] = macmodems.CountryInfo;
					addedtable.Rows.Add(dr);
					dr = null;
				}

				// Modem rows are written one per modem and passed to MergeRows with no key
				// columns, like the FireWire rows.
				DataSetSync.MergeRows("MAC", sqltable, addedtable, "tblMacModems", myMac, sqlcon);

				DataTableSaver.UpdateTable(da0, "MACMODEMS", sqltable, sqlcon, false);
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable.Dispose();
			da0.Dispose();
		}

		/// <summary>
		/// Saves the per-slot memory rows, then derives the asset's total memory and writes it to
		/// tblassets.
		/// </summary>
		private static void SaveMacMemories(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();

			string allSize = string.Empty;
			long totalMemory = 0;
			try
			{
				da0.SelectCommand =
					DB.Instance.NewDbCommand("select * from tblMacMemory where AssetID = " + assetId, sqlcon);
				da0.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();
				// A null module list, reached when only the overview's Memory string was present,
				// is treated as empty, so no rows are added and the total falls back to that
				// string.
				foreach (MacMemory macmemory in myMac.MacScanResult.MacMemories ?? new List<MacMemory>())
				{
					DataRow dr = addedtable.NewRow();
					dr["AssetID"] = assetId;
					dr["Name"] = macmemory.Name;
					dr["Size"] = macmemory.Size;
					// Sizes are collected into a slash-separated string: two "8 GB" modules give
					// "8 GB/8 GB/".
					allSize += macmemory.Size + "/";
					dr["Speed"] = macmemory.Speed;
					dr["Type"] = macmemory.Type;
					dr["Status"] = macmemory.Status;
					addedtable.Rows.Add(dr);
				}

				DataSetSync.MergeRows("MAC", sqltable, addedtable, "tblMacMemory", myMac, sqlcon);

				DataTableSaver.UpdateTable(da0, "MACMEMORY", sqltable, sqlcon, false);

				// Splitting "8 GB/8 GB/" gives the two sizes plus a trailing empty entry. Remove
				// drops only the first empty string, which here is that trailing one.
				List<string> memoryRows = new List<string>(allSize.Split('/'));
				memoryRows.Remove("");
				if (memoryRows.Count > 0)
				{
					foreach (string row in memoryRows)
					{
						// Sizes that GetSize cannot parse are skipped and add nothing to the
						// total.
						long? memory = GetSize(row);
						if (memory != null)
							totalMemory += (long) memory;
					}
				}
				else
				{
					// This branch runs only when no module was listed, and SaveMacInfo reaches
					// this method in that case only when the overview's Memory string is not
					// blank.
					totalMemory = GetSize(myMac.MacScanResult.MacHwOverview.Memory) ?? 0;
				}

				// Only a positive total is written, so unparseable sizes leave the stored value
				// untouched. Two "8 GB" modules give 2 × 8 × 1024 × 1024 = 16777216, and 16777216
				// / 1024 = 16384 is stored.
				if (totalMemory > 0)
				{
					// Update MB
					DB.Instance.ExecuteNonQuery(sqlcon,
						"update tblassets set memory = @memory where assetid = @assetid",
						DB.Instance.NewDBParameter("@memory", totalMemory / 1024),
						DB.Instance.NewDBParameter("@assetid", assetId));
				}
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable.Dispose();
			da0.Dispose();
		}

		/// <summary>
		/// Parses "&lt;number&gt; &lt;unit&gt;". The number must be a whole long, so "8.5 GB"
		/// returns null. MB multiplies by 1024, GB by 1024² and TB by 1024³, so "8 GB" returns
		/// 8388608; any other unit leaves the number unchanged.
		/// </summary>
		private static long? GetSize(string inp)
		{
			var parts = inp.Split(' ');

			if (!long.TryParse(parts[0], out var result)) return null;

			switch (parts[1])
			{
				case "MB":
					result *= 1024;
					break;
				case "GB":
					result *= (1024 * 1024);
					break;
				case "TB":
					result *= (1024 * 1024 * 1024);
					break;
			}

			return result;
		}

		private static void SaveMacDiscBurnings(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();
			try
			{
				da0.SelectCommand =
					DB.Instance.NewDbCommand("select * from tblMacDiscBurning where AssetID = " + assetId, sqlcon);
				da0.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();
				foreach (MacDiscBurning macdiscburning in myMac.MacScanResult.MacDiscBurning)
				{
					DataRow dr = addedtable.NewRow();
					dr["AssetID"] = assetId;
					dr["Name"] = macdiscburning.Name;

					dr["Firmware"] = macdiscburning.Firmware;
					dr["Interconnect"] = macdiscburning.Interconnect;
					dr["BurnSupport"] = macdiscburning.BurnSupport;
					// BurnUnderrunProtection, Media and ReadDVD map yes/no text to "true" or
					// "false", and null or anything else to DBNull.
					dr["BurnUnderrunProtection"] = macdiscburning.BurnUnderrunProt == null
						? DBNull.Value
                        : macdiscburning.BurnUnderrunProt.ToLower() == "yes"
							? "true"
							: macdiscburning.BurnUnderrunProt.ToLower() == "no"
								? "false"
								: DBNull.Value;

					dr["Cache"] = macdiscburning.Cache;
					dr["CDWrite"] = macdiscburning.CDWrite;
					dr["DVDWrite"] = macdiscburning.DVDWrite;
					dr["Media"] = macdiscburning.Media == null
						? DBNull.Value
                        : macdiscburning.Media.ToLower() == "yes"
							? "true"
							: macdiscburning.Media.ToLower() == "no"
								? "false"
								: DBNull.Value;

					dr["ReadDVD"] = macdiscburning.ReadDVD == null
						? DBNull.Value
                        : macdiscburning.ReadDVD.ToLower() == "yes"
							? "true"
							: macdiscburning.ReadDVD.ToLower() == "no"
								? "false"
								: DBNull.Value;

					dr["WriteStrategies"] = macdiscburning.WriteStrategies;
					addedtable.Rows.Add(dr);
				}

				DataSetSync.MergeRows("MAC", sqltable, addedtable, "tblMacDiscBurning", myMac, sqlcon);

				DataTableSaver.UpdateTable(da0, "MACDISCBURNING", sqltable, sqlcon, false);
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable.Dispose();
			da0.Dispose();
		}

		/// <summary>
		/// Applications go through a database context created on the same connection rather than
		/// the DataTable path. SaveNewProducts must run first: it stores any software name not yet
		/// known for Mac, so that UpdateMacApplications, which reloads the names, can link each
		/// application to a stored entry.
		/// </summary>
		private static void SaveApplications(IScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			try
			{
				using (var dbContext = new DbContextFactory().Create(sqlcon))
				{
					foreach (var app in myMac.MacScanResult.MacApplicationList)
					{
						// Every incoming SoftwareUni is stamped as Mac before deduplication and
						// lookup. The null-forgiving operator assumes each application carries a
						// SoftwareUni.
						app.SoftwareUni!.OSType = (int) OsType.Mac;
					}

					// The comparer collapses scanned entries it treats as equal, so each one is
					// processed once.
					var applications =
						myMac.MacScanResult.MacApplicationList.ToHashSet(new MacApplicationComparer());

					SaveNewProducts(applications, dbContext);

					UpdateMacApplications(applications, assetId, dbContext);
				}
			}
			catch (Exception e)
			{
				// Failures are logged under MAC_Deployment with the asset id and are not rethrown.
				Logger.LogSection(LogSection.MAC_Deployment, LogLevel.Error, e,
					$"An error occurred when saving application for asset: {assetId}");
			}
		}

		/// <summary>
		/// Splits the deduplicated scan into inserts and updates against the asset's stored
		/// applications, then removes stored applications that no longer appear in the scan.
		/// </summary>
		private static void UpdateMacApplications(HashSet<MacApplication> applications,
			int assetId, IDbContext dbContext)
		{
			var macApplicationComparer = new MacApplicationComparer();

			// One database timestamp is used for every LastChanged value set in this pass.
			var dateTimeNow = DateTimeServiceHelper.GetDatabaseDateTime();

			var softwareUnis = SoftwareUniRepository.GetSoftwareUnisByOsType(OsType.Mac, dbContext)
				.ToHashSet(new SoftwareUniComparer());

			var currentMacApplications = MacApplicationRepository.GetByAssetId(assetId, dbContext);

			var currentMacApplicationHashSet =
				currentMacApplications.ToHashSet(macApplicationComparer);

			var macApplicationsToInsert = new List<MacApplication>();
			var macApplicationsToUpdate = new List<MacApplication>();

			foreach (var app in applications)
			{
				// Entries with a blank name or a non-Mac, non-Unknown OS type are skipped. They
				// stay in applications, though, so a stored row matching them is neither updated
				// nor deleted.
				if (string.IsNullOrWhiteSpace(app.SoftwareUni!.SoftwareName)) continue;

				if (app.SoftwareUni!.OSType != (int) OsType.Mac &&
				    app.SoftwareUni!.OSType != (int) OsType.Unknown) continue;

				// Every entity already exists in the database
				softwareUnis.TryGetValue(new SoftwareUni
				                                  {
					                                  SoftwareName = app.SoftwareUni!.SoftwareName,
					                                  OSType = (int) OsType.Mac
				                                  },
					out var softwareUni);

				// The lookup is by name with OSType Mac. If the name was not stored by
				// SaveNewProducts, the application is left out of this pass.
				if (softwareUni == null) continue;

				// The scanned app is pointed at the stored SoftwareUni and its id, so the insert
				// or update refers to the existing product row.
				app.SoftwareUni = softwareUni;
				app.SoftwareUniId = softwareUni.Id;
				app.AssetId = assetId;
				app.LastChanged = dateTimeNow;

				currentMacApplicationHashSet.TryGetValue(app,
					out var currentMacApplication);

				// A match reuses the stored entity through MergeMacApplications; anything
				// unmatched is inserted as new.
				if (currentMacApplication != null)
				{
					var macApplication = MergeMacApplications(currentMacApplication, app);
					macApplicationsToUpdate.Add(macApplication);
				}
				else
				{
					macApplicationsToInsert.Add(app);
				}
			}

			// Selects the stored applications that the comparer finds nowhere in the scanned set.
			// The query is lazy and is only evaluated when the delete call enumerates it.
			var macApplicationsToDelete = currentMacApplicationHashSet.Where(e =>
				!applications.AsEnumerable().Contains(e, macApplicationComparer));

			// Deletes are saved before inserts, and inserts before updates.
			MacApplicationRepository.BulkDeleteAndSave(macApplicationsToDelete, dbContext);
			MacApplicationRepository.BulkInsertAndSave(macApplicationsToInsert, dbContext);
			MacApplicationRepository.BulkUpdateAndSave(macApplicationsToUpdate, dbContext);
		}

		/// <summary>
		/// Copies scanned values onto the stored entity and keeps the stored value wherever the
		/// scan has null or an empty string. SoftwareUniId and LastChanged are always overwritten.
		/// For example, a stored Version "1.2" stays if the scan has "", and becomes "1.3" if the
		/// scan has "1.3"; the same stored instance is returned.
		/// </summary>
		private static MacApplication MergeMacApplications(MacApplication currentMacApplication,
			MacApplication app)
		{
			currentMacApplication.SoftwareUniId = app.SoftwareUniId;

			currentMacApplication.Version = string.IsNullOrEmpty(app.Version)
				? currentMacApplication.Version
				: app.Version;

			currentMacApplication.Description = string.IsNullOrEmpty(app.Description)
				? currentMacApplication.Description
				: app.Description;

			currentMacApplication.Path = string.IsNullOrEmpty(app.Path)
				? currentMacApplication.Path
				: app.Path;

			currentMacApplication.InstallDate = app.InstallDate ?? currentMacApplication.InstallDate;

			currentMacApplication.CatalogSoftwareId =
				app.CatalogSoftwareId ?? currentMacApplication.CatalogSoftwareId;

			currentMacApplication.Has64BitIntelCode =
				app.Has64BitIntelCode ?? currentMacApplication.Has64BitIntelCode;

			currentMacApplication.LastChanged = app.LastChanged;

			currentMacApplication.RuntimeEnvironment = string.IsNullOrEmpty(app.RuntimeEnvironment)
				? currentMacApplication.RuntimeEnvironment
				: app.RuntimeEnvironment;
			return currentMacApplication;
		}

		/// <summary>
		/// Inside SaveApplicationLock, adds a SoftwareUni for each scanned Mac name that is not
		/// stored yet. New entries get the database time, Approved 0 and OSType Mac, and copy name,
		/// publisher and ApplicationId from the scan.
		/// </summary>
		private static void SaveNewProducts(HashSet<MacApplication> applications, IDbContext dbContext)
		{
			lock (SaveApplicationLock)
			{
				var dateTimeNow = DateTimeServiceHelper.GetDatabaseDateTime();

				var softwareUniComparer = new SoftwareUniComparer();

				var newSoftwareUni = new List<SoftwareUni>();

				var softwareUnis = SoftwareUniRepository.GetSoftwareUnisByOsType(OsType.Mac, dbContext)
					.ToHashSet(softwareUniComparer);


				foreach (var app in applications.Select(e => e.SoftwareUni))
				{
					if (string.IsNullOrWhiteSpace(app!.SoftwareName)) continue;

					if (app.OSType != (int) OsType.Mac &&
					    app.OSType != (int) OsType.Unknown) continue;


					softwareUnis.TryGetValue(new SoftwareUni
					                                  {
						                                  SoftwareName = app.SoftwareName,
						                                  OSType = (int) OsType.Mac
					                                  },
						out var result);

					if (result != null) continue;

					result = new SoftwareUni()
					         {
						         Added = dateTimeNow,
						         Approved = 0,
						         OSType = (int) OsType.Mac,
						         SoftwareName = app.SoftwareName,
						         SoftwarePublisher = app.SoftwarePublisher,
						         ApplicationId = app.ApplicationId
					         };

					if (newSoftwareUni.Contains(result, softwareUniComparer)) continue;

					newSoftwareUni.Add(result);
					// Adding the new entry to softwareUnis as well means a later scanned app with
					// the same name finds it at the lookup and is skipped, so each name is queued
					// at most once per call.
					softwareUnis.Add(result);
				}

				SoftwareUniRepository.BulkInsertAndSave(newSoftwareUni, dbContext);
			}
		}
		/// <summary>
		/// Writes the asset's single overview row, then builds the processor text and stores it on
		/// tblassets.
		/// </summary>
		private static void SaveMacHwOverview(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();
			try
			{
				da0.SelectCommand =
					DB.Instance.NewDbCommand("select * from tblMacHwOverview where AssetID = " + assetId, sqlcon);
				da0.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();

				DataRow dr = addedtable.NewRow();
				dr["AssetID"] = assetId;
				dr["MachineName"] = myMac.MacScanResult.MacHwOverview.MachineName;
				dr["MachineModel"] = myMac.MacScanResult.MacHwOverview.MachineModel;
				dr["CPUType"] = myMac.MacScanResult.MacHwOverview.CPUType;

				var numberOfCpu = myMac.MacScanResult.MacHwOverview.NrOfCPUs;
				// NrOfCPUs is set only when the text parses as an int; otherwise the column keeps
				// the new row's default.
				if (int.TryParse(numberOfCpu, out var cpus)) dr["NrOfCPUs"] = cpus;

				dr["CPUSpeed"] = myMac.MacScanResult.MacHwOverview.CPUSpeed;
				dr["L2CachePerCPU"] = myMac.MacScanResult.MacHwOverview.L2CachePerCPU;
				dr["Memory"] = myMac.MacScanResult.MacHwOverview.Memory;
				dr["BusSpeed"] = myMac.MacScanResult.MacHwOverview.BusSpeed;
				dr["BootROMVersion"] = myMac.MacScanResult.MacHwOverview.BootROMVersion;
				dr["SerialNumber"] = myMac.MacScanResult.MacHwOverview.SerialNumber;
				// If Packages cannot be converted, a warning is logged and the column is left
				// unset, and the rest of the row is still saved.
				try
				{
					dr["Packages"] = myMac.MacScanResult.MacHwOverview.Packages == null
						? DBNull.Value
                        : Convert.ToInt32(myMac.MacScanResult.MacHwOverview.Packages);
				}
				catch (Exception ex)
				{
					Logger.LogSection(LogSection.MAC, LogLevel.Warn,
						"Could not convert Packages to int: " + ex.Message);
				}

				dr["PlatformUUID"] = myMac.MacScanResult.MacHwOverview.PlatformUUID;
				dr["SMCVersionSystem"] = myMac.MacScanResult.MacHwOverview.SMCVersionSystem;

				addedtable.Rows.Add(dr);

				DataSetSync.MergeRows("MAC", sqltable, addedtable, "tblMacHwOverview", myMac, sqlcon);

				DataTableSaver.UpdateTable(da0, "MACHWOVERVIEW", sqltable, sqlcon, false);

				var cpuType = myMac.MacScanResult.MacHwOverview.CPUType;
				string processor;

				// A blank CPU type gives the speed alone. A type that already contains "@" or "M1"
				// is used as it is. Otherwise type and speed are joined, so "Intel Core i7" and
				// "2.6 GHz" give "Intel Core i7 @ 2.6 GHz".
				if (string.IsNullOrWhiteSpace(cpuType))
				{
					processor = myMac.MacScanResult.MacHwOverview.CPUSpeed;
				}
				else if (cpuType.Contains('@'))
				{
					processor = cpuType;
				}
				else if (cpuType.Contains("M1"))
				{
					processor = cpuType;
				}
				else
				{
					processor = $"{cpuType} @ {myMac.MacScanResult.MacHwOverview.CPUSpeed}";
				}
				
				DB.Instance.ExecuteNonQuery(sqlcon,
					"update tblassets set Processor = @Processor where assetid = @assetid",
					DB.Instance.NewDBParameter("@Processor", processor),
					DB.Instance.NewDBParameter("@assetid", assetId));
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable.Dispose();
			da0.Dispose();
		}

		/// <summary>
		/// Writes one row per mounted filesystem, reconciled with AssetID and MountedOn as the key
		/// columns. Lower-case column names still resolve because DataTable column lookup by name
		/// ignores case when the match is unique.
		/// </summary>
		private static void SaveMacHardDisks(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = new DataTable();
			try
			{
				da.SelectCommand =
					DB.Instance.NewDbCommand(
						"select * from tblmacpartitions where AssetID = " + assetId, sqlcon);
				da.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();

				foreach (MacHardDisk disk in myMac.MacScanResult.MacHardDisks)
				{
					DataRow dr = addedtable.NewRow();
					dr["assetid"] = myMac.AssetID;
					dr["filesystem"] = disk.Filesystem;
					dr["size"] = disk.Size;
					dr["used"] = disk.Used;
					dr["available"] = disk.Available;
					dr["percentage"] = disk.Percentage;
					dr["mountedon"] = disk.MountedOn;
					addedtable.Rows.Add(dr);
				}

				DataSetSync.CompareDatasets("MAC", sqltable, addedtable, "tblmacpartitions", myMac, sqlcon,
					new string[] {"AssetID", "MountedOn"}, null, null);

				DataTableSaver.UpdateTable(da, "MACharddisks", sqltable, sqlcon, false);
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable.Dispose();
			da.Dispose();
		}

		/// <summary>
		/// Writes the single OS row for the asset. addedtable starts as null and is disposed with
		/// ?. because the failure may come before the clone is made.
		/// </summary>
		private static void SaveMacOSInfo(ScanningAsset myMac, int assetId, IDbConnection sqlcon)
		{
			DbDataAdapter da0 = DB.Instance.NewDbDataAdapter();

			DataTable sqltable = new DataTable();
			DataTable addedtable = null;
			try
			{
				da0.SelectCommand =
					DB.Instance.NewDbCommand("select * from tblMacOSInfo where AssetID = " + assetId, sqlcon);
				da0.Fill(sqltable);
				sqltable.Columns["lastchanged"].AllowDBNull = true;
				addedtable = sqltable.Clone();
				DataRow dr = addedtable.NewRow();
				dr["AssetID"] = assetId;
				dr["SystemVersion"] = myMac.MacScanResult.MacOSInfo.SystemVersion;
				dr["KernelVersion"] = myMac.MacScanResult.MacOSInfo.KernelVersion;
				dr["BootVolume"] = myMac.MacScanResult.MacOSInfo.BootVolume;
				dr["BootMode"] = myMac.MacScanResult.MacOSInfo.BootMode;
				dr["ComputerName"] = myMac.MacScanResult.MacOSInfo.ComputerName;
				dr["UserName"] = myMac.MacScanResult.MacOSInfo.UserName;
				dr["SecureVirtualMemory"] = myMac.MacScanResult.MacOSInfo.SecureVirtualMemory;
				dr["SixtyFourBitKernelAndExts"] = myMac.MacScanResult.MacOSInfo.SixtyFourBitKernelAndExts;
				addedtable.Rows.Add(dr);

				DataSetSync.CompareDatasets("MAC", sqltable, addedtable, "tblMacOSInfo", myMac, sqlcon,
					new string[] {"AssetID", "DeviceID"}, null, null);

				DataTableSaver.UpdateTable(da0, "MACOSINFO", sqltable, sqlcon, false);
			}
			catch (Exception ex1)
			{
				Logger.Info(myMac, ex1);
			}

			sqltable.Dispose();
			addedtable?.Dispose();
			da0.Dispose();
		}

		/// <summary>
		/// Returns true for a null or zero-length list; SaveMacInfo uses it to choose between
		/// saving a section and clearing its table.
		/// </summary>
		public static bool IsNullOrEmpty<T>(List<T> list)
		{
			return list == null || list.Count == 0;
		}
	}
}
