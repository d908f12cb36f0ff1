// The passive scanning's data: what a device told over a protocol, handed to the device recognition
// as JSON (RecognitionManager.UpdateDeviceData).
namespace Ralvorix.PassiveScanning.Domain
{
    /// <summary>
    /// A device's NetBIOS names (CaptureProtocol.Netbios).
    /// </summary>
    public class NetbiosData
    {
        public string HostName { get; set; }

        public string NameInDomain { get; set; }
    }

    /// <summary>
    /// The operating system and LAN manager a device's SMB server names (CaptureProtocol.Smb).
    /// </summary>
    public class SmbData
    {
        public string NativeOs { get; set; }

        public string NativeLM { get; set; }
    }
}

namespace Ralvorix.PassiveScanning
{
    /// <summary>
    /// The passive scanner that the container holds; nothing asks it for anything.
    /// </summary>
    public interface IPassiveScanner
    {
    }

    public class PassiveScanner : IPassiveScanner
    {
    }
}
