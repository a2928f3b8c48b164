/*
 * Wraps a scheduler operation with the working state the algorithm needs: the quantity still to
 * schedule, its due date, its usable schedule entries, the machines where a Uak record was left
 * running, and reference counts of the production orders, item codes and documents it uses. The
 * constructor copies usable entries and Uak data from the operation's schedule list before purging
 * invalid entries from that same list, so both preparation steps see the list unfiltered. The
 * Add/Remove pairs keep each count in step and drop a key once it reaches zero. Failures are
 * rethrown as BaseAlgorithmException carrying the operation code.
 */
using System;
using System.Collections.Generic;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public class Operation
    {
        public IOperation OperationItem;      
        /// <summary>
        /// Set by PrepareUakInfoList when any scheduled machine's last entry is a continuing Uak
        /// record. UakInfoList then holds one entry per such machine.
        /// </summary>
        public bool HasStartedAndNotFinishedUakRecord;
        public List<StartedAndNotFinishedUakRecord> UakInfoList;
        public List<IJobScheduleInfo> ScheduleInfoList;
        public bool isFixed;
        /// <summary>
        /// The Fix* collections and siblingOprmiList are only created empty in this class; nothing
        /// here fills them.
        /// </summary>
        public List<string> FixMachineCodeList;
        public Dictionary<string, List<ProdResourceClass>> FixMachineProdResourceItemList;
        public Dictionary<string, DateTime> FixMachineStartTime;
        public Dictionary<string, DateTime> FixMachineOrginalStartTime;
        public List<OperationProdResourceMachineInfo> siblingOprmiList;
        public DateTime OperationalDueDate;
        public double ScheduledQuantity;
        /// <summary>
        /// Reference counts keyed by Utils.GetListKey. A key is present only while its count is
        /// above zero.
        /// </summary>
        public Dictionary<string, int> UsedProdOrderKeyAndRefCount;
        public Dictionary<string, UsedDocumentRef> UsedDocumentKeyAndRefCount;
        public Dictionary<string, int> UsedItemCodeAndRefCount;

        double fQuantityToSchedule;
        public double QuantityToSchedule
        {
            get
            {
                return fQuantityToSchedule;
            }
            set
            {
                fQuantityToSchedule = value;
            }
        }

        public Operation(IOperation pOperation)
        {
            try
            {
                OperationItem = pOperation;
                // Scheduling starts from the full operation quantity.
                fQuantityToSchedule = pOperation.OperationQuantity;
                ScheduleInfoList = new List<IJobScheduleInfo>();
                UakInfoList = new List<StartedAndNotFinishedUakRecord>();
                FixMachineProdResourceItemList = new Dictionary<string, List<ProdResourceClass>>();

                siblingOprmiList = new List<OperationProdResourceMachineInfo>();

                IJobScheduleInfoList jsiList = pOperation.ScheduleInfoList;
                FixMachineCodeList = new List<string>();
                FixMachineStartTime = new Dictionary<string, DateTime>();
                FixMachineOrginalStartTime = new Dictionary<string, DateTime>();
                // A null list throws here, and the outer catch wraps that exception again with the
                // operation code.
                if (jsiList != null)
                {
                    // Order matters: both preparation steps read the list before
                    // RemoveInvalidjobScheduleInfos deletes entries from it, so the Uak lookup
                    // still sees entries that are removed afterwards.
                    PrepareScheduleInfoList(jsiList);
                    PrepareUakInfoList(jsiList);
                    RemoveInvalidjobScheduleInfos(jsiList);
                }
                else
                {
                    throw new BaseAlgorithmException("pOperation.ScheduleInfoList nesnesine erişilemiyor", "Operation(IOperation pOperation)");
                }
                OperationalDueDate = pOperation.DueDate;
                UsedProdOrderKeyAndRefCount = new Dictionary<string, int>();
                UsedDocumentKeyAndRefCount = new Dictionary<string, UsedDocumentRef>();
                UsedItemCodeAndRefCount = new Dictionary<string, int>();

            }
            catch (Exception ex)
            {
                // Every exception is wrapped once more, including the ones thrown above, so the
                // earlier message is kept as the inner exception.
                throw new BaseAlgorithmException(OperationItem.Code + " operasyonuna ait Operation nesnesi oluşturma işleminde hata", "Operation(IOperation pOperation)", ex);
            }

        }
        /// <summary>
        /// Deletes schedule-info entries with zero quantity, or with an end not after the start,
        /// directly from the operation's own list. Setup-time entries and other entry types stay.
        /// </summary>
        void RemoveInvalidjobScheduleInfos(IJobScheduleInfoList jsiList)
        {
            try
            {
                int i = 0;
                // Uses a while loop that re-reads the count on each pass, because removing at i
                // shifts later entries down. For [valid, zero-quantity, valid], index 1 is removed
                // and the third entry is checked next at index 1 without advancing.
                while (i < jsiList.JobScheduleInfoCount)
                {
                    IJobScheduleInfo jsi = jsiList.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        if (jsi.ScheduleInfoType == TScheduleInfoType.sitScheduleInfo)//sadece bu gerçek planlanmış çizelgelenmiş bir parçadır. Geçersiz olanlar listeden çıkartılır...
                        {
                            // Compare < 1 means EndDate equals or precedes StartDate. An entry
                            // with a negative quantity is kept in the list here, while
                            // PrepareScheduleInfoList leaves such an entry out of
                            // ScheduleInfoList.
                            if (jsi.OperationQuantity == 0 || DateTime.Compare(jsi.EndDate, jsi.StartDate) < 1)
                            {
                                jsiList.RemoveScheduleInfoAt(i);
                                continue;
                            }
                        }
                        i++;
                    }
                    else
                    {
                        throw new BaseAlgorithmException("jsiList.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "RemoveInvalidjobScheduleInfos");
                    }
                }
            }
            catch (Exception ex)
            {

                throw new BaseAlgorithmException(OperationItem.Code + " operasyonuna ait geçersiz uak yerleştirmelerinin silinmesi işleminde hata", "RemoveInvalidjobScheduleInfos", ex);
            }
        }

        /// <summary>
        /// For each machine the operation was scheduled on, looks at the last schedule entry on
        /// that machine. If that entry is a Uak record that still continues, stores the machine
        /// code and the production resource codes of that entry as a new UakInfoList item.
        /// </summary>
        void PrepareUakInfoList(IJobScheduleInfoList jsiList)
        {
            try
            {
                IJobScheduleInfo jsi = null;
                IScheduledMachineCodeList scheduledMachineList = OperationItem.GetScheduledMachineCodeList();
                if (scheduledMachineList != null)
                {
                    int scheduledMachineListCount = scheduledMachineList.ScheduledMachineCodeCount;
                    for (int i = 0; i < scheduledMachineListCount; i++)
                    {
                        string machineCode = scheduledMachineList.GetScheduledMachineCode(i);
                        // An empty machine code is treated as an access failure and aborts
                        // construction of the whole Operation.
                        if (machineCode != string.Empty)
                        {
                            jsi = Utils.GetLastScheduleInfoOnMachine(jsiList, machineCode, false);
                            if (jsi != null)
                            {
                                // All three checks must pass: a machine code, the Uak flag and the
                                // continue flag. A finished Uak record adds nothing.
                                if (jsi.MachineCode != string.Empty && jsi.IsUAKRecord && jsi.UakContinues)
                                {
                                    // bu operasyonun machineCode da son bitirim kaydı uak olmuş..
                                    HasStartedAndNotFinishedUakRecord = true;
                                    StartedAndNotFinishedUakRecord currentUak = new StartedAndNotFinishedUakRecord(jsi.MachineCode);
                                    IProdResourceUsageList lastProdResourceUsages = jsi.ProdResourceUsageList;
                                    if (lastProdResourceUsages != null)
                                    {
                                        //yarım kalmış yazılması gereken uak planlanmış bir operasyon var
                                        //bu operasyonun prodResourceUsageCodelarını UakInfoList e ekliyoruz planlamaya sıra geldiğinde yazılacak olanlar bunlar
                                        int prodResourceUsageCount = lastProdResourceUsages.ProdResourceUsageCount;
                                        // Any null in the usage, resource or resource-info chain
                                        // throws instead of skipping that usage. A partial code
                                        // list is therefore never stored, because construction
                                        // stops.
                                        for (int j = 0; j < prodResourceUsageCount; j++)
                                        {
                                            IProdResourceUsage pru = lastProdResourceUsages.GetProdResourceUsage(j);
                                            if (pru != null)
                                            {
                                                IProdResource pr = pru.ProdResource;
                                                if (pr != null)
                                                {
                                                    IProductionResourceInfo prInfo = pr.ProductionResourceInfo;
                                                    if (prInfo != null)
                                                    {
                                                        currentUak.UakProdResourceUsageCodeList.Add(prInfo.Code);
                                                    }
                                                    else
                                                    {
                                                        throw new BaseAlgorithmException("pr.ProductionResourceInfo nesnesine erişilemiyor", "PrepareUakInfoList");
                                                    }
                                                }
                                                else
                                                {
                                                    throw new BaseAlgorithmException("pru.ProdResource nesnesine erişilemiyor", "PrepareUakInfoList");
                                                }
                                            }
                                            else
                                            {
                                                throw new BaseAlgorithmException("pruList.GetProdResourceUsage(" + j.ToString() + ") nesnesine erişilemiyor", "PrepareUakInfoList");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        throw new BaseAlgorithmException("lastJsi.ProdResourceUsageList nesnesine erişilemiyor", "PrepareUakInfoList");
                                    }
                                    // Added only after all codes are collected. An empty usage
                                    // list still yields a record with no codes.
                                    UakInfoList.Add(currentUak);
                                }
                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException("smcl.GetScheduledMachineCode(" + i.ToString() + ") nesnesine erişilemiyor", "PrepareUakInfoList");
                        }
                    }
                }
                else
                {
                    throw new BaseAlgorithmException("OperationItem.GetScheduledMachineCodeList() nesnesine erişilemiyor", "PrepareUakInfoList");
                }

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(OperationItem.Code + " operasyonuna ait uak kayıtlarına ilişkin entegrasyon işleminde hata", "PrepareUakInfoList", ex);
            }
        }

        /// <summary>
        /// Copies every setup-time entry as is into ScheduleInfoList. Schedule-info entries are
        /// copied only when the quantity is positive and EndDate is strictly after StartDate
        /// (Compare == 1). Other types are skipped, and the source list is read but not changed.
        /// </summary>
        void PrepareScheduleInfoList(IJobScheduleInfoList jsiList)
        {
            try
            {
                int jsiCount = jsiList.JobScheduleInfoCount;
                for (int i = 0; i < jsiCount; i++)
                {
                    IJobScheduleInfo jsi = jsiList.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        if (jsi.ScheduleInfoType == TScheduleInfoType.sitSetupTime ||
                             ((jsi.ScheduleInfoType == TScheduleInfoType.sitScheduleInfo) &&
                             jsi.OperationQuantity > 0 &&
                             DateTime.Compare(jsi.EndDate, jsi.StartDate) == 1))
                        {
                            ScheduleInfoList.Add(jsi);
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("jsiList.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "PrepareScheduleInfoList");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(OperationItem.Code + " operasyonuna ait uak dahil mevcut çizelgelenmiş parçalarının entagrasonunda hata", "PrepareScheduleInfoList", ex);
            }
        }

        /// <summary>
        /// Counts one more use of the job's key. Paired with RemoveUsedProdOrder.
        /// </summary>
        internal void AddUsedProdOrder(IJob iJob)
        {
            string key = Utils.GetListKey(iJob);
            AddUsedDic(key, UsedProdOrderKeyAndRefCount);
        }

        internal void AddUsedItemCode(IProduct item)
        {
            string key = Utils.GetListKey(item);
            AddUsedDic(key, UsedItemCodeAndRefCount);
        }

        /// <summary>
        /// Documents keep their IDocument in a UsedDocumentRef alongside the count. A repeated key
        /// only raises Count, while a new key stores the document in a fresh UsedDocumentRef.
        /// </summary>
        internal void AddUsedDocument(IDocument iDoc)
        {
            string key = Utils.GetListKey(iDoc);
            if (UsedDocumentKeyAndRefCount.ContainsKey(key))
            {
                UsedDocumentKeyAndRefCount[key].Count++;
            }
            else
            {
                UsedDocumentKeyAndRefCount.Add(key, new UsedDocumentRef(iDoc));
            }
        }

        /// <summary>
        /// Shared counter for orders and item codes: a new key starts at 1 and each repeat adds
        /// one, so two adds of the same job give 2.
        /// </summary>
        void AddUsedDic(string key, Dictionary<string, int> UsedDic)
        {
            if (UsedDic.ContainsKey(key))
            {
                UsedDic[key] = UsedDic[key] + 1;
            }
            else
            {
                UsedDic.Add(key, 1);
            }
        }

        internal void RemoveUsedProdOrder(IJob iJob)
        {
            string key = Utils.GetListKey(iJob);
            RemoveUsedDic(key, UsedProdOrderKeyAndRefCount);
        }

        internal void RemoveUsedItemCode(IProduct item)
        {
            string key = Utils.GetListKey(item);
            RemoveUsedDic(key, UsedItemCodeAndRefCount);
        }

        /// <summary>
        /// A key not present is ignored. At zero the entry is removed, so ContainsKey still means
        /// the document is in use.
        /// </summary>
        internal void RemoveUsedDocument(IDocument iDoc)
        {
            string key = Utils.GetListKey(iDoc);
            if (UsedDocumentKeyAndRefCount.ContainsKey(key))
            {
                UsedDocumentRef udr = UsedDocumentKeyAndRefCount[key];
                udr.Count--;
                if (udr.Count == 0)
                {
                    UsedDocumentKeyAndRefCount.Remove(key);
                }
            }
        }

        /// <summary>
        /// Mirror of AddUsedDic: after two adds and then two removes the key is gone. Removing an
        /// absent key does nothing.
        /// </summary>
        void RemoveUsedDic(string key, Dictionary<string, int> UsedDic)
        {
            if (UsedDic.ContainsKey(key))
            {
                UsedDic[key] = UsedDic[key] - 1;
                if (UsedDic[key] == 0)
                {
                    UsedDic.Remove(key);
                }
            }
        }

    }
}
