using System.Collections.Generic;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// What an SNMP scan reads of a printer: counters and status as the device gives them, and its toners.
/// </summary>
public class Printer
{
    public string PrinterName { get; set; } = "";
    public string Serialnumber { get; set; } = "";
    public string PrinterStatus { get; set; } = "";
    public string PrintedPages { get; set; } = "";
    public string PrintedColorPages { get; set; } = "";
    public string PrintedMonoPages { get; set; } = "";
    public List<Toner> Toners { get; } = new List<Toner>();

    /// <summary>
    /// A toner; levels below 0 are the printer's markers (-2 unknown, -3 some left).
    /// </summary>
    public class Toner
    {
        public int Number { get; set; }
        public string Name { get; set; }
        public int MaximumTonerLevel { get; set; }
        public int RemainingTonerLevel { get; set; }
        public string Color { get; set; }
        public int ColorNr { get; set; }
    }
}
