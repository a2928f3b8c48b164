using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// The shop-floor (UAK) records this operation had before the run: runs that were started
        /// and are not finished.
        /// </summary>
        public List<StartedAndNotFinishedUakRecord> PrevOP_UakInfoList
        {
            get { return this.OperationItem.UakInfoList; }
        }

        /// <summary>
        /// The last candidate of this operation that the run has scheduled, on any machine; null
        /// while none is.
        /// </summary>
        public OperationProdResourceMachineInfo PrevOP_LastScheduledJOPRMI
        {
            get { return this.OperationItem.siblingOprmiList.LastOrDefault(x => x.AvailableMachine.ScheduledOperationProdResourceMachineInfos.Contains(x)); }
        }
    }
}
