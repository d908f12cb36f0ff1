/*
 * Classifies a scanned asset as an IP camera when its FTP header contains "camera" in any letter
 * case, filling an empty model from that header.
 */
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;
using HtmlAgilityPack;
using System;
using System.Linq;
namespace PrineMex.IpScanning.Hardware
{
    public class FtpChecks
    {
        public FtpChecks()
        {
        }
        public static bool CheckCamera(IScanningAsset scanningAsset)
        {
            // Returns true only on a match, so a caller can stop further checks; otherwise the
            // asset is left unchanged.
            if (!string.IsNullOrEmpty(scanningAsset.FtpHeader) &&
                scanningAsset.FtpHeader.ToLowerInvariant().Contains("camera"))
            {
                scanningAsset.AssetType = AssetTypes.IPCamera;
                if (string.IsNullOrWhiteSpace(scanningAsset.Model))
                {
                    scanningAsset.Model = scanningAsset.FtpHeader;
                }
                return true;
            }
            return false;
        }
    }
}
