/*
 * Contract for scanning a Hyper-V host asset, with a bool result, and for updating the host from a
 * list of guest VM details; the scan start time is nullable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrineMex.Domain.HyperV;
using PrineMex.Domain.Scanning;


namespace PrineMex.Interfaces
{
    public interface IHypervScanning
    {
        bool ScanHyperV(ScanningAsset myScanningAsset, IDbConnection dbConnection);

        void UpdateAsset(
            ScanningAsset hostScanningAsset,
            IDbConnection dbConnection,
            List<HyperVVmInfo> hypervGuestVmsInfo,
            DateTime? startCurrentHyperScan);
    }
}
