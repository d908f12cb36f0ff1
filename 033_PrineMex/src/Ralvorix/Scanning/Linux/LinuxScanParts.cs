// The parts of the Linux and Unix scan over SSH that DiContainer registers (commands, parsers, orchestrators,
// validators): no file of the first commit calls them, so each is the thinnest type that lets the container
// build and verify.

namespace Ralvorix.IScanning.Linux.Commands
{
    public interface IBaseboardCommands { }
    public interface IBiosCommands { }
    public interface IEnclosureCommands { }
    public interface IFileInfoCommands { }
    public interface IGraphicsCardCommands { }
    public interface IGroupCommands { }
    public interface IHardDiskCommands { }
    public interface IMemoryControllerCommands { }
    public interface IMemoryDeviceCommands { }
    public interface IMemoryModuleCommands { }
    public interface INetworkDetectionCommands { }
    public interface IOpticalDriveCommands { }
    public interface IPciCardCommands { }
    public interface IProcessorCommands { }
    public interface ISoftwareCommands { }
    public interface ISoundCardCommands { }
    public interface ISystemCommands { }
    public interface IUserCommands { }
    public interface IUserLogonCommands { }
    public interface IVolumeCommands { }
}

namespace Ralvorix.IScanning.Linux.Commands.Common
{
    /// <summary>
    /// Common commands exist for Hal, Machinfo, Prtconf and Smbios only. Their parsers in
    /// Parsers.Common differ: Hal, PciCard and Smbios.
    /// </summary>
    public interface IHalCommandsCommon { }
    public interface IMachinfoCommandCommon { }
    public interface IPrtconfCommandCommon { }
    public interface ISmbiosCommandsCommon { }
}

namespace Ralvorix.IScanning.Linux.Orchestrators
{
    /// <summary>
    /// Dns and Ssh orchestrators have no command or parser of the same name. UserLogon and User
    /// come in that order here but the other way round among the commands and parsers.
    /// </summary>
    public interface IBaseboardOrchestrator { }
    public interface IBiosOrchestrator { }
    public interface IDnsOrchestrator { }
    public interface IEnclosureOrchestrator { }
    public interface IFileInfoOrchestrator { }
    public interface IGraphicsCardOrchestrator { }
    public interface IGroupOrchestrator { }
    public interface IHardDiskOrchestrator { }
    public interface IMemoryControllerOrchestrator { }
    public interface IMemoryDeviceOrchestrator { }
    public interface IMemoryModuleOrchestrator { }
    public interface INetworkDetectionOrchestrator { }
    public interface IOpticalDriveOrchestrator { }
    public interface IPciCardOrchestrator { }
    public interface IProcessorOrchestrator { }
    public interface ISoftwareOrchestrator { }
    public interface ISoundCardOrchestrator { }
    public interface ISshOrchestrator { }
    public interface ISystemOrchestrator { }
    public interface IUserLogonOrchestrator { }
    public interface IUserOrchestrator { }
    public interface IVolumeOrchestrator { }
}

namespace Ralvorix.IScanning.Linux.Orchestrators.Common
{
    /// <summary>
    /// Smbios is the only common orchestrator.
    /// </summary>
    public interface ISmbiosCommandsOrchestrator { }
}

namespace Ralvorix.IScanning.Linux.Parsers
{
    public interface IBaseboardParser { }
    public interface IBiosParser { }
    public interface IEnclosureParser { }
    public interface IFileInfoParser { }
    public interface IGraphicsCardParser { }
    public interface IGroupParser { }
    public interface IHardDiskParser { }
    public interface IMemoryControllerParser { }
    public interface IMemoryDeviceParser { }
    public interface IMemoryModuleParser { }
    public interface INetworkDetectionParser { }
    public interface IOpticalDriveParser { }
    public interface IPciCardParser { }
    public interface IProcessorParser { }
    public interface ISoftwareParser { }
    public interface ISoundCardParser { }
    public interface ISystemParser { }
    public interface IUserLogonParser { }
    public interface IUserParser { }
    public interface IVolumeParser { }
}

namespace Ralvorix.IScanning.Linux.Parsers.Common
{
    public interface IHalCommandParsersCommon { }
    public interface IPciCardParsersCommon { }
    public interface ISmbiosCommandsParsersCommon { }
}

