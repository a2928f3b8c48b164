/*
 * Records when a machine, identified by its code and group code, becomes available.
 */
using System;

namespace BaseAlgorithm
{
    public class AvailableMachine
    {
        public DateTime AvailableTime;
        public String MachineCode;
        public String MachineGroupCode;
        public String MachineCodeNotUnique;

        public AvailableMachine()
        {
        }

        public AvailableMachine(DateTime pAvailableTime, String pMachineCode, String pMachineGroupCode)
        {
            AvailableTime = pAvailableTime;
            MachineCode = pMachineCode;
            MachineGroupCode = pMachineGroupCode;
            // The full constructor sets this to an empty string; the parameterless one leaves
            // every field unset.
            MachineCodeNotUnique = "";

        }
    }

}
