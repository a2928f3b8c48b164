using System;
using ScheduleDataModel;

namespace Netsis.Schedule
{
    /// <summary>
    /// What the bridge calls on an algorithm: it hands in the engine's data and option list, then
    /// asks for the options or runs the algorithm and reads the profiler text.
    /// </summary>
    public interface IScheduleAlgorithm
    {
        IScheduleData ScheduleData { get; set; }
        IScheduleOptionList ScheduleOptionList { get; set; }
        IProduct SampleItem { get; set; }
        void ExecuteAlgorithm();
        void GetScheduleOptionList();
        string GetNetProfilerResult();
    }
}
