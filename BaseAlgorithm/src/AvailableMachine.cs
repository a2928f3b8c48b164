/*
 * A machine entry pairing a machine code and group code with the time from which the machine is
 * free.
 */
using System;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public class AvailableMachine
    {
        public DateTime AvailableTime;
        public string MachineCode;
        public string MachineGroupCode;
        public string MachineCodeNotUnique;

        public AvailableMachine()
        {
        }

        /// <summary>
        /// Sets MachineCodeNotUnique to an empty string; the parameterless constructor leaves every
        /// field at its default.
        /// </summary>
        public AvailableMachine(DateTime pAvailableTime, string pMachineCode, string pMachineGroupCode)
        {
            AvailableTime = pAvailableTime;
            MachineCode = pMachineCode;
            MachineGroupCode = pMachineGroupCode;
            MachineCodeNotUnique = "";
        }
    }
}
