/*
 * Classifies a Unix-like asset from kernel and release strings read through an
 * ISystemInfoProvider, and appends each non-empty string to the asset's Description. The type
 * starts as Linux, and each later check can overwrite it, so the steps run in a fixed precedence.
 * Kernel name comes first, then kernel release, then release description. For example, a darwin
 * kernel name sets Mac, but a release ending in "xen" would then override it with CitrixXenServer.
 */
using System;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using System.Text.RegularExpressions;

internal sealed class UnixKernelClassifier
{
    static public void ApplyKernelInfo(ISystemInfoProvider ssh, IScanningAsset assetdata)
    {
        // These reset values are applied unconditionally before any probing. Any asset reaching
        // this method is marked non-SSH and Linux unless a later match says otherwise.
        assetdata.SSH = false;
        assetdata.AssetType = AssetTypes.Linux;

        if (string.IsNullOrWhiteSpace(assetdata.Hostname))
        {
            assetdata.Hostname = ssh.getHostName();
        }

        string kernelName = ssh.getKernelName();

        if (!string.IsNullOrWhiteSpace(kernelName))
        {
            assetdata.Description += "\r\nKernel: " + kernelName;

            if (kernelName.Trim().StartsWith("vmkernel"))
            {
                assetdata.AssetType = AssetTypes.Esx;
            }
            else if (kernelName.Trim().StartsWith("darwin"))
            {
                assetdata.AssetType = AssetTypes.Mac;
            }
        }


        string kernelRelease = ssh.getKernelRelease();

        // The three release checks are independent ifs, so a string matching more than one keeps
        // the last matching assignment.
        if (kernelRelease != string.Empty)
        {
            //VMware ESX 3.0.x
            if (kernelRelease.Trim().ToLower().EndsWith(".esx"))
            {
                assetdata.AssetType = AssetTypes.Esx;
            }

            //VMware ESXi
            if (kernelRelease.Trim().ToLower().EndsWith("vmnix"))
            {
                assetdata.AssetType = AssetTypes.Esx;
            }

            //Citrix XenServer
            //ommit distros based on Red Hat...
            if (kernelRelease.Trim().ToLower().EndsWith("xen") &&
                !Regex.IsMatch(kernelRelease.Trim().ToLower(), "el.-?xen$"))
            {
                assetdata.AssetType = AssetTypes.CitrixXenServer;
            }

            assetdata.Description += "\r\nRelease: " + kernelRelease;
        }

        string kernelVersion = ssh.getKernelVersion();

        if (kernelVersion != string.Empty)
        {
            assetdata.Description += "\r\nVersion: " + kernelVersion;
        }

        string releaseDescription = ssh.getDescription();

        if (releaseDescription != string.Empty)
        {
            // This check runs last, so a "mac" or "darwin" description overrides ESX or XenServer
            // set above. A "sunos" description only sets IsSolaris and leaves the type unchanged.
            if (releaseDescription.ToLowerInvariant().StartsWith("mac"))
            {
                //OSX
                assetdata.AssetType = AssetTypes.Mac;
            }
            else if (releaseDescription.ToLowerInvariant().StartsWith("darwin"))
            {
                assetdata.AssetType = AssetTypes.Mac;
            }
            else if (releaseDescription.ToLowerInvariant().StartsWith("sunos"))
            {
                assetdata.IsSolaris = true;
            }

            // The final Trim removes the leading line break left when Description started empty.
            assetdata.Description = (assetdata.Description + "\r\n" + releaseDescription).Trim();
        }
    }
}
