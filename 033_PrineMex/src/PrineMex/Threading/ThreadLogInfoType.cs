/*
 * Thread kinds used in logging; they have no explicit values, so Processthread is 0.
 */
namespace PrineMex.Threading;

public enum ThreadLogInfoType
{
	Processthread,
	IpThread,
	ComputerThread
}