namespace Ralvorix.IScanning.Linux.Validators
{
    /// <summary>
    /// Only these two validator interfaces live under Ralvorix.IScanning. The rest sit in
    /// Ralvorix.Scanning.Linux.IValidators, so a registration must use the matching namespace.
    /// </summary>
    public interface ICommonCommandsValidator { }
    public interface ISmbiosCommandsCommonValidator { }
}

namespace Ralvorix.IScanning.Linux.WebCalls
{
    /// <summary>
    /// System is the only web-call type.
    /// </summary>
    public interface ISystemWebCalls { }
}

namespace Ralvorix.Scanning.Linux.IValidators
{
    /// <summary>
    /// These validators are in Ralvorix.Scanning, not Ralvorix.IScanning like the other Linux
    /// interfaces. Only some sections have one: none exists for Baseboard, Bios, Enclosure, the
    /// memory types, NetworkDetection or UserLogon.
    /// </summary>
    public interface IFileInfoCommandsValidator { }
    public interface IGraphicsCardCommandsValidator { }
    public interface IGroupCommandsValidator { }
    public interface IHardDiskCommandsValidator { }
    public interface IOpticalDriveCommandsValidator { }
    public interface IPciCardCommandsValidator { }
    public interface IProcessorCommandsValidator { }
    public interface ISoftwareCommandsValidator { }
    public interface ISoundCardCommandsValidator { }
    public interface ISystemCommandsValidator { }
    public interface IUserCommandsValidator { }
    public interface IVolumeCommandsValidator { }
}

namespace Ralvorix.Scanning.Linux.Commands
{
    using Ralvorix.IScanning.Linux.Commands;

    /// <summary>
    /// Each class implements only its own interface and has no members or constructor arguments, so
    /// the container can build it with nothing else registered.
    /// </summary>
    public class BaseboardCommands : IBaseboardCommands { }
    public class BiosCommands : IBiosCommands { }
    public class EnclosureCommands : IEnclosureCommands { }
    public class FileInfoCommands : IFileInfoCommands { }
    public class GraphicsCardCommands : IGraphicsCardCommands { }
    public class GroupCommands : IGroupCommands { }
    public class HardDiskCommands : IHardDiskCommands { }
    public class MemoryControllerCommands : IMemoryControllerCommands { }
    public class MemoryDeviceCommands : IMemoryDeviceCommands { }
    public class MemoryModuleCommands : IMemoryModuleCommands { }
    public class NetworkDetectionCommands : INetworkDetectionCommands { }
    public class OpticalDriveCommands : IOpticalDriveCommands { }
    public class PciCardCommands : IPciCardCommands { }
    public class ProcessorCommands : IProcessorCommands { }
    public class SoftwareCommands : ISoftwareCommands { }
    public class SoundCardCommands : ISoundCardCommands { }
    public class SystemCommands : ISystemCommands { }
    public class UserCommands : IUserCommands { }
    public class UserLogonCommands : IUserLogonCommands { }
    public class VolumeCommands : IVolumeCommands { }
}

namespace Ralvorix.Scanning.Linux.Commands.Common
{
    using Ralvorix.IScanning.Linux.Commands.Common;

    public class HalCommandsCommon : IHalCommandsCommon { }
    public class MachinfoCommandCommon : IMachinfoCommandCommon { }
    public class PrtconfCommandCommon : IPrtconfCommandCommon { }
    public class SmbiosCommandsCommon : ISmbiosCommandsCommon { }
}

namespace Ralvorix.Scanning.Linux.Orchestrators
{
    using Ralvorix.IScanning.Linux.Orchestrators;

    /// <summary>
    /// Each class is empty and built without arguments, like the commands.
    /// </summary>
    public class BaseboardOrchestrator : IBaseboardOrchestrator { }
    public class BiosOrchestrator : IBiosOrchestrator { }
    public class DnsOrchestrator : IDnsOrchestrator { }
    public class EnclosureOrchestrator : IEnclosureOrchestrator { }
    public class FileInfoOrchestrator : IFileInfoOrchestrator { }
    public class GraphicsCardOrchestrator : IGraphicsCardOrchestrator { }
    public class GroupOrchestrator : IGroupOrchestrator { }
    public class HardDiskOrchestrator : IHardDiskOrchestrator { }
    public class MemoryControllerOrchestrator : IMemoryControllerOrchestrator { }
    public class MemoryDeviceOrchestrator : IMemoryDeviceOrchestrator { }
    public class MemoryModuleOrchestrator : IMemoryModuleOrchestrator { }
    public class NetworkDetectionOrchestrator : INetworkDetectionOrchestrator { }
    public class OpticalDriveOrchestrator : IOpticalDriveOrchestrator { }
    public class PciCardOrchestrator : IPciCardOrchestrator { }
    public class ProcessorOrchestrator : IProcessorOrchestrator { }
    public class SoftwareOrchestrator : ISoftwareOrchestrator { }
    public class SoundCardOrchestrator : ISoundCardOrchestrator { }
    public class SshOrchestrator : ISshOrchestrator { }
    public class SystemOrchestrator : ISystemOrchestrator { }
    public class UserLogonOrchestrator : IUserLogonOrchestrator { }
    public class UserOrchestrator : IUserOrchestrator { }
    public class VolumeOrchestrator : IVolumeOrchestrator { }
}

