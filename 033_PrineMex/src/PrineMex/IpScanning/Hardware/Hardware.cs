/*
 * Runs a fixed chain of device detectors against a scanned asset and stops at the first one that
 * returns true. The FTP camera check runs last, and its result is ignored. Certificate issuer and
 * subject lists, gathered from all of the asset's HTTP responses, go to the detectors that take
 * them.
 */
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using PrineMex.IDL.Repositories;
using PrineMex.Utilities;
using Microsoft.Win32;
using System.Linq;

namespace PrineMex.IpScanning.Hardware
{
    public static class Hardware
    {
        public static void CheckSpecialHardware(IScanningAsset myScanningAsset, IScanConfig scanConfig, IDateTimeService dateTimeService)
        {
            // Issuers from every HTTP response are flattened into one list and passed as the title
            // argument; subjects likewise become the serialNumber argument.
            var title = myScanningAsset.HttpData.SelectMany(x => x.HttpsCertificateIssuers)
                .ToList();
            var serialNumber = myScanningAsset.HttpData.SelectMany(x => x.HttpsCertificateSubjects)
                .ToList();

            // Order matters: an earlier detector that matches keeps every later one from running
            // on this asset.
            if (SonosDetector.DetectSonos(myScanningAsset)) return;

            if (SipPhoneIdentifier.IdentifyPhone(myScanningAsset, scanConfig, dateTimeService, title,
                    serialNumber)) return;

            if (Ups.CheckUps(myScanningAsset)) return;

            if (NetworkDeviceDetectors.CheckHwSwitch(myScanningAsset)) return;
            if (NetworkDeviceDetectors.CheckNetGear(myScanningAsset, serialNumber)) return;
            if (NetworkDeviceDetectors.CheckCiscoL220StackableSwitch(myScanningAsset, title)) return;
            if (NetworkDeviceDetectors.CheckCiscoRouter(myScanningAsset)) return;
            if (NetworkDeviceDetectors.CheckCiscoSbkc(myScanningAsset, title)) return;
            if (NetworkDeviceDetectors.CheckCiscoPixFirewalls(myScanningAsset)) return;
            if (NetworkDeviceDetectors.CheckDlinkSwitches(myScanningAsset)) return;
            if (NetworkDeviceDetectors.CheckDlinkSwitch2(myScanningAsset, title)) return;
            if (NetworkDeviceDetectors.CheckHpSwitch(myScanningAsset)) return;
            if (NetworkDeviceDetectors.GeneralNetworkDeviceCheck(myScanningAsset, title)) return;
            if (NetworkDeviceDetectors.CheckNetworkDeviceByTitle(myScanningAsset, title)) return;

            FtpChecks.CheckCamera(myScanningAsset);
        }
    }
}
