/*
 * Same handler shape as IScanningBase, but typed to the concrete ScanningAsset class.
 */
using System;
using System.Data;
using PrineMex.Domain.Scanning;

namespace PrineMex.Interfaces;

public interface IScanningCore
{
    void HandleConnectionError(Exception ex, ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);
}
