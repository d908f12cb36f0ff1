/*
 * Reads a printer's serial number, status, page counters and toner supplies over SNMP and writes
 * them into the asset's printer record. ScanPrinter sends one Get for a fixed set of standard and
 * vendor OIDs and a second Get for vendor-specific colour and mono counters, chosen from the
 * device's ObjectID. It then walks the toner tables, using either a vendor table or the standard
 * one depending on the manufacturer string. It joins the walked columns row by row through the
 * last sub-identifier of each key. The private helpers pick counter OIDs, probe table rows one by
 * one when a walk returns nothing, and map colour text to a colour number.
 */
using PrineMex.BL.SNMP;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using SnmpSharpNet;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Implementation of printer scanning.
/// </summary>
internal sealed class SnmpPrinterScanner
{
    #region Static fields

    /// <summary>
    /// Scalar OIDs sent together in the first Get; the five serial-number OIDs are alternatives,
    /// tried in the order they are listed below when the serial is chosen.
    /// </summary>
    private static readonly Oid OID_PRINTER_STATUS =
        new Oid(".1.3.6.1.2.1.43.16.5.1.2.1.1");

    private static readonly Oid OID_PRINTED_PAGES =
        new Oid(".1.3.6.1.2.1.43.10.2.1.4.1.1");

    private static readonly Oid OID_SERIAL_NBR =
        new Oid(".1.3.6.1.2.1.43.5.1.1.17.1");

    private static readonly Oid OID_HP_SERIAL_NBR =
        new Oid(".1.3.6.1.4.1.11.2.3.9.4.2.1.1.3.3.0");

    private static readonly Oid OID_CANON_SERIAL_NBR =
        new Oid(".1.3.6.1.4.1.1602.1.2.1.4.0");

    private static readonly Oid OID_CANON_DEVICE_SERIAL_NBR =
        new Oid(".1.3.6.1.4.1.1602.1.2.1.8.1.3.1.1");

    private static readonly Oid OID_RICOH_SERIAL_NBR =
        new Oid(".1.3.6.1.4.1.367.3.2.1.2.1.4.0");


    #endregion Static fields

    #region Static methods

