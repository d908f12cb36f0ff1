/*
 * Applies device-recognition data, looked up by MAC address, to an asset during a scan.
 * SendToRecognition builds a fingerprint asset from the scanned device and passes it to the
 * recognition manager. ReplaceFieldsFromRecognition runs three steps in a fixed order: it may
 * retype the scanned device, it fills model, manufacturer and serial number in the custom asset
 * record, and it reconciles operating-system fields on the stored asset and in the Linux, macOS or
 * ChromeOS detail tables. Each step records the fields it changed in one shared dictionary, which
 * is returned to the caller and also passed to the change tracker with each save.
 */
using Ralvorix.EF.Toolkit;
using PrineMex.Domain;
using PrineMex.Domain.ChromeOs;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Linux;
using PrineMex.Domain.Mac;
using PrineMex.Domain.Recognition;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.AssetChangeLog;
using PrineMex.IBL.Recognition;
using PrineMex.IDL;
using PrineMex.IDL.ChromeOs;
using PrineMex.IDL.Linux;
using PrineMex.IDL.Mac;
using PrineMex.IDL.Recognition;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

#nullable enable
namespace PrineMex.Recognition;

/// <summary>
/// Stateless apart from injected repositories and fixed lookup sets built in the constructor, so
/// one instance can be reused across scans. Every write it makes is tagged with
/// AssetChangeSource.Uploaded.
/// </summary>
public class ScannedAssetRecognitionManager : IScannedAssetRecognitionManager
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IRecognitionManager _recognitionManager;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDateTimeService _dateTimeService;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDbContextFactory _dbContextFactory;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IAssetRepository _assetRepository;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IAssetCustomRepository _assetCustomRepository;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ILinuxSystemRepository _linuxSystemRepository;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMacOsInfoRepository _macOsInfoRepository;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IChromeOsRepository _chromeOsRepository;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IAssetChangeTracker _assetChangeTracker;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ICatalogOsRepository _catalogOsRepository;

	/// <summary>
	/// Holds only AssetTypes.Windows; GetDeviceOS checks it before any other OS, on both the
	/// scanned device and the stored asset.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly HashSet<AssetTypes> _windowsAssetTypes;

	/// <summary>
	/// A recognized type replaces the scanned type when the scanned type is one of these, or when
	/// the tracker reports DeviceType as set by an upload before.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly HashSet<AssetTypes> _assetTypesThatCanBeSwitched;

	/// <summary>
	/// Recognized types in this set are rejected outright by IsValidRecognitionDeviceType, so
	/// recognition can never assign them.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly HashSet<AssetTypes> _assetTypesThatCanNotBeSwitched;

	/// <summary>
	/// Compared case-insensitively, so "MACOS" and "mac os x" both map to Mac; any recognized OS
	/// name not listed stops the OS step with a warning.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<string, OsType> _operatingSystemMapping;

	/// <summary>
	/// Holds only Uploaded, the same set the two-argument IsAssetFieldAlwaysFilledFromRecognition
	/// builds; it is passed explicitly only for the serial-number check.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly AssetChangeSource[] AssetChangeSources;

	// Windows assets are scanned with credentials; recognition may retype only the types that an unauthenticated
	// scan guesses, and never gives a type that a credentialed or cloud scan sets.
	public ScannedAssetRecognitionManager(IRecognitionManager recognitionManager, IDateTimeService dateTimeService, IDbContextFactory dbContextFactory,
		IAssetRepository assetRepository, IAssetCustomRepository assetCustomRepository, ILinuxSystemRepository linuxSystemRepository,
		IMacOsInfoRepository macOsInfoRepository, IChromeOsRepository chromeOsRepository, IAssetChangeTracker assetChangeTracker, ICatalogOsRepository catalogOsRepository)
	{
		_recognitionManager = recognitionManager;
		_dateTimeService = dateTimeService;
		_dbContextFactory = dbContextFactory;
		_assetRepository = assetRepository;
		_assetCustomRepository = assetCustomRepository;
		_linuxSystemRepository = linuxSystemRepository;
		_macOsInfoRepository = macOsInfoRepository;
		_chromeOsRepository = chromeOsRepository;
		_assetChangeTracker = assetChangeTracker;
		_catalogOsRepository = catalogOsRepository;
		_windowsAssetTypes = new HashSet<AssetTypes> { AssetTypes.Windows };
		_assetTypesThatCanBeSwitched = new HashSet<AssetTypes> { AssetTypes.Unknown, AssetTypes.Device, AssetTypes.NetworkDevice, AssetTypes.NonregisteredDevice,
			AssetTypes.UnclassifiedNonWindows, AssetTypes.WebServer, AssetTypes.MailServer, AssetTypes.FtpServer };
		_assetTypesThatCanNotBeSwitched = new HashSet<AssetTypes> { AssetTypes.Windows, AssetTypes.Linux, AssetTypes.Mac, AssetTypes.XenServer, AssetTypes.CitrixPool,
			AssetTypes.VmwareGuest, AssetTypes.vCenter, AssetTypes.VMware, AssetTypes.ComputerAws, AssetTypes.Datacenter, AssetTypes.HyperVGuestComputer, AssetTypes.ChromeOS, AssetTypes.Monitor };
		_operatingSystemMapping = new Dictionary<string, OsType>(StringComparer.OrdinalIgnoreCase)
		{
			{ "Windows", OsType.Windows }, { "Linux", OsType.Linux }, { "macOS", OsType.Mac }, { "Mac OS X", OsType.Mac }, { "Chrome OS", OsType.ChromeOS }
		};
		AssetChangeSources = new[] { AssetChangeSource.Uploaded };
	}

	public void SendToRecognition(IScanningAsset myDevice)
	{
		Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "Start of SendToRecognition for AssetID=" + myDevice?.AssetID + "'");
		// The fingerprint carries exactly one MAC entry: the device's primary MAC, or the first of
		// its MAC list when that is empty.
		string device_mac_address = GetDeviceMacAddress(myDevice);
		Asset fingerprint = new Asset
		{
			Domain = myDevice.Domain,
			AssetName = myDevice.AssetName,
			FQDN = myDevice.DNSName,
			IPAddress = myDevice.IpAddress,
			Lastseen = _dateTimeService.GetDatabaseDateTime()
		};
		fingerprint.AssetMacAddresses.Add(new AssetMacAddress
		{
			Mac = device_mac_address
		});
		_recognitionManager.AddAssetAsFingerPrintIfNotExists(fingerprint);
	}

	/// <summary>
	/// This is the method called from the scanner to replace fields from recognition if needed.
	/// </summary>
	/// <param name="myDevice">In this method, we replace data in this object directly, as this object goes for scanning and is uploaded. It's the record we are working with.</param>
	/// <param name="fieldChanges">Dictionary of changed fields</param>
	public Dictionary<AssetField, AssetChangeSource> ReplaceFieldsFromRecognition(IScanningAsset myDevice, Dictionary<AssetField, AssetChangeSource>? fieldChanges = null)
	{
		// A caller may pass in a dictionary it already holds so that changes from this method are
		// merged into it; otherwise a new one is returned.
		if (fieldChanges == null)
		{
			fieldChanges = new Dictionary<AssetField, AssetChangeSource>();
		}
		string device_mac_address = GetDeviceMacAddress(myDevice);
		// Nothing at all is changed when recognition has no entry for this MAC; the dictionary
		// comes back as it was passed in.
		DeviceRecognition? detectedDevice = _recognitionManager.GetRecognizedDevice(device_mac_address);
		if (detectedDevice != null)
		{
			// Looks up the stored asset by the scan's unique key first, then by the MAC address
			// used as a unique key; assetInDb may still be null.
			Asset assetInDb = _assetRepository.GetAssetByAssetUnique(myDevice.AssetUnique) ?? _assetRepository.GetAssetByAssetUnique(device_mac_address);
			int assetId = GetRealAssetInDbId(myDevice, assetInDb);
			// Order matters: the device type is replaced first because GetDeviceOS reads
			// myDevice.AssetType later, so a retyped device can change which OS branch runs.
			ReplaceDeviceTypeFromRecognition(device_mac_address, myDevice, detectedDevice, assetId, fieldChanges);
			UpdateAssetCustomWithFingData(device_mac_address, myDevice, detectedDevice, assetId, fieldChanges);
			ReplaceOperatingSystem(device_mac_address, myDevice, detectedDevice, assetInDb, assetId, fieldChanges);
		}
		return fieldChanges;
	}

	private void ReplaceOperatingSystem(string deviceAddress, IScanningAsset device, DeviceRecognition detectedDevice, Asset assetInDb, int assetId, Dictionary<AssetField, AssetChangeSource> fieldChanges)
	{
		// An empty OsName skips the whole OS step, including the Linux, Mac and ChromeOS detail
		// tables.
		if (string.IsNullOrEmpty(detectedDevice.OsName))
		{
			return;
		}
		if (!_operatingSystemMapping.ContainsKey(detectedDevice.OsName))
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.WARN, "The OS with name " + detectedDevice.OsName + " could not be mapped to a known OS");
			return;
		}
		// The scan-side OS is derived from asset types and detail rows, not from any OS string, so
		// the two sides are compared as OsType values.
		OsType device_java_os = GetDeviceOS(device, assetInDb, assetId);
		OsType recognized_os = _operatingSystemMapping[detectedDevice.OsName];
		HandleDeviceOSMapping(device_java_os, recognized_os, detectedDevice, device, deviceAddress, assetInDb, assetId, fieldChanges);
	}

	private void HandleDeviceOSMapping(OsType device_java_os, OsType recognized_os, DeviceRecognition detectedDevice, IScanningAsset device, string deviceAddress, Asset assetInDb, int assetId, Dictionary<AssetField, AssetChangeSource> fieldChanges)
	{
		// Only matching pairs, or an unclassified scan side, lead to writes; any other pair, e.g.
		// scan Linux and recognition Mac, only logs a mismatch.
		if (device_java_os == OsType.Windows && recognized_os == OsType.Windows)
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "Windows detected on both Ralvorix and Recognition data for asset with MAC address '" + deviceAddress + "'");
			// For Windows only the stored Asset fields are updated; there is no Windows detail
			// table here.
			ReplaceOSFields(detectedDevice, assetInDb, deviceAddress, fieldChanges);
		}
		else if (device_java_os == OsType.Linux && recognized_os == OsType.Linux)
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "Linux detected on both Ralvorix and Recognition data for asset with MAC address '" + deviceAddress + "'");
			ReplaceOSFields(detectedDevice, assetInDb, deviceAddress, fieldChanges);
			UpdateLinux(detectedDevice, assetId, device);
		}
		else if (device_java_os == OsType.Mac && recognized_os == OsType.Mac)
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "MacOS detected on both Ralvorix and Recognition data for asset with MAC address '" + deviceAddress + "'");
			ReplaceOSFields(detectedDevice, assetInDb, deviceAddress, fieldChanges);
			UpdateMac(detectedDevice, assetId, device);
		}
		else if (device_java_os == OsType.ChromeOS && recognized_os == OsType.ChromeOS)
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "ChromeOS detected on both Ralvorix and Recognition data for asset with MAC address '" + deviceAddress + "'");
			ReplaceOSFields(detectedDevice, assetInDb, deviceAddress, fieldChanges);
			UpdateChromeOs(detectedDevice, assetId, device);
		}
		else if (device_java_os == OsType.Other)
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "Other OS detected on Ralvorix for asset with MAC address '" + deviceAddress + "'");
			ReplaceOSFields(detectedDevice, assetInDb, deviceAddress, fieldChanges);
			switch (recognized_os)
			{
			case OsType.Linux:
				UpdateLinux(detectedDevice, assetId, device);
				break;
			case OsType.Mac:
				UpdateMac(detectedDevice, assetId, device);
				break;
			case OsType.ChromeOS:
				UpdateChromeOs(detectedDevice, assetId, device);
				break;
			}
		}
		else
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, string.Format("Mismatch between detected OS from ralvorix ({0}) and detected OS from Recognition data ({1}) for asset with MAC address '{2}'", device_java_os, recognized_os, deviceAddress));
		}
	}

	private void ReplaceOSFields(DeviceRecognition detectedDevice, Asset? assetInDb, string device_mac_address, Dictionary<AssetField, AssetChangeSource> fieldChanges)
	{
		// OS fields exist only on a stored asset, so a device with no DB record gets no build
		// number, OS code or version, though its detail tables may still be written.
		if (assetInDb == null)
		{
			return;
		}
		bool assetIsChanged = false;
		// All three checks run on every call, so each changed field is flagged even when an
		// earlier one already changed.
		if (ReplaceBuildNumberFieldFromRecognitionInternal(detectedDevice, assetInDb, device_mac_address))
		{
			fieldChanges[AssetField.BuildNumber] = AssetChangeSource.Uploaded;
			assetIsChanged = true;
		}
		if (ReplaceOScodeFieldFromRecognitionInternal(detectedDevice, assetInDb, device_mac_address))
		{
			fieldChanges[AssetField.OsCode] = AssetChangeSource.Uploaded;
			assetIsChanged = true;
		}
		if (OverrideVersion(detectedDevice, assetInDb, device_mac_address))
		{
			fieldChanges[AssetField.Version] = AssetChangeSource.Uploaded;
			assetIsChanged = true;
		}
		if (assetIsChanged)
		{
			// The save is not run here; it is handed to the change tracker as a delegate along
			// with the asset id and the field map. That map may already hold DeviceType, Model and
			// other entries from the earlier steps.
			Func<Asset?> saveAssetFunction = () => _assetRepository.UpdateAndSave(assetInDb);
			_assetChangeTracker.AddChangeLogForChangedAsset(assetInDb.Id, AssetChangeSource.Uploaded, saveAssetFunction, fieldChanges);
		}
	}

	/// <summary>
	/// Priority: Windows on the scan type, then on the stored type; then Linux, Mac and ChromeOS
	/// the same way (ChromeOS on the scan type only). After that, an existing ChromeOs, LinuxSystem
	/// or MacOsInfo row for the asset decides, in that order. Anything else is Other.
	/// </summary>
	private OsType GetDeviceOS(IScanningAsset myDevice, Asset assetInDb, int? assetId)
	{
		if (myDevice != null && _windowsAssetTypes.Contains(myDevice.AssetType))
		{
			return OsType.Windows;
		}
		if (assetInDb != null && _windowsAssetTypes.Contains(assetInDb.Assettype))
		{
			return OsType.Windows;
		}
		if (myDevice != null && myDevice.AssetType == AssetTypes.Linux)
		{
			return OsType.Linux;
		}
		if (assetInDb != null && assetInDb.Assettype == AssetTypes.Linux)
		{
			return OsType.Linux;
		}
		if (myDevice != null && myDevice.AssetType == AssetTypes.MacOSX)
		{
			return OsType.Mac;
		}
		if (assetInDb != null && assetInDb.Assettype == AssetTypes.MacOSX)
		{
			return OsType.Mac;
		}
		if (myDevice != null && myDevice.AssetType == AssetTypes.ChromeOS)
		{
			return OsType.ChromeOS;
		}
		// The only caller passes a plain int, so assetId always has a value here and these
		// repository queries always run when the type checks fall through.
		if (assetId.HasValue && _chromeOsRepository.Any((ChromeOs x) => x.AssetId == assetId))
		{
			return OsType.ChromeOS;
		}
		if (assetId.HasValue && _linuxSystemRepository.Any((LinuxSystem x) => x.AssetId == assetId))
		{
			return OsType.Linux;
		}
		if (assetId.HasValue && _macOsInfoRepository.Any((MacOsInfo x) => x.AssetId == assetId))
		{
			return OsType.Mac;
		}
		return OsType.Other;
	}

	private static int GetRealAssetInDbId(IScanningAsset myDevice, Asset? assetInDb)
	{
		int? realAssetInDbId = null;
		int generatedId;
		// A numeric AssetID string wins, e.g. "42" gives 42; a null or non-numeric one such as
		// "new" falls back to the stored asset's Id, then to AssetIdNumeric.
		if (int.TryParse(myDevice.AssetID, out generatedId))
		{
			realAssetInDbId = generatedId;
		}
		if (realAssetInDbId.HasValue)
		{
			return realAssetInDbId.Value;
		}
		return assetInDb?.Id ?? myDevice.AssetIdNumeric;
	}

	private void UpdateLinux(DeviceRecognition detectedDevice, int assetId, IHasLoggingDescription device)
	{
		// Negative ids are treated as no usable asset, and no detail row is written; the same
		// guard appears in UpdateMac and UpdateChromeOs.
		if (assetId <= -1)
		{
			return;
		}
		using IDbContext scope = _dbContextFactory.Create();
		// The scope is shared by the lookup and the save, so a new row and an existing row are
		// saved through the same context.
		LinuxSystem linux = _linuxSystemRepository.FirstOrDefault((LinuxSystem x) => x.AssetId == assetId, scope) ?? new LinuxSystem
		{
			AssetId = assetId
		};
		// An existing OsRelease is never overwritten; recognition only fills an empty one.
		if (!string.IsNullOrEmpty(linux.OsRelease))
		{
			return;
		}
		string operatingSystem = detectedDevice.OsName;
		if (!string.IsNullOrEmpty(detectedDevice.OsVersion))
		{
			// Example: OsName "Linux" and OsVersion "5.10" give "Linux 5.10"; with no version the
			// bare name is stored.
			operatingSystem = operatingSystem + " " + detectedDevice.OsVersion;
		}
		linux.OsRelease = operatingSystem;
		linux.LastChanged = _dateTimeService.GetDatabaseDateTime();
		// Id 0 marks a row that was created just above and is not yet saved; it affects only the
		// log wording.
		string action = ((linux.Id == 0) ? "Adding" : "Updating");
		Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, device, action + " LinuxSystem with OS release " + operatingSystem);
		_linuxSystemRepository.AddOrUpdateAndSave(linux, scope);
	}

	private void UpdateMac(DeviceRecognition detectedDevice, int assetId, IHasLoggingDescription device)
	{
		if (assetId <= -1)
		{
			return;
		}
		using IDbContext scope = _dbContextFactory.Create();
		MacOsInfo mac = _macOsInfoRepository.FirstOrDefault((MacOsInfo x) => x.AssetId == assetId, scope) ?? new MacOsInfo
		{
			AssetId = assetId
		};
		if (!string.IsNullOrEmpty(mac.SystemVersion))
		{
			return;
		}
		string operatingSystem = detectedDevice.OsName;
		if (!string.IsNullOrEmpty(detectedDevice.OsVersion))
		{
			operatingSystem = operatingSystem + " " + detectedDevice.OsVersion;
			// The build is appended only when a version is present: "macOS", "13" and "22A" give
			// "macOS 13 22A", while a build with no version is dropped.
			if (!string.IsNullOrEmpty(detectedDevice.OsBuild))
			{
				operatingSystem = operatingSystem + " " + detectedDevice.OsBuild;
			}
		}
		mac.SystemVersion = operatingSystem;
		mac.LastChanged = _dateTimeService.GetDatabaseDateTime();
		string action = ((mac.Id == 0) ? "Adding" : "Updating");
		Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, device, action + " MacOsInfo with OS release: " + operatingSystem);
		_macOsInfoRepository.AddOrUpdateAndSave(mac, scope);
	}

	private void UpdateChromeOs(DeviceRecognition detectedDevice, int assetId, IHasLoggingDescription device)
	{
		// Returns early when none of version, brand or model is present, so no empty ChromeOs row
		// is created.
		if (assetId <= -1 || (string.IsNullOrEmpty(detectedDevice.OsVersion) && string.IsNullOrEmpty(detectedDevice.Brand) && string.IsNullOrEmpty(detectedDevice.Model)))
		{
			return;
		}
		using IDbContext scope = _dbContextFactory.Create();
		// A new row starts with empty strings for DeviceId, SerialNumber and Status rather than
		// nulls.
		ChromeOs chromeOs = _chromeOsRepository.FirstOrDefault((ChromeOs x) => x.AssetId == assetId, scope) ?? new ChromeOs
		{
			AssetId = assetId,
			DeviceId = string.Empty,
			SerialNumber = string.Empty,
			Status = string.Empty
		};
		// The non-short-circuit | ensures both update methods run even when the first one returns
		// true; || would skip the model update.
		if (UpdateVersionInChromeOs(chromeOs, detectedDevice, device) | UpdateModelInChromeOs(chromeOs, detectedDevice, device))
		{
			_chromeOsRepository.AddOrUpdateAndSave(chromeOs, scope);
		}
	}

	private bool UpdateVersionInChromeOs(ChromeOs chromeOs, DeviceRecognition detectedDevice, IHasLoggingDescription device)
	{
		bool needsToBeSaved = false;
		// Fills the version only if the stored one is empty; with a build it is dotted, e.g. "114"
		// and "5735" give "114.5735".
		if (string.IsNullOrEmpty(chromeOs.OsVersion) && !string.IsNullOrEmpty(detectedDevice.OsVersion))
		{
			string operatingSystemVersion = detectedDevice.OsVersion;
			if (!string.IsNullOrEmpty(detectedDevice.OsBuild))
			{
				operatingSystemVersion = operatingSystemVersion + "." + detectedDevice.OsBuild;
			}
			chromeOs.OsVersion = operatingSystemVersion;
			string action = ((chromeOs.Id == 0) ? "Adding" : "Updating");
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, device, action + " ChromeOsInfo with OS Version: " + operatingSystemVersion);
			chromeOs.LastChanged = _dateTimeService.GetDatabaseDateTime();
			needsToBeSaved = true;
		}
		return needsToBeSaved;
	}

	private bool UpdateModelInChromeOs(ChromeOs chromeOs, DeviceRecognition detectedDevice, IHasLoggingDescription device)
	{
		bool needsToBeSaved = false;
		// Fills Model only when empty; brand and model are joined with a space, and either one
		// alone is used as is, e.g. brand "Acme" with no model gives "Acme".
		if (string.IsNullOrEmpty(chromeOs.Model) && (!string.IsNullOrEmpty(detectedDevice.Brand) || !string.IsNullOrEmpty(detectedDevice.Model)))
		{
			List<string> concat = new List<string>();
			if (!string.IsNullOrEmpty(detectedDevice.Brand))
			{
				concat.Add(detectedDevice.Brand);
			}
			if (!string.IsNullOrEmpty(detectedDevice.Model))
			{
				concat.Add(detectedDevice.Model);
			}
			chromeOs.Model = string.Join(" ", concat);
			string action = ((chromeOs.Id == 0) ? "Adding" : "Updating");
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, device, action + " ChromeOsInfo with Model: " + chromeOs.Model);
			chromeOs.LastChanged = _dateTimeService.GetDatabaseDateTime();
			needsToBeSaved = true;
		}
		return needsToBeSaved;
	}

	private void UpdateAssetCustomWithFingData(string deviceAddress, IScanningAsset myDevice, DeviceRecognition recognizedDevice, int assetId, Dictionary<AssetField, AssetChangeSource> fieldChanges)
	{
		// With no model, brand or serial from recognition, no custom record is loaded and no
		// custom field is touched.
		if (string.IsNullOrEmpty(recognizedDevice.Model) && string.IsNullOrEmpty(recognizedDevice.Brand) && string.IsNullOrEmpty(recognizedDevice.Serial))
		{
			return;
		}
		using IDbContext scope = _dbContextFactory.Create();
		// The custom record may be null; the three replacers still receive it, and the save below
		// is skipped in that case.
		AssetCustom assetCustom = _assetCustomRepository.GetByAssetId(assetId, scope);
		bool assetCustomChanged = false;
		// Each replacer can write both the scanned device and the stored record through its two
		// setter delegates; its bool result decides which field is flagged as changed.
		if (ReplaceModelFieldWithFingData(deviceAddress, myDevice, recognizedDevice, assetId, assetCustom))
		{
			fieldChanges[AssetField.Model] = AssetChangeSource.Uploaded;
			assetCustomChanged = true;
		}
		if (ReplaceManufacturerFieldWithFingData(deviceAddress, myDevice, recognizedDevice, assetId, assetCustom))
		{
			fieldChanges[AssetField.Manufacturer] = AssetChangeSource.Uploaded;
			assetCustomChanged = true;
		}
		if (ReplaceSerialnumberFieldWithFingData(deviceAddress, myDevice, recognizedDevice, assetId, assetCustom))
		{
			fieldChanges[AssetField.SerialNumber] = AssetChangeSource.Uploaded;
			assetCustomChanged = true;
		}
		// Both a record and at least one change are needed; the save delegate uses the same scope
		// the record was loaded in.
		if (assetCustom != null && assetCustomChanged)
		{
			Func<AssetCustom?> saveAssetCustomFunction = () => _assetCustomRepository.UpdateAndSave(assetCustom, scope);
			_assetChangeTracker.AddChangeLogForChangedAssetCustom(assetId, AssetChangeSource.Uploaded, saveAssetCustomFunction, fieldChanges);
		}
	}

	private bool ReplaceModelFieldWithFingData(string device_mac_address, IScanningAsset myDevice, DeviceRecognition detectedDevice, int assetId, AssetCustom? AssetCustomInDb)
	{
		// Arguments: lock flag and stored value from the custom record, the recognized value, the
		// scanned value, setters for device and record, and a lazy check of whether Model was last
		// filled by an upload.
		AssetCustomFieldReplacer assetModelFieldHandler = new AssetCustomFieldReplacer(device_mac_address, myDevice, AssetCustomInDb?.ModelLock, detectedDevice.Model, myDevice.Model, AssetCustomInDb?.Model, delegate(string value)
		{
			myDevice.Model = value;
		}, delegate(string value)
		{
			AssetCustomInDb.Model = value;
		}, "model", AssetCustomInDb, () => IsAssetFieldAlwaysFilledFromRecognition(assetId, AssetField.Model), _dateTimeService);
		return assetModelFieldHandler.ReplaceWhenNeeded();
	}

	private bool ReplaceManufacturerFieldWithFingData(string device_mac_address, IScanningAsset myDevice, DeviceRecognition detectedDevice, int assetId, AssetCustom? AssetCustomInDb)
	{
		// Brand from recognition is mapped onto the Manufacturer field of both the scanned device
		// and the custom record.
		AssetCustomFieldReplacer assetModelFieldHandler = new AssetCustomFieldReplacer(device_mac_address, myDevice, AssetCustomInDb?.ManufacturerLock, detectedDevice.Brand, myDevice.Manufacturer, AssetCustomInDb?.Manufacturer, delegate(string value)
		{
			myDevice.Manufacturer = value;
		}, delegate(string value)
		{
			AssetCustomInDb.Manufacturer = value;
		}, "manufacturer", AssetCustomInDb, () => IsAssetFieldAlwaysFilledFromRecognition(assetId, AssetField.Manufacturer), _dateTimeService);
		return assetModelFieldHandler.ReplaceWhenNeeded();
	}

	private bool ReplaceSerialnumberFieldWithFingData(string device_mac_address, IScanningAsset myDevice, DeviceRecognition detectedDevice, int assetId, AssetCustom? AssetCustomInDb)
	{
		// Unlike model and manufacturer, this passes the AssetChangeSources field explicitly to
		// the source check; its contents match the default set.
		AssetCustomFieldReplacer assetModelFieldHandler = new AssetCustomFieldReplacer(device_mac_address, myDevice, AssetCustomInDb?.SerialnumberLock, detectedDevice.Serial, myDevice.SerialNumber, AssetCustomInDb?.Serialnumber, delegate(string value)
		{
			myDevice.SerialNumber = value;
		}, delegate(string value)
		{
			AssetCustomInDb.Serialnumber = value;
		}, "serialnumber", AssetCustomInDb, () => IsAssetFieldAlwaysFilledFromRecognition(assetId, AssetField.SerialNumber, AssetChangeSources), _dateTimeService);
		return assetModelFieldHandler.ReplaceWhenNeeded();
	}

	private void ReplaceDeviceTypeFromRecognition(string device_mac_address, IScanningAsset myDevice, DeviceRecognition recognizedDevice, int assetId, Dictionary<AssetField, AssetChangeSource> fieldChanges)
	{
		// Rejects recognized types in the protected set first, e.g. a recognized Windows never
		// replaces anything.
		if (!IsValidRecognitionDeviceType(recognizedDevice.Type))
		{
			return;
		}
		AssetTypes beforeRecognitionAssetType = myDevice.AssetType;
		// Example: a scanned Unknown takes the recognized type, while a scanned Linux keeps its
		// type unless the tracker reports DeviceType as updated by an upload before.
		if (IsAssetTypeOverwriteAllowed(myDevice.AssetType) || IsAssetFieldAlwaysFilledFromRecognition(assetId, AssetField.DeviceType))
		{
			myDevice.AssetType = recognizedDevice.Type;
		}
		// Logs and flags DeviceType only when the value actually changed, so reassigning the same
		// type records nothing.
		if (beforeRecognitionAssetType != myDevice.AssetType)
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, myDevice, string.Format("Recognition switched type from '{0}' to '{1}' for asset being scanned with MAC address '{2}'", beforeRecognitionAssetType, myDevice.AssetType, device_mac_address));
			fieldChanges[AssetField.DeviceType] = AssetChangeSource.Uploaded;
		}
	}

	private bool ReplaceBuildNumberFieldFromRecognitionInternal(DeviceRecognition detectedDevice, Asset assetInDb, string device_mac_address)
	{
		// Uses OsBuild as is, with no formatting, as the candidate build number.
		if (MinimumRequiredFieldFilled(assetInDb.Id, AssetField.BuildNumber, assetInDb.BuildNumber, detectedDevice.OsBuild))
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "Recognition changed build number field from '" + assetInDb.BuildNumber + "' to '" + detectedDevice.OsBuild + "' for asset in DB with MAC address '" + device_mac_address + "'");
			assetInDb.BuildNumber = detectedDevice.OsBuild;
			assetInDb.LastChanged = _dateTimeService.GetDatabaseDateTime();
			return true;
		}
		return false;
	}

	private bool OverrideVersion(DeviceRecognition detectedDevice, Asset assetInDb, string device_mac_address)
	{
		string detectedDeviceOsVersion = detectedDevice.OsVersion;
		// For a stored Windows asset with a catalog OS id, the version comes from the last word of
		// the catalog full name, not from OsVersion.
		if (assetInDb.Assettype == AssetTypes.Windows && detectedDevice.OsId.HasValue)
		{
			using IDbContext scope = _dbContextFactory.Create();
			CatalogOs catalogOs = _catalogOsRepository.FindById(detectedDevice.OsId.Value, scope);
			if (!string.IsNullOrEmpty(catalogOs?.FullName))
			{
				string[] parts = catalogOs.FullName.Split(new string[1] { " " }, StringSplitOptions.RemoveEmptyEntries);
				string versionString = parts[parts.Length - 1].Trim();
				// Example names: "Foo OS (1.2)" gives "1.2" because the last word is wrapped in
				// brackets; "Foo OS 1.2" gives "1.2"; a single word such as "Foo" leaves the
				// recognized OsVersion in place.
				if (versionString.IndexOf('(') == 0 && versionString.IndexOf(')') == versionString.Length - 1)
				{
					detectedDeviceOsVersion = versionString.Substring(1, versionString.Length - 2);
				}
				else if (parts.Length > 1)
				{
					detectedDeviceOsVersion = versionString;
				}
			}
		}
		if (MinimumRequiredFieldFilled(assetInDb.Id, AssetField.Version, assetInDb.Version, detectedDeviceOsVersion))
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "Recognition changed version field from '" + assetInDb.Version + "' to '" + detectedDeviceOsVersion + "' for asset in DB with MAC address '" + device_mac_address + "'");
			assetInDb.Version = detectedDeviceOsVersion;
			assetInDb.LastChanged = _dateTimeService.GetDatabaseDateTime();
			return true;
		}
		return false;
	}

	private bool ReplaceOScodeFieldFromRecognitionInternal(DeviceRecognition detectedDevice, Asset assetInDb, string device_mac_address)
	{
		string recognition_os_code = detectedDevice.OsName;
		// Decided by the stored asset type: for Windows, "Windows" and version "10" give OScode
		// "Windows 10"; other types keep the bare OS name.
		if (assetInDb.Assettype == AssetTypes.Windows && !string.IsNullOrEmpty(detectedDevice.OsVersion))
		{
			recognition_os_code = recognition_os_code + " " + detectedDevice.OsVersion;
		}
		if (MinimumRequiredFieldFilled(assetInDb.Id, AssetField.OsCode, assetInDb.OScode, recognition_os_code))
		{
			Logger.LogSection(LogSection.RECOGNITION, LogLevel.DEBUG, "Recognition changed OScode field from '" + assetInDb.OScode + "' to '" + recognition_os_code + "' for asset in DB with MAC address '" + device_mac_address + "'");
			assetInDb.OScode = recognition_os_code;
			assetInDb.LastChanged = _dateTimeService.GetDatabaseDateTime();
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the recognized value is non-empty, differs from the stored one, and either the
	/// stored one is empty or the field was last updated by an upload. Example: stored "" and
	/// recognized "19045" is true; stored "19044" needs the tracker check; equal values are false.
	/// </summary>
	private bool MinimumRequiredFieldFilled(int assetId, AssetField assetField, string inDbValue, string? recognitionValue)
	{
		if (string.IsNullOrEmpty(recognitionValue))
		{
			return false;
		}
		// A null stored value compares as empty, so a null DB value and an empty recognized value
		// never reach this check; the empty case returned above.
		if ((inDbValue ?? string.Empty) != recognitionValue)
		{
			if (string.IsNullOrEmpty(inDbValue))
			{
				return true;
			}
			return IsAssetFieldAlwaysFilledFromRecognition(assetId, assetField);
		}
		return false;
	}

	private bool IsAssetFieldAlwaysFilledFromRecognition(int assetId, AssetField assetField)
	{
		return IsAssetFieldAlwaysFilledFromRecognition(assetId, assetField, new AssetChangeSource[1] { AssetChangeSource.Uploaded });
	}

	private bool IsAssetFieldAlwaysFilledFromRecognition(int assetId, AssetField assetField, AssetChangeSource[] assetChangeSources)
	{
		// True if any listed source is reported by the change tracker as having updated this field
		// on this asset; an empty array gives false.
		return assetChangeSources.Any((AssetChangeSource source) => _assetChangeTracker.IsAssetFieldUpdatedBySource(assetId, assetField, source));
	}

	private bool IsAssetTypeOverwriteAllowed(AssetTypes assettype)
	{
		return _assetTypesThatCanBeSwitched.Contains(assettype);
	}

	private bool IsValidRecognitionDeviceType(AssetTypes assettype)
	{
		return !_assetTypesThatCanNotBeSwitched.Contains(assettype);
	}

	private static string GetDeviceMacAddress(IScanningAsset myDevice)
	{
		// Prefers the primary MAC and falls back to the first entry of the MAC list only when the
		// primary one is null or empty.
		string device_mac = myDevice.Mac;
		if (string.IsNullOrEmpty(device_mac))
		{
			device_mac = myDevice.MacAddresses.GetFirst();
		}
		return device_mac;
	}

	/// <summary>
	/// Other means no OS could be derived for the scanned side; the name mapping never produces IOS
	/// or Android.
	/// </summary>
	private enum OsType
	{
		Other,
		Windows,
		Linux,
		Mac,
		ChromeOS,
		IOS,
		Android
	}
}
