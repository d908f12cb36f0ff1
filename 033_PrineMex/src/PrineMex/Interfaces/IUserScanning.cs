/*
 * Contract with one argument-free operation that schedules user scanning.
 */
namespace PrineMex.Interfaces
{
    public interface IUserScanning
    {
        void UserSchedule();
    }
}
