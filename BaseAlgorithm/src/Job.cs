/*
 * Wraps a job from the scheduling model, copying its product and production order and building its
 * Operation list when it is constructed. After construction, PreparePreRequirementList loads the
 * pre-requirements and a nested Job for each candidate job. ArrangePreReqHashTables then indexes
 * them into shared Utility hash tables keyed by production order number or product key.
 * FixEditedJobOperations marks operations as fixed from user edits that match this job's
 * production order. Each step wraps failures in BaseAlgorithmException, adding the order number
 * when it is known.
 */
using System;
using System.Collections.Generic;
using ScheduleDataModel;
using Netsis.Schedule;
using System.Linq;
using System.Collections;

namespace BaseAlgorithm
{
    public class Job
    {
        public IJob JobItem;
        public IProduct Product;
        public List<Operation> OperationList;
        public List<PreRequirement> PreRequirementList;
        public IProductionOrder ProductionOrder;
        public Job TopProductJob = null;

        public Job(IJob pJob)
        {
            try
            {
                // ProductionOrder is read before the operation list is built, so only a failure
                // while reading the job, its product or its order reaches the generic message
                // below.
                JobItem = pJob;
                Product = JobItem.Product;
                ProductionOrder = JobItem.ProductionOrder;
                OperationList = new List<Operation>();
                PreRequirementList = new List<PreRequirement>();
                prepareOperationList();
            }
            catch (Exception ex)
            {
                if (ProductionOrder != null)
                {
                    throw new BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işe ait Job nesnesi oluşturma işleminde hata", "Job(IJob pJob)", ex);
                }
                else
                {
                    throw new BaseAlgorithmException("Job nesnesi oluşturma işleminde hata", "Job(IJob pJob)", ex);
                }
            }
        }

        /// <summary>
        /// Wraps the interface operations in index order; a null list or a null entry throws, and
        /// the constructor wraps that exception.
        /// </summary>
        private void prepareOperationList()
        {
            var operationListInterface = JobItem.OperationList;
            if (operationListInterface != null)
            {
                int operationCount = operationListInterface.OperationCount;
                for (int i = 0; i < operationCount; i++)
                {
                    var operationInterface = operationListInterface.GetOperation(i);
                    if (operationInterface != null)
                    {
                        // When the first listed operation is not first in its job sequence, its
                        // predecessor goes ahead of it; e.g. a list starting at JobIndex 3 begins
                        // with the JobIndex 2 operation, so OperationList can hold one more entry
                        // than OperationCount.
                        if (i == 0 && operationInterface.JobIndex > 1)
                        {
                            var prevOperation = operationInterface.GetPrevOperation();
                            if (prevOperation != null)
                            {
                                OperationList.Add(new Operation(prevOperation));
                            }
                        }
                        OperationList.Add(new Operation(operationInterface));
                    }
                    else
                    {
                        throw new BaseAlgorithmException("OperationListInterface.GetOperation(" + i.ToString() + ") nesnesine erişilemiyor", "prepareOperationList()", new NullReferenceException("IOperation"));
                    }
                }
            }
            else
            {
                throw new BaseAlgorithmException("JobItem.OperationList nesnesine erişilemiyor", "prepareOperationList()", new NullReferenceException("JobItem.OperationList"));
            }
        }

