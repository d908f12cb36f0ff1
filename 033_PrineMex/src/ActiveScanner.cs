using PrineMex.IBL;

/// <summary>
/// The active scanning's hold while the scan queue is cleared. The active scan's run is in no file of the first commit
/// (its job does nothing), so there is nothing to hold.
/// </summary>
internal sealed class ActiveScanner : IActiveScanning
{
	public void Interrupt()
	{
	}

	public void Continue()
	{
	}
}