/*
 * Warranty fields, each tagged with a Description string; that string differs from the member name
 * only for EndDate ("End"), StartDate ("Start") and Sla ("SLA").
 */
using System.ComponentModel;

namespace PrineMex.WarrantyScanning.Helper;

public enum LenovoWarrantyField
{
	[Description("End")]
	EndDate,
	[Description("Start")]
	StartDate,
	[Description("Name")]
	Name,
	[Description("SLA")]
	Sla,
	[Description("Description")]
	Description,
	[Description("CountryCode")]
	CountryCode,
	[Description("CountryName")]
	CountryName,
	[Description("AssetLocation")]
	AssetLocation
}
