/*
 * Brings a stored DataTable in line with the rows of a new scan, editing the stored table in
 * place: paired rows may get values copied in, stored rows with no partner are deleted and
 * incoming rows with no partner are appended. MergeRows and ReplaceMissingRows pair rows by
 * comparing their column values, while MergeByKeys and CompareDatasets pair them on key columns
 * and copy changed values across. Only MergeRows and CompareDatasets write history through
 * TrackerDatabase, and only when the section tracks changes and IsNewSection returns false.
 * ReconcileSorted separately cuts two lists down to the values found in only one of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.Strings;

internal sealed class DataSetSync
{
	/// <summary>
	/// Sections listed here never get change history, whatever their wait-time entry says; the
	/// lookup ignores case.
	/// </summary>
	private static readonly HashSet<string> UntrackedSections = new HashSet<string>(
		new[] { "MAC", "LINUX", "HYPERV", "HYPERVETHERNET", "SHAREPERMISSIONS" },
		StringComparer.InvariantCultureIgnoreCase);

	/// <summary>
	/// For SOFTWARE rows in MergeRows these columns don't take part in the row match; after a
	/// match, current user, MSI and the optional store, install date and location values are copied
	/// onto the stored row instead.
	/// </summary>
	private static readonly List<string> SoftwareIgnoredColumns = new List<string>
	{
		"CurrentUser", "MSI", "InstallDate", "InstallLocation", "MsStore"
	};

	/// <summary>
	/// Pairs rows by comparing every column except the first, autoincrement columns and
	/// lastchanged; no keys are used. A stored row pairs with at most one incoming row, the first
	/// unused one in table order. Example: stored X, X and incoming X, X, Y pair both X rows, and Y
	/// is appended.
	/// </summary>
	public static void MergeRows(string section, DataTable existing, DataTable incoming, string assetId, IScanningAsset asset, IDbConnection connection)
	{
		bool trackChanges = false;
		bool isNewSection = IsNewSection(section, asset);
		bool isSoftware = string.Equals(section, "SOFTWARE", StringComparison.InvariantCultureIgnoreCase);

		if (existing.Rows.Count == 0 && incoming.Rows.Count == 0)
		{
			return;
		}

		// History is written only when the section isn't in UntrackedSections, has a TblWaitTime
		// entry under its lower-case name, and that entry's Trackchanges is true; a null flag
		// counts as false.
		if (!UntrackedSections.Contains(section) && asset.TblWaitTime.ContainsKey(section.ToLower()))
		{
			trackChanges = asset.TblWaitTime[section.ToLower()].Trackchanges.GetValueOrDefault();
		}

		// Indices of stored rows not yet paired; whatever is left after the loop is deleted.
		var unmatchedExisting = new List<int>();
		var rowsToAdd = new List<DataRow>();
		int matchIndex = 0;

		for (int index = 0; index < existing.Rows.Count; index++)
		{
			unmatchedExisting.Add(index);
		}

		for (int incomingIndex = 0; incomingIndex < incoming.Rows.Count; incomingIndex++)
		{
			bool matched = false;

			for (int existingIndex = 0; existingIndex < existing.Rows.Count; existingIndex++)
			{
				// matchIndex keeps the last index tried, so after the loop it names a usable row
				// only when matched is true and the index is still unpaired; the check below tests
				// both.
				matchIndex = existingIndex;
				matched = true;
				bool isFirstColumn = true;

				foreach (DataColumn column in existing.Columns)
				{
					// For winsat, decimal values are compared as numbers, so 5.0 and 5.00 match
					// though their text differs. This branch needs the incoming value to be a
					// decimal too, and it skips only the first and autoincrement columns, not
					// lastchanged.
					if (string.Equals(section, "winsat", StringComparison.InvariantCultureIgnoreCase)
						&& Type.GetTypeCode(existing.Rows[existingIndex][column.ColumnName].GetType()) == TypeCode.Decimal)
					{
						if (!isFirstColumn
							&& !column.AutoIncrement
							&& !((decimal)incoming.Rows[incomingIndex][column.ColumnName]).Equals((decimal)existing.Rows[existingIndex][column.ColumnName]))
						{
							matched = false;
							break;
						}
					}
					else if (!isFirstColumn
						&& !string.Equals(column.ColumnName, "lastchanged", StringComparison.InvariantCultureIgnoreCase)
						&& !(isSoftware && SoftwareIgnoredColumns.CaseInsensitiveContains(column.ColumnName))
						&& !(string.Equals(section, "HYPERV", StringComparison.InvariantCultureIgnoreCase) & string.Equals(column.ColumnName, "guestassetid", StringComparison.InvariantCultureIgnoreCase))
						&& !column.AutoIncrement
						&& !string.Equals(incoming.Rows[incomingIndex][column.ColumnName].ToString(), existing.Rows[existingIndex][column.ColumnName].ToString(), StringComparison.InvariantCultureIgnoreCase))
					{
						matched = false;
						break;
					}

					// Cleared only after the first column is seen, so column 0 never takes part in
					// the match.
					isFirstColumn = false;
				}

				if (matched && unmatchedExisting.Contains(matchIndex))
				{
					break;
				}
			}

			// With no stored rows, matched stays false and every incoming row is appended.
			if (!matched || !unmatchedExisting.Contains(matchIndex))
			{
				rowsToAdd.Add(incoming.Rows[incomingIndex]);
				continue;
			}

			DataRow existingRow = existing.Rows[matchIndex];
			DataRow incomingRow = incoming.Rows[incomingIndex];

			if (isSoftware)
			{
				existingRow["currentuser"] = incomingRow["currentuser"];
				existingRow["msi"] = incomingRow["msi"];
				if (existing.Columns.Contains("MsStore") && incoming.Columns.Contains("MsStore"))
				{
					existingRow["MsStore"] = incomingRow["MsStore"];
				}
				// Install date and location replace the stored values only when the incoming text
				// isn't empty, so a scan without them keeps the old values.
				if (existingRow["Installdate"] != incomingRow["Installdate"] && incomingRow["Installdate"].ToString() != string.Empty)
				{
					existingRow["Installdate"] = incomingRow["Installdate"];
				}
				if (existing.Columns.Contains("InstallLocation")
					&& incoming.Columns.Contains("InstallLocation")
					&& existingRow["InstallLocation"] != incomingRow["InstallLocation"]
					&& incomingRow["InstallLocation"].ToString() != string.Empty)
				{
					existingRow["InstallLocation"] = incomingRow["InstallLocation"];
				}
			}
			else if (string.Equals(section, "HYPERV", StringComparison.InvariantCultureIgnoreCase)
				&& existingRow.Table.Columns.Contains("guestassetid")
				&& string.IsNullOrEmpty(existingRow["guestassetid"].ToString())
				&& existingRow["guestassetid"] != incomingRow["guestassetid"])
			{
				existingRow["guestassetid"] = incomingRow["guestassetid"];
			}

			unmatchedExisting.Remove(matchIndex);
		}

		// Unpaired indices are in ascending order and handled from the last back, so removing a
		// row still in the Added state can't shift the lower indices still to come. History is
		// written before Delete because a deleted row's current values can no longer be read.
		int remaining = unmatchedExisting.Count;
		while (remaining-- > 0)
		{
			if (trackChanges && !isNewSection)
			{
				TrackerDatabase.AddTrackerHistory(2, section, existing.Rows[unmatchedExisting[remaining]], assetId, connection);
			}
			existing.Rows[unmatchedExisting[remaining]].Delete();
		}

		// Added rows are appended after the deletions; history code 1 goes with added rows, as
		// code 2 goes with removed ones here and code 3 with changed ones in CompareDatasets.
		foreach (DataRow sourceRow in rowsToAdd)
		{
			DataRow newRow = existing.NewRow();
			CopyRow(sourceRow, newRow);
			existing.Rows.Add(newRow);
			if (trackChanges && !isNewSection)
			{
				TrackerDatabase.AddTrackerHistory(1, section, newRow, assetId, connection);
			}
		}
	}

	/// <summary>
	/// Pairs rows by the text of the key columns, joined in each table's own column order, and
	/// returns counts of rows updated, added and deleted. Example: stored keys A, A, B and incoming
	/// A, C update the first A if it differs, add C, then delete the second A and B, giving Added 1
	/// and Deleted 2.
	/// </summary>
	public static CompareDatasetsResult CompareDatasets(string section, DataTable existing, DataTable incoming, string assetId, IScanningAsset asset, IDbConnection connection, IList<string> keyColumns, IList<string> ignoredColumns, IList<string> unusedColumns)
	{
		if (keyColumns.IsNullOrEmpty())
		{
			throw new ArgumentNullException(nameof(keyColumns));
		}

		var result = new CompareDatasetsResult();
		// A null table gives the zero-count result rather than throwing.
		if (existing == null || incoming == null)
		{
			return result;
		}
		if (existing.Rows.Count == 0 && incoming.Rows.Count == 0)
		{
			return result;
		}

		bool trackChanges = false;
		bool isNewSection = IsNewSection(section, asset);
		if (!UntrackedSections.Contains(section) && asset.TblWaitTime.ContainsKey(section.ToLower()))
		{
			trackChanges = asset.TblWaitTime[section.ToLower()].Trackchanges.GetValueOrDefault();
		}

		IEnumerable<string> excluded = !ignoredColumns.IsNullOrEmpty()
			? ignoredColumns.Concat(new[] { "lastchanged" })
			: new[] { "lastchanged" };
		var excludedColumns = new HashSet<string>(excluded, StringComparer.InvariantCultureIgnoreCase);

		// Columns copied on a match: all of existing's columns except column 0, autoincrement
		// ones, lastchanged and ignoredColumns; each must also exist in incoming.
		List<string> syncedColumns = existing.Columns
			.Cast<DataColumn>()
			.Where(column => !excludedColumns.Contains(column.ColumnName, StringComparer.InvariantCultureIgnoreCase)
				&& column.Ordinal != 0
				&& !column.AutoIncrement)
			.Select(column => column.ColumnName)
			.ToList();

		var existingByKey = new Dictionary<string, List<DataRow>>();
		foreach (DataRow row in existing.Rows)
		{
			string key = "";
			foreach (DataColumn column in existing.Columns)
			{
				if (keyColumns.Contains(column.ColumnName, StringComparer.InvariantCultureIgnoreCase))
				{
					key += row[column].ToString();
				}
			}
			// When several stored rows share a key, all of them are kept in the lookup in table
			// order.
			List<DataRow> rowsForKey;
			if (!existingByKey.TryGetValue(key, out rowsForKey))
			{
				rowsForKey = new List<DataRow>();
				existingByKey[key] = rowsForKey;
			}
			rowsForKey.Add(row);
		}

		foreach (DataRow incomingRow in incoming.Rows)
		{
			string key = "";
			foreach (DataColumn column in incoming.Columns)
			{
				if (keyColumns.Contains(column.ColumnName, StringComparer.InvariantCultureIgnoreCase))
				{
					key += incomingRow[column].ToString();
				}
			}

			List<DataRow> matchingRows;
			if (existingByKey.TryGetValue(key, out matchingRows))
			{
				DataRow existingRow = matchingRows[0];
				bool changed = false;
				int rowIndex = existing.Rows.IndexOf(existingRow);

				foreach (string columnName in syncedColumns)
				{
					if (!existingRow[columnName].ToString().Equals(incomingRow[columnName].ToString(), StringComparison.InvariantCultureIgnoreCase))
					{
						existing.Rows[rowIndex][columnName] = incomingRow[columnName];
						changed = true;
					}
				}

				if (string.Equals(section, "HYPERV", StringComparison.InvariantCultureIgnoreCase)
					&& existing.Rows[rowIndex].Table.Columns.Contains("guestassetid")
					&& string.IsNullOrEmpty(existing.Rows[rowIndex]["guestassetid"].ToString())
					&& existing.Rows[rowIndex]["guestassetid"] != incomingRow["guestassetid"])
				{
					existing.Rows[rowIndex]["guestassetid"] = incomingRow["guestassetid"];
					changed = true;
				}

				if (changed)
				{
					if (trackChanges && !isNewSection)
					{
						// History here records the incoming row, not the stored one.
						TrackerDatabase.AddTrackerHistory(3, section, incomingRow, assetId, connection);
					}
					result.Updated++;
				}

				// Each stored row is used once and the key is removed when none are left, so an
				// extra incoming row with the same key is added as a new row. Rows still left
				// after the loop are deleted.
				matchingRows.RemoveAt(0);
				if (matchingRows.Count == 0)
				{
					existingByKey.Remove(key);
				}
			}
			else
			{
				DataRow newRow = existing.NewRow();
				CopyRow(incomingRow, newRow);
				existing.Rows.Add(newRow);
				if (trackChanges && !isNewSection)
				{
					TrackerDatabase.AddTrackerHistory(1, section, incomingRow, assetId, connection);
				}
				result.Added++;
			}
		}

		foreach (DataRow staleRow in existingByKey.Values.SelectMany(rows => rows))
		{
			if (trackChanges && !isNewSection)
			{
				TrackerDatabase.AddTrackerHistory(2, section, staleRow, assetId, connection);
			}
			// Deletes the stale row itself, counting it whether it is marked Deleted or, still
			// being in the Added state, removed outright.
			existing.Rows[existing.Rows.IndexOf(staleRow)].Delete();
			result.Deleted++;
		}

		return result;
	}

	/// <summary>
	/// Copies by name every column of the source table, column 0 and autoincrement ones included;
	/// the target's table needs each of those names or the indexer throws.
	/// </summary>
	private static void CopyRow(DataRow source, DataRow target)
	{
		foreach (DataColumn column in source.Table.Columns)
		{
			target[column.ColumnName] = source[column.ColumnName];
		}
	}

	/// <summary>
	/// True unless the section has a TblWaitTime entry under its lower-case name whose Id appears
	/// in SectionLastScannedTimes. Any exception, such as from a null section, also gives true, so
	/// callers then write no history.
	/// </summary>
	public static bool IsNewSection(string section, IScanningAsset asset)
	{
		try
		{
			ScannedItemInterval interval;
			if (asset.SectionLastScannedTimes != null && asset.TblWaitTime.TryGetValue(section.ToLower(), out interval))
			{
				return !asset.SectionLastScannedTimes.ContainsKey(interval.Id);
			}
			return true;
		}
		catch
		{
			return true;
		}
	}

	/// <summary>
	/// Same whole-row pairing as MergeRows with ignoredColumns and lastchanged left out, but with
	/// no history and no in-place updates: a changed row is deleted and the incoming version
	/// appended.
	/// </summary>
	public static void ReplaceMissingRows(DataTable existing, DataTable incoming, string section, IList<string> ignoredColumns)
	{
		if (existing == null || incoming == null)
		{
			return;
		}
		if (existing.Rows.Count == 0 && incoming.Rows.Count == 0)
		{
			return;
		}

		IEnumerable<string> excluded = !ignoredColumns.IsNullOrEmpty()
			? ignoredColumns.Concat(new[] { "lastchanged" })
			: new[] { "lastchanged" };
		var excludedColumns = new HashSet<string>(excluded, StringComparer.InvariantCultureIgnoreCase);

		var unmatchedExisting = new List<int>();
		var rowsToAdd = new List<DataRow>();
		int matchIndex = 0;

		for (int index = 0; index < existing.Rows.Count; index++)
		{
			unmatchedExisting.Add(index);
		}

		for (int incomingIndex = 0; incomingIndex < incoming.Rows.Count; incomingIndex++)
		{
			bool found = false;

			for (int existingIndex = 0; existingIndex < existing.Rows.Count; existingIndex++)
			{
				matchIndex = existingIndex;
				bool matched = true;
				bool isFirstColumn = true;

				foreach (DataColumn column in existing.Columns)
				{
					if (!isFirstColumn
						&& !column.AutoIncrement
						&& !excludedColumns.Contains(column.ColumnName)
						&& !string.Equals(incoming.Rows[incomingIndex][column.ColumnName].ToString(), existing.Rows[existingIndex][column.ColumnName].ToString(), StringComparison.InvariantCultureIgnoreCase))
					{
						matched = false;
						break;
					}
					isFirstColumn = false;
				}

				// found is set only for an unused stored row, so matchIndex is that row's index
				// whenever found is true.
				if (matched && unmatchedExisting.Contains(existingIndex))
				{
					found = true;
					break;
				}
			}

			if (!found)
			{
				rowsToAdd.Add(incoming.Rows[incomingIndex]);
			}
			else
			{
				unmatchedExisting.Remove(matchIndex);
			}
		}

		int remaining = unmatchedExisting.Count;
		while (remaining-- > 0)
		{
			existing.Rows[unmatchedExisting[remaining]].Delete();
		}

		foreach (DataRow sourceRow in rowsToAdd)
		{
			DataRow newRow = existing.NewRow();
			CopyRow(sourceRow, newRow);
			existing.Rows.Add(newRow);
		}
	}

	/// <summary>
	/// Pairs each incoming row with the first unused stored row whose key columns agree as
	/// case-insensitive text, then copies differing non-key values into it. Key names absent from
	/// existing's columns are never compared; if none are present, every stored row counts as a key
	/// match and rows pair in table order.
	/// </summary>
	public static void MergeByKeys(DataTable existing, DataTable incoming, IList<string> keyColumns, IList<string> ignoredColumns)
	{
		if (keyColumns.IsNullOrEmpty())
		{
			throw new ArgumentNullException(nameof(keyColumns));
		}
		if (existing == null || incoming == null)
		{
			return;
		}
		if (existing.Rows.Count == 0 && incoming.Rows.Count == 0)
		{
			return;
		}

		IEnumerable<string> excluded = !ignoredColumns.IsNullOrEmpty()
			? ignoredColumns.Concat(new[] { "lastchanged" })
			: new[] { "lastchanged" };
		var excludedColumns = new HashSet<string>(excluded, StringComparer.InvariantCultureIgnoreCase);

		var unmatchedExisting = new List<int>();
		var rowsToAdd = new List<DataRow>();
		int matchIndex = 0;

		for (int index = 0; index < existing.Rows.Count; index++)
		{
			unmatchedExisting.Add(index);
		}

		for (int incomingIndex = 0; incomingIndex < incoming.Rows.Count; incomingIndex++)
		{
			bool found = false;

			for (int existingIndex = 0; existingIndex < existing.Rows.Count; existingIndex++)
			{
				matchIndex = existingIndex;
				bool keysMatch = true;

				foreach (DataColumn column in existing.Columns)
				{
					if (keyColumns.CaseInsensitiveContains(column.ColumnName)
						&& !string.Equals(incoming.Rows[incomingIndex][column.ColumnName].ToString(), existing.Rows[existingIndex][column.ColumnName].ToString(), StringComparison.InvariantCultureIgnoreCase))
					{
						keysMatch = false;
						break;
					}
				}

				if (keysMatch && unmatchedExisting.Contains(existingIndex))
				{
					found = true;
					bool isFirstColumn = true;

					foreach (DataColumn column in existing.Columns)
					{
						// Column 0, autoincrement, key and excluded columns keep their stored
						// values.
						if (!isFirstColumn
							&& !column.AutoIncrement
							&& !keyColumns.CaseInsensitiveContains(column.ColumnName)
							&& !excludedColumns.CaseInsensitiveContains(column.ColumnName)
							&& !string.Equals(incoming.Rows[incomingIndex][column.ColumnName].ToString(), existing.Rows[existingIndex][column.ColumnName].ToString(), StringComparison.InvariantCultureIgnoreCase))
						{
							existing.Rows[existingIndex][column.ColumnName] = incoming.Rows[incomingIndex][column.ColumnName];
						}
						isFirstColumn = false;
					}
					break;
				}
			}

			if (!found)
			{
				rowsToAdd.Add(incoming.Rows[incomingIndex]);
			}
			else
			{
				unmatchedExisting.Remove(matchIndex);
			}
		}

		int remaining = unmatchedExisting.Count;
		while (remaining-- > 0)
		{
			existing.Rows[unmatchedExisting[remaining]].Delete();
		}

		foreach (DataRow sourceRow in rowsToAdd)
		{
			DataRow newRow = existing.NewRow();
			CopyRow(sourceRow, newRow);
			existing.Rows.Add(newRow);
		}
	}

	public static void ReconcileSorted<T>(List<T> first, List<T> second) where T : IComparable
	{
		ReconcileSorted<T, T>(first, second, new ComparableComparer<T>());
	}

	/// <summary>
	/// Sorts both lists in place, then leaves first with the values absent from second and second
	/// with the values absent from first, each distinct value once. Sort uses each type's own
	/// CompareTo while the walk uses comparer, so both must order items the same way. Example:
	/// first [3,1,1,2] and second [2,4,4] end as [1,3] and [4].
	/// </summary>
	public static void ReconcileSorted<T1, T2>(List<T1> first, List<T2> second, ICrossComparer<T1, T2> comparer)
		where T1 : IComparable
		where T2 : IComparable
	{
		first.Sort();
		second.Sort();

		var onlyInFirst = new List<T1>();
		var onlyInSecond = new List<T2>();
		int firstIndex = 0;
		int secondIndex = 0;
		int comparison;

		while (secondIndex < second.Count && firstIndex < first.Count)
		{
			// Jump to the last item of a run of equal ones so each value is compared and reported
			// once.
			while (secondIndex < second.Count - 1 && second[secondIndex].CompareTo(second[secondIndex + 1]) == 0)
			{
				secondIndex++;
			}
			while (firstIndex < first.Count - 1 && first[firstIndex].CompareTo(first[firstIndex + 1]) == 0)
			{
				firstIndex++;
			}

			comparison = comparer.Compare222(first[firstIndex], second[secondIndex]);
			if (comparison == 0)
			{
				firstIndex++;
				secondIndex++;
			}
			else if (comparison < 0)
			{
				onlyInFirst.Add(first[firstIndex]);
				firstIndex++;
			}
			else
			{
				onlyInSecond.Add(second[secondIndex]);
				secondIndex++;
			}
		}

		// Once one list runs out, the other's leftovers are reported once per run: an item is
		// added only when the next one differs, and the final item is added by the checks below.
		// For the exhausted list the index equals Count, so its loop and final check do nothing.
		for (; secondIndex < second.Count - 1; secondIndex++)
		{
			comparison = second[secondIndex].CompareTo(second[secondIndex + 1]);
			if (comparison != 0)
			{
				onlyInSecond.Add(second[secondIndex]);
			}
		}

		for (; firstIndex < first.Count - 1; firstIndex++)
		{
			comparison = first[firstIndex].CompareTo(first[firstIndex + 1]);
			if (comparison != 0)
			{
				onlyInFirst.Add(first[firstIndex]);
			}
		}

		if (firstIndex == first.Count - 1)
		{
			onlyInFirst.Add(first[firstIndex]);
		}
		if (secondIndex == second.Count - 1)
		{
			onlyInSecond.Add(second[secondIndex]);
		}

		// Clear runs before Capacity is set, since a capacity below the current count throws.
		first.Clear();
		first.Capacity = onlyInFirst.Count;
		first.AddRange(onlyInFirst);
		second.Clear();
		second.Capacity = onlyInSecond.Count;
		second.AddRange(onlyInSecond);
	}

	/// <summary>
	/// Lets the one-type overload reuse the cross-type walk by calling left.CompareTo(right).
	/// </summary>
	private sealed class ComparableComparer<T0> : ICrossComparer<T0, T0> where T0 : IComparable
	{
		public int Compare222(T0 left, T0 right)
		{
			return left.CompareTo(right);
		}
	}

	/// <summary>
	/// Compares items of two types in one order; ReconcileSorted reads a negative result as left
	/// sorting first and zero as equal.
	/// </summary>
	public interface ICrossComparer<in T0, in T1>
	{
		int Compare222(T0 left, T1 right);
	}
}
