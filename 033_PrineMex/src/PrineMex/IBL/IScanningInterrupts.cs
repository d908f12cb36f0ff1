namespace PrineMex.IBL;

/// <summary>
/// The schedule of AD scans (AdsiScheduleScanner), held while the scan queue is processed.
/// </summary>
public interface IAdsiScheduleScanning
{
    void Interrupt();

    void Continue();

    void ADSISchedule();
}

/// <summary>
/// The active scanning (ActiveScanner), held while the scan queue is processed.
/// </summary>
public interface IActiveScanning
{
    void Interrupt();

    void Continue();
}

/// <summary>
/// A rescan of one address (IpRescanner).
/// </summary>
public interface IIpRescanner
{
    void RescanIP(string ipAddress);
}

/// <summary>
/// The managed memory, freed on request between cleanups (MemoryHelper).
/// </summary>
public interface IMemoryHelper
{
    void ForceGarbageCollector();
}
