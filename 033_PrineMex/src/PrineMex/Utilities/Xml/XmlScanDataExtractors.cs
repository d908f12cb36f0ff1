using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PrineMex.Domain;
using PrineMex.Domain.CertificateScanning;
using PrineMex.Domain.DriverScanning;
using PrineMex.Domain.Scanning;

namespace PrineMex.Utilities.Xml
{
    /// <summary>
    /// The certificates of an agent's scan file (section CERTIFICATES: Thumbprint, Serial, SubjectName, IssuerName,
    /// Folder): one certificate per thumbprint, with each folder it was found in.
    /// </summary>
    public static class XmlCertificateDataExtractor
    {
        public static List<Certificate> ExtractCertificateDataFromXml(ScanningAsset asset, XmlDocument document) =>
            XmlUtils.SectionItems(document, Constants.CertificatesSection)
                .GroupBy(i => Field(i, "Thumbprint"), StringComparer.OrdinalIgnoreCase)
                .Select(g => new Certificate
                {
                    Thumbprint = g.Key, Serial = Field(g.First(), "Serial"), SubjectName = Field(g.First(), "SubjectName"), IssuerName = Field(g.First(), "IssuerName"),
                    Locations = g.Select(i => new CertificateLocation { AssetId = asset.AssetIdNumeric, Folder = Field(i, "Folder") }).ToList(),
                }).ToList();

        internal static string Field(Dictionary<string, string> item, string name) => item.TryGetValue(name, out var value) ? value : null;
    }

    /// <summary>
    /// The drivers of an agent's scan file by section (signed PnP, printer and system drivers: Name, Version, Provider,
    /// DriverDate), leaving out the sections that are excluded.
    /// </summary>
    public static class XmlDriverDataExtractor
    {
        public static XmlDriverData ExtractDriverDataFromXml(ScanningAsset asset, XmlDocument document, Dictionary<string, bool> excludedSections)
        {
            var data = new XmlDriverData();
            foreach (var section in excludedSections.Where(s => !s.Value).Select(s => s.Key))
            {
                var items = XmlUtils.SectionItems(document, section).ToList();
                if (items.Count == 0) continue;
                data.Sections.Add(section);
                data.Drivers.AddRange(items.Select(i => new WindowsDriver
                {
                    Section = section, Name = XmlCertificateDataExtractor.Field(i, "Name"), Version = XmlCertificateDataExtractor.Field(i, "Version"),
                    Provider = XmlCertificateDataExtractor.Field(i, "Provider"),
                    DriverDate = DateTime.TryParse(XmlCertificateDataExtractor.Field(i, "DriverDate"), out var date) ? date : null,
                }));
            }

            return data;
        }
    }
}
