/*
 * Groups scheduling entries under one robot product set: the constructor keeps the given
 * IRobotProductSet and starts an empty OprmiList, so entries can be added straight away without a
 * null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Netsis.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
  public class RobotProductGroup
  {
    public IRobotProductSet RobotProductSet;
    public List<OperationProdResourceMachineInfo> OprmiList;

    public RobotProductGroup(IRobotProductSet pRobotProductSet)
    {
      RobotProductSet = pRobotProductSet;
      OprmiList = new List<OperationProdResourceMachineInfo>();
    }
  }
}
