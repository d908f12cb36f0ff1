/*
 * Comparison operators numbered 1–4; zero is not a defined member.
 */
namespace PrineMex.Enums;

public enum Operator
{
	Equal = 1,
	NotEqual = 2,
	Like = 3,
	NotLike = 4
}
