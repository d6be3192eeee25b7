using System;

namespace Pririvia.Utilities
{
    /// <summary>
    /// A five-field schedule (minute hour day month weekday) that tells when a job is due.
    /// </summary>
    public interface ISchedule
    {
        string TheSchedule { get; set; }
        DateTime LastTime { get; set; }
        DateTime NextTime { get; }
        bool IsTime();
    }
}