        internal void FixEditedJobOperations(Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic, DateTime minFixDatetime)
        {
            try
            {
                // The edited job is matched by production order number, not by reference, so
                // another IJob instance for the same order still matches; only the first match is
                // used.
                var job = editedJobDic.Where(dd => dd.Key.ProductionOrder.Number == ProductionOrder.Number).Select(dt => dt.Key).FirstOrDefault();
                if (job != null)
                {
                    var editedJobOperations = editedJobDic[job];
                    foreach (var operation in OperationList)
                    {
                        // Matches on both code and JobIndex, and applies every matching edit, each
                        // adding one machine to the operation.
                        var result = editedJobOperations.Where(x => x.Key.Code == operation.OperationItem.Code && x.Key.JobIndex == operation.OperationItem.JobIndex).ToList();
                        foreach (var item in result)
                        {
                            if (item.Key != null)
                            {
                                var editedOperation = item.Value;
                                operation.isFixed = true;
                                operation.FixMachineCodeList.Add(editedOperation.MachineCode);
                                // DateTime.Compare returns 1 when minFixDatetime is later, so the
                                // fixed start is moved up to it: an edit at 07:00 with a minimum
                                // of 08:00 starts at 08:00, and 07:00 is kept in
                                // FixMachineOrginalStartTime. A second edit with the same machine
                                // code makes Dictionary.Add throw, and the catch below wraps that.
                                operation.FixMachineStartTime.Add(editedOperation.MachineCode, DateTime.Compare(minFixDatetime, editedOperation.NewStartTime) == 1 ? minFixDatetime : editedOperation.NewStartTime);
                                operation.FixMachineOrginalStartTime.Add(editedOperation.MachineCode, editedOperation.NewStartTime);
                                var prodResUsageList = editedOperation.ProdResourceUsageList;
                                int prodResUsageCount = prodResUsageList.ProdResourceUsageCount;
                                if (prodResUsageCount > 0)
                                {
                                    List<ProdResourceClass> prodResList = new List<ProdResourceClass>();
                                    // The list is registered before it is filled; it is the same
                                    // object, so later additions show through the dictionary. When
                                    // there are no usages, no entry is added for the machine.
                                    operation.FixMachineProdResourceItemList.Add(editedOperation.MachineCode, prodResList);
                                    for (int k = 0; k < prodResUsageCount; k++)
                                    {

                                        IProdResourceUsage prodResUsage = prodResUsageList.GetProdResourceUsage(k);
                                        if (prodResUsage != null)
                                        {
                                            IProdResource prodResource = prodResUsage.ProdResource;
                                            if (prodResource != null)
                                            {
                                                // Each resource is copied with its count and set
                                                // number; null usages or resources are skipped.
                                                prodResList.Add(new ProdResourceClass(prodResource, prodResUsage.ProdResourceCount, 1, 1, prodResUsage.SetNo, false));
                                            }
                                        }
                                    }
                                }

                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                if (ProductionOrder != null)
                {
                    throw new BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işe ait sabitlenmiş işlerin hazırlanmasında hata", "FixEditedJobOperations", ex);
                }
                else
                {
                    throw new BaseAlgorithmException("Sabitlenmiş işlerin hazırlanmasında hata", "FixEditedJobOperations", ex);
                }
            }
        }
        #region PreRequirementList
        /// <summary>
        /// Appends to PreRequirementList, so a second call adds every entry again.
        /// </summary>
        internal void PreparePreRequirementList()
        {
            try
            {
                var preRequirementListInterface = JobItem.PreRequirementList;
                if (preRequirementListInterface != null)
                {
                    for (int i = 0; i < preRequirementListInterface.PreRequirementCount; i++)
                    {
                        var preRequirementInterface = preRequirementListInterface.GetPreRequirement(i);
                        if (preRequirementInterface != null)
                        {
                            // Each CandidateJob builds its own Job, so a candidate with an
                            // inaccessible operation list fails this whole method.
                            var preRequirement = new PreRequirement(this, preRequirementInterface);
                            PreRequirementList.Add(preRequirement);
                            var candidateJobList = preRequirementInterface.CandidateJobList;
                            if (candidateJobList != null)
                            {
                                for (int j = 0; j < candidateJobList.CandidateJobCount; j++)
                                {
                                    var candidateJobInterface = candidateJobList.GetCandidateJob(j);
                                    // A null candidate entry is skipped, while a null candidate
                                    // list throws.
                                    if (candidateJobInterface != null)
                                    {
                                        var candidateJob = new CandidateJob(candidateJobInterface);
                                        preRequirement.CandidateJobList.Add(candidateJob);
                                    }
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException("preq.CandidateJobList nesnesine erişilemiyor", "PreparePreRequirementList");
                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException("PreRequirementListInterface.GetPreRequirement(" + i.ToString() + ") nesnesine erişilemiyor", "PreparePreRequirementList");
                        }
                    }
                }
                else
                {
                    throw new BaseAlgorithmException("JobItem.PreRequirementList nesnesine erişilemiyor", "PreparePreRequirementList", new NullReferenceException("JobItem.OperationList"));
                }
            }
            catch (Exception ex)
            {
                // Every failure, including those already wrapped above, is wrapped once more with
                // the production order number.
                throw new BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işin ön ihtiyaç ve bu ön ihtiyacını karşılayacak aday işler listesi oluşturma işleminde hata", "PreparePreRequirementList", ex);
            }
        }

        /// <summary>
        /// Fills two shared Utility tables. preqProdOrderHash maps a candidate job's order number
        /// to a table of the orders that list it as a candidate. itemProdOrderHash maps a product
        /// key to the orders that may draw that product from stock. Every entry added here stores
        /// 0. Run this after PreparePreRequirementList; before that the list is empty and nothing
        /// is recorded.
        /// </summary>
        internal void ArrangePreReqHashTables()
        {
            try
            {
                if (Utils.CompareValue(PreRequirementList.Count, 0, Utils.cnsCompareEpsilonValue) > 0)
                {
                    for (int i = 0; i < PreRequirementList.Count; i++)
                    {
                        PreRequirement preQ = PreRequirementList[i]; //i. ön ihtiyaç
                        IPreRequirement preRInt = preQ.PreRequirementItem;
                        IProduct product = preRInt.Product;
                        List<CandidateJob> candJobListQ = preQ.CandidateJobList;
                        for (int j = 0; j < candJobListQ.Count; j++) //ön ihtiyacı karşılayacak aday işler..
                        {
                            IJob job = candJobListQ[j].Job.JobItem;
                            // The ContainsKey checks mean a repeated call records each order only
                            // once for each candidate order.
                            if (!Utility.preqProdOrderHash.ContainsKey(job.ProductionOrder.Number))
                            {
                                Hashtable tmpHT = new Hashtable();
                                tmpHT.Add(ProductionOrder.Number, 0);
                                Utility.preqProdOrderHash.Add(job.ProductionOrder.Number, tmpHT);
                            }
                            else if (!((Hashtable)Utility.preqProdOrderHash[job.ProductionOrder.Number]).ContainsKey(ProductionOrder.Number))
                                ((Hashtable)Utility.preqProdOrderHash[job.ProductionOrder.Number]).Add(ProductionOrder.Number, 0);
                        }
                        // Compared with an epsilon, so only a quantity above zero by more than
                        // cnsCompareEpsilonValue registers the product.
                        if (Utils.CompareValue(preRInt.UsableMaxInventoryOnhandQuantity, 0, Utils.cnsCompareEpsilonValue) == 1) //stoktan karşılanabilir miktar varsa
                        {
                            if (!Utility.itemProdOrderHash.ContainsKey(Utils.GetListKey(product)))
                            {
                                Hashtable tmpHT = new Hashtable();
                                tmpHT.Add(ProductionOrder.Number, 0);
                                Utility.itemProdOrderHash.Add(Utils.GetListKey(product), tmpHT);
                            }
                            else if (!((Hashtable)Utility.itemProdOrderHash[Utils.GetListKey(product)]).ContainsKey(ProductionOrder.Number))
                                ((Hashtable)Utility.itemProdOrderHash[Utils.GetListKey(product)]).Add(ProductionOrder.Number, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Ön ihtiyaç listeleri hazırlama işleminde hata", "ArrangePreReqList", ex);
            }
        }


        #region Helpers
        /// <summary>
        /// This is the production order number, the same key this job's order uses in the shared
        /// tables above.
        /// </summary>
        public string GetListKey()
        {
            return ProductionOrder.Number;
        }
        #endregion
    }
    #endregion
}