    /// <summary>
    /// Scans a printer for serial number, status and toners.
    /// </summary>
    /// <param name="snmpProvider">The SNMP provider used to retrieve data.</param>
    /// <param name="asset">The asset we are scanning</param>
    public static void ScanPrinter(SnmpProvider snmpProvider, ScanningAsset asset)
    {
        // Any exception ends the whole scan and is only logged, so the printer keeps whatever was
        // written before the failure.
        try
        {
            Printer printer = asset.MyPrinterInfo;
            // Status, page count and toners are reset before querying so values from an earlier
            // scan do not survive; the serial number is not reset and is kept when no OID returns
            // one.
            printer.PrinterStatus = string.Empty;
            printer.PrintedPages = string.Empty;
            printer.Toners.Clear();

            // Both helpers return null for devices outside their known ObjectID prefixes, and a
            // null OID is then left out of the second request.
            Oid objColor = GetOIDForColorPrintedPages(asset.ObjectID);
            Oid objMono = GetOIDForMonoPrintedPages(asset.ObjectID);

            FixedPdu printerPdu = new FixedPdu();
            printerPdu.VbList.Add(OID_PRINTER_STATUS);
            printerPdu.VbList.Add(OID_PRINTED_PAGES);
            printerPdu.VbList.Add(OID_SERIAL_NBR);
            printerPdu.VbList.Add(OID_HP_SERIAL_NBR);
            printerPdu.VbList.Add(OID_CANON_SERIAL_NBR);
            printerPdu.VbList.Add(OID_CANON_DEVICE_SERIAL_NBR);
            printerPdu.VbList.Add(OID_RICOH_SERIAL_NBR);

            Dictionary<Oid, AsnType> printerDictionary = snmpProvider.Get(printerPdu);

            // The vendor counters go in a separate PDU; with the provider in this document, an
            // error status on any OID makes Get return null for the whole request, so a missing
            // counter cannot discard the standard results.
            printerPdu = new FixedPdu();

            if (objColor != null) printerPdu.VbList.Add(objColor);
            if (objMono != null) printerPdu.VbList.Add(objMono);

            Dictionary<Oid, AsnType> printerDictionary2 = snmpProvider.Get(printerPdu);

            // If no result
            if (printerDictionary == null && printerDictionary2 == null)
            {
                return;
            }

            if (printerDictionary != null)
            {
                // The first non-null string wins: the standard serial OID, then each vendor OID,
                // and finally the serial already stored on the printer.
                printer.Serialnumber = printerDictionary[OID_SERIAL_NBR].GetSnmpString() ??
                                       printerDictionary[OID_HP_SERIAL_NBR].GetSnmpString() ??
                                       printerDictionary[OID_CANON_SERIAL_NBR].GetSnmpString() ??
                                       printerDictionary[OID_CANON_DEVICE_SERIAL_NBR].GetSnmpString() ??
                                       printerDictionary[OID_RICOH_SERIAL_NBR].GetSnmpString() ??
                                       printer.Serialnumber;
                printer.PrinterStatus = printerDictionary[OID_PRINTER_STATUS].GetSnmpString() ??
                                        printer.PrinterStatus;
                printer.PrintedPages = printerDictionary[OID_PRINTED_PAGES].GetSnmpString() ??
                                       printer.PrintedPages;
            }

            if (printerDictionary2 != null)
            {
                // ContainsKey guards the lookup because the reply may not echo the requested OID.
                if (objColor != null && printerDictionary2.ContainsKey(objColor))
                    printer.PrintedColorPages = printerDictionary2[objColor].GetSnmpString() ??
                                                printer.PrintedColorPages;

                if (objMono != null && printerDictionary2.ContainsKey(objMono))
                    printer.PrintedMonoPages = printerDictionary2[objMono].GetSnmpString() ??
                                               printer.PrintedMonoPages;
            }


            #region Update printer with SNMP information

            bool isLexmarkPrinter = asset.Manufacturer.StartsWith("lexmark", System.StringComparison.InvariantCultureIgnoreCase);
            bool isRicohPrinter = asset.Manufacturer.StartsWith("ricoh", System.StringComparison.InvariantCultureIgnoreCase);
            bool isMicrocPrinter = asset.Manufacturer.StartsWith("microc", System.StringComparison.InvariantCultureIgnoreCase);
            bool isBrotherPrinter = asset.Manufacturer.StartsWith("brother industries, ltd.", System.StringComparison.InvariantCultureIgnoreCase);
            // Issue 25456 - Xerox b210 printer supports Brother
            bool isXeroxB210 = asset.Description.StartsWith("xerox b210", System.StringComparison.InvariantCultureIgnoreCase);

            Logger.LogSection(LogSection.PRINTER_SCANNING,
                LogLevel.TRACE,
                asset,
                "Starting " + (isLexmarkPrinter ? "Lexmark" :
                               isRicohPrinter ? "Ricoh" :
                               isMicrocPrinter ? "MicroC Design SLR" : 
                               isBrotherPrinter ? "Brother Industries, Ltd." :
                               isXeroxB210 ? "Xerox B210" : "") +
                               " printer scan.", LoggingType.Diagnostics);
            Logger.LogSection(LogSection.PRINTER_SCANNING,
                LogLevel.TRACE,
                asset,
                "Serial: " + printer.Serialnumber + ", Status: " + printer.PrinterStatus + ", Pages: " + printer.PrintedPages, LoggingType.Diagnostics);

            // Keep the toner level up to date
            string oidTonerName;
            string oidTonerMax = null;
            string oidTonerColor;
            string oidTonerLevel;
            string oidTonerColorLevel;

            // Ricoh devices are read from their own table, which has no maximum column, so max
            // stays null and no walk is made for it.
            if (isRicohPrinter)
            {
                oidTonerName = ".1.3.6.1.4.1.367.3.2.1.2.24.1.1.4";           // .4 description
                oidTonerColor = ".1.3.6.1.4.1.367.3.2.1.2.24.1.1.3";          // .3 color
                oidTonerMax = null;                                           // The Ricoh MIB does not have a max toner level property
                oidTonerLevel = ".1.3.6.1.4.1.367.3.2.1.2.24.1.1.5";          // .5 level
                oidTonerColorLevel = ".1.3.6.1.4.1.367.3.2.1.2.24.1.1.2";     // .2 real color (name rgb)
            }
            else
            {
                oidTonerName = ".1.3.6.1.2.1.43.11.1.1.3";                    // .3 description
                oidTonerColor = ".1.3.6.1.2.1.43.11.1.1.6";                   // .6 color
                oidTonerMax = ".1.3.6.1.2.1.43.11.1.1.8";                     // .8 max
                oidTonerLevel = ".1.3.6.1.2.1.43.11.1.1.9";                   // .9 level

                // sometimes devices like Lexmark print the color description (black) on the type (toner). 
                // https://support.microsoft.com/kb/907166/en-us
                oidTonerColorLevel = ".1.3.6.1.2.1.43.12.1.1.4";              // .4 color description
            }


            Dictionary<Oid, AsnType> tonerNames = snmpProvider.Walk(oidTonerColor, "", 20); // Do not use oidTonerName as in some OKI printers it contains e.g. "CMYK"
            // Every later walk gets the row count from the colour-column walk as its third
            // argument, so an empty first walk passes zero to all of them.
            Dictionary<Oid, AsnType> tonerMaximumLevels = isRicohPrinter ? new Dictionary<Oid, AsnType>() : snmpProvider.Walk(oidTonerMax, null, tonerNames.Count);
            Dictionary<Oid, AsnType> tonerRemainingLevels = snmpProvider.Walk(oidTonerLevel, null, tonerNames.Count);

            // Detected via Xerox B210, support issue 25456

            Dictionary<Oid, AsnType> tonerColors = snmpProvider.Walk(oidTonerName, null, tonerNames.Count);
            Dictionary<Oid, AsnType> tonerColorLevels = snmpProvider.Walk(oidTonerColorLevel, null, tonerNames.Count);

            // For these devices any walk that came back empty is retried with SnmpWalk, which
            // probes rows .1.1 to .1.21 with single Gets.
            if (isBrotherPrinter || isXeroxB210)
            {
                if (tonerNames.Count == 0) tonerNames = SnmpWalk(snmpProvider, oidTonerColor);
                if (tonerMaximumLevels.Count == 0) tonerMaximumLevels = SnmpWalk(snmpProvider, oidTonerMax);
                if (tonerRemainingLevels.Count == 0) tonerRemainingLevels = SnmpWalk(snmpProvider, oidTonerLevel);

                // Device returns the correct number (or names) here
                if (tonerColors.Count == 0) tonerColors = SnmpWalk(snmpProvider, oidTonerName);
                if (tonerColorLevels.Count == 0) tonerColorLevels = SnmpWalk(snmpProvider, oidTonerColorLevel);
            }


            // The suffix must reproduce the walked keys when the row number is appended. For
            // example, a standard row .1.3.6.1.2.1.43.11.1.1.6.1.2 has number 2, so its level is
            // looked up at .1.3.6.1.2.1.43.11.1.1.9.1.2.
            if (isRicohPrinter)
            {
                oidTonerMax += ".";
                oidTonerLevel += ".";
                oidTonerColorLevel += ".";
                oidTonerName += ".";
            }
            else if (isMicrocPrinter)
            {
                oidTonerMax += ".0.";
                oidTonerLevel += ".0.";
                oidTonerColorLevel += ".0.";
                oidTonerName += ".0.";
            }
            else
            {
                oidTonerMax += ".1.";
                oidTonerLevel += ".1.";
                oidTonerColorLevel += ".1.";
                oidTonerName += ".1.";
            }

            Logger.LogSection(LogSection.PRINTER_SCANNING,
                LogLevel.TRACE,
                asset,
                $"Found { tonerNames.Count} toners.", LoggingType.Diagnostics);

            string tonerName;

            // Each entry is one toner row, keyed by the OID whose last sub-identifier is the row
            // number.
            foreach (var kvp in tonerNames)
            {
                try
                {
                    tonerName = kvp.Value.GetSnmpString() ?? string.Empty;
                    // The row number becomes the shared index for the max, level and name lookups
                    // below.
                    int number = (int)kvp.Key.Last();

                    int max;
                    int cur;
                    int colorPostFix;
                    string tonerColor;
                    Integer32 levelValue;

                    // The maximum is 100 for Ricoh and the device value when present (0 if it is
                    // not an Integer32). It is 100 when the max walk returned nothing at all, and
                    // -2 when other rows have a max but this one does not.
                    if (isRicohPrinter)
                    {
                        max = 100;
                    }
                    else if (tonerMaximumLevels.ContainsKey(new Oid(oidTonerMax + number.ToString())))
                    {
                        levelValue = tonerMaximumLevels[new Oid(oidTonerMax + number.ToString())] as Integer32;
                        max = (levelValue != null) ? (int)levelValue : 0;
                    }
                    else if (tonerMaximumLevels.Count == 0)
                    {
                        // no maximum values were found at all, assume a scale of 100
                        max = 100;
                    }
                    else
                    {
                        max = -2; //utilization level unknown
                    }

                    // If the row has no level entry the toner is treated as full (100); a value
                    // that is not an Integer32 gives 0.
                    if (tonerRemainingLevels.ContainsKey(new Oid(oidTonerLevel + number.ToString())))
                    {
                        levelValue = tonerRemainingLevels[new Oid(oidTonerLevel + number.ToString())] as Integer32;
                        cur = (levelValue != null) ? (int)levelValue : 0;
                    }
                    else
                    {
                        cur = 100;
                    }

                    if (isRicohPrinter && cur == -100)
                    {
                        // -100: There is enough remaining 
                        cur = 5;
                    }

                    // A Lexmark "some remaining" (-3) becomes 5% of the maximum, e.g. max 2000
                    // gives 5 * 2000 / 100 = 100; with max -2 the integer division gives 0.
                    if (isLexmarkPrinter && cur == -3)
                    {
                        // -3: There is "some" remaining.
                        cur = 5 * max / 100;
                    }

                    // For Ricoh the row number selects the colour entry directly. Otherwise the
                    // Integer32 stored at this row of the tonerColors table is used, and a
                    // non-integer or missing entry gives 0.
                    if (isRicohPrinter)
                    {
                        colorPostFix = number;
                    }
                    else if (tonerColors.ContainsKey(new Oid(oidTonerName + number.ToString())))
                    {
                        levelValue = tonerColors[new Oid(oidTonerName + number.ToString())] as Integer32;
                        colorPostFix = (levelValue != null) ? (int)levelValue : 0;
                    }
                    else
                    {
                        colorPostFix = 0;
                    }

                    // A zero or negative selector means no colour text, so the colour number will
                    // come from the toner name instead.
                    if (colorPostFix <= 0)
                    {
                        tonerColor = string.Empty;
                    }
                    else if (tonerColorLevels.ContainsKey(new Oid(oidTonerColorLevel + colorPostFix.ToString())))
                    {
                        tonerColor = tonerColorLevels[new Oid(oidTonerColorLevel + colorPostFix.ToString())].GetSnmpString() ?? "";
                    }
                    else
                    {
                        tonerColor = string.Empty;
                    }

                    // Colour text is preferred; only if it yields no match is the name tried, e.g.
                    // empty colour and name "Black Cartridge" give 1.
                    int colorNr = GetColorNrFromDescription(tonerColor);

                    // Determine Color 
                    if (colorNr <= 0)
                    {
                        colorNr = GetColorNrFromDescription(tonerName);
                    }

                    var toner = new Printer.Toner
                    {
                        Name = tonerName,
                        Number = number,
                        MaximumTonerLevel = max,
                        RemainingTonerLevel = cur,
                        Color = tonerColor,
                        ColorNr = colorNr
                    };

                    Logger.LogSection(LogSection.PRINTER_SCANNING,
                        LogLevel.TRACE,
                        asset,
                        $"Found toner. Name: {toner.Name}, number: {toner.Number}, toner: { toner.RemainingTonerLevel }/{toner.MaximumTonerLevel}, color: {toner.Color}, color nr:{toner.ColorNr}", LoggingType.Diagnostics);

                    // A toner is kept when both levels are non-negative, or when the remaining
                    // level is still -3 or -2. For example, max -2 with level 40 is dropped, while
                    // max 100 with level 5 is kept.
                    if ((toner.MaximumTonerLevel >= 0 && toner.RemainingTonerLevel >= 0) ||
                        (toner.RemainingTonerLevel == -3 ||
                         toner.RemainingTonerLevel == -2))
                    {
                        printer.Toners.Add(toner);
                    }
                }
                catch (System.Exception ex)
                {
                    // A failing row is logged and skipped so the remaining toners are still read.
                    Logger.DBG(asset, ex, $"Toner scanning for {kvp.Key} - {kvp.Value}");
                }
            }

            #endregion Update printer with SNMP information
        }
        catch (System.Exception ex)
        {
            Logger.DBG(asset, ex, "Printer scanning");
        }
    }

