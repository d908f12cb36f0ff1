/*
 * Runs the scan server's HTTPS listener and answers each request by URL path: status and cache
 * pages, zipped configuration, uploaded scan packages on /push, and agent traffic on /lsagent.
 * WaitForCompletion starts the server, records whether it fell back to plain HTTP, hooks
 * HandleHttpsEvent to the server's ProcessRequest event and blocks until cancellation. Uploaded
 * packages go through CopyStreamFast, DecompressScanStream and ReadAllStreamBytes before
 * ParseScanInfo queues them on the shared push wait queue. Agent requests go to HandleEchoRequest,
 * whose chosen status code then decides the text HandleHttpsEvent writes back. Shared queues and
 * thread lists are only read under their own locks, and low memory on either upload path raises a
 * notification.
 */
using Ralvorix.EF.Toolkit;
using Ralvorix.FeatureToggles;
using PrineMex.BL;
using PrineMex.BL.Deployment;
using PrineMex.BL.Echo;
using PrineMex.BL.Echo.Comm;
using PrineMex.BL.Echo.Enums;
using PrineMex.BL.Echo.Exceptions;
using PrineMex.BL.HTTP;
using PrineMex.Domain.Echo;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.DL.Toolkit;
using PrineMex.IBL;
using PrineMex.IBL.Helper;
using PrineMex.Logging;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Zipping;
using PrineMex.Queue;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;


/// <summary>
/// Serves as the IScanInfoReader through the public ParseScanInfo; the other public entry point,
/// WaitForCompletion, owns the server's lifetime.
/// </summary>
internal sealed class ListenerService : IScanInfoReader
{
    /// <summary>
    /// All ten injected collaborators are null-checked in the constructor, so every method here can
    /// use them without further checks.
    /// </summary>
    private readonly IScanConfig _scanConfig;
    private readonly IEchoManager _echoManager;
    private readonly IComputerWaitQueue _computerWaitQueue;
    private readonly IIpWaitQueue _ipWaitQueue;
    private readonly IThreadListManager _threadListManager;
    private readonly IPushWaitQueueManager _pushWaitQueueManager;
    private readonly IDB _db;
    private readonly ISystemInfoHelper _systemInfoHelper;
    private readonly ILocalInstallationNotificationManager _localInstallationNotificationManager;
    private readonly IDbContextFactory _dbContextFactory;
    /// <summary>
    /// Written once in WaitForCompletion after the server starts and read by every request; while
    /// true, requests over plain HTTP are answered instead of being dropped.
    /// </summary>
    private bool _isFallBackServer = false;
    /// <summary>
    /// Lower and upper bounds for the MaxListenThreads app setting; MaxThreads is the value used
    /// when that setting is missing or not an integer.
    /// </summary>
    private readonly int MinimumAllowedListenerThreads = 1;
    private readonly int MaximumAllowedListenerThreads = 255;
    private readonly int MaxThreads = 10;

    public ListenerService(IScanConfig scanConfig, IEchoManager echoManager,
        IComputerWaitQueue computerWaitQueue, IIpWaitQueue ipWaitQueue,
        IThreadListManager threadListManager, IPushWaitQueueManager pushWaitQueueManager,
        IDB db, ISystemInfoHelper systemInfoHelper, ILocalInstallationNotificationManager localInstallationNotificationManager,
        IDbContextFactory dbContextFactory)
    {
        // Checks run in parameter order, so the ArgumentNullException names the first null
        // argument.
        _scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        _echoManager = echoManager ?? throw new ArgumentNullException(nameof(echoManager));
        _computerWaitQueue = computerWaitQueue ?? throw new ArgumentNullException(nameof(computerWaitQueue));
        _ipWaitQueue = ipWaitQueue ?? throw new ArgumentNullException(nameof(ipWaitQueue));
        _threadListManager = threadListManager ?? throw new ArgumentNullException(nameof(threadListManager));
        _pushWaitQueueManager = pushWaitQueueManager ?? throw new ArgumentNullException(nameof(pushWaitQueueManager));
        _db = db ?? throw new ArgumentNullException(nameof(db));
        _systemInfoHelper = systemInfoHelper ?? throw new ArgumentNullException(nameof(systemInfoHelper));
        _localInstallationNotificationManager = localInstallationNotificationManager ?? throw new ArgumentNullException(nameof(localInstallationNotificationManager));
        _dbContextFactory = dbContextFactory ?? throw new ArgumentNullException(nameof(dbContextFactory));
    }

    /// <summary>
    /// Blocks the calling thread until the token is cancelled; any exception, including a failure
    /// to start, is logged at Info and swallowed, so the method simply returns.
    /// </summary>
    public void WaitForCompletion(CancellationToken cancelToken)
    {
        try
        {
            // Sets invariant culture on the thread running this method, so formatting done on it
            // does not depend on the machine's regional settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            int maxNumberOfListeningThreads = MaxThreads;

            int result;
            // Clamps the setting into 1..255: "0" becomes 1, "300" becomes 255, "40" stays 40, and
            // "abc" fails to parse and leaves the default of 10 without a log line.
            if (int.TryParse(ConfigurationManager.AppSettings["MaxListenThreads"], out result))
            {
                maxNumberOfListeningThreads = Math.Min(MaximumAllowedListenerThreads, Math.Max(MinimumAllowedListenerThreads, result));
                Logger.DBG($"Set maximum allowed listener threads to {maxNumberOfListeningThreads}");
            }

            var httpsServer = new HttpsServer(_scanConfig, _scanConfig.ListenPort, maxNumberOfListeningThreads);

            try
            {
                httpsServer.Start();

                // Read after Start and before the handler is attached, so the first request
                // handled already sees the final fallback flag.
                _isFallBackServer = httpsServer.IsFallback;

                httpsServer.ProcessRequest += HandleHttpsEvent;

                // The token's wait handle is signalled on cancellation, which is what releases
                // this wait.
                cancelToken.WaitHandle.WaitOne();

                // The handler is detached before the server is disposed in the finally block
                // below.
                httpsServer.ProcessRequest -= HandleHttpsEvent;
            }
            finally
            {
                // Runs even if Start throws, so a half-started server is always disposed.
                httpsServer.Dispose();
            }
        }
        catch (PlatformNotSupportedException ex)
        {
            // Logged on its own with a hint about the HTTP service; every other exception falls to
            // the general handler below.
            Logger.Info(ex, "Could not start listener, make sure the HTTP service is running.");
        }
        catch (Exception e)
        {
            Logger.Info(e, "Error during do listen");
        }
    }

