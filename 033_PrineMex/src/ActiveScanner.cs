using PrineMex.IBL;

/// <summary>
/// The active scanning's hold: while the scan queue is cleared it is interrupted, and it continues
/// afterwards. Shared by every instance, as the ADSI schedule's is.
/// </summary>
internal sealed class ActiveScanner : IActiveScanning
{
	private static volatile bool _interrupt;

	/// <summary>
	/// Whether the active scan is held; its run stops while this is true.
	/// </summary>
	public static bool Interrupted => _interrupt;

	public void Interrupt() => _interrupt = true;

	public void Continue() => _interrupt = false;
}
