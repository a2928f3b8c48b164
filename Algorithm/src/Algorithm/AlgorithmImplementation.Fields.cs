/*
 * Declares the shared state of AlgorithmImplementation: jobs keyed by string, the machine list,
 * machine lists keyed by string, a DateTime per Machine, and FuzzyParameter lists per
 * TFuzzyValueFor.
 */
using System;
using System.Collections.Generic;
using BaseAlgorithm;

namespace Algorithm
{
    public partial class AlgorithmImplementation
    {
        private Dictionary<string, Job> JobList;
        private List<Machine> MachineList;
        private Dictionary<string, List<Machine>> InlineMachineDic;
        private Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic;
        private Dictionary<TFuzzyValueFor, List<FuzzyParameter>> FuzzyParametersDic;
    }
}
