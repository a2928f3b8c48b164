/*
 * Groups operations that share one start and end window under a first operation.
 */
using System;
using System.Collections.Generic;

namespace BaseAlgorithm
{
    //Bu sınıf Boyaneşantı resource lardan Startup gerektirenler için kullanılır
    public class BoilerStartEndDate
    {
        public DateTime StartDate, EndDate;
        public OperationProdResourceMachineInfo BaseOprmi;
        public List<OperationProdResourceMachineInfo> OprmiList;
        /// <summary>
        /// The constructor adds the base operation to the list, so Counter starts at 1.
        /// </summary>
        public int Counter { get { return OprmiList.Count; } }

        public BoilerStartEndDate(DateTime pStartDate, DateTime pEndDate, OperationProdResourceMachineInfo pOprmi)
        {
            OprmiList = new List<OperationProdResourceMachineInfo>();
            StartDate = pStartDate;
            EndDate = pEndDate;
            BaseOprmi = pOprmi;
            OprmiList.Add(pOprmi);
        }
    }

}
