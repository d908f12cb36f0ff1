/*
 * Comparable fields numbered from 1; the later members count up in order, so Message is 8.
 */
namespace PrineMex.Enums;

public enum CompareEnum
{
	Computername = 1,
	EventID,
	Eventtype,
	Logfile,
	Source,
	User,
	Domain,
	Message
}
