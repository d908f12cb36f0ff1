/*
 * Holds the UPnP device type, model, friendly name, manufacturer, serial number and list of
 * service types that IUpnp exposes.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using PrineMex.Domain.Scanning;

namespace PrineMex.BaseClasses
{
    public class Upnp : IUpnp
    {
        public string DeviceType { get; set; }
        public string ModelName { get; set; }
        public List<string> ServiceTypeList { get; set; }
        public string FriendlyName { get; set; }
        public string Manufacturer { get; set; }
        public string SerialNumber { get; set; }
    }
}
