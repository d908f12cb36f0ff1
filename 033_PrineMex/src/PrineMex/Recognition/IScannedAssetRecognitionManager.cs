/*
 * Contract for sending a device to recognition and for replacing its fields from recognition,
 * returning a map from field to change source; the incoming map is optional and defaults to null.
 */
using System.Collections.Generic;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;

namespace PrineMex.Recognition;

public interface IScannedAssetRecognitionManager
{
    Dictionary<AssetField, AssetChangeSource> ReplaceFieldsFromRecognition(IScanningAsset myDevice,
        Dictionary<AssetField, AssetChangeSource> fieldChanges = null);

    void SendToRecognition(IScanningAsset myDevice);
}
