/*
 * Runs the scheduled Active Directory scans stored in tsysadsischedule and feeds the computers it
 * finds into the scan queue. ADSISchedule reads the cached schedule rows. For each row due now it
 * either queues one named computer (type 1) or calls EnqueueScheduleAdsiPath (type 2), then stamps
 * the row's scan time and error text. EnqueueScheduleAdsiPath opens an LDAP connection to the
 * domain, pages through computer objects under the path, queues Windows machines by name and
 * records non-Windows machines by IP for an IP rescan. A static interrupt flag, shared by every
 * instance, is checked by both loops between items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.DirectoryServices.Protocols;
using System.Globalization;
using System.Linq;
using System.Threading;
using PrineMex;
using PrineMex.Helper;
using PrineMex.Interfaces;
using Ralvorix.Scanning;
using PrineMex.BL;
using PrineMex.BL.ActiveDirectory;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.DL;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Toolkit;
using PrineMex.IBL;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.IBL.DatabaseCache;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Caching;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.IpAddresses;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Threading;

internal sealed class AdsiScheduleScanner : IAdsiScheduleScanning
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IScanConfig _scanConfig;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDB _db;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IActiveDirectory _activeDirectory;

	/// <summary>
	/// Shared by all instances: Interrupt sets it and Continue clears it. Both loops read it before
	/// each schedule row and each search entry, so work stops at the next item boundary rather than
	/// mid-item.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static bool _interrupt;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly object LockObject = new object();

	/// <summary>
	/// Resolved from the container on first use instead of at construction, and shared across
	/// instances.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Lazy<IScanProgressManager> _scanProgressManager =
		new Lazy<IScanProgressManager>(DiContainer.GetInstance<IScanProgressManager>);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IAdComputerManager _adComputerManager;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDateTimeService _dateTimeService;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IAssetFactory _assetFactory;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ILdapConnectionCreator _ldapConnectionCreator;

	/// <summary>
	/// Every dependency is required; a null argument throws ArgumentNullException naming that
	/// parameter.
	/// </summary>
	public AdsiScheduleScanner(IScanConfig scanConfig, IDB db,
		IActiveDirectory activeDirectory,
		IAdComputerManager adComputerManager,
		IDateTimeService dateTimeService,
		IAssetFactory assetFactory,
		ILdapConnectionCreator ldapConnectionCreator)
	{
		_scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
		_db = db ?? throw new ArgumentNullException("db");
		_activeDirectory = activeDirectory ?? throw new ArgumentNullException("activeDirectory");
		_adComputerManager = adComputerManager ?? throw new ArgumentNullException("adComputerManager");
		_dateTimeService = dateTimeService ?? throw new ArgumentNullException("dateTimeService");
		_assetFactory = assetFactory ?? throw new ArgumentNullException("assetFactory");
		_ldapConnectionCreator = ldapConnectionCreator ?? throw new ArgumentNullException("ldapConnectionCreator");
	}

	/// <summary>
	/// Sets the flag before touching the database so running loops stop at their next check. It
	/// then clears ScanNow on this server's schedule rows and stamps tsysupdate with the current
	/// time.
	/// </summary>
	public void Interrupt()
	{
		_interrupt = true;
		lock (LockObject)
		{
			using (var connection = _db.NewDbConnection())
			{
				_db.ExecuteNonQuery(connection, "UPDATE tsysAdsischedule SET ScanNow=0 WHERE servername=@servername", _db.NewDBParameter("@servername", _scanConfig.ThisServer));
				// The repository's date expression is concatenated into the SQL, so the database
				// evaluates its own current time.
				_db.ExecuteNonQuery(connection, "UPDATE tsysupdate SET ScheduledComputerScanning=" + _scanConfig.SqlRepository.GetCurrentDateSql);
			}
		}
	}

	/// <summary>
	/// Only clears the flag; ScanNow values reset by Interrupt are not restored.
	/// </summary>
	public void Continue()
	{
		_interrupt = false;
	}

	//Check database for schedules (tsysadsischedule)
	public void ADSISchedule()
	{
		// Invariant culture keeps number and date text built on this thread independent of the
		// machine locale.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		var exceptionHandler = new ThreadExceptionHandler();
		// Declared outside the loop so both catch blocks can attach the asset being built to their
		// log entry. It is reset to null after each computer row so later errors are not
		// attributed to it.
		var eachAsset = (ScanningAsset)null;
		var dbConnection = _db.NewDbConnection();
		using (dbConnection)
		{
			try
			{
				//No license, no reason to search for new computers
				if (!_scanConfig.LicenseCache.HasLicense)
					return;

				// Materialised once so the Any check and the loop see the same snapshot.
				// dateTimeNow is read once so every row is judged against the same instant.
				var tsysAdsiScheduleCachedRows = _scanConfig.TsysAdsiSchedule.GetData().ToArray();
				var dateTimeNow = _dateTimeService.GetDatabaseDateTime();
				if (!tsysAdsiScheduleCachedRows.IsNullOrEmpty() && tsysAdsiScheduleCachedRows.Any(e => e.IsScheduledNow(dateTimeNow)))
				{
					Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, "Starting scheduled scanning", LoggingType.Instance);
					foreach (var adsiSchedule in tsysAdsiScheduleCachedRows)
					{
						// Rows after the break get no lastscanned or scannow update in this pass.
						if (_interrupt) break;
						try
						{
							if (adsiSchedule.IsScheduledNow(dateTimeNow)) //on schedule
							{
								var error = string.Empty;
								switch (adsiSchedule.ScanType)
								{
									case 1: //computer scan
										Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, "Scanning computer " + adsiSchedule.ScanTarget + " in domain " + adsiSchedule.NetbiosDomain, LoggingType.Instance);
										eachAsset = _assetFactory.Create();
										// Truncated to 15 characters, e.g. "ACCOUNTING-WKS-0042"
										// becomes "ACCOUNTING-WKS-".
										eachAsset.AssetName = MyStrings.Left(adsiSchedule.ScanTarget, 15);
										eachAsset.Domain = adsiSchedule.NetbiosDomain;
										eachAsset.AssetType = AssetTypes.UnclassifiedNonWindows;
										eachAsset.LoggedOn = _dateTimeService.GetDatabaseDateTime();
										eachAsset.ScanMethod = ScanMethod.AdsiPathScan;
										eachAsset.ScannedBy = ScannedBy.ScheduledAdsi;

										// Unique key is Domain\Name\SiteId, e.g. "CORP\PC01\3".
										eachAsset.AssetUnique = eachAsset.Domain + "\\" + eachAsset.AssetName + "\\" + _scanConfig.SiteId;
										eachAsset.ScanMethodDescription = eachAsset.Domain + "\\" + eachAsset.AssetName;

										// Queued only for a non-empty name whose NetBIOS domain
										// validates; a validation message lands in error and is
										// saved as ErrorText below.
										if (eachAsset.AssetName != string.Empty && _activeDirectory.ValidateNetbiosForDomainByAssetName(eachAsset.AssetName, eachAsset.Domain, ref error, LogSection.ADSISchedule))
										{
											_scanProgressManager.Value.AddComputerToQueue(eachAsset, false);
										}
										eachAsset = null;
										break;
									// ScanTarget is an ADSI path here; the status text comes back
									// through error.
									case 2: //adsi path
										Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, "Scanning ADSI path " + adsiSchedule.ScanTarget + " in domain " + adsiSchedule.NetbiosDomain, LoggingType.Instance);
										EnqueueScheduleAdsiPath(adsiSchedule.ScanTarget, adsiSchedule.NetbiosDomain, dbConnection, out error);
										break;
									// Unknown types still reach the update below, with empty error
									// text.
									default:
										Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, string.Format("Skipping unknown type {0} {1} in domain {2}", adsiSchedule.ScanType, adsiSchedule.ScanTarget, adsiSchedule.NetbiosDomain), LoggingType.Instance);
										break;
								}

								// Reached for every due row unless an earlier step of that row
								// threw, in which case the row keeps its old lastscanned and
								// scannow values.
								_db.ExecuteNonQuery(dbConnection, "update tsysadsischedule set lastscanned=@lastscanned, scannow=0, ErrorText=@ErrorText where scheduleid=@scheduleid",
									_db.NewDBParameter("@lastscanned", _dateTimeService.GetDatabaseDateTime()),
									_db.NewDBParameter("@scheduleid", adsiSchedule.Id), _db.NewDBParameter("@ErrorText", error));

								_db.ExecuteNonQuery(dbConnection, "UPDATE tsysupdate SET ScheduledComputerScanning=" + _scanConfig.SqlRepository.GetCurrentDateSql);
							}
							else
							{
								Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, "Skipping " + adsiSchedule.ScanTarget + " in domain " + adsiSchedule.NetbiosDomain, LoggingType.Instance);
							}
						}
						catch (Exception ex)
						{
							if (eachAsset == null)
							{
								Logger.Info(ex, "Error during ADSISchedule");
							}
							else
							{
								Logger.Info(eachAsset, ex, "Error during ADSISchedule");
							}
						}
					}
					Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, "Stopping scheduled scanning" + (_interrupt ? " (interrupted)" : string.Empty), LoggingType.Instance);
				}
			}
			catch (Exception ex)
			{
				if (eachAsset == null)
				{
					Logger.Info(ex, "Error during ADSI Schedule");
				}
				else
				{
					Logger.Info(eachAsset, ex, "Error during ADSI Schedule with asset");
				}
			}
			finally
			{
				// Closes explicitly before the using block disposes the connection.
				_db.CloseConn(dbConnection);
			}
		}
	}

	/// <summary>
	/// Reports status through scanStatus. It starts empty, may be set by connection and validation
	/// steps, and is replaced by the exception message on failure. ADSISchedule stores whatever it
	/// ends as in ErrorText.
	/// </summary>
	private void EnqueueScheduleAdsiPath(string path, string domain, IDbConnection dbConnection, out string scanStatus)
	{
		var domainNetbios = domain;
		var searchResultEntries = new List<SearchResultEntry>();
		scanStatus = string.Empty;
		// cn gives the name, DNShostname the FQDN, operatingSystem decides the Windows/non-Windows
		// branch, and userAccountControl drives the disabled check.
		var propertiesToLoad = new[] { "cn", "DNShostname", "operatingSystem", "userAccountControl" };

		var domainForLogging = new PrineMex.Utilities.BaseClasses.Domain();
		// Filled by the LDAP connection and later read by the failure conclusion, which runs when
		// the list is non-empty.
		var allcredential = new List<ICredential>();

		try {
			//Get local SERVER settings
			var thisServer = _scanConfig.TsysAsServersCache.ThisServer;
			var dnsDomain = path.GetDnsDomainFromAdsiPath();

			//Retrieve the domaincontroller to scan for computers
			var dc = _scanConfig.TsysDomainControllers.GetData(domainNetbios.Trim());
			// Prefers the configured domain controller for this NetBIOS domain; otherwise connects
			// to the DNS domain name taken from the path.
			var targetAddress = dc != null ? dc.DomainControllerDns : dnsDomain;

			domainForLogging.DnsName = dnsDomain.Trim();
			domainForLogging.NetbiosName = domainNetbios.Trim();
			domainForLogging.ADSIName = dnsDomain.Trim().ConvertDnsToAdsi().ToLower();
			var connectionUsernamePassword = new System.Net.NetworkCredential();

			var credentials = _scanConfig.CredentialManager.GetAllCredentialsForDomain(domainForLogging.NetbiosName).Get(CredentialFamily.Windows);
			var connectionError = string.Empty;
			// The ref arguments receive the status, the credential the connection settled on and a
			// connection error. That credential is then used for validation below.
			var ldapConnection = new LsLdapConnection(_ldapConnectionCreator, domainForLogging, domainNetbios, targetAddress, credentials, allcredential,
				_scanConfig, LogSection.ADSISchedule, ScanningErrorType.AdConnection,
				ref scanStatus, ref connectionUsernamePassword, ref connectionError, false, AuthType.Anonymous);
			using (ldapConnection)
			{
				var validateOk = _activeDirectory.ValidateNetbiosForDomainByDns(targetAddress, dnsDomain, domainNetbios, connectionUsernamePassword.GetUsernameWithDomain(),
					connectionUsernamePassword.Password, ref scanStatus, LogSection.ADSISchedule);

				if (_interrupt == false && validateOk)
				{
					// Paged search under the scheduled path, limited to computer objects.
					searchResultEntries = _activeDirectory.PerformPagedSearch(ldapConnection.Connection, path, "(&(objectCategory=computer))",
						propertiesToLoad, domainForLogging.ADSIName, true);

					if (searchResultEntries.IsNullOrEmpty() == false)
					{
						foreach (var entry in searchResultEntries)
						{
							if (_interrupt) break;
							try
							{
								var dnsHostname = string.Empty;
								try
								{
									// A missing attribute, or any failure reading it, leaves the
									// FQDN empty.
									if (entry.Attributes["DNShostname"] != null && entry.Attributes["DNShostname"][0] != null)
									{
										dnsHostname = entry.Attributes["DNShostname"][0].ToString().Trim().ToLowerInvariant();
									}
								}
								catch
								{
									dnsHostname = string.Empty;
								}

								var osName = string.Empty;
								try
								{
									var osNameAttribute = entry.Attributes["operatingSystem"];
									if (osNameAttribute != null && osNameAttribute.Count > 0)
									{
										osName = osNameAttribute[0].ToString().ToLowerInvariant().Trim();
									}
								}
								catch (Exception ex) { Logger.DBG(ex, "Error checking operating system via Adsi"); }

								var ok = true;
								if (entry.Attributes["userAccountControl"] != null && entry.Attributes["userAccountControl"].Count > 0)
								{
									// Bit 0x0002 of userAccountControl is Active Directory's
									// account-disabled flag. For example, 4098 (4096+2) marks the
									// computer disabled, while 4096 leaves ok true. A missing
									// attribute counts as enabled.
									ok = (Convert.ToInt32(entry.Attributes["userAccountControl"][0]) & 0x0002) == 00;
								}

								// Disabled computers are skipped only when this server's SADDCOMP
								// setting is off.
								if (!thisServer.SADDCOMP && !ok)
								{
									Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, entry.DistinguishedName + " is disabled in Active Directory, and service " + _scanConfig.ThisServer + " is configured to prevent scanning of disabled computers", LoggingType.Instance);
									continue;
								}

								// Matched on the lowercased OS text; an empty or missing OS falls
								// into the non-Windows branch.
								if (osName.Contains("windows") || osName.Contains("hyper-v"))
								{ //Windows Operating system
									var eachAsset = _assetFactory.Create();
									eachAsset.AssetName = MyStrings.Left(entry.Attributes["cn"][0].ToString(), 15);
									eachAsset.Domain = domain;
									eachAsset.LoggedOn = _dateTimeService.GetDatabaseDateTime();
									eachAsset.FQDN = dnsHostname;

									eachAsset.ScanMethod = ScanMethod.AdsiPathScan;
									eachAsset.ScanMethodDescription = path;
									eachAsset.ScannedBy = ScannedBy.ScheduledAdsi;

									// Replaces any default credentials with the domain's Windows
									// credentials.
									eachAsset.Credentials.ClearAll();
									eachAsset.Credentials.Add(credentials);
									eachAsset.AssetUnique = eachAsset.Domain + "\\" + eachAsset.AssetName + "\\" + _scanConfig.SiteId;
									// OU is the DN after its first comma, e.g.
									// "CN=PC01,OU=Sales,DC=corp,DC=com" gives
									// "OU=Sales,DC=corp,DC=com". With no comma, IndexOf returns
									// -1, so ouIndex is 0 and OU is left unset.
									var ouIndex = entry.DistinguishedName.IndexOf(",", StringComparison.Ordinal) + 1;
									if (ouIndex != 0) { eachAsset.OU = entry.DistinguishedName.Substring(ouIndex); }

									if (eachAsset.AssetName != string.Empty)
									{
										Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, "Adding Windows " + eachAsset.AssetUnique + " to queue", LoggingType.Instance);
										_scanProgressManager.Value.AddComputerToQueue(eachAsset, false);
									}
									else
									{
										Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, "Skipping Windows without name", LoggingType.Instance);
									}
								}
								else
								{   //Non-Windows (Linux, Router etc.)

									// Tries cn as an address first and then the DNS hostname. An
									// entry resolving to neither is not recorded or queued.
									var nonWinIp = entry.Attributes["cn"][0].ToString().GetIpAddress();
									if (nonWinIp == string.Empty && dnsHostname != string.Empty)
										nonWinIp = dnsHostname.GetIpAddress();

									if (nonWinIp != string.Empty)
									{
										Logger.LogSection(LogSection.ADSISchedule, LogLevel.Verbose, "Adding/updating AD data for non-Windows asset with IP address " + nonWinIp + ".", LoggingType.Instance);

										bool macFound;
										// MAC text is normalised from hyphens to colons, e.g.
										// "AA-BB-CC" becomes "AA:BB:CC".
										var mac = MacAddressHelper.GetMacAddress(System.Net.IPAddress.Parse(nonWinIp), out macFound, 3, false).Replace('-', ':');

										var computerName = MyStrings.Left(entry.Attributes["cn"][0].ToString(), 15);
										var adComputerId = 0;
										// The context wraps the schedule's shared connection
										// rather than opening a new one.
										using (var context = new DbContextFactory().Create(dbConnection))
										{
											adComputerId = _adComputerManager.AddNonWindowsComputer(nonWinIp, mac, computerName, domain, context);
										}

										// The directory lookup runs only for a positive id and on
										// its own new connection.
										if (adComputerId > 0)
										{
											using (var connectionForThisScope = _db.NewDbConnection())
											{
												_activeDirectory.ComputerLookup(computerName, domain, adComputerId.ToString(), null, connectionForThisScope);
											}
										}

										// Queued whether or not the AD record was added.
										RescanQueue.QueueIpScan(nonWinIp, ScanMethod.AdsiPathScan, path, false, true, false);
									}
								}
							}
							catch (Exception ex)
							{
								// Per-entry catch, so one malformed entry does not end the
								// enumeration.
								Logger.Info("Error getting properties during enqueue schedule adsi path " + ex.Message + "\r\n" + ex.StackTrace);
							}
						}
					}
				}

				// searchResultEntries starts as an empty list. It is still empty when validation
				// failed and no search ran, so that case is diagnosed here as well.
				if (_interrupt == false && searchResultEntries?.Count == 0)
				{
					if (string.IsNullOrEmpty(connectionUsernamePassword.UserName) && !credentials.Any(e => e.Username != null && e.Username.Contains('\\') && e.Username.StartsWith(domainNetbios, StringComparison.InvariantCultureIgnoreCase)))
					{ //if username is empty and no credential works for domain
						DbLogging.LogToDB(ScanningErrorType.Credential, "No potentially correct credentials defined for Domain: " + domainForLogging.NetbiosName, _scanConfig.ThisServer);
						scanStatus = "No potentially correct credentials";
					}

					// The connection conclusion runs when validation failed or connection attempts
					// were recorded in allcredential.
					if (!validateOk || allcredential.Count > 0)
					{
						AdMethods.LdapScanConclusion(domainForLogging, allcredential, ScanningErrorType.AdConnection, _scanConfig, ref scanStatus);
					}
				}
			}
		}
		catch (Exception ex)
		{
			// The exception message becomes the status that ADSISchedule saves as ErrorText.
			Logger.Info("Error during enqueue schedule adsi path: " + domainForLogging.DnsName + " " + ex.Message);
			scanStatus = ex.Message;
		}
	}
}
