namespace PrineMex.BaseClasses;

/// <summary>
/// The raw answers of an asset's probes, kept for the optional debug columns of tblAssetCustom
/// (<see cref="ExtraDebugInfoEx"/>); fields, as the probes fill them by reference.
/// </summary>
public class ExtraDebugInfo
{
    public string CustTTL = "", CustHTTPWWWAuthenticate = "", CustHTTPBODY = "", CustHTTPHEADERS = "", CustHTTPRESPONSEURI = "",
        CustHTTPSWWWAuthenticate = "", CustHTTPSBODY = "", CustHTTPSHEADERS = "", CustHTTPSRESPONSEURI = "",
        CustHTTPSCertificateSubject = "", CustHTTPSCertificateIssuers = "", CustUPNPOutput = "", CustUPNPXml = "",
        CustSIPResponse = "", CustDNSSDOutput = "", CustSSDPOutput = "", CustSSDPXML = "", CustSSDPDevices = "";
}
