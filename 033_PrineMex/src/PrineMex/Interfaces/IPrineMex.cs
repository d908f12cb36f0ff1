/*
 * Contract with paired Start and Stop operations that take no arguments.
 */
namespace PrineMex.Interfaces;

public interface IPrineMex
{
    void Start();

    void Stop();
}
