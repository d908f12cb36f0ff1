/*
 * Change kinds with explicit values 1–3, so zero maps to no member.
 */
namespace PrineMex.Enums;

public enum Action
{
	Added = 1,
	Deleted = 2,
	Changed = 3
}
