/*
 * Captures the scheduler of the synchronization context that is current when it is constructed.
 */
using System.Threading.Tasks;

namespace Services
{
    public class MainThreadService
    {
        public TaskScheduler Scheduler { get; }

        public MainThreadService()
        {
            Scheduler = TaskScheduler.FromCurrentSynchronizationContext();
        }
    }
}
