using System;
using System.Collections.Generic;
using ScheduleDataModel;

namespace Netsis.Schedule
{
    /// <summary>
    /// Base of every scheduling algorithm. The bridge finds an algorithm class by this base type.
    /// ExecuteAlgorithm runs the three steps in order; GetScheduleOptionList lets the algorithm add
    /// its options to the engine's list.
    /// </summary>
    public abstract class BaseScheduleAlgorithm : IScheduleAlgorithm
    {
        private NetProfiler fProfiler = new NetProfiler();
        private List<BaseAlgorithmWarnings> fErrorList = new List<BaseAlgorithmWarnings>();

        public IScheduleData ScheduleData { get; set; }
        public IScheduleOptionList ScheduleOptionList { get; set; }
        public IProduct SampleItem { get; set; }

        public NetProfiler Profiler
        {
            get { return fProfiler; }
        }

        /// <summary>
        /// Warnings of the last run; the algorithms assign their collected list here at the end.
        /// </summary>
        public List<BaseAlgorithmWarnings> ErrorList
        {
            get { return fErrorList; }
            set { fErrorList = value ?? new List<BaseAlgorithmWarnings>(); }
        }

        protected abstract void GetScheduleOptions();
        protected abstract void DoBeforeExecuteAlgorithm();
        protected abstract void DoExecuteAlgorithm();
        protected abstract void DoAfterExecuteAlgorithm();

        public void ExecuteAlgorithm()
        {
            DoBeforeExecuteAlgorithm();
            DoExecuteAlgorithm();
            DoAfterExecuteAlgorithm();
        }

        public void GetScheduleOptionList()
        {
            GetScheduleOptions();
        }

        public string GetNetProfilerResult()
        {
            return Profiler.GetResult();
        }
    }
}
