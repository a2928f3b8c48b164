/*
 * Holds the algorithm's scheduling state: jobs by string key, machines, inline machine lists and
 * passive machines with dates.
 */
using System;
using System.Collections.Generic;

namespace BaseAlgorithm
{
    public partial class AlgorithmImplementation
    {
        private Dictionary<string, Job> JobList;
        private List<Machine> MachineList;
        private Dictionary<string, List<Machine>> InlineMachineDic;
        /// <summary>
        /// A dictionary of this shape loses entries once its machine has no remaining work items.
        /// </summary>
        private Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic;
    }
}
