/*
 * Wraps a scheduling job interface in a working object the algorithm can change. The constructor
 * copies the product and production order and builds the Operation list. After that,
 * PreparePreRequirementList, ArrangePreReqHashTables and FixEditedJobOperations add prerequisites,
 * shared stock bookkeeping and fixed-operation data. PreparePreRequirementList has to run before
 * ArrangePreReqHashTables, since the latter only walks PreRequirementList. Each method catches any
 * exception and rethrows it as a BaseAlgorithmException, adding the production order number when
 * one is known.
 */
using System;
using System.Collections.Generic;
using ScheduleDataModel;
using Netsis.Schedule;
using GenelAlgoritma;
using System.Collections;
using System.Linq;

namespace BaseAlgorithm
{
    public class Job
    {
        /// <summary>Asıl Job Nesnesi
        /// </summary>
        public IJob JobItem;
        /// <summary>Kullanılacak ProductionOrder nesnesi
        /// </summary>
        public IProduct Product;
        public List<Operation> OperationList;
        public List<PreRequirement> PreRequirementList;
        public IProductionOrder ProductionOrder;


        /// <summary>
        /// JobItem is assigned first and ProductionOrder third. If reading Product or
        /// ProductionOrder fails, the catch sees a null ProductionOrder and throws the message
        /// without an order number.
        /// </summary>
        public Job(IJob pJob)
        {
            try
            {
                JobItem = pJob;                
                Product = JobItem.Product;
                ProductionOrder = JobItem.ProductionOrder;
                OperationList = new List<Operation>();
                PreRequirementList = new List<PreRequirement>();
                // Runs last so that OperationList already exists; the catch below wraps any
                // exception it raises.
                prepareOperationList();
            }
            catch (Exception ex)
            {
                if(ProductionOrder!=null)
                    throw new BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işe ait Job nesnesi oluşturma işleminde hata", "Job(IJob pJob)", ex);
                else
                    throw new BaseAlgorithmException("Job nesnesi oluşturma işleminde hata", "Job(IJob pJob)", ex);
            }
        }
        /// <summary>
        /// Job içindeki Operasyon listesini oluşturuyor.
        /// OperationList içindeki Operation Nesnelerinin listesi OperationList içindeki sıraya göre değil IOperation.JobIndex'e göre sıralanarak
        /// eklenmiştir. Böylece OperationListInterface.OperationList içindeki sıralama operasyon programlamasının sırası olmasına rağmen
        /// OperationListInterface.OperationList içindeki sıraya göre daha hızlı bir kod oluşturulmuştur.
        /// </summary>
        private void prepareOperationList()
        {
            IOperationList tmpOperationList = JobItem.OperationList;
            if (tmpOperationList != null)
            {
                // The count is read once, and the loop then asks the interface for each operation
                // by index.
                int t = tmpOperationList.OperationCount;
                for (int i = 0; i < t; i++)
                {
                    IOperation tmpOperation = tmpOperationList.GetOperation(i);
                   
                    if (tmpOperationList != null)
                    {
                        // When the first listed operation is not the job's first step (JobIndex
                        // above 1), its previous operation is added ahead of it, so the list
                        // starts one step earlier. For example, operations with JobIndex 3 and 4
                        // give GetPrevOperation() of the first, then 3, then 4. When there is no
                        // previous operation, nothing extra is added.
                        if(i==0 && tmpOperation.JobIndex>1)
                        {
                            IOperation PrevOpr = tmpOperation.GetPrevOperation();
                            if (PrevOpr != null)
                            {
                                OperationList.Add(new Operation(PrevOpr));
                            }
                        }
                        OperationList.Add(new Operation(tmpOperation));
                    }
                    else
                    {
                        throw new BaseAlgorithmException("OperationListInterface.GetOperation(" + i.ToString()+") nesnesine erişilemiyor", "prepareOperationList()", new NullReferenceException("IOperation"));
                    }
                }
            }
            else
            {
                // A missing operation list is treated as an error rather than an empty job; the
                // constructor's catch wraps this exception again.
                throw new BaseAlgorithmException("JobItem.OperationList nesnesine erişilemiyor", "prepareOperationList()", new NullReferenceException("JobItem.OperationList"));
            }
        }

