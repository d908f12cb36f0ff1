// Stand-in: the agents' scan files kept by the relay, the vendor's service outside this machine,
// which cannot be reached from here. Fetching them reports so in the log and hands on no file.
using System;
using PrineMex.IBL;
using PrineMex.Logging;

namespace PrineMex.BL.Echo;

public class ScanFileManager : IScanFileManager
{
    public void ProcessScans(Guid relayKey, bool isOverAssetLimit, Func<byte[], Guid, DateTime, bool> processScan) =>
        Logger.LogSection(LogSection.LsAgentAssetSync, LogLevel.Warn, $"The relay service cannot be reached from this installation: no scan files fetched for relay {relayKey}.");
}
