/*
 * Collects registry data from remote Windows assets by calling methods such as EnumKey, EnumValues
 * and GetStringValue on the WMI registry object in asset.WmiInfo, and stores the results in
 * per-asset database tables. Each LS method follows the same path: it checks OkToScan, loads the
 * asset's current rows, clones that table's schema into an empty table, fills the clone with
 * freshly read rows, hands both tables to DataSetSync, saves the current table through
 * DataTableSaver and then records the scan time. The parameter objects on asset.WmiInfo are shared
 * and reused, so each call sets the hive, subkey and value name it needs right before invoking.
 * CheckAutorun and the GetRemoteVariable helpers read single values and return a bool or a string
 * instead of writing to the database.
 */
using System;

using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Data.OleDb;
using PrineMex.BL;
using Ralvorix.Scanning.Extensions;
using PrineMex.Utilities;
using log4net;
using System.Data;
using PrineMex.Logging;
using PrineMex.BL.Helper;
using PrineMex.Utilities.Strings;
using PrineMex.BL.DatabaseCache;
using PrineMex.Interfaces;
using PrineMex.Utilities.Data;
using Service = PrineMex;


/// <summary>
/// Every method works against the asset's WmiInfo parameter sets, which are mutable and shared
/// between calls, so a value written by one method stays in place for the next one unless that
/// method overwrites it.
/// </summary>
internal sealed class RegistryScanner : IRegistryScanning {
  #region Constructors
  /// <summary>
  /// Each dependency is checked for null up front, and the ArgumentNullException names the missing
  /// parameter. The methods therefore use the fields without checking them again.
  /// </summary>
  public RegistryScanner(IScanConfig scanConfig, IDB db, IScanningBase scanningCore, IDateTimeService dateTimeService, Service.IDL.Features.IFeatureRepository featureRepository) {
    this.scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
    this.db = db ?? throw new ArgumentNullException("db");
    this.scanningCore = scanningCore ?? throw new ArgumentNullException("scanningCore");
    this.dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
    this.featureRepository = featureRepository ?? throw new ArgumentNullException("featureRepository");
  }
  #endregion

  #region Variables
  /// <summary>
  /// Supplies the list of registry values to collect. Only LSRegistry reads it.
  /// </summary>
  private readonly IScanConfig scanConfig;
  private readonly IDB db;
  /// <summary>
  /// Receives any exception that aborts a table scan, through HandleConnectionError.
  /// </summary>
  private readonly IScanningBase scanningCore;    
  /// <summary>
  /// Supplies the database-side timestamp that each scan takes before it starts and later records
  /// with UpdateLastScan.
  /// </summary>
  private readonly IDateTimeService dateTimeService;
  /// <summary>
  /// Queried only by RemoveIECacheKeysForAssetsWithoutIE, to find out whether the asset has an
  /// Internet Explorer feature.
  /// </summary>
  private readonly Service.IDL.Features.IFeatureRepository featureRepository;
  #endregion

  #region Functions