        /// <summary>
        /// Matches this job to an edited job by production order number. Then, for every Operation,
        /// it takes the edits with the same operation Code and JobIndex. It records them per
        /// machine code: the fixed flag, the machine code, a start time and the resources used.
        /// </summary>
        internal void FixEditedJobOperations(Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic, DateTime minFixDatetime)
        {
            try
            {
                // Only the first matching key is used; if no key has this order's number, the
                // method does nothing.
                var tJob = editedJobDic.Where(di => di.Key.ProductionOrder.Number == ProductionOrder.Number).Select(x => x.Key).FirstOrDefault();
                if (tJob != null)
                {
                    List<KeyValuePair<IOperation, IEditedOperation>> opsDictionary = editedJobDic[tJob];
                    foreach (var operation in OperationList)
                    {
                        foreach (var item in opsDictionary.Where(x => x.Key.Code == operation.OperationItem.Code && x.Key.JobIndex == operation.OperationItem.JobIndex).ToList())
                        {
                            if (item.Key != null)
                            {
                                var value = item.Value;

                                operation.isFixed = true;
                                operation.FixMachineCodeList.Add(value.MachineCode);
                                // DateTime.Compare returns 1 when minFixDatetime is later, so the
                                // start is clamped to it. With minFixDatetime 08:00 and
                                // NewStartTime 07:30 the fixed start is 08:00, while
                                // FixMachineOrginalStartTime keeps 07:30. These are dictionary
                                // Adds, so a second edit with the same machine code for one
                                // operation throws, and the catch rethrows it wrapped.
                                operation.FixMachineStartTime.Add(value.MachineCode, DateTime.Compare(minFixDatetime, value.NewStartTime) == 1 ? minFixDatetime : value.NewStartTime);
                                operation.FixMachineOrginalStartTime.Add(value.MachineCode, value.NewStartTime);
                                IProdResourceUsageList tmpPRUList = value.ProdResourceUsageList;
                                int t = tmpPRUList.ProdResourceUsageCount;
                                // The resource list for a machine is created only when the edit
                                // has at least one usage; otherwise FixMachineProdResourceItemList
                                // gets no entry for that machine code.
                                if (t > 0)
                                {
                                    var tList = new List<ProdResourceClass>();
                                    operation.FixMachineProdResourceItemList.Add(value.MachineCode, tList);
                                    for (int i = 0; i < t; i++)
                                    {
                                        IProdResourceUsage PRUItem = tmpPRUList.GetProdResourceUsage(i);
                                        // Null usages, and usages without a resource, are skipped
                                        // rather than treated as errors.
                                        if (PRUItem != null)
                                        {
                                            IProdResource tmpProdResource = PRUItem.ProdResource;
                                            if (tmpProdResource != null)
                                            {
                                                // Each fixed resource is built from the usage's
                                                // count and set number, with the other arguments
                                                // passed as 1, 1 and false.
                                                tList.Add(new ProdResourceClass(tmpProdResource, PRUItem.ProdResourceCount, 1, 1, PRUItem.SetNo, false));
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
                if (ProductionOrder!=null)
                    throw new BaseAlgorithmException(ProductionOrder.Number + " işemri numaralı işe ait sabitlenmiş işlerin hazırlanmasında hata", "FixEditedJobOperations", ex);
                else
                    throw new BaseAlgorithmException("Sabitlenmiş işlerin hazırlanmasında hata", "FixEditedJobOperations", ex);
            }


        }

        /// <summary>
        /// Builds one PreRequirement per prerequisite of the job and fills each with CandidateJob
        /// wrappers for its candidate jobs. Items are appended, so another call adds them again. A
        /// null prerequisite or a null candidate list throws, while a single null candidate is
        /// skipped.
        /// </summary>
        internal void PreparePreRequirementList()
        {
            try
            {
                IPreRequirementList tmpPreRequirementList = JobItem.PreRequirementList;
                if (tmpPreRequirementList != null)
                {
                    int t = tmpPreRequirementList.PreRequirementCount;
                    for (int i = 0; i < t; i++)
                    {
                        IPreRequirement tmpPreReq = tmpPreRequirementList.GetPreRequirement(i);
                        
                        if (tmpPreReq != null)
                        {
                            PreRequirement tmpPreRequirement = new PreRequirement(this, tmpPreReq);
                            // The prerequisite is added before its candidates are read, so when a
                            // later step throws, PreRequirementList already holds this entry.
                            PreRequirementList.Add(tmpPreRequirement);
                            ICandidateJobList tmpCandidateJobList = tmpPreReq.CandidateJobList;
                            if (tmpCandidateJobList != null)
                            {
                                int t2 = tmpCandidateJobList.CandidateJobCount;
                                for (int j = 0; j < t2; j++)
                                {
                                    ICandidateJob tmpCandidateJob = tmpCandidateJobList.GetCandidateJob(j);
                                    
                                    if (tmpCandidateJob != null)
                                    {
                                        // Constructing a CandidateJob builds a full Job for the
                                        // candidate, including its operation list, so errors from
                                        // that surface here wrapped.
                                        CandidateJob tmpCandidateJobItem = new CandidateJob(tmpCandidateJob);
                                        tmpPreRequirement.CandidateJobList.Add(tmpCandidateJobItem);
                                        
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
                if (ProductionOrder != null)
                    throw new BaseAlgorithmException(this.ProductionOrder.Number + " işemri numaralı işin ön ihtiyaç ve bu ön ihtiyacını karşılayacak aday işler listesi oluşturma işleminde hata", "PreparePreRequirementList", ex);
                else
                    throw new BaseAlgorithmException("Ön ihtiyaç ve bu ön ihtiyacı karşılayacak aday işler listesi oluşturma işleminde hata", "PreparePreRequirementList", ex);
            }

        }

        /// <summary>
        /// Kullanılabilir stok miktarı olan ön ihtiyaçların ürünleri için bu iş emri numarasını 0 değeriyle itemProdOrderHash'e ekliyoruz. 
        /// Böylece bu ürünün bu iş emrinde kullanıldığı tek bir yerde tutulmuş oluyor.
        /// </summary>
        internal void ArrangePreReqHashTables()
        {
            try
            {
                // An empty PreRequirementList, for example before PreparePreRequirementList has
                // run, leaves the shared table untouched.
                if (Utils.CompareValue(PreRequirementList.Count, 0, Utils.cnsCompareEpsilonValue) > 0)
                {
                    for (int i = 0; i < PreRequirementList.Count; i++)
                    {
                        IPreRequirement PreReq = PreRequirementList[i].PreRequirementItem;
                        IProduct tmpProduct = PreReq.Product;
                    
                        //eğer bir mamule bu ihtiyaca sebep olmuş ise bu mamulu ihtiyaç işemrinden başka bir işemri hash'ine kaydedelim. 
                        //Yani PP'de bir üst mamulun bu parçayı kullanabilmesini engelleyelim.
                        if (Utils.CompareValue(PreReq.UsableMaxInventoryOnhandQuantity, 0,Utils.cnsCompareEpsilonValue) == 1)
                        {
                            // Utility.itemProdOrderHash is shared across jobs and maps a product
                            // key to an inner Hashtable of order numbers, each stored with value
                            // 0. The first order for a product creates the inner table and later
                            // orders are added to it. An order already present is not added twice.
                            if (!Utility.itemProdOrderHash.ContainsKey(Utils.GetListKey(tmpProduct)))
                            {
                                Hashtable tmpHash = new Hashtable();
                                tmpHash.Add(ProductionOrder.Number, 0);
                                Utility.itemProdOrderHash.Add(Utils.GetListKey(tmpProduct), tmpHash);
                            }
                            else
                            {
                                if (!((Hashtable)Utility.itemProdOrderHash[Utils.GetListKey(tmpProduct)]).ContainsKey(ProductionOrder.Number))
                                {
                                    ((Hashtable)Utility.itemProdOrderHash[Utils.GetListKey(tmpProduct)]).Add(ProductionOrder.Number, 0);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Ön ihtiyaç listeleri hazırlama işleminde hata", "ArrangePreReqList", ex);
            }

        }

        /// <summary>
        /// Returns the production order number as this job's key; FixEditedJobOperations and the
        /// shared product table match on the same number.
        /// </summary>
        public string GetListKey()
        {
            return ProductionOrder.Number;
        }

    }
}
