/*
 * Asset states numbered 1 to 9; the default value zero matches none of them.
 */
namespace PrineMex.Enums;

public enum State
{
	Active = 1,
	NonActive = 2,
	Sold = 3,
	Stolen = 4,
	Broken = 5,
	DontShow = 6,
	Spare = 7,
	InRepair = 8,
	Stock = 9
}
