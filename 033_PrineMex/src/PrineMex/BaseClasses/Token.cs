/*
 * Logs a user on through advapi32 LogonUser and returns the context from impersonating the
 * resulting identity; the caller owns that context. The user name is split into domain and
 * account, with the asset name filling in for a dot, blank or absent domain. A name containing "@"
 * is passed whole with no domain. The method returns null only when RevertToSelf fails or an
 * exception occurs. The logon handle is closed in the finally block once WindowsIdentity has been
 * built from it.
 */
using System;
using System.Linq;
using System.Security;
using System.Security.Principal;
using System.Runtime.InteropServices;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.Strings;

namespace PrineMex.BaseClasses
{
    public class Token
    {
        public const int LOGON32_LOGON_INTERACTIVE = 2;
        public const int LOGON32_LOGON_NETWORK = 3;
        public const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll")]
        public static extern int LogonUser(string lpszUserName, string lpszDomain, string lpszPassword,
            int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool RevertToSelf();

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        public static WindowsImpersonationContext Impersonate(IScanningAsset myScanningAsset, string userName,
            SecureString password)
        {
            string domain;
            IntPtr tokenHandle = IntPtr.Zero;
            string username;
            WindowsIdentity tempWindowsIdentity;
            IntPtr dupeTokenHandle = IntPtr.Zero;

            try
            {                
                // Drops any impersonation already on the thread first, so the logon and the
                // fallback identity below start from the process identity.
                if (RevertToSelf())
                {
                    if (userName == null)
                    {
                        username = null;
                        password = null;
                        domain = null;
                    }
                    else if (userName.Contains('\\'))
                    {
                        domain = userName.Split('\\')[0];
                        username = userName.Split('\\')[1];
                        // For example, ".\scan" or "\scan" on asset "WS12" gives domain "WS12" and
                        // user "scan".
                        if (domain == "." || string.IsNullOrWhiteSpace(domain)) //this also catches if the domain is not filled out.
                            domain = myScanningAsset.AssetName;
                    }
                    else if (userName.Contains('@'))
                    {
                        // A user@domain name goes whole to LogonUser with a null domain, which is
                        // how LogonUser takes that form.
                        username = userName;
                        domain = null;
                    }
                    else
                    {
                        // A bare name such as "scan" is treated as a local account on the asset.
                        username = userName;
                        domain = myScanningAsset.AssetName;
                    }
                    LogonUser(username, domain, password.SecureStringToString(), 9,
                            LOGON32_LOGON_NETWORK, ref tokenHandle);
                    // The LogonUser result is not checked; a failed logon leaves tokenHandle at
                    // zero, and the current identity is impersonated instead. A failed logon
                    // therefore still returns a non-null context.
                    tempWindowsIdentity = tokenHandle != IntPtr.Zero ? new WindowsIdentity(tokenHandle) : WindowsIdentity.GetCurrent();
                    return tempWindowsIdentity?.Impersonate();
                }
                else
                {
                    if (tokenHandle != IntPtr.Zero)
                    {
                        CloseHandle(tokenHandle);
                    }
                    if (dupeTokenHandle != IntPtr.Zero)
                    {
                        CloseHandle(dupeTokenHandle);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // WindowsIdentity holds its own duplicate of the token, so the logon handle can go.
                if (tokenHandle != IntPtr.Zero)
                {
                    CloseHandle(tokenHandle);
                }
            }
            // Reached only after RevertToSelf fails or an exception is swallowed.
            return null;
        }
    }
}
