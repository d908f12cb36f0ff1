/*
 * Contract for host and kernel identification strings, plus a validity check whose result is an
 * Exception object.
 */
using System;

internal interface ISystemInfoProvider
{
    string getHostName();

    string getKernelName();

    string getKernelRelease();

    string getKernelVersion();

    string getDescription();

    Exception checkIfValid();
}
