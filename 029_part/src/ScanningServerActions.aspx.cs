using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.DirectoryServices;
using System.IO.Compression;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Management;
using System.Web.Configuration;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Diagnostics.Eventing.Reader;

public partial class Scanning_ScanningMethods_ScanningServerActions : LsPage
{

}
