/*
 * Pairs a Machine with a production resource code. Group.ContainsMachine searches lists of these
 * by machine code.
 */
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public class RoboticMachineProdResource
    {
        public Machine Machine;
        public string ProdResourceCode;

        public RoboticMachineProdResource(Machine pMachine,
            string pProdResourceCode)
        {
            this.Machine = pMachine;
            ProdResourceCode = pProdResourceCode;
        }
    }
}
