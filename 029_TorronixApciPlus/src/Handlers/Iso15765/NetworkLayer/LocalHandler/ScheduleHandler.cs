/*
 * Tracks whether one participant wants execution time and keeps its scheduler's active count in
 * step. SignUp and SignOff change the flag and the count under one lock, which the getter does not
 * take. Nothing stops a repeated call, so two SignUp calls add two to the count.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    internal class ScheduleHandler : ISchedulee
    {
        private bool m_wantsexecutionTime = false;
        public bool WantsExecutionTime
        {
            get
            {
                return m_wantsexecutionTime;
            }
        }

        private IScheduler m_scheduler = null;
        public ScheduleHandler(IScheduler scheduler)
        {
            m_scheduler = scheduler;
        }
        private readonly Lock _syncObject = new();

        public void SignUp()
        {
            using Lock.Scope _ = _syncObject.EnterScope();
            m_wantsexecutionTime = true;
            m_scheduler.SignUp();
        }
        public void SignOff()
        {
            using Lock.Scope _ = _syncObject.EnterScope();
            m_wantsexecutionTime = false;
            m_scheduler.SignOff();
        }
    }
}