    /// <summary>
    /// Fallback for devices whose walk returns nothing. It Gets baseOid.1.i for i from 1 to 21 and
    /// keeps every reply that is non-null and whose text is not "null", keyed as baseOid.1.i to
    /// match the ".1." suffix used for the lookups.
    /// </summary>
    private static Dictionary<Oid, AsnType> SnmpWalk(SnmpProvider snmpProvider, string baseOid)
    {
        Dictionary<Oid, AsnType> values = new Dictionary<Oid, AsnType>();
        for (int i = 1; i < 22; i++)
        {
            string oidTonerDescTest = $"{baseOid}.1.{i}";
            var valueResponse = snmpProvider.Get(oidTonerDescTest);
            if (valueResponse != null && !valueResponse.ToString().Equals("null", System.StringComparison.InvariantCultureIgnoreCase))
            {
                values.Add(new Oid(oidTonerDescTest), valueResponse);
            }
        }

        return values;
    }

    /// <summary>
    /// Maps the device's ObjectID, written without a leading dot, to a vendor colour-page counter.
    /// The trailing dot in each prefix stops, say, "1.3.6.1.4.1.110." from matching the
    /// "1.3.6.1.4.1.11." case.
    /// </summary>
    private static Oid GetOIDForColorPrintedPages(string objectID)
    {
        if (objectID.StartsWith("1.3.6.1.4.1.11."))
        {
            return new Oid("1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.2.7.0");
        }
        else if (objectID.StartsWith("1.3.6.1.4.1.674."))
        {
            return new Oid("1.3.6.1.4.1.641.2.1.5.3.0");
        }
        else if (objectID.StartsWith("1.3.6.1.4.1.1602."))
        {
            return new Oid("1.3.6.1.4.1.1602.1.11.1.3.1.4.108");
        }
        else if (objectID.StartsWith("1.3.6.1.4.1.253."))
        {
            return new Oid("1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.33");
        }

        return null;
    }


