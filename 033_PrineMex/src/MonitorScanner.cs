/*
 * Collects the monitors attached to a scanned Windows asset and saves them. SaveAsset lists
 * display devices over WMI, reads each device's EDID block from the remote registry, and falls
 * back to the WmiMonitorID class when EDID lacks a serial or name. It then builds deduplicated
 * Monitor records and hands them to SaveAssetMonitors. SaveAssetMonitors syncs the asset's
 * tblmonitor rows, creates or updates a separate asset per serial-bearing monitor, and links those
 * assets to the host through tblAssetRelations. Any failure escaping SaveAsset goes to the
 * scanning core's connection-error handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Management;
using System.Text;
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.Scanning;
using Ralvorix.Scanning.Extensions;
using PrineMex.BL;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.ExtendedDisplay;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.SerialNumbers;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;

using PrineMex.Interfaces;

internal sealed class MonitorScanner : IAssetSaver
{
	private readonly IScanConfig scanConfig;
	private readonly IDB db;
	private readonly IScanningBase scanningCore;
	private readonly IDateTimeService dateTimeService;
	private readonly IAssetFactory assetFactory;
	private readonly IExtendedDisplayManager _extendedDisplayManager;
	private readonly IDbContextFactory _dbContextFactory;
	public MonitorScanner(IScanConfig scanConfig, IDB db, IScanningBase scanningCore, IDateTimeService dateTimeService, IAssetFactory assetFactory, IExtendedDisplayManager extendedDisplayManager, IDbContextFactory dbContextFactory)
	{
		this.scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
		this.db = db ?? throw new ArgumentNullException("db");
		this.scanningCore = scanningCore ?? throw new ArgumentNullException("scanningCore");
		this.dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
		this.assetFactory = assetFactory ?? throw new ArgumentNullException("assetFactory");
		this._extendedDisplayManager = extendedDisplayManager ?? throw new ArgumentNullException("extendedDisplayManager");
		this._dbContextFactory = dbContextFactory ?? throw new ArgumentNullException("dbContextFactory");
	}
	/// <summary>
	/// Reads monitors for one asset and section and persists them over conn; does nothing when the
	/// asset is not due for this section.
	/// </summary>
	public void SaveAsset(ScanningAsset asset, String section, IDbConnection conn)
	{
		var desktopMonitors = new List<DesktopMonitor>();
		// Taken before any querying so the recorded last-scan time marks the start of this scan.
		var startScan = dateTimeService.GetDatabaseDateTime();
		var monitors = new List<Monitor>();
		if (!asset.OkToScan(section))
		{
			return;
		}

		try
		{
			string wmiQuery;
			// Win2000 assets use Win32_DesktopMonitor; others use PnP entities whose device id
			// starts with DISPLAY\, where the backslash is doubled for WQL and again for C#.
			if (asset.IsWin2000)
			{
				wmiQuery = "select PNPDEviceID,name,monitormanufacturer from win32_desktopmonitor";
			}
			else
			{
				wmiQuery = "select PNPdeviceid ,name,manufacturer  from Win32_PnPEntity where PNPdeviceid like 'DISPLAY\\\\%'";
			}

			using (var monitorSearcher = new ManagementObjectSearcher(wmiQuery))
			{
				// Forward-only, immediately returning enumeration; the results are walked just
				// once below.
				monitorSearcher.Options.ReturnImmediately = true;
				monitorSearcher.Options.Rewindable = false;
				monitorSearcher.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
				monitorSearcher.Scope = asset.WmiInfo.OmsWMI;
				try
				{
					foreach (ManagementObject monitor in monitorSearcher.Get())
					{
						// Entries without a PNP device id are dropped, since the id is needed to
						// locate the registry key, and so are Hyper-V virtual monitors.
						if (monitor != null && !String.IsNullOrEmpty((String)monitor["PNPDEviceID"]) && !monitor["name"].ToString().ToLowerInvariant().Contains("hypervmonitor"))
						{ 
							desktopMonitors.Add(new DesktopMonitor
							{
								Model = (String)monitor["name"],
								MonitorManufacturer = (String)monitor[asset.IsWin2000 ? "monitormanufacturer" : "manufacturer"],
								PNPDEviceID = (String)monitor["PNPDEviceID"],
							});
						}
					}
				}
				catch (Exception ex)
				{
					Logger.DBG(asset, ex);
					// An enumeration failure is only logged; nothing is saved and the last-scan
					// time is not updated.
					return;
				}
			}

			foreach (var desktopMonitor in desktopMonitors)
			{
				string classMonitor = "SYSTEM\\CurrentControlSet\\Enum\\" + desktopMonitor.PNPDEviceID + "\\";

				// The EDID bytes live under the device's Enum key in HKLM, in the Device
				// Parameters subkey.
				var dataEDID = asset.WmiInfo.GetBinaryValue(RegHive.HKEY_LOCAL_MACHINE, classMonitor + "\\Device Parameters\\", "EDID");
				var descriptorBlocks = new byte[4][];
				// The value may hold the text "EDID Not Available" in place of real bytes, so it
				// is compared as ASCII before being parsed.
				if (dataEDID != null && Encoding.ASCII.GetString(dataEDID) != "EDID Not Available")
				{
					//Fill Descriptor blocks from byte array

					descriptorBlocks[0] = dataEDID.GetSlice(54, 18).ToArray();
					descriptorBlocks[1] = dataEDID.GetSlice(72, 18).ToArray();
					descriptorBlocks[2] = dataEDID.GetSlice(90, 18).ToArray();
					descriptorBlocks[3] = dataEDID.GetSlice(108, 18).ToArray();
					//        typeSerialNumber = &HFF - following string is serial nuber
					//        typeString = &HFE - following string is freeform ascii
					//        typeProductName = &HFC - following string is product name

					//https://static.tti.tamu.edu/tx/files/edid.pdf
					/*
					 *00 00 00 FF 00 => Display Product Serial Number
					 *00 00 00 FC 00 => Display Product Name
					 */
					string manufacturerEDID = null;
					// EDID bytes 12 to 15 as a little-endian 32-bit value in hex, e.g. bytes 78 56
					// 34 12 give "12345678"; used as a second serial in the log and in FixSerial.
					manufacturerEDID = dataEDID[15].ToString("X2") + dataEDID[14].ToString("X2") + dataEDID[13].ToString("X2") + dataEDID[12].ToString("X2");

					byte[] serialNumberHeader = new byte[]
					{
						0x00, 0x00, 0x00, 0xFF
					};

					byte[] productNameHeader = new byte[]
					{
						0x00, 0x00, 0x00, 0xFC
					};

					byte[] productName2Header = new byte[]
					{
						0x00, 0x00, 0x00, 0xFE
					};

					String serialNumber = null;
					String productName = null;
					String productName2 = null;

					foreach (var block in descriptorBlocks)
					{
						// Each 18-byte block is a 4-byte tag followed by 14 bytes decoded as
						// ASCII.
						var header = block.GetSlice(0, 4).ToArray();
						var value = Encoding.ASCII.GetString(block.GetSlice(4, block.Length - 4).ToArray());

						if (header.SequenceEqual(serialNumberHeader))
						{
							serialNumber = value;
						}

						if (header.SequenceEqual(productNameHeader))
						{
							productName = value;
						}

						if (header.SequenceEqual(productName2Header))
						{
							productName2 = value;
						}
					}

					// When no FC block is present, the FE free-form text is used as the product
					// name.
					if (productName == null)
					{
						productName = productName2;
					}

					// Descriptor text ends at a newline and may be padded, so "ABC1234\n  "
					// becomes "ABC1234"; a serial that IsInvalidSerial rejects is discarded.
					if (serialNumber != null)
					{
						int lineEnd = serialNumber.IndexOf('\n');
						if (lineEnd >= 0)
						{
							serialNumber = serialNumber.Substring(0, lineEnd);
						}
						serialNumber = serialNumber.Trim('\u0000');
						serialNumber = serialNumber.Trim();
						if (IsInvalidSerial(serialNumber))
						{
							serialNumber = null;
						}
					}

					if (productName != null)
					{
						int lineEnd = productName.IndexOf('\n');
						if (lineEnd >= 0)
						{
							productName = productName.Substring(0, lineEnd);
						}
						productName = productName.Trim('\u0000');
						productName = productName.Trim();
						if (productName.Length == 0)
						{
							productName = null;
						}
					}
					// WMI is queried only when EDID yields no serial or no product name, and it
					// fills just the missing values.
					if (serialNumber == null || productName == null)
					{
						try
						{
							string tPNPDEviceID = desktopMonitor.PNPDEviceID;
							// Backslashes and quotes are escaped so the device id can sit inside
							// the quoted WQL LIKE pattern.
							tPNPDEviceID = tPNPDEviceID.Replace(@"\", @"\\");
							tPNPDEviceID = tPNPDEviceID.Replace("'", @"\'");
							ManagementObjectCollection queryCollection;
							using (ManagementObjectSearcher tmpSearcher = new ManagementObjectSearcher("SELECT * FROM WmiMonitorID " +
								" WHERE InstanceName LIKE '" + tPNPDEviceID + "%'"))
							{
								tmpSearcher.Options.ReturnImmediately = true;
								// Rewindable because FindProperty may enumerate the same
								// collection twice, once for each property.
								tmpSearcher.Options.Rewindable = true;
								tmpSearcher.Options.Timeout = WmiUtils.GetQueryTimeoutFromSettingsOrDefaultTo15Minutes();
								// WmiMonitorID lives in the root\wmi namespace, so a scope is
								// built from the asset's connection settings.
								tmpSearcher.Scope = WmiUtils.GetScope("root\\wmi", asset.WmiInfo.OmsWMI, asset.WmiInfo.Options, false, false);

								queryCollection = tmpSearcher.Get();
							}

							if (serialNumber == null)
							{
								serialNumber = FindProperty(queryCollection, "SerialNumberID");
							}

							if (productName == null)
							{
								productName = FindProperty(queryCollection, "UserFriendlyName");
							}
							queryCollection.Dispose();
						}
						catch (Exception e)
						{
							Logger.DBG(asset, e);
						}

					}

					int nInt;
					// The week byte is capped at 52.
					if (dataEDID[16] < 52)
					{
						nInt = dataEDID[16];
					}
					else
					{
						nInt = 52;
					}

					var fWeek = nInt;
					// The year byte counts from 1990, so a byte of 30 gives year 2020.
					var fYear = dataEDID[17] + 1990;

					var nValue = dataEDID[8];
					var nValue1 = dataEDID[9];

					// Bytes 8 and 9 pack three 5-bit letters where 1 means 'A'; for example bytes
					// 0x04, 0x43 give n1=1, n2=2 and n3=3, which is "ABC".
					var n1 = (nValue & 0xFC) >> 2;

					var n2 = ((nValue & 0x3) << 3) +
                                   ((nValue1 & 0xE0) >> 5);

					var n3 = nValue1 & 0x1F;

					string id = "";

					id = id + (Char)(n1 + 'A' - 1);

					id = id + (Char)(n2 + 'A' - 1);

					id = id + (Char)(n3 + 'A' - 1);

					// Bytes 10 (low) and 11 (high) form the product code in hex; 0x34, 0x12 give
					// "1234".
					var deviceId = ((dataEDID[11] << 8) + dataEDID[10]).ToString("X");

					Logger.LogSection(LogSection.Debug, LogLevel.Verbose, asset, "Found monitor from manufacturer '" + id + "' with models '" + desktopMonitor.Model + "', '" + productName + "' and serials '" + serialNumber + "', '" + manufacturerEDID + "'", LoggingType.Section);

					serialNumber = MonitorSerialNumberFixes.FixSerial(serialNumber, manufacturerEDID, id, productName);

					if (!String.IsNullOrWhiteSpace(desktopMonitor.MonitorManufacturer))
					{
						// teamviewer fix 
						if (desktopMonitor.MonitorManufacturer.ToLowerInvariant().Contains("teamviewer"))
						{
							// For a manufacturer containing "teamviewer", a monitor with no serial
							// is skipped entirely, and otherwise the manufacturer is blanked so
							// the EDID code replaces it below.
							if (String.IsNullOrWhiteSpace(serialNumber))
								continue;
							desktopMonitor.MonitorManufacturer = String.Empty;
						}
					}

					// Monitors whose EDID manufacturer code is "PRL" are never recorded.
					if (id != "PRL")
					{
						serialNumber = scanConfig.TranslateSerial(serialNumber);

						// A serial already in the list is not added again, so the first monitor
						// reported with that serial wins.
						if (!String.IsNullOrWhiteSpace(serialNumber) && !ContainsSerial(serialNumber, monitors))
						{
							var model = desktopMonitor.Model;
							var vesaManufacturer = desktopMonitor.MonitorManufacturer;

							// An empty WMI manufacturer, or one starting with "(", is replaced by
							// the EDID letter code, and the model by the EDID product name.
							if (String.IsNullOrEmpty(vesaManufacturer) || vesaManufacturer.Substring(0, 1) == "(")
							{
								vesaManufacturer = id;
								model = productName;
							}

							// The manufacture date is January 1 of the year plus seven days per
							// week, so a week byte of 10 adds 70 days.
							monitors.Add(new Monitor
							{
								Model = model,
								SerialNumber = serialNumber,
								VesaManufacturer = vesaManufacturer,
								KeyManufacturer = id,
								ManufactureDate = new DateTime(fYear, 1, 1).AddDays(7 * fWeek),
								DeviceId = deviceId,
								PNPDEviceID = desktopMonitor.PNPDEviceID
							});
						}
					}
				}
			}
			// Suffixes are stripped only after deduplication, so models differing only in a
			// bracketed suffix stay separate records.
			foreach (var monitor in monitors)
			{
				monitor.Model = StripModelSuffix(monitor.Model);
			}
			SaveAssetMonitors(monitors, asset, conn);
			// The last-scan time is written only after the monitors were saved without an
			// exception.
			asset.UpdateLastScan(section, startScan, conn, DB.Instance);
		}
		catch (Exception e)
		{
			// Errors from registry reads, parsing or saving are classified and recorded by the
			// scanning core.
			scanningCore.HandleConnectionError(e, asset, section, conn);
		}
	}

	/// <summary>
	/// Drops a trailing parenthesised part, so "Panel X (Digital)" becomes "Panel X " with the
	/// space kept; a name whose only "(" is at index 0 is returned unchanged.
	/// </summary>
	public string StripModelSuffix(string modelName)
	{
		if (modelName != null && modelName.EndsWith(")"))
		{
			int num = modelName.LastIndexOf("(");
			if (num > 0)
			{
				return modelName.Remove(num, modelName.Length - num);
			}
		}
		return modelName;
	}

	/// <summary>
	/// Syncs tblmonitor for the asset, registers a monitor asset for each monitor with a serial,
	/// and then links those assets to the host.
	/// </summary>
	public void SaveAssetMonitors(List<Monitor> monitors, ScanningAsset asset, IDbConnection conn, bool deltaScanning = false, bool autoSchedule = false)
	{
		var activeIds = new List<int>();
		
		using (var monitorsAdapter = db.NewDbDataAdapter())
		{
			// Existing rows for the asset are loaded into dt, and ndt is built with the same
			// schema to hold the desired state.
			monitorsAdapter.SelectCommand = db.NewDbCommand("SELECT * FROM tblmonitor where AssetID = @assetId",
				conn,
				db.NewDBParameter("@assetId", asset.AssetID));

			var dt = new DataTable();
			monitorsAdapter.Fill(dt);
			
			var ndt = dt.Clone();

			foreach (var monitor in monitors)
			{
				var row = ndt.NewRow();
				row["AssetID"] = asset.AssetID;
				// A missing model or serial is stored as "Not Found", and IsInvalidSerial rejects
				// that text if it is read back.
				row["monitormodel"] = monitor.Model ?? "Not Found";
				row["serialnumber"] = monitor.SerialNumber ?? "Not Found";
				row["monitormanufacturer"] = monitor.VesaManufacturer;
				row["PNPDEviceID"] = monitor.PNPDEviceID;
				// An unset date is stored as DBNull rather than DateTime.MinValue.
				if (monitor.ManufactureDate == default(DateTime))
				{
					row["ManufacturedDate"] = DBNull.Value;
				}
				else
				{
					row["ManufacturedDate"] = monitor.ManufactureDate;
				}
				
				ndt.Rows.Add(row);

				try
				{
					if (!String.IsNullOrWhiteSpace(monitor.SerialNumber))
					{
						var monAsset = assetFactory.Create();
						// The key combines the EDID letter code and the serial, e.g.
						// "Mon:ABC:1234567", so the same physical monitor maps to one asset across
						// hosts.
						monAsset.AssetUnique = "Mon:" + monitor.KeyManufacturer + ":" + monitor.SerialNumber;

						monAsset.AssetType = AssetTypes.Monitor;
						monAsset.Manufacturer = monitor.VesaManufacturer;
						monAsset.Model = monitor.Model;
						monAsset.Description = "Monitor on " + asset.AssetName;
						monAsset.SerialNumber = monitor.SerialNumber;
						monAsset.ScanMethod = asset.ScanMethod;
						monAsset.ScanMethodDescription = asset.ScanMethodDescription;
						monAsset.LoggedOn = asset.LoggedOn;
						monAsset.AssetName = monAsset.Manufacturer + " " + monAsset.SerialNumber;
						IpScanner.UpdateAssetRecord(monAsset, conn, dateTimeService, deltaScanning, autoSchedule, null);

						// UpdateAssetRecord runs first, and the connection is reopened before the
						// lookup that follows.
						db.OpenConn(conn);

						int monitorAssetId = 0;

						Int32.TryParse(monAsset.AssetID, out monitorAssetId);

						// If the created asset carries no numeric id, it is found by its unique
						// key; a null or DBNull result leaves the id at 0, and the monitor then
						// gets no relation.
						if (monitorAssetId <= 0)
						{
							var idScalar = db.ExecuteScalar(conn, "SELECT assetId FROM tblAssets WHERE AssetUnique=@unique", db.NewDBParameter("unique", monAsset.AssetUnique));

							if (idScalar != null && !(idScalar is DBNull) && idScalar.ToString().ToLowerInvariant() != "null")
							{
								Int32.TryParse(idScalar.ToString(), out monitorAssetId);
							}

						}

						if (monitorAssetId > 0)
						{
							activeIds.Add(monitorAssetId);

							// Extended display data is recorded only when both the feature toggle
							// and the scan configuration enable it.
							if (FeatureTogglesProvider.IsProductivityDisplaysEnabled && scanConfig.TsysConfig.Config.IsExtendedDisplayScanningEnabled)
							{
								using (var dbc = _dbContextFactory.Create(conn, 444, "SaveMonitors", "C:\\TeamCity\\buildAgent\\work\\b3ba9e5f7c4c8471\\Service\\MonitorScanning.cs"))
								{
									_extendedDisplayManager.ExtendDisplayData(monAsset.Model, monAsset.Manufacturer, monitorAssetId, dbc);
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					Logger.DBG(asset, e, "Monitor scanning asset creation");
					return;
				}
				finally
				{
					// Runs after every monitor, so the connection is closed after each one.
					db.CloseConn(conn);
				}
			}

			// Old and new monitor rows are matched on asset id and PNP device id.
			var identifiers = new[] {"AssetID", "PNPDeviceID"};

			DataSetSync.CompareDatasets("MONITOR", dt, ndt, "tblmonitor", asset, conn, identifiers, null, null);

			// Saves dt through the adapter; dt is what CompareDatasets received along with ndt, so
			// the comparison runs before the save.
			DataTableSaver.UpdateTable(monitorsAdapter, "MONITOR", dt, conn, false);
		}
		//Relations
		if (activeIds.Count > 0)
		{
			// Relations are touched only when at least one monitor asset id was resolved.
			using (var monitorsAdapter = db.NewDbDataAdapter())
			{
				try
				{
					// One named parameter per id, so two ids give "@monId0, @monId1" in both IN
					// lists.
					var paramNumber = new Dictionary<string, object>();
					for (var i = 0; i < activeIds.Count; i++)
					{
						paramNumber["@monId" + i] = activeIds[i];
					}
					// Loads type 3 relations that involve any found monitor, or that join this
					// asset to any asset of type 208 in either direction.
					monitorsAdapter.SelectCommand = db.NewDbCommand(@"select RelationId,ParentAssetID,ChildAssetID,Type from tblAssetRelations
where type = 3 and
(  
ParentAssetID IN (" + String.Join(", ", paramNumber.Keys) + @")
or
ChildAssetID IN (" + String.Join(", ", paramNumber.Keys) + @")
or
(ParentAssetID = (@assetId) and ChildAssetID in (select assetid from tblassets where assettype = 208))
or 
(ChildAssetID = (@assetId) and ParentAssetID in (select assetid from tblassets where assettype = 208))
)", conn);
					db.AddParameterWithValue(monitorsAdapter.SelectCommand, "@assetId", asset.AssetIdNumeric);
					foreach (var param in paramNumber)
					{
						db.AddParameterWithValue(monitorsAdapter.SelectCommand, param.Key, param.Value);
					}
					var dt = new DataTable();
					monitorsAdapter.Fill(dt);
					var ndt = dt.Clone();
					// The desired state is one type 3 row per monitor, with the host as parent and
					// the monitor as child.
					foreach (var id in activeIds)
					{
						var row = ndt.NewRow();
						row["ParentAssetId"] = asset.AssetID;
						row["ChildAssetId"] = id;
						row["Type"] = 3;
						ndt.Rows.Add(row);
					}
					// Rows are matched on parent, child and type, so an existing link is kept
					// rather than duplicated.
					DataSetSync.MergeByKeys(dt, ndt, new[] { "ParentAssetID", "ChildAssetID", "Type" }, null);

					DataTableSaver.UpdateTable(monitorsAdapter, "monitorrelations", dt, conn, false);
				}
				catch (Exception e)
				{
					// A relation failure is only logged, and the monitor rows saved above remain.
					Logger.DBG(asset, e, "Monitor scanning relations");
				}
				finally
				{
					db.CloseConn(conn);
				}
			}
		}
	}

	/// <summary>
	/// Exact, case-sensitive comparison against the serials collected so far.
	/// </summary>
	private static bool ContainsSerial(string serial, IEnumerable<Monitor> monitors)
	{
		return monitors.Any(m => m.SerialNumber == serial);
	}

	/// <summary>
	/// A serial is rejected when it is blank, shorter than 4 characters, contains ÿ or NUL,
	/// contains "reserved" or "not found" in any case, or is all zeros.
	/// </summary>
	public static bool IsInvalidSerial(String monitorName)
	{
		if (string.IsNullOrWhiteSpace(monitorName))
		{
			return true;
		}

		if (monitorName.Length < 4)
		{
			return true;
		}

		if (monitorName.Contains('ÿ') || monitorName.Contains('\x0'))
		{
			return true;
		}

		if (monitorName.ToLowerInvariant().Contains("reserved"))
		{
			return true;
		}

		if (monitorName.ToLowerInvariant().Contains("not found"))
		{
			return true;
		}

		// Covers values such as "0000" or "000000" that parse to zero.
		if (int.TryParse(monitorName, out var result) && result == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the named property of the first object in the collection that has it, or null when
	/// there is no collection, no such property, or only blank text.
	/// </summary>
	private static String FindProperty(ManagementObjectCollection queryCollection, String propertyName)
	{
		if (queryCollection == null)
		{
			return null;
		}
		foreach (ManagementBaseObject mq in queryCollection)
		{
			foreach (PropertyData q in mq.Properties)
			{
				if (q.Name == propertyName)
				{
					// WmiMonitorID stores these strings as arrays of 16-bit character codes, which
					// are copied one to one into chars.
					ushort[] Vals = (ushort[])mq[propertyName];
					char[] Val = new char[Vals.Length];
					Array.Copy(Vals, Val, Vals.Length);
					var valString = new string(Val);
					valString = valString.Trim('\u0000');
					valString = valString.Trim();
					// NUL padding and whitespace are trimmed, and an empty result counts as not
					// found.
					return String.IsNullOrEmpty(valString) ? null : valString;
				}
			}
		}
		return null;
	}
}
