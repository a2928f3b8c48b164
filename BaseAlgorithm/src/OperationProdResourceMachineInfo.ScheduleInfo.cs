/*
 * Finds time that is free on a machine and on the production resources an operation needs, then
 * writes that time into the schedule and records what the booking consumes.
 * IntersectAvailableTimeOfMachineAndProdResources returns one window common to the machine and the
 * resources that apply. The two subcontractor methods call it repeatedly and chain windows until a
 * run time is covered or an end time is reached.
 * CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes checks prerequisites or the preceding
 * operation's output, raises minimum start times and, unless only checking, fills
 * AvailableTimeItems. Schedule then turns those windows into job schedule records, books used
 * candidate jobs, stock and documents, and reduces the shared lot values in
 * Utility.oprLotValueHash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Netsis.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// Starts from the machine's next window after BaseTime and narrows it by each resource's
        /// window: start becomes the later start and end the earlier end. For example, machine
        /// 08:00–12:00 and resource 09:00–11:00 give 09:00–11:00. If a resource's next window
        /// starts at or after the machine window's end (for example 13:00), BaseTime moves to 13:00
        /// and the whole search restarts with the machine. It throws once BaseTime passes
        /// Utility.EndlessLoopDayRange days beyond the original start. Any failure is rethrown with
        /// the machine code and resource names.
        /// </summary>
        public AvailableTimeClass IntersectAvailableTimeOfMachineAndProdResources(DateTime BaseTime, ScheduleDataModel.TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                Utility.ProfilerStart("IntersectAvailableTimeOfMachineAndProdResources");
                // The original start is kept because BaseTime moves forward inside the loop, and
                // the range error message must report where the search began.
                DateTime originalBaseTime = BaseTime;
                // Upper limit for the search; without it, a resource whose windows never overlap
                // the machine's could keep the loop running indefinitely.
                DateTime end = BaseTime.AddDays(Utility.EndlessLoopDayRange);

                IAvailableTime pMachineAvailableTime;
                IAvailableTime pProdResourceAvailableTime;
                IAvailableTimeList pMachineAvailableTimeList = null;
                IAvailableTimeList pProdResourceAvailableTimeList = null;

                // The window starts as zero-length at BaseTime. If the machine has no window list,
                // that is also the value returned.
                AvailableTimeClass AvailableTime = new AvailableTimeClass(BaseTime,
                        BaseTime, ScheduleInfoType, MachineItem.Machine.ProcessorCount);
                // Loop is set to true on each pass and reset to false only when a resource forces
                // BaseTime forward, so the machine window is looked up again from the new time.
                bool Loop = false;
                while (!Loop)
                {
                    Loop = true;
                    pMachineAvailableTimeList = MachineItem.AvailableTimeList;
                    if (pMachineAvailableTimeList != null)
                    {
                        try
                        {
                            // The lookup is wrapped so that a failure names the machine and the
                            // time being searched from.
                            pMachineAvailableTime = GetNextAvailableTimeAfterTimeFM(pMachineAvailableTimeList, BaseTime);
                        }
                        catch (Exception ex)
                        {
                            throw new BaseAlgorithmException(MachineItem.Machine.MachineInfo.Code + " makinesi için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", 
                                "IntersectAvailableTimeOfMachineAndProdResources", ex); 
                        }
                        
                        // When the machine has no window after BaseTime, the loop ends with a
                        // zero-length window at BaseTime.
                        if (pMachineAvailableTime != null)
                        {
                            AvailableTime.StartTime = pMachineAvailableTime.StartTime;
                            AvailableTime.EndTime = pMachineAvailableTime.EndTime;
                            // The machine window's Count is carried over as the percentage of the
                            // result.
                            AvailableTime.Percentage = pMachineAvailableTime.Count;

                            // Resources are applied one after another, so each one narrows the
                            // window left by the previous ones.
                            foreach (var item in ProdResourceItems)
                            {
                                pProdResourceAvailableTimeList = GetProdResourceAvailabletimeForQuantity(item);
                                // Resources marked JustForSetupTime only constrain setup windows,
                                // so they are skipped when another window type is requested.
                                if (item.JustForSetupTime && ScheduleInfoType != TScheduleInfoType.sitSetupTime)
                                    continue;
                                if (pProdResourceAvailableTimeList != null)
                                {
                                    try
                                    {
                                        // The resource lookup uses the window's current, already
                                        // narrowed start, not BaseTime, so it finds the resource
                                        // window relevant to the overlap built so far.
                                        pProdResourceAvailableTime = GetNextAvailableTimeAfterTimeFPR(pProdResourceAvailableTimeList, AvailableTime.StartTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new BaseAlgorithmException(item.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", 
                                            "IntersectAvailableTimeOfMachineAndProdResources", ex);

                                    }
                                    
                                    // A resource that returns no window leaves the current window
                                    // unchanged.
                                    if (pProdResourceAvailableTime != null)
                                    {
                                        // A resource window that starts at or after the current
                                        // end cannot overlap it, so no common time exists in this
                                        // window.
                                        if (AvailableTime.EndTime <= pProdResourceAvailableTime.StartTime)
                                        {

                                            Loop = false;
                                            BaseTime = pProdResourceAvailableTime.StartTime;
                                            if (DateTime.Compare(BaseTime, end) > 0)
                                                throw new BaseAlgorithmException(originalBaseTime.ToString() + " tarihinden " + end.ToString() + " tarihine kadar geçen süre boyunca(" + Utility.EndlessLoopDayRange.ToString() + 
                                                    " gün) makine ve kaynak için ortak bir uygun zaman bulunamamıştır", 
                                                    "IntersectAvailableTimeOfMachineAndProdResources"); 
                                            // Leaves the resource loop; because Loop is false, the
                                            // outer loop searches again from the resource's start.
                                            break;
                                        }

                                        // Takes the later of the two starts and the earlier of the
                                        // two ends, which is the overlap of the two windows.
                                        AvailableTime.StartTime = AvailableTime.StartTime > pProdResourceAvailableTime.StartTime ? AvailableTime.StartTime : pProdResourceAvailableTime.StartTime;
                                        AvailableTime.EndTime = AvailableTime.EndTime < pProdResourceAvailableTime.EndTime ? AvailableTime.EndTime : pProdResourceAvailableTime.EndTime;
                                    }
                                }
                            }

                        }
                        else
                        {
                            AvailableTime.StartTime = BaseTime;
                            AvailableTime.EndTime = BaseTime;
                        }
                    }
                }
                return AvailableTime;
            }
            catch (Exception err)
            {
                // Builds a message listing the machine code and the names of all resources, cuts
                // the trailing ", " and uses the singular or plural word for resource depending on
                // the count.
                string errDesc = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (ProdResourceItems.Count > 0)
                {
                    errDesc += " ve ";

                    foreach (var item in ProdResourceItems)
                    {
                        errDesc += item.ProdResource.ProductionResourceInfo.Name + ", ";
                    }
                    errDesc = errDesc.Remove(errDesc.Length - 2);
                    if (ProdResourceItems.Count == 1)
                        errDesc += " kaynağı";
                    else
                        errDesc += " kaynakları";
                }
                throw new BaseAlgorithmException(errDesc + " için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", 
                    "IntersectAvailableTimeOfMachineAndProdResources", err);

            }
            finally
            {
                // Runs on success and on failure, so each ProfilerStart above is matched by a
                // stop.
                Utility.ProfilerStop("IntersectAvailableTimeOfMachineAndProdResources");
            }
        }

        /// <summary>
        /// Returns the resource's own list; the method does not apply any quantity.
        /// </summary>
        private IAvailableTimeList GetProdResourceAvailabletimeForQuantity(ProdResourceClass prItem)
        {
            return prItem.AvailableTimeList;
        }

        /// <summary>
        /// Used for the machine's list. It returns the list's window for BaseTime as given by
        /// IAvailableTimeList.GetNextAvailableTimeAfterTime.
        /// </summary>
        private IAvailableTime GetNextAvailableTimeAfterTimeFM(IAvailableTimeList atl, DateTime BaseTime)
        {
        return atl.GetNextAvailableTimeAfterTime(BaseTime);
        }

        /// <summary>
        /// Used for each resource's list and delegates the same way as the machine lookup.
        /// </summary>
        private IAvailableTime GetNextAvailableTimeAfterTimeFPR(IAvailableTimeList atl, DateTime BaseTime)
        {
            return atl.GetNextAvailableTimeAfterTime(BaseTime);
        }

        /// <summary>
        /// Commits the prepared AvailableTimeItems for this machine. It adds the quantity, marks
        /// the operation scheduled, writes a schedule record for each non-empty window and, when
        /// pUseCandidate is true, records the candidate jobs, stock and documents the windows
        /// consume. At the end it reduces the matching lot values in Utility.oprLotValueHash. Any
        /// failure is wrapped once more with a placement error.
        /// </summary>
        public void Schedule(bool pUseCandidate)
        {
            try
            {
                if (pUseCandidate)
                {
                    // This instance's own ScheduledQuantity grows only in candidate mode, while
                    // the operation item's total below always grows.
                    ScheduledQuantity = ScheduledQuantity + ProductionOperationQuantity;
                }
                OperationItem.ScheduledQuantity += ProductionOperationQuantity;
                // The operation counts as scheduled once its scheduled total reaches or passes
                // QuantityToSchedule according to Utils.CompareValue. For example, 60 + 40 against
                // 100 marks it scheduled, while 60 + 30 does not.
                this.Operation.IsScheduled = (Utils.CompareValue(OperationItem.ScheduledQuantity, OperationItem.QuantityToSchedule) >= 0);
                this.Operation.DueDate = OperationItem.OperationalDueDate;

                // Collects the candidate usages of every window so that the lot values can be
                // reduced once, after all windows are written.
                List<CandidateUsageClass> usedCandidates = new List<CandidateUsageClass>();

                Utility.ReArrangeAvailableTimes(MachineItem.Machine, AvailableTimeItems);//milisaniyelik time varsa duzeltiliyor
                foreach (var avltime in AvailableTimeItems)
                {
                    // Only windows whose end is after their start are written; zero-length or
                    // inverted windows produce no record and book no candidates.
                    if (DateTime.Compare(avltime.EndTime,avltime.StartTime) > 0)
                    {
                        AddNewScheduleInfo(avltime);
                        if (pUseCandidate)
                        {
                            // The written windows are kept in ScheduledAvailableTimeItems only in
                            // candidate mode.
                            ScheduledAvailableTimeItems.Add(avltime);
                        }
                        //lot valuesi  tüketilen iş emrine düşür
                        if (pUseCandidate)
                        {
                            try
                            {
                                if (avltime.usedCandidates != null)
                                {
                                    // Usages of the first operation in the job are booked at job
                                    // level with all three candidate types. Later operations only
                                    // book job candidates at operation level in the branch below.
                                    if (isFirstOprOnJobOperationList)
                                    {
                                        for (int j = 0; j < (avltime.usedCandidates).Count; j++)
                                        {
                                            TCandidateType candidateTypeItem;
                                            CandidateUsageClass usedCandidateItem = (avltime.usedCandidates).ElementAt(j);
                                            candidateTypeItem = (TCandidateType)usedCandidateItem.CandidateType;
                                            switch (candidateTypeItem)
                                            {
                                                case TCandidateType.ctJob:
                                                    // A used candidate job is recorded on both sides: on
                                                    // this job, as a used candidate with the candidate's
                                                    // original dates and machine, and on the candidate
                                                    // job, as a consuming job with this order's number
                                                    // and machine.
                                                    Job.JobItem.UsedCandidateJobList.AddUsedCandidateJob(usedCandidateItem.CandidateJob.ProductionOrder.Number,
                                                    usedCandidateItem.StartDateOrg, usedCandidateItem.EndDateOrg, usedCandidateItem.Quantity,
                                                    usedCandidateItem.MachineCode, MachineItem.Machine.Code, usedCandidateItem.CandidateJobOperation.Code,
                                                    Operation.Code);

                                                    usedCandidateItem.CandidateJob.ConsumingJobList.AddConsumingJob(Job.ProductionOrder.Number, usedCandidateItem.StartDateOrg, usedCandidateItem.EndDateOrg,
                                                        usedCandidateItem.Quantity, usedCandidateItem.MachineCode, MachineItem.Machine.Code, usedCandidateItem.CandidateJobOperation.Code,
                                                        Operation.Code);

                                                    OperationItem.AddUsedProdOrder(usedCandidateItem.CandidateJob);
                                                    break;

                                                case TCandidateType.ctInventoryOnHand:
                                                    // For stock on hand, the remaining inventory is
                                                    // decreased under this order's number and control,
                                                    // the usage is logged on the job and the item is
                                                    // recorded on the operation.
                                                    usedCandidateItem.UsedProduct.InventoryOnhandInfo.DecreaseRemainingQuantitiy(usedCandidateItem.Quantity, usedCandidateItem.ReservedInventoryUsage,
                                                        Job.ProductionOrder.OrderNo, Job.ProductionOrder.OrderControl);
                                                    Job.JobItem.UsedInventoryOnhandList.AddUsedInventoryOnhand(usedCandidateItem.UsedProduct.Code, usedCandidateItem.UsedProduct.ConfigCode,
                                                        usedCandidateItem.Quantity, MachineItem.Machine.Code, Operation.Code);
                                                    OperationItem.AddUsedItemCode(usedCandidateItem.UsedProduct);

                                                    // The prerequisite with the same product code and
                                                    // config code gets its used free stock raised by the
                                                    // quantity taken. If none matches, nothing more is
                                                    // updated.
                                                    PreRequirement preReqItem = Job.PreRequirementList.FirstOrDefault(x => x.PreRequirementItem.Product.Code == usedCandidateItem.UsedProduct.Code &&
                                                    x.PreRequirementItem.Product.ConfigCode == usedCandidateItem.UsedProduct.ConfigCode);
                                                    if (preReqItem != null)
                                                        preReqItem.UsedFreeInventoryOnhandQuantity = preReqItem.UsedFreeInventoryOnhandQuantity + usedCandidateItem.Quantity;


                                                    break;

                                                case TCandidateType.ctDocument:
                                                    IDocument pDocument = usedCandidateItem.CandidateDocument.Document;
                                                    Job.JobItem.UsedCandidateDocumentList.AddUsedCandidateDocument(pDocument.DocumentType,
                                                    pDocument.DocNumber, pDocument.DocCont, usedCandidateItem.Quantity, MachineItem.Machine.Code, Operation.Code);
                                                    // The document's quantity is reduced by the amount
                                                    // used, so later candidate searches see only the
                                                    // rest. For example, 50 − 20 leaves 30.
                                                    usedCandidateItem.CandidateDocument.Document.DocumentQuantity = 
                                                        usedCandidateItem.CandidateDocument.Document.DocumentQuantity - usedCandidateItem.Quantity;
                                                    OperationItem.AddUsedDocument(usedCandidateItem.CandidateDocument.Document);
                                                    break;
                                            }
                                        }
                                        // All usages of the window are kept, whatever their type,
                                        // and filtered to job candidates later.
                                        usedCandidates.AddRange(avltime.usedCandidates);
                                    }
                                    else
                                    {
                                        // For operations after the first, only job-type usages are
                                        // recorded, as a used candidate operation on this
                                        // operation and as a consuming operation on the candidate
                                        // job's operation. Stock and document usages are not
                                        // booked here.
                                        for (int j = 0; j < (avltime.usedCandidates).Count; j++)
                                        {
                                            CandidateUsageClass usedCandidateItem = (avltime.usedCandidates).ElementAt(j);
                                            if ((TCandidateType)usedCandidateItem.CandidateType == TCandidateType.ctJob)
                                            {
                                                Operation.UsedCandidateOperationList.AddUsedCandidateOperation(usedCandidateItem.CandidateJob.ProductionOrder.Number,
                                               usedCandidateItem.StartDateOrg, usedCandidateItem.EndDateOrg, usedCandidateItem.Quantity,
                                               usedCandidateItem.MachineCode, MachineItem.Machine.Code, usedCandidateItem.CandidateJobOperation.Code,
                                               Operation.Code);

                                                usedCandidateItem.CandidateJobOperation.ConsumingOperationList.AddConsumingOperation(Job.ProductionOrder.Number,
                                                    usedCandidateItem.StartDateOrg, usedCandidateItem.EndDateOrg,
                                               usedCandidateItem.Quantity, usedCandidateItem.MachineCode, MachineItem.Machine.Code,
                                               usedCandidateItem.CandidateJobOperation.Code, Operation.Code);

                                            }
                                        }
                                        usedCandidates.AddRange(avltime.usedCandidates);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors during candidate bookkeeping are wrapped here and then
                                // wrapped again by the outer catch of this method.
                                throw new BaseAlgorithmException("Kullanılan ön ihtyaclarla ilgili kayıtların yapılması sırasında hata", 
                                    "Schedule", ex); 
                            }
                        }

                    }

                }

                if (pUseCandidate)
                {
                    if (usedCandidates.Count > 0)
                    {
                        // Job usages are grouped by the candidate's production order number, so
                        // each order's lot value list is looked up once.
                        foreach (var vItem in usedCandidates.Where(x => x.CandidateType == TCandidateType.ctJob) //y2196, lotvalue hesaplaması tüm operasyonlar için hesaplandığı için
                            //düşerken operasyon yerine işemri bazında düşülmeli
                            .GroupBy(y => y.CandidateJob.ProductionOrder.Number)
                            .ToDictionary(g => g.Key, g => g.ToList()))
                        {
                            if (vItem.Value.Count > 0)
                            {
                                CandidateUsageClass cj = vItem.Value.First();
                                // The hash key is built from the order number and the first
                                // usage's candidate operation, so all usages in the group are
                                // matched against that one list.
                                string hashKey = Utility.GetOprLotValueHashKey(cj.CandidateJob.ProductionOrder.Number, cj.CandidateJobOperation);
                                if (Utility.oprLotValueHash.ContainsKey(hashKey))
                                {
                                    List<CandidateUsageClass> tmpLotValues = (List<CandidateUsageClass>)Utility.oprLotValueHash[hashKey];
                                    if (tmpLotValues.Count > 0)
                                    {
                                        foreach (var cju in vItem.Value)
                                        {
                                            // A lot value entry matches a usage when its original
                                            // start, original end and machine code are all equal.
                                            var clvi = tmpLotValues.FirstOrDefault(x => x.StartDateOrg == cju.StartDateOrg
                                                        && x.EndDateOrg == cju.EndDateOrg
                                                        && x.MachineCode == cju.MachineCode);

                                            if (clvi != null)
                                            {
                                                // When the whole entry is used up, it is removed;
                                                // otherwise only the used amount is subtracted. For
                                                // example, an entry of 10 with a usage of 10 is
                                                // removed, while a usage of 4 leaves 6.
                                                if (Utils.CompareValue(clvi.Quantity, cju.Quantity) == 0)
                                                {
                                                    tmpLotValues.Remove(clvi);
                                                }
                                                else
                                                {
                                                    clvi.Quantity = clvi.Quantity - cju.Quantity;
                                                }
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
                throw new BaseAlgorithmException("Planlama için seçilen işin makineye yerleştirimi işleminde hata", 
                    "Schedule", ex); 
            }
        }

        /// <summary>
        /// iş parcacığının jobschedulinfoda yerleştirilmesi
        /// </summary>
        /// <param name="avtTime"></param>
        private void AddNewScheduleInfo(AvailableTimeClass avtTime)
        {
            // Writes one schedule record for a window of this instance's own operation, machine
            // and resources.
            AddNewScheduleInfoInternal(avtTime);
        }
        /// <summary>
        /// iş parcacıgının yazılması
        /// </summary>
        /// <param name="avtTime"></param>
        private void AddNewScheduleInfoInternal(AvailableTimeClass avtTime)
        {
            try
            {
                // Creates the record from the operation's schedule info list, fills it from the
                // window and persists it with Save at the end.
                IJobScheduleInfo jsi = Operation.ScheduleInfoList.NewJobScheduleInfo();
                jsi.MachineCode = MachineItem.Machine.Code;
                jsi.StartDate = avtTime.StartTime;
                jsi.EndDate = avtTime.EndTime;
                jsi.OperationQuantity = avtTime.Quantity;
                jsi.ScheduleInfoType = avtTime.ScheduleInfoType;
                jsi.StartDateForAvailability = avtTime.StartDateForAvailability;
                jsi.EndDateForAvailability = avtTime.EndDateForAvailability;
                jsi.UseForAvailability = avtTime.UseForAvailability;//operasyon basladığında true yapılacak
                // On manual assembly machines the processor count is stored as a percentage of
                // MaxProdResourceCount. For example, 2 of 4 becomes 2 × 100 / 4 = 50. Other
                // machine types store the count as is.
                jsi.UsingProcessorCount = MachineItem.Machine.Type == TMachineType.mtManuelAssembly ? avtTime.UsingProcessorCount * 100d / MachineItem.Machine.MaxProdResourceCount : avtTime.UsingProcessorCount;
                jsi.ContinuedJobScheduleInfo = avtTime.ContinuedJobScheduleInfo;
                jsi.IsSimultaneously = avtTime.IsSimultaneously;

                if (ProdResourceItems.Count > 0)
                {

                    // Resource usage is scaled by the record's own quantity, which is read back
                    // from jsi after being set from the window.
                    AddProductionResourceUsageToJsi(jsi, ProdResourceItems, jsi.OperationQuantity);

                }
                jsi.Save();
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("İş parcacığının makineye yerleştirimi sırasında hata", 
                    "AddNewScheduleInfoInternal", err); 
            }
        }

        /// <summary>
        /// Alt yükleniciden ücret alan işyerlerinde üretim, maliyet planlama (süre maliyeti ) ve hammadde için çizelgelenen
        /// iş parcacıklarının jobschedulinfoda yerleştirilmesi
        /// </summary>
        private void AddNewScheduleInfo(ScheduleDataModel.IOperation Operation, string MachineCode, List<ProdResourceClass> ProdResourceItems, DateTime StartDate, DateTime EndDate, double Quantity,
            TScheduleInfoType ScheduleInfoType, List<ScheduleDataModel.IOperation> SimultaneouslyProductJobOperationList)
        {
            // Writes the same dates, quantity and resources for the given operation and then once
            // more for each operation produced simultaneously, so every one of them gets its own
            // record.
            AddNewScheduleInfoInternal(Operation, MachineCode, ProdResourceItems, StartDate, EndDate, Quantity, ScheduleInfoType);

            foreach (ScheduleDataModel.IOperation opr in SimultaneouslyProductJobOperationList)
            {
                AddNewScheduleInfoInternal(opr, MachineCode, ProdResourceItems, StartDate, EndDate, Quantity, ScheduleInfoType);
            }

        }

        /// <summary>
        /// Uses the operation passed in, not this instance's Operation. Unlike
        /// AddProductionResourceUsageToJsi, it records every resource, including those marked
        /// JustForSetupTime.
        /// </summary>
        private void AddNewScheduleInfoInternal(ScheduleDataModel.IOperation Operation, string MachineCode, List<ProdResourceClass> ProdResourceItems, DateTime StartDate, DateTime EndDate, double Quantity,
            TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                IJobScheduleInfo jsi = Operation.ScheduleInfoList.NewJobScheduleInfo();
                jsi.MachineCode = MachineCode;
                jsi.StartDate = StartDate;
                jsi.EndDate = EndDate;
                jsi.OperationQuantity = Quantity;
                jsi.ScheduleInfoType = ScheduleInfoType;

                if (ProdResourceItems.Count > 0)
                {
                    foreach (var prItem in ProdResourceItems)
                    {
                        // Lifetime consumption is per unit, so it is multiplied by the quantity.
                        // For example, 0.5 × 40 gives 20.
                        jsi.AddProductionResourceUsage(prItem.ProdResourceCode, prItem.RequiredProdResourceCount, prItem.SetNo, prItem.LifetimeConsumption * jsi.OperationQuantity);
                    }

                }

                jsi.Save();
            }

            catch ( Exception err)
            {
                throw new BaseAlgorithmException(Operation.Code + " Operasyonuna ait çizelgelenen iş parçacıklarının makinelere yerleştirilmesi sırasında hata", "AddNewScheduleInfoInternal", err);

            }
        }

        /// <summary>
        /// Adds one usage line per resource, scaling lifetime consumption by OperationQuantity.
        /// Resources marked JustForSetupTime are recorded only on setup-time records, which matches
        /// the filter used when the windows were found.
        /// </summary>
        protected void AddProductionResourceUsageToJsi(IJobScheduleInfo jsi, List<ProdResourceClass> ProdResourceItems, double OperationQuantity)
        {
            foreach (var prItem in ProdResourceItems)
            {
                if (prItem.JustForSetupTime && jsi.ScheduleInfoType != TScheduleInfoType.sitSetupTime)
                    continue;
                jsi.AddProductionResourceUsage(prItem.ProdResourceCode, prItem.RequiredProdResourceCount, prItem.SetNo, prItem.LifetimeConsumption * OperationQuantity);
            }
        }

        /// <summary>
        /// Chains common windows from BaseTime until their total length covers
        /// RunTimeAsMilliSecond. For example, a 5-hour run time with windows of 3 and 4 hours gives
        /// a total of 7 hours, and the last window is shortened by 2 hours. The quantity is then
        /// passed with the windows to Utility.setAvailableTimesQuantities.
        /// </summary>
        internal List<AvailableTimeClass> IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime(double RunTimeAsMilliSecond, double Quantity, ref System.DateTime BaseTime,
            TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                List<AvailableTimeClass> AvailableTimeItems = new List<AvailableTimeClass>();
                double OprTotalRunTimeAsMilliSecond = 0;

                DateTime BaseTimeTemp = BaseTime;
                // The loop stops as soon as the total reaches the run time, so the last window is
                // usually longer than needed; it is trimmed after the loop.
                while (OprTotalRunTimeAsMilliSecond < RunTimeAsMilliSecond)
                {
                    AvailableTimeClass a_Time;
                    a_Time = IntersectAvailableTimeOfMachineAndProdResources(BaseTimeTemp, ScheduleInfoType);                  
                    // A window that does not end after the current time has no usable length, as
                    // happens when the machine has no further window. Throwing here stops the loop
                    // from repeating the same search.
                    if (a_Time != null && a_Time.EndTime > BaseTimeTemp)
                    {
                        OprTotalRunTimeAsMilliSecond = OprTotalRunTimeAsMilliSecond + a_Time.TotalMilliSeconds;

                        AvailableTimeItems.Add(a_Time);
                        // The next search starts where this window ends, so the windows do not
                        // overlap.
                        BaseTimeTemp = a_Time.EndTime;
                    }
                    else
                    {
                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı" ,
                            "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime"); 
                    }
                }
                if (AvailableTimeItems.Count > 0)
                {
                    AvailableTimeClass a_Time = AvailableTimeItems.Last();
                    // Shortens the last window by the excess of the total over the run time. This
                    // leaves the total length equal to the requested run time.
                    a_Time.EndTime = a_Time.EndTime.AddMilliseconds(-1 * (OprTotalRunTimeAsMilliSecond - RunTimeAsMilliSecond));
                }

                Utility.setAvailableTimesQuantities(AvailableTimeItems, RunTimeAsMilliSecond, Quantity);

                return AvailableTimeItems;
            }
            catch (Exception err)
            {
                string errDesc = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (ProdResourceItems.Count > 0)
                {
                    errDesc += " ve ";

                    foreach (var item in ProdResourceItems)
                    {
                        errDesc += item.ProdResource.ProductionResourceInfo.Name + ", ";
                    }
                    errDesc = errDesc.Remove(errDesc.Length - 2);
                    errDesc += " kaynakları ";
                }
                throw new BaseAlgorithmException(errDesc + "  için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata",
                    "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime", err); 
            }
        }

        /// <summary>
        /// Collects common windows from BaseTime up to EndTime and clips a window that crosses
        /// EndTime. For example, with EndTime at 17:00 a window from 16:00 to 18:00 becomes
        /// 16:00–17:00 and adds one hour. The quantity is then passed with the summed length to
        /// Utility.setAvailableTimesQuantities.
        /// </summary>
        internal List<AvailableTimeClass> IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime(ref DateTime BaseTime, DateTime EndTime, double Quantity,
            TScheduleInfoType ScheduleInfoType)
        {
            try
            {

                double OprTotalRunTimeAsMilliSecond = 0;

                List<AvailableTimeClass> AvailableTimeItems = new List<AvailableTimeClass>();
                DateTime tmpBaseTime = BaseTime;

                while (tmpBaseTime < EndTime)
                {

                    AvailableTimeClass a_Time = IntersectAvailableTimeOfMachineAndProdResources(tmpBaseTime, ScheduleInfoType);
                    // The same zero-length check as in the run-time method, for the same reason.
                    if( a_Time != null && a_Time.EndTime > tmpBaseTime)
                    {
                        // A window starting at or after EndTime is not kept, but the loop still
                        // moves past it and then ends.
                        if(a_Time.StartTime < EndTime)
                        {
                            if(a_Time.EndTime > EndTime)
                            {
                                a_Time.EndTime = EndTime;
                            }
                            AvailableTimeItems.Add(a_Time);
                            // The total is summed after clipping, so it counts only time before
                            // EndTime.
                            OprTotalRunTimeAsMilliSecond += a_Time.TotalMilliSeconds;
                        }

                        tmpBaseTime = a_Time.EndTime;
                        
                    }
                    else
                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı",
                                "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime");
                }

               


                Utility.setAvailableTimesQuantities(AvailableTimeItems, OprTotalRunTimeAsMilliSecond, Quantity);

                return AvailableTimeItems;
            }
            catch (Exception err)
            {
                string errDesc = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (ProdResourceItems.Count > 0)
                {
                    errDesc += " ve ";

                    foreach (var item in ProdResourceItems)
                    {
                        errDesc += item.ProdResource.ProductionResourceInfo.Name + ", ";
                    }
                    errDesc = errDesc.Remove(errDesc.Length - 2);
                    errDesc += " kaynakları ";
                }
                throw new BaseAlgorithmException(errDesc + "  için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata",
                    "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime", err); 
            }
        }

        internal string GetExceptionDescription()
        {
            // Produces a short tag of the form [order number - operation code - machine
            // description] for messages.
            return String.Format("[{0} - {1} - {2}]",Job.ProductionOrder.Number,Operation.Code,MachineItem.Machine.Description);
        }

        /// <summary>
        /// Decides whether this operation's inputs are available and, unless pIsPreReqControl is
        /// set, fills AvailableTimeItems through FindCandidateJobUsageAndAvailableTimes. The first
        /// operation of a job is checked against the job's prerequisites; later operations are
        /// checked against the preceding operation's lot values. Along the way it raises
        /// MinStartTimeForPreRequirements and, under an automatic lot size policy,
        /// MinStartTimeForAutoStart. In control mode the result is stored only in
        /// isPreRequirementDone, and errors become warnings.
        /// </summary>
        public void CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(bool pIsPreReqControl = false, bool pAfterUnschedule = false)
        {
            try
            {
                Utility.ProfilerStart("CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");
                PrepareFindCandidateJobUsageAndAvailableTimes(pIsPreReqControl);

                // Maps each prerequisite to its candidate usages ordered by end date. It is filled
                // below and passed on to the window search and the auto start calculation.
                Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();

                if (isFirstOprOnJobOperationList)
                {
                    if (Utils.CompareValue(Job.PreRequirementList.Count, 0) == 0)
                    {
                        if (!pIsPreReqControl)
                        {
                            // A first operation without prerequisites searches windows with no
                            // candidate usage and rearranges them at once. In control mode it is
                            // simply marked done.
                            AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(false, preReqCandidateJobUsageDic);
                            Utility.ReArrangeAvailableTimes(MachineItem.Machine, AvailableTimeItems);
                        }
                        else
                            isPreRequirementDone = true;
                    }
                    else
                    {
                        DateTime MinStartTime = ScheduleData.StartDate;
                        // CheckAllPreRequirement fills the dictionary and may lower
                        // ProductionOperationQuantity, so the start time calculation below uses
                        // the possibly reduced quantity.
                        if (CheckAllPreRequirement(preReqCandidateJobUsageDic, MachineItem.Machine.Code))
                        {
                            foreach (var preReqCandidateJobUsageItem in preReqCandidateJobUsageDic)
                            {
                                if (preReqCandidateJobUsageDic.Values.Count > 0)
                                {
                                    // Takes the earliest-ending candidate that is either a job, or
                                    // stock covering the quantity this prerequisite needs for
                                    // ProductionOperationQuantity. Stock that only partly covers
                                    // the need is passed over.
                                    CandidateUsageClass firstCandidateInfo = preReqCandidateJobUsageItem.Value.FirstOrDefault
                                        (y => ((TCandidateType)(int)y.CandidateType == TCandidateType.ctJob ||
                                        (y.CandidateType == TCandidateType.ctInventoryOnHand && Utils.CompareValue(y.Quantity,
                                        Utils.GetPreRequirementQuantityForQuantity(preReqCandidateJobUsageItem.Key.PreReq, ProductionOperationQuantity)) > -1)));
                                    if (firstCandidateInfo != null)
                                    {
                                        DateTime EndDate = firstCandidateInfo.EndDate;
                                        // MinStartTime only moves later across prerequisites. For
                                        // example, earliest candidate ends of 10:00 for one
                                        // prerequisite and 14:00 for another give 14:00.
                                        MinStartTime = MinStartTime < EndDate ? EndDate : MinStartTime;

                                        MinStartTimeForPreRequirements.UpdateValue(MinStartTime, pAfterUnschedule);
                                    }
                                    
                                    
                                }

                               
                            }
                            if(Utils.canLotSizeControlAuto(Utility.LotValuePolicy)) //bu kontrolünün altında canLotSizeControlStart kontrolü olmamalı
                            { //child job opr al
                                // Under an automatic lot size policy, the start time comes from
                                // GetAutoStartTimeForLotValues and replaces the prerequisite-based
                                // value instead of being compared with it.
                                MinStartTime = GetAutoStartTimeForLotValues(preReqCandidateJobUsageDic);
                                MinStartTimeForAutoStart.UpdateValue(MinStartTime, pAfterUnschedule);
                            }

                            if (!pIsPreReqControl)
                            {
                                AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);
                            }
                            else
                                isPreRequirementDone = true;
                        }
                        else
                            isPreRequirementDone = false;
                    }
                }
                else
                {
                    List<CandidateUsageClass> JobUsageItem = new List<CandidateUsageClass>();
                    DateTime MinStartTime = ScheduleData.StartDate;
                    // Finds this operation's entry in the job's operation list; the entry before
                    // it is the operation whose output this one consumes.
                    Operation prevOpr = Job.OperationList.FirstOrDefault(y => y.OperationItem == Operation); 
                    if (prevOpr != null)
                    {
                        int indexOfOpr = Job.OperationList.IndexOf(prevOpr);
                        // Only an operation with a predecessor is checked. If it is at index 0 or
                        // not found, nothing is set here.
                        if (indexOfOpr > 0 && indexOfOpr - 1 < Job.OperationList.Count)
                        {
                            IOperation childOperation = Job.OperationList[indexOfOpr - 1].OperationItem;
                            // An unscheduled predecessor has no output yet, so the prerequisite is
                            // reported as not done.
                            if (childOperation.IsScheduled)
                            {
                                PreRequirementInfo cu = new PreRequirementInfo(childOperation, Job.JobItem);
                                // Fetches the predecessor's lot values for this order and machine,
                                // which represent what is available for this operation.
                                List<CandidateUsageClass> usedQuantityList = Utility.GetLotValueList(ScheduleData, Job.JobItem, childOperation, Job.Product, true,
                                    Job.ProductionOrder.Number, MachineItem.Machine.Code);
                                // The window search goes ahead only if the lot values are
                                // consistent with ProductionOperationQuantity. Otherwise a
                                // mismatch error is thrown.
                                if (ValidationOfavailableQuantityOfCandidateJob(ProductionOperationQuantity, usedQuantityList))
                                {
                                    JobUsageItem.AddRange(usedQuantityList);
                                    // Ordering by end date makes the first entry the earliest
                                    // available output, and that entry sets the minimum start.
                                    JobUsageItem = JobUsageItem.OrderBy(x => x.EndDate).ToList();
                                    preReqCandidateJobUsageDic.Add(cu, JobUsageItem);
                                    CandidateUsageClass firstCandidateInfo = JobUsageItem.FirstOrDefault();
                                    if (firstCandidateInfo != null)
                                    {
                                        DateTime EndDate = firstCandidateInfo.EndDate;
                                        MinStartTime = MinStartTime < EndDate ? EndDate : MinStartTime;

                                        MinStartTimeForPreRequirements.UpdateValue(MinStartTime, pAfterUnschedule);

                                        if (Utils.canLotSizeControlAuto(Utility.LotValuePolicy)) //bu kontrolünün altında canLotSizeControlStart kontrolü olmamalı
                                        { //child job opr al
                                            MinStartTime = GetAutoStartTimeForLotValues(preReqCandidateJobUsageDic);
                                            MinStartTimeForAutoStart.UpdateValue(MinStartTime, pAfterUnschedule);
                                        }

                                        if (!pIsPreReqControl)
                                        {
                                            AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);
                                        }
                                        else
                                            isPreRequirementDone = true;
                                    }
                                }
                                else
                                    throw new BaseAlgorithmException("Ön ihtiyacı karşılayacak " + childOperation.Code + " kodlu operasyonun hesaplanan kullanılabilir miktarı ile kullanılabilir iş parcacıklarının miktarlarının toplamında uyumsuzluk tespit edilmiştir",
                                        "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");
                            }
                            else
                                isPreRequirementDone = false;
                        }

                    }

                }
                return;
            }
            catch (Exception err)
            {
                // In control mode a failure marks the prerequisite as not done and is raised as a
                // warning for this order and operation instead of an error.
                if (pIsPreReqControl)
                {
                    isPreRequirementDone = false;
                    throw new BaseAlgorithmWarnings(Job.JobItem.ProductionOrder.Number,Operation.Code,  Job.JobItem.ProductionOrder.Number + " nolu işemrinin " + Operation.Code +
                        " kodlu operasyonuna ait ön ihtiyacının karşılanıp karşılanmadığının kontrolu işleminde hata",
                        "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes", err);
                }

                throw new BaseAlgorithmException(Job.JobItem.ProductionOrder.Number + " nolu işemrinin " + Operation.Code + " kodlu operasyonuna ait ön ihtiyacının karşılanıp karşılanmadığının kontrolu ve karşılanıyorsa " + MachineItem.Machine.MachineInfo.Code + " makinesine planlanması işleminde hata",
                   "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes", err);
            }
            finally
            {
                Utility.ProfilerStop("CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");
            }
        }


        /// <summary>
        /// Runs each of the job's prerequisites through CheckPreRequirementDone and stores its
        /// candidate usages in the dictionary. A prerequisite that is done may lower the producible
        /// quantity; that lower amount is pushed to this instance and to the later operations.
        /// Every prerequisite is checked even after one fails, and the result is true only if all
        /// are done.
        /// </summary>
        private bool CheckAllPreRequirement(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic, string pNextmachineCode)
        {
            try
            {
                
                Utility.ProfilerStart("CheckAllPreRequirement");


                List<PreRequirement> preReqList = Job.PreRequirementList;
                DateTime minStartTime = ScheduleData.StartDate;
                bool preReqStatus = true;


                for (int k = 0; k < preReqList.Count; k++)
                {
                    PreRequirement pre_Req = Job.PreRequirementList[k];
                    PreRequirementInfo item = new PreRequirementInfo(pre_Req.PreRequirementItem);
                    List<CandidateUsageClass> preReqJobUsageList = new List<CandidateUsageClass>();
                    // The empty list is added before the check, so the dictionary holds a key for
                    // every prerequisite, including those not done.
                    preReqCandidateJobUsageDic.Add(item, preReqJobUsageList);
                    // Each check starts from the quantity left by the previous done prerequisite,
                    // so reductions add up. For example, 100 lowered to 80 by one and to 60 by the
                    // next ends at 60.
                    double ProductionOperationQty = ProductionOperationQuantity;
                    pre_Req.CheckPreRequirementDone(ScheduleData, preReqJobUsageList, ref ProductionOperationQty, pNextmachineCode);
                    if (!pre_Req.IsPreRequirementDone)
                    {
                        preReqStatus = false;
                    }
                    else
                    {
                        // The quantity of later operations is only ever lowered. If an operation's
                        // QuantityToSchedule or a sibling's quantity is above the new amount, both
                        // are set to it. For example, 100 becomes 80 when the prerequisite covers
                        // 80.
                        for (int i = Job.OperationList.IndexOf(OperationItem) + 1; i < Job.OperationList.Count; i++) //planlanmamış operasyonların qualnitytoschedule ve prod op qayısını update et
                        {
                            Operation opr = Job.OperationList[i];
                            foreach (OperationProdResourceMachineInfo oprmiItem in opr.siblingOprmiList)
                            {
                                if (Utils.CompareValue(opr.QuantityToSchedule, ProductionOperationQty) == 1 || Utils.CompareValue(oprmiItem.ProductionOperationQuantity, ProductionOperationQty) == 1)
                                {
                                    opr.QuantityToSchedule = ProductionOperationQty;
                                    oprmiItem.ProductionOperationQuantity = ProductionOperationQty;
                                }
                            }
                        }

                        ProductionOperationQuantity = ProductionOperationQty;

                        
                        if (preReqJobUsageList.Count > 0)
                        {
                            // The list is sorted by end date so that callers taking the first
                            // entry get the earliest available candidate. A done prerequisite with
                            // no candidates is treated as an error.
                            preReqCandidateJobUsageDic[item] = preReqJobUsageList.OrderBy(x => x.EndDate).ToList();
                        }
                        else
                            throw new BaseAlgorithmException(item.PreReq.Product.Code + " kodlu ön ihtiyacı karşılayacak aday iş parçacıkları listesi boş",
                                "CheckAllPreRequirement");
                    }

                }

                return preReqStatus;
            }
            
            finally
            {
                // There is no catch here, so exceptions reach the caller; the profiler is still
                // stopped.
                Utility.ProfilerStop("CheckAllPreRequirement");
            }
        }
    }
}
