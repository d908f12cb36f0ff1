using PrineMex.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
namespace PrineMex.Win32
{
public static class Winapi
{
private static readonly Type IpNetRowType;
private static readonly int IpNetRowSize;
[Flags]
public enum ServerTypes : uint
{
Workstation = 1u,
Server = 2u,
SqlServer = 4u,
DomainCtrl = 8u,
BackupDomainCtrl = 16u,
TimeSource = 32u,
AppleFilingProtocol = 64u,
Novell = 128u,
DomainMember = 256u,
PrintQueueServer = 512u,
DialinServer = 1024u,
XenixServer = 2048u,
/// <summary>
/// Shares the value 2048 with XenixServer, so the two names cannot be told apart.
/// </summary>
UnixServer = 2048u,
NT = 4096u,
WindowsForWorkgroups = 8192u,
MicrosoftFileAndPrintServer = 16384u,
NTServer = 32768u,
BrowserService = 65536u,
BackupBrowserService = 131072u,
MasterBrowserService = 262144u,
DomainMaster = 524288u,
OSF1Server = 1048576u,
VMSServer = 2097152u,
Windows = 4194304u,
DFS = 8388608u,
NTCluster = 16777216u,
TerminalServer = 33554432u,
VirtualNTCluster = 67108864u,
DCE = 268435456u,
AlternateTransport = 536870912u,
LocalListOnly = 1073741824u,
PrimaryDomain = 2147483648u,
All = uint.MaxValue
}
public struct WKSTA_INFO_100
{
[MarshalAs(UnmanagedType.U4)]
public uint id;
[MarshalAs(UnmanagedType.LPWStr)]
public string computername;
[MarshalAs(UnmanagedType.LPWStr)]
public string langroup;
[MarshalAs(UnmanagedType.U4)]
public uint ver_major;
[MarshalAs(UnmanagedType.U4)]
public uint ver_minor;
}
public class WorkstationInfo
{
public uint ID { get; set; }
public string Name { get; set; }
public string Domain { get; set; }
public uint VersionMaj { get; set; }
public uint VersionMin { get; set; }
}
public enum PLATFORM_ID
{
PLATFORM_ID_DOS = 300,
PLATFORM_ID_OS2 = 400,
PLATFORM_ID_NT = 500,
PLATFORM_ID_OSF = 600,
PLATFORM_ID_VMS = 700
}
public enum ServerPlatform
{
DOS = 300,
OS2 = 400,
NT = 500,
OSF = 600,
VMS = 700
}
public struct SERVER_INFO_100
{
public ServerPlatform PlatformId;
[MarshalAs(UnmanagedType.LPWStr)]
public string Name;
}
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct SERVER_INFO_101
{
[MarshalAs(UnmanagedType.U4)]
public int Platform_ID;
[MarshalAs(UnmanagedType.LPWStr)]
public string Name;
[MarshalAs(UnmanagedType.U4)]
public int Version_Major;
[MarshalAs(UnmanagedType.U4)]
public int Version_Minor;
[MarshalAs(UnmanagedType.U4)]
public int Type;
[MarshalAs(UnmanagedType.LPWStr)]
public string Comment;
}
public struct SERVER_INFO_102
{
public ServerPlatform PlatformId;
[MarshalAs(UnmanagedType.LPWStr)]
public string Name;
public int VersionMajor;
public int VersionMinor;
public ServerTypes Type;
[MarshalAs(UnmanagedType.LPWStr)]
public string Comment;
public int MaxUsers;
public int AutoDisconnectMinutes;
[MarshalAs(UnmanagedType.Bool)]
public bool Hidden;
public int NetworkAnnounceRate;
public int NetworkAnnounceRateDelta;
public int UsersPerLicense;
[MarshalAs(UnmanagedType.LPWStr)]
public string UserDirectoryPath;
}
public enum SV_101_TYPES : uint
{
SV_TYPE_WORKSTATION = 1u,
SV_TYPE_SERVER = 2u,
SV_TYPE_SQLSERVER = 4u,
SV_TYPE_DOMAIN_CTRL = 8u,
SV_TYPE_DOMAIN_BAKCTRL = 16u,
SV_TYPE_TIME_SOURCE = 32u,
SV_TYPE_AFP = 64u,
SV_TYPE_NOVELL = 128u,
SV_TYPE_DOMAIN_MEMBER = 256u,
SV_TYPE_PRINTQ_SERVER = 512u,
SV_TYPE_DIALIN_SERVER = 1024u,
SV_TYPE_XENIX_SERVER = 2048u,
/// <summary>
/// Same value as SV_TYPE_XENIX_SERVER.
/// </summary>
SV_TYPE_SERVER_UNIX = 2048u,
SV_TYPE_NT = 4096u,
SV_TYPE_WFW = 8192u,
SV_TYPE_SERVER_MFPN = 16384u,
SV_TYPE_SERVER_NT = 32768u,
SV_TYPE_POTENTIAL_BROWSER = 65536u,
SV_TYPE_BACKUP_BROWSER = 131072u,
SV_TYPE_MASTER_BROWSER = 262144u,
SV_TYPE_DOMAIN_MASTER = 524288u,
SV_TYPE_SERVER_OSF = 1048576u,
SV_TYPE_SERVER_VMS = 2097152u,
SV_TYPE_WINDOWS = 4194304u,
SV_TYPE_DFS = 8388608u,
SV_TYPE_CLUSTER_NT = 16777216u,
SV_TYPE_TERMINALSERVER = 33554432u,
SV_TYPE_CLUSTER_VS_NT = 67108864u,
SV_TYPE_DCE = 268435456u,
SV_TYPE_ALTERNATE_XPORT = 536870912u,
SV_TYPE_LOCAL_LIST_ONLY = 1073741824u,
SV_TYPE_DOMAIN_ENUM = 2147483648u,
SV_TYPE_ALL = uint.MaxValue
}
public enum NetJoinStatus
{
NetSetupUnknownStatus,
NetSetupUnjoined,
NetSetupWorkgroupName,
NetSetupDomainName
}
/// <summary>
/// Field order and sizes must match the native ARP row: index, address length, eight address bytes,
/// IPv4 address, type.
/// </summary>
private struct IpNetRow
{
[MarshalAs(UnmanagedType.U4)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public int Index;
[MarshalAs(UnmanagedType.U4)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public int PhysAddrLen;
[MarshalAs(UnmanagedType.U1)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public byte PhysAddr0;
[MarshalAs(UnmanagedType.U1)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public byte PhysAddr1;
[MarshalAs(UnmanagedType.U1)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public byte PhysAddr2;
[MarshalAs(UnmanagedType.U1)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public byte PhysAddr3;
[MarshalAs(UnmanagedType.U1)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public byte PhysAddr4;
[MarshalAs(UnmanagedType.U1)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public byte PhysAddr5;
[MarshalAs(UnmanagedType.U1)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public byte PhysAddr6;
[MarshalAs(UnmanagedType.U1)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public byte PhysAddr7;
[MarshalAs(UnmanagedType.U4)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public int Addr;
[MarshalAs(UnmanagedType.U4)]
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public int Type2;
}
/// <summary>
/// Netapi32 and IP Helper calls return zero on success.
/// </summary>
public const uint ERROR_SUCCESS = 0u;
public const uint ERROR_MORE_DATA = 234u;
public static WorkstationInfo GetWorkstationInfo(string servername)
{
try
{
// The native call can block on an unreachable server, so it is capped at 30 seconds; a timeout or
// any other exception yields null.
return Utils.DoWithTimeout(new Func<WorkstationInfo>(() =>
{
return GetWorkstationInfoCore(servername);
}), 30000);
}
catch
{
}
return null;
}
[DllImport("Netapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, ExactSpelling = true)]
public static extern int NetServerEnum([MarshalAs(UnmanagedType.LPWStr)] string servername, int level, out IntPtr bufptr, int prefmaxlen, ref int entriesread, ref int totalentries, SV_101_TYPES servertype, [MarshalAs(UnmanagedType.LPWStr)] string domain, IntPtr resumehandle);
[DllImport("iphlpapi.dll", ExactSpelling = true)]
public static extern int SendARP(uint destIp, uint srcIp, byte[] pMacAddr, ref uint phyAddrLen);
[DllImport("IpHlpApi.dll", EntryPoint = "GetIpNetTable")]
[return: MarshalAs(UnmanagedType.U4)]
private static extern int GetIpNetTable(IntPtr pIpNetTable, [MarshalAs(UnmanagedType.U4)] ref int pdwSize, bool bOrder);
[DllImport("netapi32.dll", EntryPoint = "NetWkstaGetInfo", CharSet = CharSet.Unicode, ExactSpelling = true)]
private static extern int NetWkstaGetInfo(string servername, int level, ref IntPtr bufptr);
[DllImport("netapi32.dll", ExactSpelling = true)]
public static extern int NetApiBufferFree(IntPtr buffer);
[DllImport("Netapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
public static extern int NetGetJoinInformation(string server, out IntPtr domain, out NetJoinStatus status);
public static bool IsInDomain()
{
NetJoinStatus status = NetJoinStatus.NetSetupUnknownStatus;
IntPtr domain = IntPtr.Zero;
int num;
// Without Windows' network API (Netapi32, as under Mono on Linux) the machine is joined to no domain.
try { num = NetGetJoinInformation(null, out domain, out status); } catch (DllNotFoundException) { return false; }
if (domain != IntPtr.Zero)
{
NetApiBufferFree(domain);
}
// The domain buffer is freed even when the call fails; only a successful call reporting a domain
// join counts as true.
return num == 0L && status == NetJoinStatus.NetSetupDomainName;
}
public static string GetCurrentNetBiosDomainAPI()
{
try
{
// A null server name asks about the local machine.
WorkstationInfo workstationInfo = GetWorkstationInfo(null);
if (workstationInfo != null)
{
return workstationInfo.Domain;
}
}
catch
{
}
// Any failure gives an empty string, never null.
return string.Empty;
}
[DllImport("Netapi32.dll", EntryPoint = "NetServerGetInfo", SetLastError = true, CharSet = CharSet.Auto)]
private static extern int NetServerGetInfoNative(string servername, int level, out IntPtr bufptr);
public static T NetServerGetInfo<T>(string serverName = null, int level = 0) where T : struct
{
if (level == 0)
{
// With no level given, the digits in the struct name choose it, e.g. SERVER_INFO_101 gives level
// 101; a type name with no digits makes int.Parse throw.
level = int.Parse(Regex.Replace(typeof(T).Name, "[^\\d]", string.Empty));
}
IntPtr intPtr = IntPtr.Zero;
try
{
int num = NetServerGetInfoNative(serverName, level, out intPtr);
if (num != 0)
{
throw new Win32Exception(num);
}
// The struct is copied out before the finally block frees the native buffer, so the returned value
// never points into freed memory.
return (T)Marshal.PtrToStructure(intPtr, typeof(T));
}
finally
{
if (intPtr != IntPtr.Zero)
{
NetApiBufferFree(intPtr);
}
}
}
private static WorkstationInfo GetWorkstationInfoCore(string servername)
{
IntPtr buffer = IntPtr.Zero;
try
{
if (NetWkstaGetInfo(servername, 100, ref buffer) == 0)
{
// Level 100 fills a WKSTA_INFO_100, whose field order must match the native layout.
WKSTA_INFO_100 info = (WKSTA_INFO_100)Marshal.PtrToStructure(buffer, typeof(WKSTA_INFO_100));
WorkstationInfo result = new WorkstationInfo();
result.ID = info.id;
result.Name = info.computername;
result.Domain = info.langroup;
result.VersionMaj = info.ver_major;
result.VersionMin = info.ver_minor;
return result;
}
}
finally
{
if (buffer != IntPtr.Zero)
{
NetApiBufferFree(buffer);
}
}
// A nonzero status from NetWkstaGetInfo gives null, as do timeouts upstream.
return null;
}
public static IDictionary<string, string> GetArpTable()
{
IpNetRow row;
IntPtr intPtr;
int num2;
Dictionary<string, string> dictionary = new Dictionary<string, string>();
int pdwSize = 0;
// A first call with a zero size and a null buffer only reports the needed byte count in pdwSize,
// so 122 (insufficient buffer) is the expected result here; any other code, including success, is
// treated as a failure.
int num = GetIpNetTable(IntPtr.Zero, ref pdwSize, false);
if (num != 122)
{
throw new Win32Exception(num);
}
intPtr = IntPtr.Zero;
try
{
intPtr = Marshal.AllocCoTaskMem(pdwSize);
num = GetIpNetTable(intPtr, ref pdwSize, false);
if (num != 0)
{
throw new Win32Exception(num);
}
// The table starts with a 4-byte row count, and the rows follow packed at IpNetRowSize each; for
// example, row 2 is read at base + 4 + 2 * IpNetRowSize.
int num3 = Marshal.ReadInt32(intPtr);
IntPtr ptr = new IntPtr(intPtr.ToInt64() + Marshal.SizeOf(typeof(int)));
for (num2 = 0; num2 < num3; num2++)
{
row = (IpNetRow)Marshal.PtrToStructure(new IntPtr(ptr.ToInt64() + num2 * IpNetRowSize), IpNetRowType);
// Only the first six physical address bytes are formatted, whatever PhysAddrLen says.
string mac = string.Format("{0:x2}:{1:x2}:{2:x2}:{3:x2}:{4:x2}:{5:x2}", row.PhysAddr0, row.PhysAddr1, row.PhysAddr2, row.PhysAddr3, row.PhysAddr4, row.PhysAddr5);
// All-zero and all-ones addresses are skipped, so incomplete and broadcast entries never reach the
// result.
if (!(mac == "00:00:00:00:00:00") && !(mac == "ff:ff:ff:ff:ff:ff"))
{
// Addr holds the IPv4 address in network byte order, so its bytes on a little-endian machine come
// out in dotted order, e.g. 192.168.1.10.
string ip = new IPAddress(BitConverter.GetBytes(row.Addr)).ToString();
// The same IP can appear on several interfaces; the first row seen wins.
if (!dictionary.ContainsKey(ip))
{
dictionary.Add(ip, mac);
}
}
}
}
finally
{
// This runs even when the allocation or the second call throws; freeing a zero pointer is a no-op.
Marshal.FreeCoTaskMem(intPtr);
}
return dictionary;
}
/// <summary>
/// Type and size are cached once because every ARP row read uses them.
/// </summary>
static Winapi()
{
IpNetRowType = typeof(IpNetRow);
IpNetRowSize = Marshal.SizeOf(IpNetRowType);
}
}
}