    /// <summary>
    /// Serves one request: drops it silently when unlicensed or insecure, otherwise writes an
    /// answer chosen by path; failures are logged with the remote address and turned into
    /// HandleRequestError, and the response is always closed.
    /// </summary>
    private void HandleHttpsEvent(HttpListenerContext context)
    {
        // A null context can't be answered at all, so it is only logged; the finally block below
        // is not reached from here.
        if (context == null)
        {
            Logger.Error("Error: no http listener context given for HandleHttpsEvent.");

            return;
        }

        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        string remoteAddress = request.UserHostAddress;

        try
        {
            // Returns without a body; the finally block still closes the response, so the client
            // gets an empty reply with the listener's default status of 200.
            if (!_scanConfig.LicenseCache.HasLicense)
            {
                return;
            }

            // Unless the server is running as the fallback, requests that did not arrive over
            // HTTPS get the same empty reply.
            if (!_isFallBackServer && !request.IsSecureConnection)
            {
                return;
            }

            // Text answers go through this writer; the /config branch instead writes its bytes
            // straight to the same OutputStream.
            using var writer = new StreamWriter(response.OutputStream);
            {
                // AbsolutePath excludes the query string, and lowering it makes routing
                // case-insensitive: "/PUSH?x=1" takes the "/push" branch.
                string absolutePathLowerInvariant = request.Url.AbsolutePath.ToLower();
                switch (absolutePathLowerInvariant)
                {
                    case "/":
                        // The queue status page is only built when the configuration allows it;
                        // otherwise the body is a single dash.
                        if (_scanConfig.ShowQueueStatus)
                        {
                            string webPage = CreateWebPage();
                            writer.Write(webPage);
                        }
                        else
                        {
                            writer.WriteLine("-");
                        }
                        break;

                    // upload a .zip file through web
                    case "/push":
                        // Answers "OK" whatever ParseScanInfo returns, including null for low
                        // memory or an empty body, and also when the package was a duplicate and
                        // not queued.
                        ParseScanInfo(request.InputStream, request.RemoteEndPoint.Address.ToString());
                        writer.WriteLine("OK");
                        break;

                    case "/lsagent":
                        // Agent traffic is only handled when the license grants feature access;
                        // otherwise the request gets 403 with a short text.
                        if (_scanConfig.LicenseCache.License.HasAccessToFeatures())
                        {
                            Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, "Handling incoming request from LsAgent.");
                            // HandleEchoRequest sets the status code and may send its own body;
                            // the line below maps 503 to the low-memory text, 500 to the
                            // save-failed text and any other code to "OK".
                            HandleEchoRequest(request.InputStream, response, remoteAddress);

                            //If asset has not been imported into database, but, waiting for processing, the response should not be "OK"
                            writer.WriteLine(response.StatusCode == (int)HttpStatusCode.ServiceUnavailable ? $"Scan server {_scanConfig.ThisServer} failed to process the LsAgent scan(s) directly via the scan server. Try to increase the memory of the scan server or redirect the LsAgent files to another scan server." : response.StatusCode == (int)HttpStatusCode.InternalServerError ? $"Scan server {_scanConfig.ThisServer} failed to save the LsAgent scan(s)." : "OK");
                        }
                        else
                        {
                            response.StatusCode = (int)HttpStatusCode.Forbidden;
                            writer.WriteLine("outdated unlimited asset license");
                            Logger.LogSection(LogSection.License, LogLevel.Debug, "Skipping LsAgent scan due to outdated unlimited asset license...");
                        }
                        break;

                    // Get service startup configuration.
                    case "/config":

                        // The zipped configuration is copied to the output as raw bytes, and its
                        // memory stream is disposed once written.
                        using (MemoryStream configStream = _scanConfig.GetMemConfigZippedStream())
                        {
                            configStream.WriteTo(response.OutputStream);
                        }
                        break;

                    // Get cache statistics
                    case "/cache":
                        string cacheOverviewPage = CreateCacheOverviewPage();
                        writer.Write(cacheOverviewPage);
                        break;

                    default:
                        // Any other path gets 404 with a plain-text body.
                        response.StatusCode = (int)HttpStatusCode.NotFound;
                        writer.WriteLine("invalid url");
                        break;
                }
                // Flushes the writer's buffered text into the output before the finally block
                // closes the response.
                writer.Close();
            }
        }
        catch (Exception ex)
        {
            // The log line keeps the remote address and exception; the thrown HandleRequestError
            // is built without them.
            Logger.Error(remoteAddress + " " + ex.Message, ex);
            throw new HandleRequestError();
        }
        finally
        {
            // Closing here sends the response on every path through the try, including the early
            // returns for a missing license or an insecure connection.
            context.Response.Close();
        }
    }

    /// <summary>
    /// Parses the agent's request body and acts on its Action, recording the outcome in
    /// response.StatusCode; only GetAssetStatus, GetConfig and GetInstallerFile build a reply body
    /// through Comm.SendResponse.
    /// </summary>
    private void HandleEchoRequest(Stream receiveStream, HttpListenerResponse response, string remoteAddress)
    {
        var responseParameters = new Dictionary<RequestParam, string>();
        var responseFiles = new Dictionary<RequestFile, byte[]>();
        EchoAssetStatus lsagentLicenseStatus = EchoAssetStatus.Valid;

        Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, "Parsing variables from request.");

        // A null result ends the method with the status untouched, so the caller answers with the
        // default 200 and "OK".
        RequestVariable requestVariable = _echoManager.FillVariables(receiveStream, remoteAddress);

        if (requestVariable == null)
        {
            return;
        }

        try
        {
            // Action values not listed in this switch also leave the status code as it was.
            switch (requestVariable.Action)
            {
                case RequestAction.NoAction:
                    response.StatusCode = (int)HttpStatusCode.OK; //OK
                    break;

                case RequestAction.GetAssetStatus:

                    // The database context lives only while the status is looked up and is
                    // disposed before the reply is sent.
                    using (var dbContext = new DbContextFactory().Create())
                    {
                        EchoAssetStatus assetStatus = _echoManager.GetEchoAssetStatus(requestVariable.AssetKey, dbContext);

                        Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Assetstatus for asset {requestVariable.AssetKey}: {assetStatus}.");
                        // The status is sent as its enum name text, as the single Status
                        // parameter, with no files.
                        responseParameters.Add(RequestParam.Status, assetStatus.ToString());
                    }

                    Comm.SendResponse(response, HttpStatusCode.OK, responseParameters, responseFiles);
                    break;

                // A connecting asset requests the Echo config (scan interval)
                case RequestAction.GetConfig:
                    if (lsagentLicenseStatus == EchoAssetStatus.Valid)
                    {
                        LsAgentConfig lsAgentScanConfig = _echoManager.GetEchoConfig(requestVariable.AssetKey, requestVariable.OperatingSystem);

                        byte[] configFile = lsAgentScanConfig.Config;
                        // An empty config sets 204 first, but the config is still added and
                        // SendResponse is still called with OK below.
                        if (configFile.Length == 0)
                        {
                            response.StatusCode = (int)HttpStatusCode.NoContent;
                        }

                        Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Config for asset {requestVariable.AssetKey} found.");

                        responseFiles.Add(RequestFile.Config, configFile);

                        // The second config format is optional and is only attached when present.
                        if (lsAgentScanConfig.ConfigV2 != null)
                        {
                            responseFiles.Add(RequestFile.ConfigV2, lsAgentScanConfig.ConfigV2);
                        }

                        Comm.SendResponse(response, HttpStatusCode.OK, responseParameters, responseFiles);
                    }
                    else
                    {
                        response.StatusCode = (int)HttpStatusCode.NoContent;
                    }
                    break;

                // Client requested the latest executable file for the current OS
                case RequestAction.GetInstallerFile:
                    // With group updates switched on, the installer is only sent when the agent's
                    // group has AutoUpdate set; with the toggle off, the branch further down skips
                    // that group lookup.
                    if (FeatureTogglesProvider.IsLsAgentGroupUpdateEnabled)
                    {
                        try
                        {
                            // Doubles single quotes so the key stays inside the quoted SQL
                            // literal: ab'c becomes ab''c.
                            string assetKey = $"{requestVariable.AssetKey}".Replace("'", "''");
                            // If no row matches, ExecuteScalar's null can't be unboxed to Guid and
                            // the cast throws; the catch below logs a warning and the status stays
                            // as it was.
                            Guid agentGroupId = (Guid)_db.ExecuteScalar($"SELECT LsAgentGroupID FROM dbo.tblLsAgentAsset WHERE LsAgentAssetID = '{assetKey}'");
                            bool isAutoUpdate = (bool)_db.ExecuteScalar($"SELECT AutoUpdate FROM dbo.tblLsAgentGroup WHERE LsAgentGroupID = '{agentGroupId}'");

                            if (lsagentLicenseStatus == EchoAssetStatus.Valid && isAutoUpdate)
                            {
                                Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Getting installer for {requestVariable.OperatingSystem}.");

                                byte[] installerFile = _echoManager.GetInstallerFile(requestVariable.OperatingSystem);

                                // When no installer exists for the operating system, nothing is
                                // sent and the status stays unchanged.
                                if (installerFile != null)
                                {
                                    Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Sending {requestVariable.OperatingSystem} installer.");

                                    responseFiles.Add(RequestFile.AgentDll, installerFile);
                                    Comm.SendResponse(response, HttpStatusCode.OK, responseParameters, responseFiles);
                                }
                            }
                            else
                            {
                                // Auto-update switched off for the group answers 204 with no body.
                                response.StatusCode = (int)HttpStatusCode.NoContent;
                            }
                        }
                        catch (Exception e)
                        {
                            // Covers database lookups and installer retrieval alike; the warning
                            // is logged and no status code is set.
                            Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Warn, "Unable to get LsAgent groups auto-update information: " + e.Message);
                        }
                    }
                    else
                    {
                        if (lsagentLicenseStatus == EchoAssetStatus.Valid)
                        {
                            Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Getting installer for {requestVariable.OperatingSystem}.");

                            byte[] installerFile = _echoManager.GetInstallerFile(requestVariable.OperatingSystem);

                            if (installerFile != null)
                            {
                                Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Sending {requestVariable.OperatingSystem} installer.");

                                responseFiles.Add(RequestFile.AgentDll, installerFile);
                                Comm.SendResponse(response, HttpStatusCode.OK, responseParameters, responseFiles);
                            }
                        }
                        else
                        {
                            response.StatusCode = (int)HttpStatusCode.NoContent;
                        }
                    }
                    break;

                // Client sent a zipped RalvorixScanXmlFile
                case RequestAction.SendFile:

                    // The asset limit is checked on a connection of its own; at the limit, break
                    // leaves the switch with 200, the using block disposes the connection, and the
                    // scan is not saved.
                    using (var connectionerf = _db.NewDbConnection())
                    {
                        _db.OpenConn(connectionerf);
                        if (_scanConfig.IsOverAssetLimit(connectionerf))
                        {
                            Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Asset limit reached, data not saved for asset {requestVariable.AssetKey}.");
                            response.StatusCode = (int)HttpStatusCode.OK; //OK. Asset limit reached, data not save.
                            break;
                        }
                    }

                    Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Checking if server has sufficient memory (500MB). LsAgent AssetKey: {requestVariable.AssetKey}.");

                    // Low memory answers 503 and raises the high-memory notification; the caller
                    // turns 503 into the text advising more memory or another scan server.
                    if (!_systemInfoHelper.IsEnoughMemoryAvailable(Logger.Info))
                    {
                        Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Server has insufficient memory. LsAgent AssetKey: {requestVariable.AssetKey}.");
                        response.StatusCode = (int)HttpStatusCode.ServiceUnavailable;

                        NotifyAndLogHighMemoryUsageForLsAgent();
                    }
                    else
                    {
                        Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Server has sufficient memory. LsAgent AssetKey: {requestVariable.AssetKey}.");

                        if (lsagentLicenseStatus == EchoAssetStatus.Valid)
                        {
                            Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Debug, $"Processing scanfile. LsAgent AssetKey:{requestVariable.AssetKey}.");

                            // The uploaded scan is decompressed in memory before saving; a
                            // non-null saved file answers 200, a null one answers 204.
                            byte[] decompressedScanFile = requestVariable.ScanFile.ToArray().Decompress();
                            var echoFile = _echoManager.SaveEchoFile(decompressedScanFile, requestVariable.AssetKey, LsAgentScanSource.Update);

                            response.StatusCode = echoFile != null ? (int)HttpStatusCode.OK : (int)HttpStatusCode.NoContent;
                        }
                        else
                        {
                            response.StatusCode = (int)HttpStatusCode.NoContent;
                        }
                    }
                    break;

                // Requests whose action is Error or NotSet are answered with 204 and no body.
                case RequestAction.Error:
                case RequestAction.NotSet:
                    response.StatusCode = (int)HttpStatusCode.NoContent;
                    break;
            }
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.EchoManager_Listen, LogLevel.Warn, ex, remoteAddress + " " + ex.Message);
            // Only SendFile failures become 500, which the caller turns into the save-failed text;
            // failures of other actions keep whatever status was already set.
            if (requestVariable.Action == RequestAction.SendFile)
            {
                response.StatusCode = (int)HttpStatusCode.InternalServerError;
            }
        }
    }

    /// <summary>
    /// Builds the queue status page as HTML; each shared queue or thread list is read under its own
    /// lock, one at a time and never nested, so the figures are separate snapshots taken moments
    /// apart.
    /// </summary>
    private string CreateWebPage()
    {
        var outputHtml = new StringBuilder();
        outputHtml.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
        outputHtml.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
        outputHtml.AppendLine("<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\"/><meta name=\"robots\" content=\"noindex,follow\"/></head>");
        outputHtml.AppendLine("<body>");
        outputHtml.AppendLine("<font size=2 face=\"Verdana, Arial, Helvetica, sans-serif\">");
        outputHtml.AppendLine("<strong>Prinemex " + _scanConfig.ServiceVersion + "</strong>");
        outputHtml.AppendLine("<br><br>");
        outputHtml.AppendLine(_scanConfig.LicenseCache.License.ToString());
        outputHtml.AppendLine("<br>");
        outputHtml.AppendLine("Total assets scanned: <strong>" + _scanConfig.TotalProcessed + "</strong>");
        outputHtml.AppendLine("<br><br>");
        outputHtml.AppendLine("<table border=0 cellspacing=4 cellpadding=4>");
        outputHtml.AppendLine("<tr>");
        // The push queue count is read under the same lock that ParseScanInfo uses when enqueuing.
        lock (_pushWaitQueueManager.LockPushWaitQueue)
        {
            outputHtml.AppendLine("<td valign=top><strong>LsPush queue: " + _pushWaitQueueManager.PushWaitQueue.Count + "</strong></td><td></td><td></td>");
        }
        // Deployment counts are gathered before any of the page's locks are taken, and only the
        // finished numbers are used here.
        DeploymentQueueCounts deploymentCounts = GetDeploymentCountsThreadSafe();
        outputHtml.AppendLine("</tr><tr>");
        outputHtml.AppendLine("<td valign=top><strong>Deployment schedules: " + deploymentCounts.GetScheduleCount() + "</strong></td><td></td><td></td>");
        outputHtml.AppendLine("</tr><tr>");
        outputHtml.AppendLine("<td valign=top><strong>Assets in deployment queue: " + deploymentCounts.GetRunNowCount() + "</strong></td><td></td><td></td>");
        outputHtml.AppendLine("</tr><tr>");
        outputHtml.AppendLine("<td valign=top><strong>Active deployments: " + deploymentCounts.GetPackageScheduleCount() + "</strong></td><td></td><td></td>");
        outputHtml.AppendLine("</tr><tr>");
        outputHtml.AppendLine("<td valign=top><strong>Deployment processes: " + deploymentCounts.GetPackageProcessCount() + "</strong></td><td></td><td></td>");
        outputHtml.AppendLine("</tr>");
        outputHtml.AppendLine("</tr><tr>");

        outputHtml.AppendLine("<tr>");
        // Both computer queue counts are read under one lock, so they describe the same moment.
        lock (_computerWaitQueue.LockObject)
        {
            outputHtml.AppendLine("<td valign=top><strong>Computer priority queue: " + _computerWaitQueue.GetCount(ComputerQueue.PriorityQueue) + "</strong></td>");
            outputHtml.AppendLine("<td valign=top><strong>Computer queue: " + _computerWaitQueue.GetCount(ComputerQueue.NormalQueue) + "</strong></td>");
        }
        lock (_threadListManager.LockMyThreadList)
        {
            outputHtml.AppendLine("<td valign=top><strong>Scans running: " + _threadListManager.MyThreadList.Count + "</strong></td>");
        }
        lock (_ipWaitQueue.LockObject)
        {
            // This cell is left open and closed by the IP scans line below, so the IP queue count
            // and the running IP scans share one table cell.
            outputHtml.AppendLine("<td valign=top><strong>IP scanning queue: " + _ipWaitQueue.Count + "<br>");
        }
        lock (_threadListManager.LockIpThreadList)
        {
            outputHtml.AppendLine("IP scans running: " + _threadListManager.IpThreadList.Count + "</strong></td>");
        }
        outputHtml.AppendLine("</tr>");
        outputHtml.AppendLine("<tr>");
        // Lists queued assets as logon name plus domain\name, HTML-encoded; normal-queue entries
        // flagged ScanOnIP show the IP address instead of the domain and name.
        lock (_computerWaitQueue.LockObject)
        {
            outputHtml.AppendLine("<td valign=top>");
            foreach (ScanningAsset scanningAsset in _computerWaitQueue.GetEnumerator(ComputerQueue.PriorityQueue))
            {
                outputHtml.AppendLine(WebUtility.HtmlEncode(scanningAsset.LoggedOn + " " + scanningAsset.Domain + "\\" + scanningAsset.AssetName) + "<br>");
            }
            outputHtml.AppendLine("</td>");
            outputHtml.AppendLine("<td valign=top>");
            foreach (ScanningAsset scanningAsset in _computerWaitQueue.GetEnumerator(ComputerQueue.NormalQueue))
            {
                if (scanningAsset.ScanOnIP)
                {
                    outputHtml.AppendLine(WebUtility.HtmlEncode(scanningAsset.LoggedOn + " " + scanningAsset.IpAddress) + "<br>");
                }
                else
                {
                    outputHtml.AppendLine(WebUtility.HtmlEncode(scanningAsset.LoggedOn + " " + scanningAsset.Domain + "\\" + scanningAsset.AssetName) + "<br>");
                }
            }
            outputHtml.AppendLine("</td>");
        }
        lock (_threadListManager.LockMyThreadList)
        {
            outputHtml.AppendLine("<td valign=top>");
            // One line per running scan thread, showing the thread name HTML-encoded.
            for (int i = 0; i <= _threadListManager.MyThreadList.Count - 1; i++)
            {
                outputHtml.AppendLine(WebUtility.HtmlEncode(_threadListManager.MyThreadList[i].TheThread.Name) + "<br>");
            }
            outputHtml.AppendLine("</td>");
        }
        lock (_threadListManager.LockIpThreadList)
        {
            outputHtml.AppendLine("<td valign=top>");
            for (int i = 0; i <= _threadListManager.IpThreadList.Count - 1; i++)
            {
                outputHtml.AppendLine(_threadListManager.IpThreadList[i].TheThread.Name + "<br>");
            }
            outputHtml.AppendLine("</td>");
        }
        outputHtml.AppendLine("</tr>");
        outputHtml.AppendLine("</table>");
        outputHtml.AppendLine("</font>");
        outputHtml.AppendLine("</body>");

        return outputHtml.ToString();
    }

    /// <summary>
    /// Immutable snapshot of four deployment list sizes, so the page can print them after every
    /// lock has been released.
    /// </summary>
    private struct DeploymentQueueCounts
    {
        private readonly int _scheduleCount;
        private readonly int _runNowCount;
        private readonly int _schedulePackageCount;
        private readonly int _packageProcessCount;

        public DeploymentQueueCounts(int scheduleCount, int runNowCount, int schedulePackageCount, int packageProcessCount)
        {
            _scheduleCount = scheduleCount;
            _runNowCount = runNowCount;
            _schedulePackageCount = schedulePackageCount;
            _packageProcessCount = packageProcessCount;
        }

        public int GetScheduleCount()
        {
            return _scheduleCount;
        }

        public int GetRunNowCount()
        {
            return _runNowCount;
        }

        public int GetPackageScheduleCount()
        {
            return _schedulePackageCount;
        }

        public int GetPackageProcessCount()
        {
            return _packageProcessCount;
        }
    }

    /// <summary>
    /// Reads the four deployment list sizes from ServiceStart.ScanConfig rather than the injected
    /// config; the V2 path reads each list under its own lock, one lock at a time.
    /// </summary>
    private DeploymentQueueCounts GetDeploymentCountsThreadSafe()
    {
        IScanConfig scanConfig = ServiceStart.ScanConfig;

        int scheduleCount;
        int runNowCount;
        int schedulePackageCount;
        int packageProcessCount;

        if (FeatureTogglesProvider.UseDeploymentsV2)
        {
            PackageDeploymentQueuesV2 queues = scanConfig.PackageDeploymentQueuesV2;

            lock (queues.DeploymentRunNowListLock)
            {
                runNowCount = queues.DeploymentRunNowList.Count;
            }

            lock (queues.DeploymentScheduleListLock)
            {
                scheduleCount = queues.DeploymentScheduleList.Count;
            }

            lock (queues.PackageScheduleListLock)
            {
                schedulePackageCount = queues.PackageScheduleList.Count;
            }

            lock (queues.PackageProcessListLock)
            {
                packageProcessCount = queues.PackageProcessList.Count;
            }
        }
        else
        {
            // On the legacy path the counts are read directly, without this method taking any
            // lock.
            scheduleCount = scanConfig.DeploymentScheduleList.Count;
            runNowCount = scanConfig.DeploymentRunNowList.Count;
            schedulePackageCount = scanConfig.PackageScheduleList.Count;
            packageProcessCount = scanConfig.PackageProcessList.Count;
        }

        return new DeploymentQueueCounts(scheduleCount, runNowCount, schedulePackageCount, packageProcessCount);
    }

    /// <summary>
    /// Builds the cache statistics page: one table row per cache with its name, serialized size and
    /// item count, plus inline style and a script so rows can be sorted by any column.
    /// </summary>
    private string CreateCacheOverviewPage()
    {
        var outputHtml = new StringBuilder();
        outputHtml.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
        outputHtml.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
        outputHtml.AppendLine("<head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\"/>");
        // css for the sorting
        outputHtml.AppendLine(@"<style>
                            table {
  border-spacing: 0;
  border: 1px solid #ddd;
}

th {
  cursor: pointer;
}

th, td {
  text-align: left;
  padding: 16px;
}

/*.jsonColumn{
  max-width: 250px;
  word-wrap: break-word;
}*/

tr:nth-child(even) {
  background-color: #f2f2f2
}</style>");
        // js for the sorting
        outputHtml.AppendLine(@"<script>function sortTable(tableClass, n) {
  var table, rows, switching, i, x, y, shouldSwitch, dir, switchcount = 0;

  table = document.getElementsByClassName(tableClass)[0];
  switching = true;
  dir = ""asc"";
  while (switching) {
      switching = false;
      rows = table.getElementsByTagName(""TR"");
      for (i = 1; i < (rows.length - 1); i++) {
          shouldSwitch = false;
          x = rows[i].getElementsByTagName(""TD"")[n];
          y = rows[i + 1].getElementsByTagName(""TD"")[n];
          var xContent = (isNaN(x.innerHTML)) 
              ? (x.innerHTML.toLowerCase() === '-')
                    ? 0 : x.innerHTML.toLowerCase()
              : parseFloat(x.innerHTML);
          var yContent = (isNaN(y.innerHTML)) 
              ? (y.innerHTML.toLowerCase() === '-')
                    ? 0 : y.innerHTML.toLowerCase()
              : parseFloat(y.innerHTML);
          if (dir == ""asc"") {
              if (xContent > yContent) {
                  shouldSwitch= true;
                  break;
              }
          } else if (dir == ""desc"") {
              if (xContent < yContent) {
                  shouldSwitch= true;
                  break;
              }
          }
      }
      if (shouldSwitch) {
          rows[i].parentNode.insertBefore(rows[i + 1], rows[i]);
          switching = true;
          switchcount ++;      
      } else {
          if (switchcount == 0 && dir == ""asc"") {
              dir = ""desc"";
              switching = true;
          }
      }
   }
}</script>");
        outputHtml.AppendLine("</head>");
        outputHtml.AppendLine("<body>");
        outputHtml.AppendLine("<font size=2 face=\"Verdana, Arial, Helvetica, sans-serif\">");
        outputHtml.AppendLine("<strong>Prinemex " + _scanConfig.ServiceVersion + "</strong>");
        outputHtml.AppendLine("<br>");
        outputHtml.AppendLine("Cache overview");
        outputHtml.AppendLine("<br>");
        outputHtml.AppendLine("<table class=\"myTable\" border=0 cellspacing=4 cellpadding=4>");
        // Clicking a header calls sortTable with that column index; the script bubble-sorts the
        // rows below the header, compares numbers numerically, treats "-" as 0 and turns to
        // descending when an ascending pass makes no swaps.
        outputHtml.AppendLine("<tr><th onclick=\"sortTable('myTable',0)\">Cache Name</th><th onclick=\"sortTable('myTable',1)\">Cache Memory Size (Bytes)</th><th onclick=\"sortTable('myTable',2)\">Cache Item Count</th></tr>");

        // Some caches expose CachedItems and others GetData(); CacheToCsv takes either as an
        // enumerable.
        outputHtml.AppendLine(CacheToCsv("AwsScanningRegions", _scanConfig.AwsScanningRegions.CachedItems));
        outputHtml.AppendLine(CacheToCsv("AzureScanningTargetCache", _scanConfig.AzureScanningTargetCache.CachedItems));
        outputHtml.AppendLine(CacheToCsv("HtblAgentOptions", _scanConfig.HtblAgentOptions.GetData()));
        outputHtml.AppendLine(CacheToCsv("HtblEmailAccounts", _scanConfig.HtblEmailAccounts.GetData()));
        outputHtml.AppendLine(CacheToCsv("HtblEmailFilters", _scanConfig.HtblEmailFilters.GetData()));
        outputHtml.AppendLine(CacheToCsv("HtblEmailTemplates", _scanConfig.HtblEmailTemplates.GetData()));
        outputHtml.AppendLine(CacheToCsv("HtblFooterAttachements", _scanConfig.HtblFooterAttachements.GetData()));
        outputHtml.AppendLine(CacheToCsv("IntuneScanningTargetCache", _scanConfig.IntuneScanningTargetCache.CachedItems));
        outputHtml.AppendLine(CacheToCsv("Office365V2ScanningTargetCache", _scanConfig.Office365V2ScanningTargetCache.CachedItems));
        outputHtml.AppendLine(CacheToCsv("Office365ScanningTargetCache", _scanConfig.Office365ScanningTargetCache.CachedItems));
        outputHtml.AppendLine(CacheToCsv("PerformanceCounterTargetsCache", _scanConfig.PerformanceCounterTargetsCache.CachedItems));
        outputHtml.AppendLine(CacheToCsv("TblAssetGroups", _scanConfig.TblAssetGroups.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAdsiSchedule", _scanConfig.TsysAdsiSchedule.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAsDomainsCache", _scanConfig.TsysAsDomainsCache.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAsOU", _scanConfig.TsysAsOU.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAsServersCache", _scanConfig.TsysAsServersCache.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAssetGroupScan", _scanConfig.TsysAssetGroupScan.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAssetTypeExclude", _scanConfig.TsysAssetTypeExclude.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAsSites", _scanConfig.TsysAsSites.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAsWorkgroups", _scanConfig.TsysAsWorkgroups.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAwsScanningRegionCredentials", _scanConfig.TsysAwsScanningRegionCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysAzureScanningTargetCredentials", _scanConfig.TsysAzureScanningTargetCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysConfig", _scanConfig.TsysConfig.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysCredentials", _scanConfig.TsysCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysDomainControllers", _scanConfig.TsysDomainControllers.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysDomainCredentials", _scanConfig.TsysDomainCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysDomainExclude", _scanConfig.TsysDomainExclude.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysDoNotScan", _scanConfig.TsysDoNotScan.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysEventAlerts", _scanConfig.TsysEventAlerts.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysEventfilter", _scanConfig.TsysEventfilter.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysEventIgnore", _scanConfig.TsysEventIgnore.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysFiles", _scanConfig.TsysFiles.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysIntuneScanningTargetCredentials", _scanConfig.TsysIntuneScanningTargetCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysIPExclude", _scanConfig.TsysIPExclude.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysIPLocations", _scanConfig.TsysIPLocations.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysIPRangeCredentials", _scanConfig.TsysIPRangeCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysIpScanRanges", _scanConfig.TsysIpScanRanges.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysLogSchedule", _scanConfig.TsysLogSchedule.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysMacBlacklist", _scanConfig.TsysMacBlacklist.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysMailConfig", _scanConfig.TsysMailConfig.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysManufacturerTranslation", _scanConfig.TsysManufacturerTranslation.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysModelTranslation", _scanConfig.TsysModelTranslation.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysO365ScanningTargetCredentials", _scanConfig.TsysO365ScanningTargetCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysO365V2ScanningTargetCredentials", _scanConfig.TsysO365V2ScanningTargetCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysOidLookup", _scanConfig.TsysOidLookup.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysRegistry", _scanConfig.TsysRegistry.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysSerialsCache", _scanConfig.TsysSerialsCache.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysSerialTranslation", _scanConfig.TsysSerialTranslation.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysSystemSkuTranslation", _scanConfig.TsysSystemSkuTranslation.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysUniqueIpCredentials", _scanConfig.TsysUniqueIpCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysUniqueWindowsCredentials", _scanConfig.TsysUniqueWindowsCredentials.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysUserSchedule", _scanConfig.TsysUserSchedule.GetData()));
        outputHtml.AppendLine(CacheToCsv("TsysWaitTime", _scanConfig.TsysWaitTime.GetData()));

        outputHtml.AppendLine("</table>");
        outputHtml.AppendLine("</font>");
        outputHtml.AppendLine("</body>");

        return outputHtml.ToString();
    }

    /// <summary>
    /// Despite its name this returns an HTML table row, not CSV; any failure while reading or
    /// serializing the cache is logged and yields an empty string, which leaves a blank line in the
    /// page.
    /// </summary>
    private static string CacheToCsv<T>(string listName, IEnumerable<T> items)
    {
        try
        {
            // Enumerates the cache once, so the count and the serialized size describe the same
            // items; a null enumerable throws here and is caught below.
            var itemsList = items.ToList();

            int count = itemsList.Count();
            string serializedItems = JsonConvert.SerializeObject(itemsList);
            // Size is the UTF-8 byte length of the JSON text, not memory actually in use: an empty
            // cache serializes to "[]" and reports 2 bytes with a count of 0.
            int encodingByteCount = Encoding.UTF8.GetBytes(serializedItems).Length;

            return string.Format("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>", listName, encodingByteCount, count);
        }
        catch (Exception e)
        {
            Logger.Info(e, $"Cache error: {e.Message}");
        }
        return string.Empty;
    }

    /// <summary> Decompress a scan package file stream into a string. </summary>
    /// <param name="compressedStream">      Compressed stream. </param>
    /// <param name="remoteConnectionInfo">  The Remote Connection Info. </param>
    /// <returns> The uncompressed string. </returns>
    private static string DecompressScanStream(MemoryStream compressedStream, string remoteConnectionInfo)
    {
        // Stays empty when the stream is null or empty, or when a failure happens before any text
        // is decoded.
        string returnValue = string.Empty;

        try
        {
            if (compressedStream != null && compressedStream.Length > 0)
            {
                // Reads the whole package into memory; this moves the stream position to the end.
                var inputFileArray = new byte[compressedStream.Length + 1];
                compressedStream.Read(inputFileArray, 0, (int)compressedStream.Length);

                // The gzip trailer stores the uncompressed size in the last four bytes,
                // little-endian, so those four bytes are read here.
                var originalFileLength = (int)compressedStream.Length - 4;
                compressedStream.Position = originalFileLength;

                var originalLengthBytes = new byte[5];
                compressedStream.Read(originalLengthBytes, 0, 4);

                // BitConverter uses the machine's byte order, which matches the gzip trailer on
                // little-endian hosts.
                int originalDecompressedLength = BitConverter.ToInt32(originalLengthBytes, 0);
                // Sizes of 0 or below, or of 104857600 bytes (100 MB) and above, throw; the catch
                // below logs it and the method returns an empty string.
                if (originalDecompressedLength <= 0 || originalDecompressedLength >= 104857600)
                {
                    //http://threatpost.com/beware-the-perils-of-decompressing-untrusted-data-in-python/109985
                    //If originalDecompressedLength greater than 100MB it's a sign of a maclious corrupt package and we simply ignore the scan and continue
                    throw new Exception("Illegal file length: " + originalDecompressedLength);
                }

                // The buffer is the declared size plus 101 bytes, because ReadAllStreamBytes asks
                // for 100 bytes even after all data is in: for a size of 1000, the last call reads
                // at offset 1000 into a buffer of 1101.
                var decompressed = new byte[originalDecompressedLength + 100 + 1];
                // Rewinds to the start, since the earlier reads left the position at the end of
                // the stream.
                compressedStream.Position = 0;

                using (var decompressedStream = new GZipStream(compressedStream, CompressionMode.Decompress))
                {
                    ReadAllStreamBytes(decompressedStream, decompressed, 100);
                    decompressedStream.Close();
                }

                // check if decompression succeeded:
                // the encoding used can be different
                Encoding[] encoders = { new UnicodeEncoding(), new UTF8Encoding(), new UTF32Encoding(), new ASCIIEncoding() };
                // Tries UTF-16, UTF-8, UTF-32 and ASCII in turn and keeps the first decoding that
                // contains the marker word in any case; if none does, the ASCII decoding from the
                // last pass is returned, and unused buffer bytes become trailing NUL characters.
                foreach (Encoding encoder in encoders)
                {
                    returnValue = encoder.GetString(decompressed);
                    if (returnValue.ToLowerInvariant().Contains("ralvorix"))
                    {
                        break;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Decoding problems are only logged with the sender's address; the caller still gets
            // whatever text was produced, usually an empty string.
            Logger.Info(e, "LSPUSH decrypt from " + remoteConnectionInfo);
        }
        return returnValue;
    }

    /// <summary>
    /// Returns null on low memory, a null stream or an empty body; otherwise returns the parsed
    /// info whether or not it was queued, and even when parsing failed partway after the object was
    /// created.
    /// </summary>
    public LsScanInfo ParseScanInfo(Stream receiveStream, string remoteAddress)
    {
        // The memory check comes before the body is read, so on low memory the upload is never
        // buffered.
        if (!_systemInfoHelper.IsEnoughMemoryAvailable(Logger.Info))
        {
            NotifyAndLogHighMemoryUsageForLsPush();
            return null;
        }

        LsScanInfo scanInfo = null;
        using (var memoryStream = new MemoryStream())
        {
            try
            {
                // first write receiveStream to memory stream
                if (receiveStream != null)
                {
                    // The body is copied into a seekable memory stream, because decompression
                    // needs to seek to the trailer at its end.
                    CopyStreamFast(receiveStream, memoryStream);

                    if (memoryStream.Length > 0)
                    {
                        scanInfo = new LsScanInfo();

                        // Rewinds after the copy, which left the position at the end of the
                        // stream.
                        memoryStream.Position = 0;
                        scanInfo.DecompressedData = DecompressScanStream(memoryStream, remoteAddress);
                        // XmlConvert.DecodeName turns _xHHHH_ escapes back into characters:
                        // "PC_x0020_01" becomes "PC 01".
                        scanInfo.AssetUnique = XmlConvert.DecodeName(scanInfo.GetComputerUniqueFromXml());

                        lock (_pushWaitQueueManager.LockPushWaitQueue)
                        {
                            // The duplicate check and the enqueue run under one lock, and keys are
                            // compared ignoring case: while "PC01" waits in the queue, a later
                            // upload for "pc01" is dropped.
                            if (!_pushWaitQueueManager.PushWaitQueue.Any((e) => e.AssetUnique.Equals(scanInfo.AssetUnique, StringComparison.InvariantCultureIgnoreCase)))
                            {
                                _pushWaitQueueManager.PushWaitQueue.Enqueue(scanInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info(ex, "LSPUSH decrypt");
            }
        }
        return scanInfo;
    }

    /// <summary>
    ///     Copies a Stream to another Stream, quicker than Stream.CopyTo.
    /// </summary>
    /// <param name="input">  The input stream. </param>
    /// <param name="output"> The output stream. </param>
    private static void CopyStreamFast(Stream input, Stream output)
    {
        // Throws for a null input or output, or for a stream that can't be read from or written
        // to, before anything is copied.
        if (input == null)
        {
            throw new ArgumentNullException("input");
        }

        if (output == null)
        {
            throw new ArgumentNullException("output");
        }

        if (!input.CanRead)
        {
            throw new ArgumentException("Input stream must support CanRead");
        }

        if (!output.CanWrite)
        {
            throw new ArgumentException("Output stream must support CanWrite");
        }
        //nothing to read, done already.
        if (input.CanSeek && input.Length == 0)
        {
            return;
        }

        var buffer = new byte[1024];
        int read = buffer.Length;

        while (true)
        {
            // A read of 0 marks the end of the stream and ends the copy; every non-zero read is
            // written out before the next one.
            read = input.Read(buffer, 0, read);

            if (read == 0)
            {
                break;
            }

            output.Write(buffer, 0, read);
        }
    }

    /// <summary>
    ///     Read all stream bytes quicker than stream.Read.
    /// </summary>
    /// <param name="inputStream"> The input stream. </param>
    /// <param name="inputArray">  Input array holding the bytes to read. </param>
    /// <param name="readSize">    The number of bytes to read per call. </param>
    /// <returns> The total number of bytes read. </returns>
    private static int ReadAllStreamBytes(Stream inputStream, byte[] inputArray, int readSize)
    {
        // Fills inputArray from offset 0, requesting readSize bytes per call until Read returns 0;
        // the array needs room for readSize bytes past the last filled position, or the final call
        // throws.
        int currentPos = 0;
        int totalBytes = 0;
        int currentRead;
        while ((currentRead = inputStream.Read(inputArray, currentPos, readSize)) != 0)
        {
            currentPos += currentRead;
            totalBytes += currentRead;
        }

        return totalBytes;
    }

    /// <summary>
    ///     High memory usage notification and log for LsAgent.
    /// </summary>
    private void NotifyAndLogHighMemoryUsageForLsAgent()
    {
        // Logs the description at Info, then hands the message and description to the notification
        // manager with a database context disposed right after.
        var message = "Processing LsAgent scans directly via scan server failed on scan server " + _scanConfig.ThisServer;
        var description = $"Scan server {_scanConfig.ThisServer} failed to process the LsAgent scan(s) via the scan server. Try to increase the memory of the scan server or redirect the LsAgent files to another scan server.";
        Logger.Info(description);

        using (var dbContextEF = _dbContextFactory.Create())
        {
            _localInstallationNotificationManager.AddAndSaveNonExistingHighMemoryUsageNotification(message, description, dbContextEF);
        }
    }

    /// <summary>
    ///     High memory usage notification and log for LsPush.
    /// </summary>
    private void NotifyAndLogHighMemoryUsageForLsPush()
    {
        // Same steps as the agent variant; only the message and description text differ.
        var message = "Processing LsPush scans failed on scan server " + _scanConfig.ThisServer;
        var description = $"Scan server {_scanConfig.ThisServer} failed to process the LsPush scan(s). Try to increase the memory of the scan server or redirect the LsPush files to another scan server.";
        Logger.Info(description);

        using (var dbContextEF = _dbContextFactory.Create())
        {
            _localInstallationNotificationManager.AddAndSaveNonExistingHighMemoryUsageNotification(message, description, dbContextEF);
        }
    }
}
