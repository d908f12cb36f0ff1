/*
 * Runs deployment tasks under a concurrency cap. A task starts at once while the running count
 * kept in the shared scan config is below its maximum; otherwise it waits in a queue. When a task
 * finishes, its continuation lowers the count and starts one waiting task, all under the same
 * lock.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using PrineMex.BL;

namespace PrineMex.Deployment {
    public class TaskHandler : ITaskHandler {
        readonly IScanConfig scanConfig;
        readonly ConcurrentQueue<Task> pendingTasks = new ConcurrentQueue<Task>();
        readonly object syncRoot = new object();

        public TaskHandler(IScanConfig scanConfig) {
            this.scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
        }

        public void AddTask(Task t) {
            lock (syncRoot) {
                if (scanConfig.DeploymentThreads < scanConfig.MaxDeploymentThreads) {
                    StartTask(t);
                } else {
                    pendingTasks.Enqueue(t);
                }
            }
        }

        void StartNextTask() {
            Task e;
            if (pendingTasks.TryDequeue(out e)) {
                StartTask(e);
            }
        }

        void StartTask(Task e) {
            scanConfig.DeploymentThreads++;
            // The continuation is attached before Start, so even a task that finishes at once
            // still reaches OnTaskCompleted.
            e.ContinueWith(new Action<Task>(OnTaskCompleted));
            e.Start();
        }

        void OnTaskCompleted(Task e) {
            lock (syncRoot) {
                scanConfig.DeploymentThreads--;
                // Starts at most one queued task per completion, so the freed slot is reused.
                StartNextTask();
            }
        }
    }
}
