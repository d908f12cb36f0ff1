/*
 * Opens and closes Windows network connections to disk shares through mpr.dll. One Connect
 * overload takes a path and credentials and rewrites a "." domain to the asset name. The other
 * builds the administrative share path from a scanning asset and logs failures. Both pass a
 * NetResource laid out like the native NETRESOURCE structure. Dispose cancels a connection by
 * path, trimming trailing backslashes the same way the first Connect does, so the same path string
 * can be passed to both.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.Strings;
using Ralvorix.Scanning;

namespace PrineMex.BaseClasses
{
    public class FolderConnecter : IFolderConnecter
    {
        [DllImport("mpr.dll")]
        private static extern int WNetAddConnection2(NetResource nr, string lpszPassword, string szUserName, int wFlags);

        [DllImport("mpr.dll")]
        private static extern int WNetCancelConnection2(string path, int flags, bool force);
        
        /// <summary>
        /// Sequential layout and field order must follow the native NETRESOURCE structure (scope,
        /// type, display type, usage, then four strings); reordering fields breaks marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class NetResource
        {
            public ResourceScope Scope;
            public ResourceType ResourceType;
            public ResourceDisplaytype DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }
        /// <summary>
        /// Values follow the Windows RESOURCEDISPLAYTYPE constants; only Share is used here.
        /// </summary>
        public enum ResourceDisplaytype
        {
            Generic = 0x0,
            Domain = 0x01,
            Server = 0x02,
            Share = 0x03,
            File = 0x04,
            Group = 0x05,
            Network = 0x06,
            Root = 0x07,
            Shareadmin = 0x08,
            Directory = 0x09,
            Tree = 0x0a,
            Ndscontainer = 0x0b
        }

        /// <summary>
        /// Numbering starts at 1, so GlobalNetwork is 2 as the native RESOURCE_GLOBALNET value
        /// expects.
        /// </summary>
        public enum ResourceScope
        {
            Connected = 1,
            GlobalNetwork,
            Remembered,
            Recent,
            Context
        };

        public enum ResourceType
        {
            Any = 0,
            Disk = 1,
            Print = 2,
            Reserved = 8,
        }

        /// <summary>
        /// Returns the native result, where 0 means connected, or -1 if anything throws before or
        /// during the call.
        /// </summary>
        public int Connect(String remotePath, String userName, SecureString password, string assetName)
        {
            var result = -1;
            try
            {
                // For example, "\\srv\share\\" becomes "\\srv\share".
                while (remotePath.EndsWith(@"\"))
                {
                    remotePath = remotePath.Substring(0, remotePath.Length - 1);
                }
                // With no user name, the password is dropped too, so user and password go to the
                // native call together as null.
                if (userName == null)
                {
                    password = null;
                }
                else
                {
                    // Only the first two backslash parts are kept: ".\admin" with assetName "PC01"
                    // becomes "PC01\admin", and "a\b\c" becomes "a\b".
                    if (userName.Contains('\\'))
                    {
                        var localPart = userName.Split('\\')[0];
                        userName = userName.Split('\\')[1];
                        if (localPart == ".")
                            localPart = assetName;
                        userName = localPart + @"\" + userName;
                    }
                }                
                
                var nr = new NetResource
                {
                    Scope = ResourceScope.GlobalNetwork,
                    ResourceType = ResourceType.Disk,
                    DisplayType = ResourceDisplaytype.Share,
                    RemoteName = remotePath
                };

                result = WNetAddConnection2(nr, password.SecureStringToString(), userName, 0);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Builds the administrative share path, e.g. ScanDestination "host1" and SystemDrive "C"
        /// give "\\host1\C$". Returns 0 on success; every other outcome is logged and returns -1,
        /// so callers never see the native code. After an exception, both the Info and the DBG
        /// messages are written.
        /// </summary>
        public int Connect(IScanningAsset myScanningAsset)
        {
            int iResult = 0;
            try
            {
                NetResource nr = new NetResource();
                nr.Scope = ResourceScope.GlobalNetwork;
                nr.ResourceType = ResourceType.Disk;
                nr.DisplayType = ResourceDisplaytype.Share;
                nr.RemoteName = @"\\" + myScanningAsset.ScanDestination + "\\" +
                                myScanningAsset.SystemDrive + "$";
                iResult = WNetAddConnection2(nr, myScanningAsset.Password.SecureStringToString(), myScanningAsset.Login,
                    0);
                if (iResult == 0)
                {
                    return iResult;
                }
            }
            catch (Exception ex)
            {
                Logger.Info(myScanningAsset,
                    ex,
                    @"Failure while connecting to Asset. Result: " + FailErrorMsg(iResult) + @"Credential: " +
                    myScanningAsset.Login + @"). ");
            }
            Logger.DBG(myScanningAsset,
                @"No valid credentials found for this asset. Result: " + FailErrorMsg(iResult) + @" Credential: " +
                myScanningAsset.Login);
            return -1;
        }

        /// <summary>
        /// Win32Exception turns a Win32 error code into the system's message text for that code.
        /// </summary>
        public string FailErrorMsg(int errorValue)
        {
            return new Win32Exception(errorValue).Message;
        }

        public void Dispose(string path)
        {
            while (path.EndsWith(@"\"))
            {
                path = path.Substring(0, path.Length - 1);
            }
            // force is true, so the connection is cancelled even if files on it are still open.
            WNetCancelConnection2(path, 1, true);
        }
    }

}
