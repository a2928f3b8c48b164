/*
 * Records that an employee occupies a machine between a start and end time. The constructor leaves
 * Group and RelatedUsage null.
 */
using System;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public class EmployeeUsage
    {
        public string EmployeeId;
        public Machine Machine;
        public DateTime StartTime;
        public DateTime EndTime;
        public Group Group;

        public EmployeeUsage RelatedUsage;

        public EmployeeUsage(string pEmployeeId, Machine pMachine, DateTime pStartTime, DateTime pEndTime)
        {
            EmployeeId = pEmployeeId;
            this.Machine = pMachine;
            StartTime = pStartTime;
            EndTime = pEndTime;

        }
    }
}