    /// <summary>
    /// Same prefix matching as the colour counter, returning the matching mono-page counter or null
    /// for any other device.
    /// </summary>
    private static Oid GetOIDForMonoPrintedPages(string objectID)
    {
        if (objectID.StartsWith("1.3.6.1.4.1.11."))
        {
            return new Oid("1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.2.6.0");
        }
        else if (objectID.StartsWith("1.3.6.1.4.1.674."))
        {
            return new Oid("1.3.6.1.4.1.641.2.1.5.2.0");
        }
        else if (objectID.StartsWith("1.3.6.1.4.1.1602."))
        {
            return new Oid("1.3.6.1.4.1.1602.1.11.1.3.1.4.109");
        }
        else if (objectID.StartsWith("1.3.6.1.4.1.253."))
        {
            return new Oid("1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.34");
        }

        return null;
    }
    /// <summary>
    /// Returns 0 for no match, or a number from 1 to 9. Embedded null characters are removed and
    /// case is ignored. Checks run in order, so "black" or a text starting with "toner" gives 1
    /// before any other colour is tested, and "toner cyan" gives 1 while "cyan toner" gives 3. The
    /// bare digits 1 to 6 map to themselves.
    /// </summary>
    private static int GetColorNrFromDescription(string s)
    {
        if (string.IsNullOrWhiteSpace(s)) return 0;

        s = s.Replace("\0", string.Empty).ToLowerInvariant();

        if (s.Contains("black") || s == "1" || s.StartsWith("toner")) return 1;
        if (s.Contains("green") || s == "2") return 2;
        if (s.Contains("cyan") || s == "3") return 3;
        if (s.Contains("yellow") || s == "4") return 4;
        if (s.Contains("magenta") || s == "5") return 5;
        if (s.Contains("blue") || s == "6") return 6;
        // "orange" is tested before "red", and "red" only after every earlier colour has failed to
        // match.
        if (s.Contains("orange")) return 7;
        if (s.Contains("red")) return 8;
        if (s.Contains("grey") || s.Contains("gray")) return 9;

        return 0;
    }

    #endregion Static methods
}
