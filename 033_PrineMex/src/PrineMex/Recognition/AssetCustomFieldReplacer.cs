/*
 * Decides whether a recognized value should overwrite a field on the scanned asset and, when a
 * custom record is given, the matching custom field too, then writes it through the supplied
 * setters. All inputs come in through the constructor, and ReplaceWhenNeeded is the entry point;
 * it returns true when any setter ran. A value is written only when it differs from the stored one
 * and either the stored one is empty or the allowed-source check passes. When a custom record is
 * present and the lock flag is true, nothing is written and the block is only logged.
 */
using System;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;

namespace PrineMex.Recognition
{
	public class AssetCustomFieldReplacer
	{
		private readonly string mac;
		private readonly IScanningAsset myDevice;
		private readonly bool? lockFlag;
		private readonly string newValue;
		private readonly string oldValueAsset;
		private readonly string oldValueAssetCustom;
		private readonly Action<string> setAssetField;
		private readonly Action<string> setAssetCustomField;
		private readonly string fieldName;
		private readonly AssetCustom assetCustom;
		/// <summary>
		/// Called once per ReplaceWhenNeeded call; its result is what lets a non-empty stored value
		/// be overwritten.
		/// </summary>
		private readonly Func<bool> isFieldLastUpdatedByAllowedSource;
		private readonly IDateTimeService dateTimeService;

		public AssetCustomFieldReplacer(string mac, IScanningAsset myDevice, bool? lockFlag, string newValue, string oldValueAsset, string oldValueAssetCustom, Action<string> setAssetField, Action<string> setAssetCustomField, string fieldName, AssetCustom assetCustom, Func<bool> isFieldLastUpdatedByAllowedSource, IDateTimeService dateTimeService)
		{
			this.mac = mac;
			this.myDevice = myDevice;
			this.lockFlag = lockFlag;
			this.newValue = newValue;
			this.oldValueAsset = oldValueAsset;
			this.oldValueAssetCustom = oldValueAssetCustom;
			this.setAssetCustomField = setAssetCustomField;
			this.setAssetField = setAssetField;
			this.fieldName = fieldName;
			this.assetCustom = assetCustom;
			this.isFieldLastUpdatedByAllowedSource = isFieldLastUpdatedByAllowedSource;
			this.dateTimeService = dateTimeService;
		}

		public bool ReplaceWhenNeeded()
		{
			var replacedValue = false;

			if (!string.IsNullOrEmpty(newValue))
			{
				var emptyOrLastByAllowedSource = isFieldLastUpdatedByAllowedSource();

				// Replacement is considered when either stored value needs it; the custom value is
				// checked only when a custom record exists.
				if (IsReplacementNeeded(oldValueAsset, emptyOrLastByAllowedSource)
				    || (assetCustom != null && IsReplacementNeeded(oldValueAssetCustom, emptyOrLastByAllowedSource)))
				{
					if (assetCustom != null && lockFlag == true)
					{
						Logger.LogSection(LogSection.RECOGNITION, LogLevel.INFO, myDevice, $"Recognition could not change {fieldName} due to lock for asset with MAC address '{mac}'", LoggingType.Recognition);
					}
					else
					{
						// Without a custom record only the asset field can change; with one, the
						// custom path decides whether both fields or only the asset field are
						// written.
						replacedValue = assetCustom == null
							? ReplaceAssetFieldWhenNeeded(emptyOrLastByAllowedSource)
							: ReplaceAssetCustomFieldWhenNeeded(emptyOrLastByAllowedSource);
					}
				}
			}
			return replacedValue;
		}

		private bool ReplaceAssetFieldWhenNeeded(bool emptyOrLastByAllowedSource)
		{
			if (IsReplacementNeeded(oldValueAsset, emptyOrLastByAllowedSource))
			{
				LogAndReplaceAssetField();
				return true;
			}
			return false;
		}

		private bool ReplaceAssetCustomFieldWhenNeeded(bool emptyOrLastByAllowedSource)
		{
			if (assetCustom != null && IsReplacementNeeded(oldValueAssetCustom, emptyOrLastByAllowedSource))
			{
				LogAndReplaceAssetField();
				LogAndReplaceAssetCustomField();
				return true;
			}
			// Reached when the custom value needs no replacement; if it already holds the new
			// value, only the asset field is brought in line, e.g. custom 'X', asset empty, new
			// 'X' writes just the asset field.
			if (oldValueAssetCustom == newValue)
			{
				LogAndReplaceAssetField();
				return true;
			}
			return false;
		}

		private void LogAndReplaceAssetField()
		{
			setAssetField(newValue);
			Logger.LogSection(LogSection.RECOGNITION,
							LogLevel.INFO,
							myDevice,
							$"Recognition changed {fieldName} field from '{oldValueAsset}' to '{newValue}' for asset being scanned with MAC address '{mac}'",
							LoggingType.Recognition);
		}

		private void LogAndReplaceAssetCustomField()
		{
			setAssetCustomField(newValue);
			// Stamped with database time after the custom setter, so the record carries the time
			// recognition changed it.
			assetCustom.Lastchanged = dateTimeService.GetDatabaseDateTime();
			Logger.LogSection(LogSection.RECOGNITION,
							LogLevel.INFO,
							myDevice,
							$"Recognition changed {fieldName} field from '{oldValueAssetCustom}' to '{newValue}' for asset custom in DB with MAC address '{mac}'",
							LoggingType.Recognition);
		}

		private bool IsReplacementNeeded(string oldValue, bool emptyOrLastByAllowedSource)
		{
			if (!string.IsNullOrEmpty(newValue))
			{
				var isChanged = (oldValue ?? string.Empty) != newValue;
				// A non-empty stored value is overwritten only when the allowed-source flag is
				// true: old 'A', new 'B' gives false unless the flag is set, while old null, new
				// 'B' gives true; null and empty count as equal.
				return isChanged && (string.IsNullOrEmpty(oldValue) || emptyOrLastByAllowedSource);
			}
			return false;
		}
	}
}
