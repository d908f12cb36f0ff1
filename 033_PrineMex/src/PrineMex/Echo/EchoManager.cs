/*
 * Handles agent traffic for scanning. It parses multipart agent requests, serves the Windows
 * installer and agent configuration, and takes in uploaded scans. A JSON scan is treated as Linux
 * or Mac: it is mapped onto a new scanning asset, written to the database, linked to its agent
 * record, given a credential entry and sent to recognition. Any other scan is treated as Windows
 * XML and queued on the shared push wait queue, with at most one pending entry per asset unique.
 * Relay uploads arrive compressed, so ProcessEchoScan decompresses them before calling
 * SaveEchoFile. The remaining methods keep the agent asset records in step through the
 * repositories.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using Ralvorix.PassiveScanning.Domain;
using Ralvorix.Scanning;
using Ralvorix.Scanning.Linux;
using Ralvorix.Scanning.Linux.JSON;
using Ralvorix.Scanning.Mac;
using PrineMex.BL;
using PrineMex.BL.Echo;
using PrineMex.BL.Echo.Enums;
using PrineMex.DL;
using PrineMex.Domain;
using PrineMex.Domain.Echo;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Linux;
using PrineMex.Domain.Mac;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.Credentials;
using PrineMex.IBL.Recognition;
using PrineMex.IDL.Echo;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.HttpMultipartParser;
using PrineMex.Utilities.Zipping;
using PrineMex.Recognition;
using Newtonsoft.Json;

namespace PrineMex.Echo
{
	public class EchoManager : IEchoManager
	{
		/// <summary>
		/// Used by every JSON deserialization in SaveEchoFile. TypeNameHandling.None stops type
		/// names inside the payload from choosing the created types, and the two converters handle
		/// the SMBios parts of the scan.
		/// </summary>
		public static readonly JsonSerializerSettings JsonDeserializationSettings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Include,
			TypeNameHandling = TypeNameHandling.None,
			Converters = new List<JsonConverter>
			{
				new SMBiosItemConverter(),
				new LinuxSMBiosInfoConverter()
			}
		};

		public static readonly string WindowsClientName = "LsAgent-windows.exe";

		public static readonly string MacClientName = "LsAgent-osx.dmg";

		public static readonly string LinuxClientName = "LsAgent-linux-x64.run";

		/// <summary>
		/// Resolved from the application base directory into a sibling Client folder.
		/// GetInstallerFile and GetEchoConfig both read the Windows installer from here.
		/// </summary>
		public readonly string EchoClientPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\Client\\");

		private readonly IEchoAssetRepository _echoAssetRepository;

		private readonly IEchoGroupRepository _echoGroupRepository;

		private readonly IEchoRelayConfigRepository _echoRelayConfigRepository;

		private readonly ILsAgentConfigManager _lsAgentConfigManager;

		private readonly IScanConfig _scanConfig;

		private readonly IDB _db;

		private readonly IPushWaitQueueManager _pushWaitQueueManager;

		private readonly IDateTimeService _dateTimeService;

		private readonly IAssetFactory _assetFactory;

		private readonly IScannedCredentialsManager _scannedCredentialsManager;

		private readonly IRecognitionManager _recognitionManager;

		private readonly IScannedAssetRecognitionManager _scannedAssetRecognitionManager;

		/// <summary>
		/// All twelve dependencies are required, and each null argument throws
		/// ArgumentNullException naming that parameter.
		/// </summary>
		public EchoManager(IEchoAssetRepository echoAssetRepository, IEchoGroupRepository echoGroupRepository, IEchoRelayConfigRepository echoRelayConfigRepository, ILsAgentConfigManager lsAgentConfigManager, IScanConfig scanConfig, IDB db, IPushWaitQueueManager pushWaitQueueManager, IDateTimeService dateTimeService, IAssetFactory assetFactory, IScannedCredentialsManager scannedCredentialsManager, IRecognitionManager recognitionManager, IScannedAssetRecognitionManager scannedAssetRecognitionManager)
		{
			_echoAssetRepository = echoAssetRepository ?? throw new ArgumentNullException("echoAssetRepository");
			_echoGroupRepository = echoGroupRepository ?? throw new ArgumentNullException("echoGroupRepository");
			_echoRelayConfigRepository = echoRelayConfigRepository ?? throw new ArgumentNullException("echoRelayConfigRepository");
			_lsAgentConfigManager = lsAgentConfigManager ?? throw new ArgumentNullException("lsAgentConfigManager");
			_scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
			_db = db ?? throw new ArgumentNullException("db");
			_pushWaitQueueManager = pushWaitQueueManager ?? throw new ArgumentNullException("pushWaitQueueManager");
			_dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
			_assetFactory = assetFactory ?? throw new ArgumentNullException("assetFactory");
			_scannedCredentialsManager = scannedCredentialsManager ?? throw new ArgumentNullException("scannedCredentialsManager");
			_recognitionManager = recognitionManager ?? throw new ArgumentNullException("recognitionManager");
			_scannedAssetRecognitionManager = scannedAssetRecognitionManager ?? throw new ArgumentNullException("scannedAssetRecognitionManager");
		}

		/// <summary>
		/// Only Windows gets installer bytes, which are compressed before they are returned. Every
		/// other family gets null.
		/// </summary>
		public byte[] GetInstallerFile(OperatingSystemFamily operatingSystem)
		{
			if (operatingSystem == OperatingSystemFamily.Windows)
			{
				return ReadFileBytes(Path.Combine(EchoClientPath, WindowsClientName)).Compress();
			}
			return null;
		}

		/// <summary>
		/// Returns null instead of throwing when the file does not exist.
		/// </summary>
		private static byte[] ReadFileBytes(string filePath)
		{
			byte[] bytes = null;
			if (File.Exists(filePath))
			{
				bytes = File.ReadAllBytes(filePath);
			}
			return bytes;
		}

		/// <summary>
		/// Writes the raw bytes under path and returns the full file path. If any step throws, the
		/// error is logged at debug level and an empty string is returned instead.
		/// </summary>
		public string WriteLsAgentScanToFile(string path, byte[] data, Guid assetId)
		{
			string text;
			try
			{
				Directory.CreateDirectory(path);
				// Asset id ab12… gives "ab12….lsagent.txt", while Guid.Empty gives plain
				// "lsagent.txt". Repeated writes for the same asset overwrite the same file.
				string text2 = ((assetId != Guid.Empty) ? $"{assetId}." : string.Empty);
				text = Path.Combine(path, text2 + "lsagent.txt");
				File.WriteAllBytes(text, data);
				return text;
			}
			catch (Exception ex)
			{
				Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, $"Could not save scan to file: {ex.Message}. LsAgent AssetKey:{assetId}");
				text = string.Empty;
			}
			return text;
		}

		/// <summary>
		/// Expects already decompressed UTF-8 bytes. It returns null only for null input; otherwise
		/// it returns the LsScanInfo, even when the JSON type matched neither Linux nor Mac.
		/// </summary>
		public LsScanInfo SaveEchoFile(byte[] scanFile, Guid assetId, LsAgentScanSource lsAgentScanSource)
		{
			ScanningAsset scanningAsset;
			LsScanInfo lsScanInfo = null;
			if (scanFile == null)
			{
				return null;
			}
			// The debug copy is written only when the setting is exactly "1". A failed write is
			// swallowed inside WriteLsAgentScanToFile, so it never stops processing.
			if (ConfigurationManager.AppSettings["DebugScanFile"] != null && ConfigurationManager.AppSettings["DebugScanFile"] == "1")
			{
				string text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "debug");
				WriteLsAgentScanToFile(text, scanFile, assetId);
			}
			lsScanInfo = new LsScanInfo
			{
				DecompressedData = Encoding.UTF8.GetString(scanFile),
				FromLsAgent = true,
				AgentScanSource = lsAgentScanSource,
				AssetId = assetId
			};
			// The format is chosen only by the first and last characters after trimming. Anything
			// not bracketed goes to the Windows XML branch.
			if (IsJson(lsScanInfo.DecompressedData))
			{
				Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, $"Scanfile is in json format, deserializing... . LsAgent AssetKey:{lsScanInfo.AssetId}, Source: {lsScanInfo.AgentScanSource.GetDescription()}");
				// This first pass only reads the common fields, ScanResultType and MacAddresses.
				// The platform-specific types are deserialized again from the same text below.
				ComputerScanResult computerScanResult = JsonConvert.DeserializeObject<ComputerScanResult>(lsScanInfo.DecompressedData, JsonDeserializationSettings);
				// Drops null and empty MAC entries, so a list of "", a real address and null keeps
				// one entry.
				computerScanResult.MacAddresses = new LinkedList<string>(computerScanResult.MacAddresses.Where((string e) => !string.IsNullOrEmpty(e)).ToList());
				// Stays null when ScanResultType is neither Linux nor Mac, and that skips all
				// database work below.
				scanningAsset = null;
				if (computerScanResult.ScanResultType == ScanResultType.Linux)
				{
					Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, $"Scanfile identified as Linux. LsAgent AssetKey:{lsScanInfo.AssetId}, Source: {lsScanInfo.AgentScanSource.GetDescription()}");
					scanningAsset = _assetFactory.Create();
					// The version is stored on the asset before IsCurrentScanFormat receives it.
					// Relay scans record it as the through-relay version; every other source
					// records it as the direct version.
					string lsAgentVersion = (scanningAsset.LsAgentVersion = computerScanResult.LsAgentVersion);
					if (lsAgentScanSource == LsAgentScanSource.Relay)
					{
						scanningAsset.LsAgentVersionThroughRelay = lsAgentVersion;
					}
					else
					{
						scanningAsset.LsAgentVersionDirect = lsAgentVersion;
					}
					// Both result objects exist so the mapper call always gets a non-null
					// argument. Only the one matching the detected format is filled from the JSON.
					LinuxScanResult scanResult = new LinuxScanResult();
					DeprecatedLinuxScanResult oldScanResult = new DeprecatedLinuxScanResult();
					bool isCurrentScanFormat = LinuxDetector.IsCurrentScanFormat(scanningAsset);
					if (isCurrentScanFormat)
					{
						scanResult = JsonConvert.DeserializeObject<LinuxScanResult>(lsScanInfo.DecompressedData, JsonDeserializationSettings);
					}
					else
					{
						oldScanResult = JsonConvert.DeserializeObject<DeprecatedLinuxScanResult>(lsScanInfo.DecompressedData, JsonDeserializationSettings);
					}
					scanningAsset.AssetType = AssetTypes.Linux;
					scanningAsset.ScanMethod = ScanMethod.Agent;
					scanningAsset.LsAgentScanSource = lsAgentScanSource;
					scanningAsset.LoginSucceeded = true;
					scanningAsset.NoSsh = true;
					LinuxScanMapper linuxScanMapper = new LinuxScanMapper();
					// The mapper's return value replaces the asset variable, cast back to
					// ScanningAsset.
					scanningAsset = ((!isCurrentScanFormat) ? ((ScanningAsset)linuxScanMapper.MapLinuxScanResultToAsset(oldScanResult, scanningAsset)) : ((ScanningAsset)linuxScanMapper.MapLinuxScanResultToAsset(scanResult, scanningAsset)));
					// Computed after mapping because GenerateAssetUniqueForAsset reads the
					// IpAddress and Mac that the mapper fills in.
					scanningAsset.AssetUnique = GenerateAssetUniqueForAsset(scanningAsset);
					scanningAsset.AssetName = IpScanner.ResolveAssetName(scanningAsset);
					// The vendor lookup by MAC runs only when the mapper left Manufacturer blank.
					if (!string.IsNullOrWhiteSpace(scanningAsset.Mac) && string.IsNullOrWhiteSpace(scanningAsset.Manufacturer))
					{
						scanningAsset.Manufacturer = MacAddressHelper.GetManufacturerByMac(scanningAsset.Mac, _scanConfig);
					}
				}
				else if (computerScanResult.ScanResultType == ScanResultType.Mac)
				{
					Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, $"Scanfile identified as Mac. LsAgent AssetKey:{lsScanInfo.AssetId}, Source: {lsScanInfo.AgentScanSource.GetDescription()}");
					MacScanResult macScanResult = JsonConvert.DeserializeObject<MacScanResult>(lsScanInfo.DecompressedData, JsonDeserializationSettings);
					MacScanMapper macScanMapper = new MacScanMapper();
					scanningAsset = _assetFactory.Create();
					scanningAsset.AssetType = AssetTypes.Mac;
					scanningAsset.ScanMethod = ScanMethod.Agent;
					scanningAsset.LsAgentScanSource = lsAgentScanSource;
					scanningAsset.LsAgentVersion = macScanResult?.LsAgentVersion;
					if (lsAgentScanSource == LsAgentScanSource.Relay)
					{
						scanningAsset.LsAgentVersionThroughRelay = macScanResult?.LsAgentVersion;
					}
					else
					{
						scanningAsset.LsAgentVersionDirect = macScanResult?.LsAgentVersion;
					}
					scanningAsset.LoginSucceeded = true;
					scanningAsset.NoSsh = true;
					scanningAsset = (ScanningAsset)macScanMapper.MapMacScanResultToAsset(macScanResult, scanningAsset);
					scanningAsset.AssetUnique = GenerateAssetUniqueForAsset(scanningAsset);
					if (!string.IsNullOrWhiteSpace(scanningAsset.Mac) && string.IsNullOrWhiteSpace(scanningAsset.Manufacturer))
					{
						scanningAsset.Manufacturer = MacAddressHelper.GetManufacturerByMac(scanningAsset.Mac, _scanConfig);
					}
				}
				if (scanningAsset != null)
				{
					using IDbConnection dbConnection = _db.NewDbConnection(_scanConfig.ConnectionString);
					_db.OpenConn(dbConnection);
					Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, $"Updating asset. LsAgent AssetKey:{lsScanInfo.AssetId}, Source: {lsScanInfo.AgentScanSource.GetDescription()}");
					// AssetUnique and LsAgentVersion are copied from the returned record onto
					// lsScanInfo before linking, because LinkLsAgentAsset reads both from
					// lsScanInfo.
					ScanningAsset scanningAsset2 = IpScanner.UpdateAssetRecord(scanningAsset, dbConnection, _dateTimeService, false, true, null);
					lsScanInfo.AssetUnique = scanningAsset2.AssetUnique;
					lsScanInfo.LsAgentVersion = scanningAsset2.LsAgentVersion;
					// Scans from the Service source skip linking. Other sources link the agent
					// record to the numeric asset id, which is parsed from the AssetID string.
					if (lsAgentScanSource != LsAgentScanSource.Service)
					{
						using DatabaseContext databaseContext = new DatabaseContext(dbConnection);
						Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, $"Linking echoasset to asset with id {scanningAsset.AssetID}. LsAgent AssetKey:{lsScanInfo.AssetId}, Source: {lsScanInfo.AgentScanSource.GetDescription()}");
						LinkLsAgentAsset(lsScanInfo, int.Parse(scanningAsset.AssetID), databaseContext);
						databaseContext.SaveChanges();
					}
					// Credentials are saved before recognition runs on the same connection.
					_scannedCredentialsManager.SaveCustomScannedCredential(scanningAsset, Constants.LsAgentUser, dbConnection);
					SendAssetToRecognition(scanningAsset, dbConnection, computerScanResult.ScanResultType);
				}
			}
			else
			{
				Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, $"Scanfile identified as Windows. LsAgent AssetKey:{lsScanInfo.AssetId}, Source: {lsScanInfo.AgentScanSource.GetDescription()}");
				// The computer unique is read from the XML and un-escaped with
				// XmlConvert.DecodeName, so for example "_x0020_" becomes a space. AssetType -1
				// marks it as not yet typed.
				lsScanInfo.AssetUnique = lsScanInfo.GetComputerUniqueFromXml();
				lsScanInfo.AssetUnique = XmlConvert.DecodeName(lsScanInfo.AssetUnique);
				lsScanInfo.AssetType = -1;
				// The agent version is read only when this toggle is on; otherwise LsAgentVersion
				// stays null.
				if (FeatureTogglesProvider.IsLsAgentGroupUpdateEnabled)
				{
					lsScanInfo.LsAgentVersion = lsScanInfo.GetLsAgentVersionFromXml();
					lsScanInfo.LsAgentVersion = XmlConvert.DecodeName(lsScanInfo.LsAgentVersion);
				}
				// A scan with no unique is never queued, but it is still returned to the caller.
				if (lsScanInfo.AssetUnique != null)
				{
					// The queue and its lock come from the shared manager, and the
					// check-then-enqueue runs under that lock. A later scan whose AssetUnique
					// matches a pending one, ignoring case, is dropped rather than replacing it.
					lock (_pushWaitQueueManager.LockPushWaitQueue)
					{
						if (!_pushWaitQueueManager.PushWaitQueue.Any((LsScanInfo e) => e.AssetUnique.Equals(lsScanInfo.AssetUnique, StringComparison.InvariantCultureIgnoreCase)))
						{
							Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, $"Scanfile queued. LsAgent AssetKey:{lsScanInfo.AssetId}, Source: {lsScanInfo.AgentScanSource.GetDescription()}");
							_pushWaitQueueManager.PushWaitQueue.Enqueue(lsScanInfo);
						}
					}
				}
			}
			return lsScanInfo;
		}

		/// <summary>
		/// Only Mac and Linux scans have a capture origin; any other type returns before any
		/// recognition work. Field replacement, recognition and fingerprinting then run in that
		/// order.
		/// </summary>
		private void SendAssetToRecognition(IScanningAsset asset, IDbConnection connection, ScanResultType scanResultType)
		{
			CaptureProtocol entryOrigin;
			switch (scanResultType)
			{
				case ScanResultType.Mac:
					entryOrigin = CaptureProtocol.Mac;
					break;
				case ScanResultType.Linux:
					entryOrigin = CaptureProtocol.Linux;
					break;
				default:
					return;
			}
			_scannedAssetRecognitionManager.ReplaceFieldsFromRecognition(asset, null);
			_scannedAssetRecognitionManager.SendToRecognition(asset);
			IpScanner.ScanCredentialFingerprint(asset, connection, entryOrigin);
		}

		public string GenerateAssetUniqueForAsset(IScanningAsset scanningAsset)
		{
			string text = string.Empty;
			if (!string.IsNullOrEmpty(scanningAsset.IpAddress))
			{
				text = scanningAsset.IpAddress + "\\" + ((!string.IsNullOrWhiteSpace(_scanConfig.SiteId)) ? _scanConfig.SiteId : "1");
			}
			else if (!string.IsNullOrEmpty(scanningAsset.Mac))
			{
				text = scanningAsset.Mac;
			}
			else
			{
				text = Guid.NewGuid().ToString();
			}
			return text;
		}

		/// <summary>
		/// A structural guess only: the text is not parsed, so "{ anything }" counts as JSON.
		/// </summary>
		public bool IsJson(string input)
		{
			input = input.Trim();
			if ((input.StartsWith("{") && input.EndsWith("}")) || (input.StartsWith("[") && input.EndsWith("]")))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Action starts as None. If the Action parameter is missing, the request is returned at
		/// once with nothing else filled. An unrecognised action becomes Unknown, but the other
		/// fields are still read. Any exception, such as a malformed GUID or operating system name,
		/// is logged and the partly filled request is returned.
		/// </summary>
		public RequestVariable FillVariables(Stream inputStream, string userHostAddress)
		{
			RequestVariable requestVariable = new RequestVariable();
			requestVariable.Action = RequestAction.None;
			try
			{
				MultipartFormDataParser multipartFormDataParser = new MultipartFormDataParser(inputStream);
				if (!multipartFormDataParser.Parameters.ContainsKey(RequestParam.Action.ToString()))
				{
					requestVariable.Action = RequestAction.None;
					Logger.DBG(userHostAddress);
					Logger.DBG("No action parameter found while filling variables...");
					return requestVariable;
				}
				string data = multipartFormDataParser.Parameters[RequestParam.Action.ToString()].Data;
				if (Enum.TryParse<RequestAction>(data, ignoreCase: true, out var result))
				{
					requestVariable.Action = result;
				}
				else
				{
					requestVariable.Action = RequestAction.Unknown;
					Logger.DBG(userHostAddress);
					Logger.DBG("Not a valid action: " + data + " while filling variables...");
				}
				requestVariable.CompanyKey = GetStringFromRequest<Guid>(multipartFormDataParser, RequestParam.CompanyKey);
				requestVariable.AssetKey = GetStringFromRequest<Guid>(multipartFormDataParser, RequestParam.AssetKey);
				requestVariable.ClientVersion = GetStringFromRequest<string>(multipartFormDataParser, RequestParam.ClientVersion);
				string stringFromRequest = GetStringFromRequest<string>(multipartFormDataParser, RequestParam.OperatingSystem);
				// A missing OperatingSystem defaults to Windows. Enum.Parse is case-sensitive here
				// and throws on an unknown name, which the catch below handles.
				requestVariable.OperatingSystem = ((stringFromRequest != null) ? ((OperatingSystemFamily)Enum.Parse(typeof(OperatingSystemFamily), stringFromRequest)) : OperatingSystemFamily.Windows);
				// The file part is found by name, and only the first part with that name is used.
				if (multipartFormDataParser.Files.FindIndex((FilePart e) => e.Name == RequestFile.scanFile.ToString()) >= 0)
				{
					requestVariable.ScanFile = multipartFormDataParser.Files.Find((FilePart e) => e.Name == RequestFile.scanFile.ToString()).Data;
				}
				return requestVariable;
			}
			catch (Exception ex)
			{
				Logger.LogSection(LogSection.EchoManager, LogLevel.DEBUG, ex, "Error filling LsAgent variables: " + ex.Message);
				return requestVariable;
			}
		}

		/// <summary>
		/// Converts the named parameter to T: strings are returned as-is, while int, float, double,
		/// bool and Guid go through their Parse methods. Any other T throws InvalidCastException. A
		/// null parser or a missing parameter returns default(T), for example Guid.Empty.
		/// </summary>
		public T GetStringFromRequest<T>(MultipartFormDataParser parser, RequestParam parameter)
		{
			if (parser != null && parser.Parameters.ContainsKey(parameter.ToString()))
			{
				string data = null;
				data = parser.Parameters[parameter.ToString()].Data;
				object obj = null;
				if (typeof(T) == typeof(string))
				{
					obj = data;
				}
				else if (typeof(T) == typeof(int))
				{
					obj = int.Parse(data);
				}
				else if (typeof(T) == typeof(float))
				{
					obj = float.Parse(data);
				}
				else if (typeof(T) == typeof(double))
				{
					obj = double.Parse(data);
				}
				else if (typeof(T) == typeof(bool))
				{
					obj = bool.Parse(data);
				}
				else
				{
					if (!(typeof(T) == typeof(Guid)))
					{
						throw new InvalidCastException();
					}
					obj = Guid.Parse(data);
				}
				return (T)obj;
			}
			return default(T);
		}

		/// <summary>
		/// The database context lives only for this call. An unknown asset key gets a transient
		/// EchoAsset that is not saved, so its empty group id falls back to the default group.
		/// </summary>
		public LsAgentConfig GetEchoConfig(Guid assetKey, OperatingSystemFamily operatingSystem)
		{
			using DatabaseContext context = new DatabaseContext();
			EchoRelayConfig echoRelayConfig = _echoRelayConfigRepository.GetEchoRelayConfig(context);
			EchoAsset echoAsset = _echoAssetRepository.FindById(assetKey, context);
			if (echoAsset == null)
			{
				echoAsset = new EchoAsset
				{
					Id = assetKey
				};
			}
			Guid guid = ((echoAsset.EchoGroupID != Guid.Empty) ? echoAsset.EchoGroupID : _echoGroupRepository.GetDefaultGroupId(context));
			// Fallback version, used when the request is not for Windows or the installer file is
			// absent. Otherwise the installer's ProductVersion replaces it.
			string value = "7.0.20.1";
			string text = Path.Combine(EchoClientPath, WindowsClientName);
			if (operatingSystem == OperatingSystemFamily.Windows && File.Exists(text))
			{
				value = FileVersionInfo.GetVersionInfo(text).ProductVersion;
			}
			return _lsAgentConfigManager.CreateConfig(echoRelayConfig.AgentKey, guid, value);
		}

		/// <summary>
		/// Relay uploads are compressed, so they are decompressed here and saved with the Relay
		/// source. The result is true whenever SaveEchoFile returns a scan info.
		/// </summary>
		public bool ProcessEchoScan(byte[] scanFile, Guid assetId, DateTime scanDate)
		{
			byte[] data = scanFile.Decompress();
			return SaveEchoFile(data, assetId, LsAgentScanSource.Relay) != null;
		}

		/// <summary>
		/// Returns null with no changes when the scan has no agent id. An existing agent record has
		/// its version, asset type and asset id filled only where they differ or are unset, each
		/// with its own save; the result is the record last returned. Otherwise a new record is
		/// created for the agent id.
		/// </summary>
		public EchoAsset LinkLsAgentAsset(LsScanInfo echoAssetInfo, int assetId, IDbContext dbContext)
		{
			EchoAsset result = null;
			if (echoAssetInfo.AssetId == Guid.Empty)
			{
				return result;
			}
			EchoAsset lsAgentAsset = GetLsAgentAsset(echoAssetInfo.AssetId, dbContext);
			if (lsAgentAsset != null)
			{
				result = lsAgentAsset;
				if (echoAssetInfo.LsAgentVersion != null && lsAgentAsset.Version != echoAssetInfo.LsAgentVersion)
				{
					lsAgentAsset.Version = echoAssetInfo.LsAgentVersion;
					result = _echoAssetRepository.UpdateAndSave(lsAgentAsset, dbContext);
				}
				if (!lsAgentAsset.AssetType.HasValue)
				{
					lsAgentAsset.AssetType = echoAssetInfo.AssetType;
					result = _echoAssetRepository.UpdateAndSave(lsAgentAsset, dbContext);
				}
				if (!lsAgentAsset.AssetID.HasValue)
				{
					lsAgentAsset.AssetID = assetId;
					result = _echoAssetRepository.UpdateAndSave(lsAgentAsset, dbContext);
				}
			}
			else
			{
				// Another agent record already pointing at this asset is removed. Its group and
				// creation date carry over to the new record, so re-keying keeps the group choice.
				lsAgentAsset = _echoAssetRepository.FindByAssetId(assetId, dbContext);
				Guid guid = _echoGroupRepository.GetDefaultGroupId(dbContext);
				if (lsAgentAsset != null)
				{
					guid = lsAgentAsset.EchoGroupID;
					_echoAssetRepository.RemoveAndSave(lsAgentAsset, dbContext);
				}
				// Without a previous record, Created falls back to the scan date.
				DateTime dateTime = lsAgentAsset?.Created ?? echoAssetInfo.ScanDate;
				EchoAsset lsAgentAsset2 = new EchoAsset
				{
					Id = echoAssetInfo.AssetId,
					ComputerUnique = echoAssetInfo.AssetUnique,
					Status = EchoAssetStatus.Active,
					AssetID = assetId,
					LastChanged = echoAssetInfo.ScanDate,
					AssetType = echoAssetInfo.AssetType,
					Version = echoAssetInfo.LsAgentVersion,
					Created = dateTime,
					EchoGroupID = guid
				};
				result = CreateLsAgentAsset(lsAgentAsset2, dbContext);
			}
			return result;
		}

		public EchoAsset CreateLsAgentAsset(EchoAsset lsAgentAsset, IDbContext dbContext)
		{
			return _echoAssetRepository.AddAndSave(lsAgentAsset, dbContext);
		}

		public EchoAsset GetLsAgentAsset(Guid echoAssetId, IDbContext dbContext)
		{
			return _echoAssetRepository.FindById(echoAssetId, dbContext);
		}

		/// <summary>
		/// Missing records report Active. A disabled group overrides the record's own status.
		/// </summary>
		public EchoAssetStatus GetEchoAssetStatus(Guid echoAssetId, IDbContext dbContext)
		{
			EchoAssetStatus result = EchoAssetStatus.Active;
			EchoAsset lsAgentAsset = GetLsAgentAsset(echoAssetId, dbContext);
			if (lsAgentAsset != null)
			{
				if (_echoGroupRepository.FindById(lsAgentAsset.EchoGroupID, dbContext).Status == EchoAssetGroupStatus.Disabled)
				{
					result = EchoAssetStatus.Disabled;
				}
				else
				{
					result = lsAgentAsset.Status;
				}
			}
			return result;
		}

		/// <summary>
		/// RemoveById is followed by an explicit SaveChanges on the same context.
		/// </summary>
		public void DeleteEchoAsset(Guid echoAssetId, IDbContext dbContext)
		{
			_echoAssetRepository.RemoveById(echoAssetId, dbContext);
			dbContext.SaveChanges();
		}

		/// <summary>
		/// Only Version is copied onto the stored record, and nothing happens when no record has
		/// that id.
		/// </summary>
		public void UpdateLsAgentAsset(EchoAsset lsAgentAsset, IDbContext dbContext)
		{
			EchoAsset echoAsset = _echoAssetRepository.FindById(lsAgentAsset.Id, dbContext);
			if (echoAsset != null)
			{
				echoAsset.Version = lsAgentAsset.Version;
				_echoAssetRepository.UpdateAndSave(echoAsset, dbContext);
			}
		}
	}
}
