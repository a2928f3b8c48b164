/*
 * Pairs a code with the number of machines that can run at the same time under it.
 */
using System;
using GenelAlgoritma;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public class CandidateEmployeesSimultaneouslyWorkingSet
    {
        public String Code;
        public int MachineCount;
        public CandidateEmployeesSimultaneouslyWorkingSet(String pCode, int pMachineCount)
        {
            Code = pCode;
            MachineCount = pMachineCount;
        }
    }


}