  /// <summary>
  /// Returns false only when the Startup value is listed under the S-1-5-18 Shell Folders key and
  /// reads back as an empty string. A missing value, a failed read or any exception all give true,
  /// because each error is caught and passed to Logger.DBG.
  /// </summary>
  public bool CheckAutorun(Service.Domain.Scanning.ScanningAsset asset) {

    ManagementBaseObject objregresult = null;
    string startupvalue = null;
    int i;
    bool startupkeyexists = false;

    try {
      // The string-read parameters and the enumeration parameters are aimed at the same key, so
      // the later GetStringValue reads from the key that was just enumerated.
      asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_USERS;
      asset.WmiInfo.MboParamsString["sSubKeyName"] = @"S-1-5-18\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
      asset.WmiInfo.MboParamsString["sValueName"] = "Startup";

      asset.WmiInfo.MboParamsEnumValues["hDefKey"] = RegHive.HKEY_USERS;
      asset.WmiInfo.MboParamsEnumValues["sSubKeyName"] = @"S-1-5-18\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
      try {
        // EnumValues returns the value names of the key in "snames". Every WMI call in this class
        // waits up to ten minutes for an answer.
        objregresult = asset.WmiInfo.Objregistry.InvokeMethod("EnumValues", asset.WmiInfo.MboParamsEnumValues, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
        if (objregresult != null) {
          if (objregresult["snames"] != null) {
            // Names are compared after MyStrings.LCase, so "Startup" and "STARTUP" both match. The
            // loop stops at the first match, and an entry that fails to convert is logged and
            // skipped.
            for (i = 0; i < ((Array)objregresult["snames"]).Length; i++) {
              try {
                if (MyStrings.LCase(((Array)objregresult["snames"]).GetValue(i).ToString()) == "startup") {
                  startupkeyexists = true;
                  break;
                }
              } catch (Exception exc) {
                Logger.DBG(asset, exc);
              }
            }
          }
        }
      } catch (Exception exc) {
        Logger.DBG(asset, exc);
      }

      // The value is read only if it was listed. Otherwise startupvalue stays null, and null never
      // equals string.Empty.
      if (startupkeyexists) {
        try {
          asset.WmiInfo.MboParamsString["sValueName"] = "Startup";
          objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
          if (objregresult != null) {
            // If sValue is null, ToString throws. The catch then leaves startupvalue null, and the
            // method returns true.
            startupvalue = objregresult["sValue"].ToString();
          }
        } catch (Exception exc) {
          Logger.DBG(asset, exc);
        }
      }

    } catch (Exception e) {
      Logger.DBG(asset, e);
    }

    // Only the last result object held in objregresult is disposed here.
    if (objregresult != null) {
      objregresult.Dispose();
    }


    // Example: listed and read as "" gives false; listed and read as "C:\x" gives true; not listed
    // gives true.
    if (startupkeyexists && startupvalue == string.Empty) {
      return false;
    } else {
      return true;
    }
  }
  /// <summary>
  /// Rebuilds tblIEActiveX for the asset. Each subkey under Code Store Database\Distribution Units
  /// becomes one row with Control set to the subkey name, plus its Codebase, INF and OSD string
  /// values read from the Downloadinformation subkey.
  /// </summary>
  public void LSIEActiveX(Service.Domain.Scanning.ScanningAsset asset, string scanLog, IDbConnection connection) {
    System.Data.DataRow drNew;
    ManagementBaseObject objregresult = null;

    System.Data.DataTable dtCurrentInfo = new DataTable();
    System.Data.DataTable dtNewInfo = new DataTable();



    using (System.Data.Common.DbDataAdapter dbAdapter = db.NewDbDataAdapter()) {
      // The timestamp is taken before any work, so the time passed to UpdateLastScan is the moment
      // the scan started.
      var d = dateTimeService.GetDatabaseDateTime();
      // When OkToScan is false, no query or registry call runs and only the cleanup at the end
      // executes.
      if (asset.OkToScan(scanLog)) {

        try {
          dbAdapter.SelectCommand = db.NewDbCommand("SELECT * FROM tblIEActiveX where AssetID =@AssetID", connection);
          db.AddParameterWithValue(dbAdapter.SelectCommand, "@AssetID", asset.AssetID);

          dbAdapter.Fill(dtCurrentInfo);
          // Clone copies the columns without the rows, so dtNewInfo starts empty but has exactly
          // the stored table's columns. The column names used below must therefore exist in
          // tblIEActiveX.
          dtNewInfo = dtCurrentInfo.Clone();


          string[] activeXValues = null;
          try {
            asset.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
            asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;

            // On 64-bit assets the Wow6432Node branch is read instead of the native path.
            if (asset.Is64Bit) {
              asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = @"SOFTWARE\Wow6432Node\Microsoft\Code Store Database\Distribution Units";

            } else {
              asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = @"SOFTWARE\Microsoft\Code Store Database\Distribution Units";
            }

            // EnumKey returns the subkey names in sNames. If the key is missing or the call fails,
            // activeXValues stays null.
            ManagementBaseObject objresult = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey", asset.WmiInfo.MboParamsEnumKey, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
            if (objresult != null) {
              activeXValues = (string[])objresult.Properties["sNames"].Value;
            }
          } catch (Exception e) {
            Logger.DBG(asset, e);
          }

          // When there are no names, dtNewInfo stays empty and the comparison below still runs
          // with no new rows.
          if (activeXValues != null) {
            foreach (string value in activeXValues) {
              drNew = dtNewInfo.NewRow();
              drNew["AssetID"] = asset.AssetID;
              drNew["Control"] = value;
              try {
                if (asset.Is64Bit) {
                  asset.WmiInfo.MboParamsString["sSubKeyName"] = @"SOFTWARE\Wow6432Node\Microsoft\Code Store Database\Distribution Units\" + value + "\\Downloadinformation";
                } else {
                  asset.WmiInfo.MboParamsString["sSubKeyName"] = @"SOFTWARE\Microsoft\Code Store Database\Distribution Units\" + value + "\\Downloadinformation";
                }

                try {
                  asset.WmiInfo.MboParamsString["sValueName"] = "Codebase";
                  objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                  drNew["Codebase"] = objregresult["sValue"];
                } catch {
                  drNew["Codebase"] = string.Empty;
                }


                try {
                  asset.WmiInfo.MboParamsString["sValueName"] = "INF";
                  objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                  drNew["INF"] = objregresult["sValue"];
                } catch {
                  drNew["INF"] = string.Empty;
                }

                try {
                  asset.WmiInfo.MboParamsString["sValueName"] = "OSD";
                  objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                  drNew["OSD"] = objregresult["sValue"];
                } catch {
                  drNew["OSD"] = string.Empty;
                }
              } catch (Exception e) {
                Logger.DBG(asset, e);
              }

              dtNewInfo.Rows.Add(drNew);
            }
          }
          // Rows are matched on AssetID plus Control, so each control name counts as one record
          // per asset.
          DataSetSync.CompareDatasets(scanLog, dtCurrentInfo, dtNewInfo, "tblIEActiveX", asset, connection, new string[] { "AssetID", "Control" }, null, null);
          // dtCurrentInfo, not dtNewInfo, is what the adapter saves, so whatever the comparison
          // leaves in it is what reaches the table.
          DataTableSaver.UpdateTable(dbAdapter, scanLog, dtCurrentInfo, connection, false);
        } catch (Exception e) {

          // Any failure while loading, comparing or saving is passed to HandleConnectionError
          // instead of escaping the method.
          scanningCore.HandleConnectionError(e, asset, scanLog, connection);
        }

        // This runs even after a handled error, as long as OkToScan allowed the scan.
        asset.UpdateLastScan(scanLog, d, connection, db);
      }

      if (objregresult != null) {
        objregresult.Dispose();
      }

      dtCurrentInfo.Dispose();
      dtNewInfo.Dispose();

    }
  }

  /// <summary>
  /// Rebuilds tblIEExtensions the same way as LSIEActiveX. Each subkey of Internet
  /// Explorer\Extensions gives one row with its Buttontext, CLSID, Exec and Menutext string values.
  /// </summary>
  public void LSIEExtensions(Service.Domain.Scanning.ScanningAsset asset, string scanLog, IDbConnection connection) {
    System.Data.DataRow drNew;
    ManagementBaseObject objregresult = null;

    System.Data.DataTable dtCurrentInfo = new DataTable();
    System.Data.DataTable dtNewInfo = new DataTable();

    // This adapter is not wrapped in a using block. It is disposed explicitly at the end of the
    // method.
    System.Data.Common.DbDataAdapter dbAdapter = db.NewDbDataAdapter();

    var d = dateTimeService.GetDatabaseDateTime();
    if (asset.OkToScan(scanLog)) {

      try {
        dbAdapter.SelectCommand = db.NewDbCommand("SELECT * FROM tblIEExtensions where AssetID =@AssetID", connection);
        db.AddParameterWithValue(dbAdapter.SelectCommand, "@AssetID", asset.AssetID);

        dbAdapter.Fill(dtCurrentInfo);
        dtNewInfo = dtCurrentInfo.Clone();

        string[] IEExtensionsValues = null;
        try {
          asset.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
          asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;

          // The same path is used on every asset, whatever the value of Is64Bit.
          asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = @"SOFTWARE\Microsoft\Internet Explorer\Extensions";

          ManagementBaseObject objresult = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey", asset.WmiInfo.MboParamsEnumKey, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
          if (objresult != null) {
            IEExtensionsValues = (string[])objresult.Properties["sNames"].Value;
          }
        } catch (Exception e) {
          Logger.DBG(asset, e);
        }

        if (IEExtensionsValues != null) {
          foreach (string value in IEExtensionsValues) {
            drNew = dtNewInfo.NewRow();
            drNew["AssetID"] = asset.AssetID;
            drNew["Control"] = value;
            try {
              // Every value read for this row uses the extension's own subkey, set once here and
              // shared by the four reads below.
              asset.WmiInfo.MboParamsString["sSubKeyName"] = @"SOFTWARE\Microsoft\Internet Explorer\Extensions\" + value;

              try {
                asset.WmiInfo.MboParamsString["sValueName"] = "Buttontext";
                objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                drNew["Buttontext"] = objregresult["sValue"];
              } catch {
                drNew["Buttontext"] = string.Empty;
              }

              try {
                asset.WmiInfo.MboParamsString["sValueName"] = "CLSID";
                objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                drNew["CLSID"] = objregresult["sValue"];
              } catch {
                drNew["CLSID"] = string.Empty;
              }


              try {
                asset.WmiInfo.MboParamsString["sValueName"] = "Exec";
                objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                drNew["Exec"] = objregresult["sValue"];
              } catch {
                drNew["Exec"] = string.Empty;
              }


              try {
                asset.WmiInfo.MboParamsString["sValueName"] = "Menutext";
                objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                drNew["Menutext"] = objregresult["sValue"];
              } catch {
                drNew["Menutext"] = string.Empty;
              }
            } catch (Exception e) {
              Logger.DBG(asset, e);
            }

            dtNewInfo.Rows.Add(drNew);
          }
        }
        // Rows are matched on AssetID plus Control, the extension's subkey name.
        DataSetSync.CompareDatasets(scanLog, dtCurrentInfo, dtNewInfo, "tblIEExtensions", asset, connection, new string[] { "AssetID", "Control" }, null, null);
        DataTableSaver.UpdateTable(dbAdapter, scanLog, dtCurrentInfo, connection, false);


      } catch (Exception e) {
        scanningCore.HandleConnectionError(e, asset, scanLog, connection);
      }


      asset.UpdateLastScan(scanLog, d, connection, db);
    }

    if (objregresult != null) {
      objregresult.Dispose();
    }

    dtCurrentInfo.Dispose();
    dtNewInfo.Dispose();
    // Releases the adapter created without a using block above.
    dbAdapter.Dispose();
  }

  /// <summary>
  /// Rebuilds tblIEBars from the subkey names under Internet Explorer\Explorer Bars. Only the names
  /// are stored, each as Control; no values are read.
  /// </summary>
  public void LSIEBars(Service.Domain.Scanning.ScanningAsset asset, string scanLog, IDbConnection connection) {
    System.Data.DataTable dtCurrentInfo = new DataTable();
    System.Data.DataTable dtNewInfo = new DataTable();
    System.Data.DataRow drNew;
    ManagementBaseObject objregresult = null;




    using (System.Data.Common.DbDataAdapter dbAdapter = db.NewDbDataAdapter()) {
      var d = dateTimeService.GetDatabaseDateTime();
      if (asset.OkToScan(scanLog)) {
        try {
          dbAdapter.SelectCommand = db.NewDbCommand("SELECT * FROM tblIEBars where AssetID =@AssetID", connection);
          db.AddParameterWithValue(dbAdapter.SelectCommand, "@AssetID", asset.AssetID);

          dbAdapter.Fill(dtCurrentInfo);
          dtNewInfo = dtCurrentInfo.Clone();

          string[] IEBarsValues = null;
          try {
            asset.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;
            asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = @"SOFTWARE\Microsoft\Internet Explorer\Explorer Bars";

            // Only the hive and subkey are set. The enumeration needs no value name.
            objregresult = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey", asset.WmiInfo.MboParamsEnumKey, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
            if (objregresult != null) {
              IEBarsValues = (string[])objregresult.Properties["sNames"].Value;
            }
          } catch (Exception e) {
            Logger.DBG(asset, e);
          }

          if (IEBarsValues != null) {
            foreach (string value in IEBarsValues) {
              drNew = dtNewInfo.NewRow();
              drNew["AssetID"] = asset.AssetID;
              drNew["Control"] = value;
              dtNewInfo.Rows.Add(drNew);
            }
          }
          // MergeRows is used here instead of CompareDatasets and receives no key columns.
          DataSetSync.MergeRows(scanLog, dtCurrentInfo, dtNewInfo, "tblIEBars", asset, connection);
          DataTableSaver.UpdateTable(dbAdapter, scanLog, dtCurrentInfo, connection, false);
        } catch (Exception e) {

          scanningCore.HandleConnectionError(e, asset, scanLog, connection);
        }

        asset.UpdateLastScan(scanLog, d, connection, db);
      }

      dtCurrentInfo.Dispose();
      dtNewInfo.Dispose();
    }
  }

  /// <summary>
  /// Rebuilds tblIEBHO from the subkey names under Browser Helper Objects. Each name is stored as
  /// Control, and no values below it are read.
  /// </summary>
  public void LSIEBHO(Service.Domain.Scanning.ScanningAsset asset, string scanLog, IDbConnection connection) {
    using (System.Data.Common.DbDataAdapter dbAdapter = db.NewDbDataAdapter()) {
      System.Data.DataTable dtCurrentInfo = new DataTable();
      System.Data.DataTable dtNewInfo = new DataTable();
      System.Data.DataRow drNew;
      ManagementBaseObject objregresult = null;



      var d = dateTimeService.GetDatabaseDateTime();
      if (asset.OkToScan(scanLog)) {
        try {
          dbAdapter.SelectCommand = db.NewDbCommand("SELECT * FROM tblIEBHO where AssetID =@AssetID", connection);

          db.AddParameterWithValue(dbAdapter.SelectCommand, "@AssetID", asset.AssetID);

          dbAdapter.Fill(dtCurrentInfo);
          dtNewInfo = dtCurrentInfo.Clone();

          string[] IEBHOValues = null;
          try {
            asset.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_LOCAL_MACHINE;

            // As in LSIEActiveX, 64-bit assets are read from the Wow6432Node branch.
            if (asset.Is64Bit) {
              asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";
            } else {
              asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";
            }

            objregresult = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey", asset.WmiInfo.MboParamsEnumKey, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
            if (objregresult != null) {
              IEBHOValues = (string[])objregresult.Properties["sNames"].Value;
            }
          } catch (Exception e) {
            Logger.DBG(asset, e);
          }

          if (IEBHOValues != null) {
            foreach (string value in IEBHOValues) {
              drNew = dtNewInfo.NewRow();
              drNew["AssetID"] = asset.AssetID;
              drNew["Control"] = value;
              dtNewInfo.Rows.Add(drNew);
            }
          }
          // Like LSIEBars, this uses MergeRows without key columns.
          DataSetSync.MergeRows(scanLog, dtCurrentInfo, dtNewInfo, "tblIEBHO", asset, connection);
          DataTableSaver.UpdateTable(dbAdapter, scanLog, dtCurrentInfo, connection, false);
        } catch (Exception e) {

          scanningCore.HandleConnectionError(e, asset, scanLog, connection);
        }


        asset.UpdateLastScan(scanLog, d, connection, db);
      }

      dtCurrentInfo.Dispose();
      dtNewInfo.Dispose();

    }
  }

  /// <summary>
  /// Rebuilds tblmappeddrives from the logged-on user's Network key under HKEY_USERS. Each subkey
  /// name is a drive letter, and its RemotePath value gives the share it points to.
  /// </summary>
  public void LSMappeddrives(Service.Domain.Scanning.ScanningAsset asset, string scanLog, IDbConnection connection) {
    using (System.Data.Common.DbDataAdapter dbAdapter = db.NewDbDataAdapter()) {
      System.Data.DataTable dtCurrentInfo = new DataTable();
      System.Data.DataTable dtNewInfo = new DataTable();
      System.Data.DataRow drNew;
      ManagementBaseObject objregresult = null;
      string[] mappedValues = null;
      // The path is rooted at the logged-on user's SID, so it only reaches that user's drive
      // mappings.
      string sRootMapped = asset.LoggedOnUserSID + @"\Network";



      var d = dateTimeService.GetDatabaseDateTime();
      if (asset.OkToScan(scanLog)) {
        try {
          dbAdapter.SelectCommand = db.NewDbCommand("SELECT * FROM tblmappeddrives where AssetID =@AssetID", connection);
          db.AddParameterWithValue(dbAdapter.SelectCommand, "@AssetID", asset.AssetID);

          dbAdapter.Fill(dtCurrentInfo);
          dtNewInfo = dtCurrentInfo.Clone();


          try {
            asset.WmiInfo.MboParamsEnumKey["hDefKey"] = RegHive.HKEY_USERS;
            asset.WmiInfo.MboParamsEnumKey["sSubKeyName"] = sRootMapped;
            ManagementBaseObject objresult = asset.WmiInfo.Objregistry.InvokeMethod("EnumKey", asset.WmiInfo.MboParamsEnumKey, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
            if (objresult != null) {
              mappedValues = (string[])objresult.Properties["sNames"].Value;
            }
          } catch (Exception e) {
            Logger.DBG(asset, e);
          }

          if (mappedValues != null) {
            foreach (string value in mappedValues) {
              drNew = dtNewInfo.NewRow();
              drNew["AssetID"] = asset.AssetID;
              // The subkey name gets a colon appended; for example "Z" is stored as "Z:".
              drNew["Driveletter"] = value + ":";
              // The user is recorded as domain\name from the asset, not read from the registry.
              drNew["Username"] = asset.UserDomain + "\\" + asset.UserName;

              asset.WmiInfo.MboParamsString["hDefKey"] = RegHive.HKEY_USERS;
              asset.WmiInfo.MboParamsString["sSubKeyName"] = sRootMapped + "\\" + value;
              asset.WmiInfo.MboParamsString["sValueName"] = "RemotePath";
              // If RemotePath cannot be read, the error is logged and the row is still added, with
              // that column left at its default.
              try {
                objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                drNew["RemotePath"] = objregresult["sValue"].ToString();
              } catch (Exception e) {
                Logger.DBG(asset, e);
              }
              dtNewInfo.Rows.Add(drNew);
            }
          }
          // Rows are matched on AssetID plus Driveletter.
          DataSetSync.CompareDatasets(scanLog, dtCurrentInfo, dtNewInfo, "tblmappeddrives", asset, connection, new string[] { "AssetID", "Driveletter" }, null, null);
          DataTableSaver.UpdateTable(dbAdapter, scanLog, dtCurrentInfo, connection, false);
        } catch (Exception e) {
          scanningCore.HandleConnectionError(e, asset, scanLog, connection);
        }


        asset.UpdateLastScan(scanLog, d, connection, db);
      }

      if (objregresult != null) {
        objregresult.Dispose();
      }

      dtCurrentInfo.Dispose();
      dtNewInfo.Dispose();
    }
  }

  /// <summary>
  /// Reads one string value from the given hive, key and name. Any failure, a null result or a null
  /// sValue returns the literal "NOT FOUND", so callers can tell a missing value apart from an
  /// empty one.
  /// </summary>
  public string GetRemoteVariable(Service.Domain.Scanning.ScanningAsset asset, RegHive main, string key, string name) {
    ManagementBaseObject objregresult = null;
    string result;
    try {
      asset.WmiInfo.MboParamsString["hDefKey"] = main;
      asset.WmiInfo.MboParamsString["sSubKeyName"] = key;
      asset.WmiInfo.MboParamsString["sValueName"] = name;
      try {
        objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
        if (objregresult != null && objregresult["sValue"] != null) {
          result = objregresult["sValue"].ToString();
        } else {
          result = "NOT FOUND";
        }
      } catch {
        result = "NOT FOUND";
      }


    } catch {

      result = "NOT FOUND";
    }
    if (objregresult != null) {
      objregresult.Dispose();
    }
    return result;
  }

  /// <summary>
  /// Reads a DWORD through GetDWORDValue and returns its decimal text from uValue. Any failure or a
  /// null uValue returns string.Empty. The hive is passed as a raw uint instead of a RegHive.
  /// </summary>
  public string GetRemoteVariableDWORD(Service.Domain.Scanning.ScanningAsset asset, uint main, string key, string name) {
    ManagementBaseObject objregresult = null;
    string result = string.Empty;
    try {
      asset.WmiInfo.MboParamsString["hDefKey"] = main;
      asset.WmiInfo.MboParamsString["sSubKeyName"] = key;
      asset.WmiInfo.MboParamsString["sValueName"] = name;
      try {
        objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetDWORDValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
        // When the call returns null, indexing it throws, and the catch turns that into
        // string.Empty.
        if (objregresult["uValue"] != null) {
          result = objregresult["uValue"].ToString();
        }
      } catch {
        result = string.Empty;
      }
    } catch {
      result = string.Empty;
    }
    if (objregresult != null) {
      objregresult.Dispose();
    }
    return result;
  }
  /// <summary>
  /// Works like GetRemoteVariableDWORD but calls GetQwordValue, so a 64-bit value comes back as its
  /// decimal text, or string.Empty on any failure.
  /// </summary>
  public string GetRemoteVariableQWORD(Service.Domain.Scanning.ScanningAsset asset, uint main, string key, string name) {
    ManagementBaseObject objregresult = null;
    string result = string.Empty;
    try {
      asset.WmiInfo.MboParamsString["hDefKey"] = main;
      asset.WmiInfo.MboParamsString["sSubKeyName"] = key;
      asset.WmiInfo.MboParamsString["sValueName"] = name;
      try {
        objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetQwordValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
        if (objregresult["uValue"] != null) {
          result = objregresult["uValue"].ToString();
        }
      } catch (Exception) {
        result = string.Empty;
      }
    } catch {
      result = string.Empty;
    }
    if (objregresult != null) {
      objregresult.Dispose();
    }
    return result;
  }

  /// <summary>
  /// Collects every configured registry value into tblregistry. For each configured row it finds
  /// the value's type with EnumValues, reads the value with the getter for that type, and then
  /// compares all collected rows against the stored ones.
  /// </summary>
  public void LSRegistry(Service.Domain.Scanning.ScanningAsset asset, string scanLog, IDbConnection connection) 
  {
    using (System.Data.Common.DbDataAdapter dbAdapter = db.NewDbDataAdapter())
    {
      System.Data.DataTable dtCurrentInfo = new DataTable();
      System.Data.DataTable dtNewInfo = new DataTable();
      System.Data.DataRow drNew;

      ManagementBaseObject objregresult = null;
      int typeRegValue = 0;
      string userpath;
      RegHive hRootKey;

      var d = dateTimeService.GetDatabaseDateTime();
      if (asset.OkToScan(scanLog))
      {
        try
        {
          // The configured rows are copied into a new list, so the filtering below does not change
          // the cached data.
          var regList = new List<TsysRegistryCachedRow>(scanConfig.TsysRegistry.GetData());
          // On Windows 10 or later, Internet Explorer paths are dropped when the asset has no
          // Internet Explorer feature recorded.
          if (asset.IsWindows10OrLater)
          {
            regList = RemoveIECacheKeysForAssetsWithoutIE(asset, connection, regList);
          }
          // With nothing to collect, the table is neither queried nor saved, but the last scan
          // time is still updated.
          if (regList.Any())
          {
            dbAdapter.SelectCommand = db.NewDbCommand("SELECT * FROM tblregistry WHERE AssetID=@AssetID", connection);
            db.AddParameterWithValue(dbAdapter.SelectCommand, "@AssetID", asset.AssetID);
            
            dbAdapter.Fill(dtCurrentInfo);
            dtNewInfo = dtCurrentInfo.Clone();

            foreach (var registryRow in regList)
            {
              // Both values are reset for each row, so a type or user prefix from the previous row
              // never carries over.
              typeRegValue = 0;
              userpath = string.Empty;
              hRootKey = Regconvertor.ConvertRoot(registryRow.RootKey);
              // HKEY_CURRENT_USER is remapped to the user's hive. For example, RootKey
              // HKEY_CURRENT_USER with Path Software\X and SID <sid> is read as
              // HKEY_USERS\<sid>\Software\X.
              if (registryRow.RootKey == "HKEY_CURRENT_USER" && !string.IsNullOrEmpty(asset.LoggedOnUserSID))
              {
                hRootKey = RegHive.HKEY_USERS;
                userpath = asset.LoggedOnUserSID + "\\";
              }
              try
              {
                // A HKEY_CURRENT_USER row is skipped when the SID is an empty string, since there
                // is no user hive to read.
                if (registryRow.RootKey != "HKEY_CURRENT_USER" || asset.LoggedOnUserSID != string.Empty)
                {
                  asset.WmiInfo.MboParamsEnumValues["hDefKey"] = hRootKey;
                  asset.WmiInfo.MboParamsEnumValues["sSubKeyName"] = userpath + registryRow.Path;
                  // EnumValues returns parallel "snames" and "types" arrays for the key's values.
                  objregresult = asset.WmiInfo.Objregistry.InvokeMethod("EnumValues", asset.WmiInfo.MboParamsEnumValues, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                  if (objregresult != null && objregresult["snames"] != null)
                  {
                    for (int i = 0; i <= ((Array)objregresult["snames"]).Length - 1; i++)
                    {
                      try
                      {
                        // Names are compared in lower case. The type at the same index as the
                        // matching name becomes typeRegValue.
                        if (MyStrings.LCase(((Array)objregresult["snames"]).GetValue(i).ToString()) == MyStrings.LCase(registryRow.Value))
                        {
                          typeRegValue = Convert.ToInt32(((Array)objregresult["types"]).GetValue(i));
                          break;
                        }
                      }
                      catch (Exception exc)
                      {
                        Logger.DBG(asset,exc);
                      }
                    }
                  }
                  else if(string.IsNullOrEmpty(registryRow.Value))
                  {
                    typeRegValue = 0;
                    asset.WmiInfo.MboParamsString["hDefKey"] = hRootKey;
                    asset.WmiInfo.MboParamsString["sSubKeyName"] = userpath + registryRow.Path;
                    asset.WmiInfo.MboParamsString["sValueName"] = registryRow.Value;
                    // Each getter is tried in turn, and any call that succeeds overwrites
                    // typeRegValue. The last success in this order wins: string 1, DWORD 4, QWORD
                    // 11, expanded 2, multi-string 7, binary 3.
                    try { objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0))); if (objregresult["sValue"] != null) { typeRegValue = 1; } } catch { }
                    try { objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetDWORDValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0))); if (objregresult["sValue"] != null) { typeRegValue = 4; } } catch { }
                    try { objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetQWORDValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0))); if (objregresult["sValue"] != null) { typeRegValue = 11; } } catch { }
                    try { objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetExpandedStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0))); if (objregresult["sValue"] != null) { typeRegValue = 2; } } catch { }
                    try { objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetMultiStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0))); if (objregresult["sValue"] != null) { typeRegValue = 7; } } catch { }
                    try { objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetBinaryValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0))); if (objregresult["sValue"] != null) { typeRegValue = 3; } } catch { }
                  }
                }
              }
              catch (Exception e)
              {
                // A failure for one row is handled and the loop moves on to the next configured
                // row.
                scanningCore.HandleConnectionError(e, asset, scanLog, connection);
              }
              
              // Rows whose value was not found keep type 0 and produce no record.
              if (typeRegValue != 0)
              {
                try { 
                drNew = dtNewInfo.NewRow();
                drNew["AssetID"] = asset.AssetID;
                // regkey keeps the configured RootKey, not the HKEY_USERS path that was actually
                // read, so HKEY_CURRENT_USER entries are stored under the same key whichever user
                // is logged on.
                drNew["regkey"] = registryRow.RootKey + "\\" + registryRow.Path;
                drNew["Valuename"] = registryRow.Value;

                // Each type code is read with its own getter: 1 string, 2 expanded string, 3
                // binary, 4 DWORD, 11 QWORD, 7 multi-string. Any other code leaves Value unset.
                switch (typeRegValue)
                {
                  case 1:
                    try
                    {
                      asset.WmiInfo.MboParamsString["hDefKey"] = hRootKey;
                      asset.WmiInfo.MboParamsString["sSubKeyName"] = userpath + registryRow.Path;
                      asset.WmiInfo.MboParamsString["sValueName"] = registryRow.Value;
                      objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetStringValue", asset.WmiInfo.MboParamsString, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                      // Values are cut to at most 4000 characters with Left.
                      drNew["Value"] = objregresult["sValue"].ToString().Left(4000);
                    }
                    catch { }
                    break;
                  case 2:
                    try
                    {
                      asset.WmiInfo.MboParamsExpanded["hDefKey"] = hRootKey;
                      asset.WmiInfo.MboParamsExpanded["sSubKeyName"] = userpath + registryRow.Path;
                      asset.WmiInfo.MboParamsExpanded["sValueName"] = registryRow.Value;
                      objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetExpandedStringValue", asset.WmiInfo.MboParamsExpanded, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                      drNew["Value"] = objregresult["sValue"].ToString().Left(4000);
                    }
                    catch { }
                    break;
                  case 3:
                    try
                    {
                      asset.WmiInfo.MboParamsDword["hDefKey"] = hRootKey;
                      asset.WmiInfo.MboParamsDword["sSubKeyName"] = userpath + registryRow.Path;
                      asset.WmiInfo.MboParamsDword["sValueName"] = registryRow.Value;
                      objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetBinaryValue", asset.WmiInfo.MboParamsDword, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                      // BitConverter gives hyphen-separated hex; for example the bytes 0x01 and
                      // 0xAB become "01-AB".
                      drNew["Value"] = BitConverter.ToString((byte[])objregresult["uValue"]).Left(4000);
                    }
                    catch { }
                    break;
                  case 4:
                    try
                    {
                      asset.WmiInfo.MboParamsDword["hDefKey"] = hRootKey;
                      asset.WmiInfo.MboParamsDword["sSubKeyName"] = userpath + registryRow.Path;
                      asset.WmiInfo.MboParamsDword["sValueName"] = registryRow.Value;
                      objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetDWORDValue", asset.WmiInfo.MboParamsDword, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                      drNew["Value"] = objregresult["uValue"].ToString().Left(4000);
                    }
                    catch { }
                    break;
                  case 11:
                    try
                    {
                      asset.WmiInfo.MboParamsQword["hDefKey"] = hRootKey;
                      asset.WmiInfo.MboParamsQword["sSubKeyName"] = userpath + registryRow.Path;
                      asset.WmiInfo.MboParamsQword["sValueName"] = registryRow.Value;
                      objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetQWORDValue", asset.WmiInfo.MboParamsQword, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                      drNew["Value"] = objregresult["uValue"].ToString().Left(4000);                        
                    }
                    catch { }
                    break;
                  case 7:
                    try
                    {
                      asset.WmiInfo.MboParamsMulti["hDefKey"] = hRootKey;
                      asset.WmiInfo.MboParamsMulti["sSubKeyName"] = userpath + registryRow.Path;
                      asset.WmiInfo.MboParamsMulti["sValueName"] = registryRow.Value;
                      objregresult = asset.WmiInfo.Objregistry.InvokeMethod("GetMultiStringValue", asset.WmiInfo.MboParamsMulti, new InvokeMethodOptions(null, new TimeSpan(0, 10, 0)));
                      String[] resvalues= (String[])objregresult["sValue"];
                      // Multi-string entries are joined with CRLF; for example ["a","b"] becomes
                      // "a\r\nb" before the 4000-character cut.
                      drNew["Value"] = string.Join("\r\n", resvalues).Left(4000);
                    }
                    catch { }
                    break;
                }
                if (drNew["Value"] != null)
                {
                  dtNewInfo.Rows.Add(drNew);
                }
                }
                catch (Exception e )
                {
                  Logger.DBG(asset, e);
                }
              }
            }

            // Rows are matched on AssetID, Regkey and Valuename.
            DataSetSync.CompareDatasets(scanLog, dtCurrentInfo, dtNewInfo, "tblregistry", asset, connection, new string[] { "AssetID", "Regkey", "Valuename" }, null, null);
            DataTableSaver.UpdateTable(dbAdapter, scanLog, dtCurrentInfo, connection, false);
          }
        }
        catch (Exception e)
        {
          scanningCore.HandleConnectionError(e, asset, scanLog, connection);
        }

        // This runs after both success and handled failure, as long as OkToScan allowed the scan.
        asset.UpdateLastScan(scanLog, d, connection, db);
      }

      if (objregresult != null)
      {
        objregresult.Dispose();
      }

      dtCurrentInfo.Dispose();
      dtNewInfo.Dispose();
    }
  }

  /// <summary>
  /// Returns regList unchanged when the asset has at least one Internet Explorer feature. Otherwise
  /// it returns a new list without rows whose Path contains "Internet Explorer" in any letter case.
  /// </summary>
  private List<TsysRegistryCachedRow> RemoveIECacheKeysForAssetsWithoutIE(Service.Domain.Scanning.ScanningAsset asset, IDbConnection connection,
    List<TsysRegistryCachedRow> regList) {
    // The context wraps the caller's connection for the feature lookup.
    var context = new Service.DL.DatabaseContext(connection);
    try {
      var features = featureRepository.GetByAssetIdAndFeatureName(asset.AssetIdNumeric, "Internet Explorer", context);
      // For example, with no features found, a row with Path "Software\Microsoft\Internet
      // Explorer\Main" is dropped, while "Software\Foo" is kept.
      if (!features.Any()) regList = regList.Where(t => !t.Path.CaseInsensitiveContains("Internet Explorer")).ToList();
    } finally {
      // The context is disposed in finally, so it is released even when the lookup throws. The
      // exception still reaches the caller, where LSRegistry hands it to HandleConnectionError.
      context.Dispose();
    }

    return regList;
  }

  #endregion
}
