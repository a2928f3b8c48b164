/*
 * Holds a production resource's code and info together with the operation-machine entries linked
 * to it, starting from an empty list.
 */
using ScheduleDataModel;
using System.Collections.Generic;

namespace BaseAlgorithm
{
    public class ProdResource
    {
        public string ProdResourceCode;
        public double Lifetime;
        public IProductionResourceInfo ProductionResourceInfo;
        public List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos;
        public ProdResource(IProductionResourceInfo pProdResourceInfo)
        {
            ProductionResourceInfo = pProdResourceInfo;
            ProdResourceCode = pProdResourceInfo.Code;
            OperationProdResourceMachineInfos = new List<OperationProdResourceMachineInfo>();
        }
    }
}
