/*
 * Contract for registering a Task with a handler for deployment work.
 */
using System.Threading.Tasks;

namespace PrineMex.Deployment;

public interface ITaskHandler
{
    void AddTask(Task t);
}
