using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of the engine's schedule data: the jobs, machines, resources and calendars of one scheduling run.
    /// </summary>
    [ComImport, Guid("AD9D0174-6D07-4AD0-95E6-298EB069CAF6")]
    public interface IScheduleData
    {
    }
}
