/*
 * Client types, each carrying a readable label through its Description attribute.
 */
using System.ComponentModel;

namespace PrineMex.Enums;

public enum Agent
{
	[Description("lsPush client")]
	LsPush = 1,
	[Description("LsAgent windows client")]
	LsAgent = 2
}
