/*
 * Copies captured protocol output (TTL, HTTP and HTTPS responses, certificate names, UPnP, SIP,
 * DNS-SD and SSDP) into custom columns of an asset row, and adds those columns to the database.
 * The scan configuration's WWWHeaders flag gates both SetDebugField and UpdateAssetWWWHeaders;
 * when it is off, neither changes anything. CreateDbFields runs whatever the flag says. The
 * eighteen column names written into the row match the eighteen columns the SQL adds.
 */
using System;
using System.Data;
using PrineMex.BL;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Data;

namespace PrineMex.BaseClasses
{
    public static class ExtraDebugInfoEx
    {
        /// <summary>
        /// Assigns only when WWWHeaders is on and value has text. A null or empty value keeps what
        /// the field already holds, so a later empty capture does not wipe an earlier one: a field
        /// holding "200 OK" stays "200 OK" when "" arrives.
        /// </summary>
        public static void SetDebugField(ref string field, string value, IScanConfig scanConfig)
        {
            if (!scanConfig.WWWHeaders)
            {
                return;
            }
            if (!string.IsNullOrEmpty(value))
            {
                field = value;
            }
        }

        /// <summary>
        /// Calls Trim on every field, so each field of debugInfo must be non-null when WWWHeaders
        /// is on; a null field throws NullReferenceException partway through, leaving the row half
        /// written.
        /// </summary>
        public static void UpdateAssetWWWHeaders(ExtraDebugInfo debugInfo, DataRow myRow, IScanConfig scanConfig)
        {
            if (!scanConfig.WWWHeaders)
            {
                return;
            }
            myRow["CustTTL"] = debugInfo.CustTTL.Trim();
            myRow["CustHTTPWWWAuthenticate"] = debugInfo.CustHTTPWWWAuthenticate.Trim();
            myRow["CustHTTPBODY"] = debugInfo.CustHTTPBODY.Trim();
            myRow["CustHTTPHEADERS"] = debugInfo.CustHTTPHEADERS.Trim();
            myRow["CustHTTPRESPONSEURI"] = debugInfo.CustHTTPRESPONSEURI.Trim();
            myRow["CustHTTPSWWWAuthenticate"] = debugInfo.CustHTTPSWWWAuthenticate.Trim();
            myRow["CustHTTPSBODY"] = debugInfo.CustHTTPSBODY.Trim();
            myRow["CustHTTPSHEADERS"] = debugInfo.CustHTTPSHEADERS.Trim();
            myRow["CustHTTPSRESPONSEURI"] = debugInfo.CustHTTPSRESPONSEURI.Trim();
            myRow["CustHTTPSCertificateSubject"] = debugInfo.CustHTTPSCertificateSubject.Trim();
            myRow["CustHTTPSCertificateIssuers"] = debugInfo.CustHTTPSCertificateIssuers.Trim();
            myRow["CustUPNPOutput"] = debugInfo.CustUPNPOutput.Trim();
            myRow["CustUPNPXml"] = debugInfo.CustUPNPXml.Trim();
            myRow["CustSIPResponse"] = debugInfo.CustSIPResponse.Trim();
            myRow["CustDNSSDOutput"] = debugInfo.CustDNSSDOutput.Trim();
            myRow["CustSSDPOutput"] = debugInfo.CustSSDPOutput.Trim();
            myRow["CustSSDPXML"] = debugInfo.CustSSDPXML.Trim();
            myRow["CustSSDPDevices"] = debugInfo.CustSSDPDevices.Trim();
        }

        public static void CreateDbFields(IDbConnection starterSqlConnection, IDB db)
        {
            // The guard only tests whether CustTTL exists, treating it as the marker for the whole
            // set. If CustTTL is present, none of the other seventeen columns are checked or
            // added. Each column is nullable ntext, so existing rows get NULL.
            db.ExecuteNonQuery(starterSqlConnection,
                @"IF NOT COL_LENGTH('dbo.tblassetcustom', 'CustTTL') IS NOT NULL
                    BEGIN
                    ALTER TABLE tblAssetCustom ADD [CustTTL] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPWWWAuthenticate] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPBODY] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPHEADERS] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPRESPONSEURI] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPSWWWAuthenticate] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPSBODY] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPSHEADERS] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPSRESPONSEURI] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPSCertificateSubject] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustHTTPSCertificateIssuers] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustUPNPOutput] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustUPNPXml] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustSIPResponse] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustDNSSDOutput] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustSSDPOutput] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustSSDPXML] ntext NULL
                    ALTER TABLE tblAssetCustom ADD [CustSSDPDevices] ntext NULL
                    END");
        }
    }
}
