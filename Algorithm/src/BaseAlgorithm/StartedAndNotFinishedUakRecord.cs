using System;
using System.Collections.Generic;
using System.Linq;

using Netsis.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
  public class StartedAndNotFinishedUakRecord
  {
      public string UakMachineCode;
      public List<string> UakProdResourceUsageCodeList;
      // A record is made only for a run that is still going on.
      public EProductionStates ProductionStatus = EProductionStates.Continued;

      public StartedAndNotFinishedUakRecord(string pMachineCode)
      {
          this.UakMachineCode = pMachineCode;
          this.UakProdResourceUsageCodeList = new List<string>();
      }
  }
}