namespace Ralvorix.Scanning.Linux.Orchestrators.Common
{
    using Ralvorix.IScanning.Linux.Orchestrators.Common;

    public class SmbiosCommandsOrchestrator : ISmbiosCommandsOrchestrator { }
}

namespace Ralvorix.Scanning.Linux.Parsers
{
    using Ralvorix.IScanning.Linux.Parsers;

    /// <summary>
    /// Each class is empty and built without arguments, like the commands.
    /// </summary>
    public class BaseboardParser : IBaseboardParser { }
    public class BiosParser : IBiosParser { }
    public class EnclosureParser : IEnclosureParser { }
    public class FileInfoParser : IFileInfoParser { }
    public class GraphicsCardParser : IGraphicsCardParser { }
    public class GroupParser : IGroupParser { }
    public class HardDiskParser : IHardDiskParser { }
    public class MemoryControllerParser : IMemoryControllerParser { }
    public class MemoryDeviceParser : IMemoryDeviceParser { }
    public class MemoryModuleParser : IMemoryModuleParser { }
    public class NetworkDetectionParser : INetworkDetectionParser { }
    public class OpticalDriveParser : IOpticalDriveParser { }
    public class PciCardParser : IPciCardParser { }
    public class ProcessorParser : IProcessorParser { }
    public class SoftwareParser : ISoftwareParser { }
    public class SoundCardParser : ISoundCardParser { }
    public class SystemParser : ISystemParser { }
    public class UserLogonParser : IUserLogonParser { }
    public class UserParser : IUserParser { }
    public class VolumeParser : IVolumeParser { }
}

namespace Ralvorix.Scanning.Linux.Parsers.Common
{
    using Ralvorix.IScanning.Linux.Parsers.Common;

    public class HalCommandParsersCommon : IHalCommandParsersCommon { }
    public class PciCardParsersCommon : IPciCardParsersCommon { }
    public class SmbiosCommandsParsersCommon : ISmbiosCommandsParsersCommon { }
}

namespace Ralvorix.Scanning.Linux.Validators
{
    using Ralvorix.IScanning.Linux.Validators;
    using Ralvorix.Scanning.Linux.IValidators;

    /// <summary>
    /// Both validator interface namespaces are imported because CommonCommandsValidator and
    /// SmbiosCommandsCommonValidator implement interfaces from the other one.
    /// </summary>
    public class CommonCommandsValidator : ICommonCommandsValidator { }
    public class FileInfoCommandsValidator : IFileInfoCommandsValidator { }
    public class GraphicsCardCommandsValidator : IGraphicsCardCommandsValidator { }
    public class GroupCommandsValidator : IGroupCommandsValidator { }
    public class HardDiskCommandsValidator : IHardDiskCommandsValidator { }
    public class OpticalDriveCommandsValidator : IOpticalDriveCommandsValidator { }
    public class PciCardCommandsValidator : IPciCardCommandsValidator { }
    public class ProcessorCommandsValidator : IProcessorCommandsValidator { }
    public class SmbiosCommandsCommonValidator : ISmbiosCommandsCommonValidator { }
    public class SoftwareCommandsValidator : ISoftwareCommandsValidator { }
    public class SoundCardCommandsValidator : ISoundCardCommandsValidator { }
    public class SystemCommandsValidator : ISystemCommandsValidator { }
    public class UserCommandsValidator : IUserCommandsValidator { }
    public class VolumeCommandsValidator : IVolumeCommandsValidator { }
}

namespace Ralvorix.Scanning.Linux.WebCalls
{
    using Ralvorix.IScanning.Linux.WebCalls;

    /// <summary>
    /// Empty like the other parts, and built without arguments.
    /// </summary>
    public class SystemWebCalls : ISystemWebCalls { }
}
