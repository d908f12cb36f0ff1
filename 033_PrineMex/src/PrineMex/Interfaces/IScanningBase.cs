/*
 * Contract for handling a connection exception raised during a section's scan of an asset
 * interface.
 */
using System;
using System.Data;
using PrineMex.Domain.Scanning;

namespace PrineMex.Interfaces;

public interface IScanningBase
{
    void HandleConnectionError(Exception ex, IScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);
}
