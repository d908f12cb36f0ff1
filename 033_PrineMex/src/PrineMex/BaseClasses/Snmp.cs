/*
 * Holds an SNMP device's system object ID, contact, name, description and location as settable
 * strings for ISnmp.
 */
using PrineMex.Domain.Scanning;
using SnmpSharpNet;
using PrineMex.Utilities.Strings;

namespace PrineMex.BaseClasses
{
    public class Snmp : ISnmp
    {
        public string Sysoid { get; set; }
        public string Contact { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
    }
}
