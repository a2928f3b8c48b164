/*
 * Places a production operation on a machine and prepares the inputs that placement needs.
 * CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes decides whether the operation's
 * pre-requirements are met and fills AvailableTimeItems and the minimum start times. For the first
 * operation of a job it uses the job's pre-requirement list; for later operations it uses the lots
 * of the previous operation. Schedule then writes one schedule record per non-empty slice in
 * AvailableTimeItems and, when candidate usage is on, books consumed candidate jobs, on-hand stock
 * and documents and reduces the shared static Utility.oprLotValueHash. The subcontractor helpers
 * build slice lists from common machine and resource free windows, and PrepareProperties and
 * CalculateFuzzyValues derive ranking values from the same slice lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using System.Data;
using System.ComponentModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// Thin wrapper: the list itself decides which available time counts as the next one after
        /// BaseTime.
        /// </summary>
        private IAvailableTime GetNextAvailableTimeAfterTimeFPR(IAvailableTimeList atl, DateTime BaseTime)
        {
            return atl.GetNextAvailableTimeAfterTime(BaseTime);
        }
        /// <summary>
        /// Commits the current placement. With pUseCandidate false it only raises the operation
        /// item's scheduled quantity and writes schedule records. With true it also raises this
        /// object's ScheduledQuantity, remembers each written slice in ScheduledAvailableTimeItems
        /// and books the candidate consumptions. Any failure is rethrown wrapped in
        /// BaseAlgorithmException.
        /// </summary>
        public void Schedule(bool pUseCandidate)
        {
            try
            {

                if (pUseCandidate)
                {
                    ScheduledQuantity += ProductionOperationQuantity;
                }

                OperationItem.ScheduledQuantity += ProductionOperationQuantity;

                // The operation counts as scheduled once the running total reaches
                // QuantityToSchedule, compared through Utils.CompareValue. For example, with 100
                // to schedule, calls with 60 and then 40 give totals of 60 and 100, and only the
                // second call sets IsScheduled.
                Operation.IsScheduled = Utils.CompareValue(OperationItem.ScheduledQuantity, OperationItem.QuantityToSchedule) >= 0;
                Operation.DueDate = OperationItem.OperationalDueDate;

                // Gathers the candidate usages of all slices so the lot-value table can be reduced
                // once, after every slice has been written.
                List<CandidateUsageClass> tmpCandidateUsage_All = new List<CandidateUsageClass>();
                // The slices are re-arranged for the machine by Utility before any record is
                // written, so the saved records follow that arrangement rather than the raw list.
                Utility.ReArrangeAvailableTimes(this.MachineItem.Machine, this.AvailableTimeItems);
                foreach (AvailableTimeClass avtTime in this.AvailableTimeItems)
                {
                    // Only slices whose end is after their start are written. Zero-length or
                    // inverted slices are skipped entirely, including any candidate usages
                    // attached to them.
                    if (DateTime.Compare(avtTime.EndTime, avtTime.StartTime) > 0)
                    {
                        AddNewScheduleInfo(avtTime);
                        if (pUseCandidate)
                            this.ScheduledAvailableTimeItems.Add(avtTime);
                        if (pUseCandidate)
                        {
                            try
                            {
                                #region Harcanmalar

                                // usedCandidates is null for slices that consume nothing; such
                                // slices get a schedule record but no bookings.
                                if (avtTime.usedCandidates != null)
                                {
                                    // The first operation of the job consumes pre-requirements at
                                    // job level: candidate jobs, on-hand inventory and documents.
                                    // Later operations only record use of another operation's
                                    // output, at operation level.
                                    if (this.isFirstOprOnJobOperationList)
                                    {
                                        for (int i = 0; i < avtTime.usedCandidates.Count; i++)
                                        {
                                            CandidateUsageClass cju = avtTime.usedCandidates.ElementAt(i);

                                            TCandidateType tCandidateType = cju.CandidateType;

                                            if (tCandidateType == TCandidateType.ctJob)
                                            {
                                                // A job consumption is recorded on both sides, in
                                                // this job's used list and in the candidate job's
                                                // consuming list. Both entries carry the same dates,
                                                // quantity and codes, so each side mirrors the
                                                // other.
                                                Job.JobItem.UsedCandidateJobList.AddUsedCandidateJob(cju.CandidateJob.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, Operation.Code);
                                                cju.CandidateJob.ConsumingJobList.AddConsumingJob(Job.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, Operation.Code);

                                                OperationItem.AddUsedProdOrder(cju.CandidateJob);
                                            }
                                            else if (tCandidateType == TCandidateType.ctInventoryOnHand)
                                            {
                                                // Lowers the product's remaining on-hand quantity.
                                                // The reserved-usage part and this job's order
                                                // number and control are passed along with the
                                                // quantity.
                                                cju.UsedProduct.InventoryOnhandInfo.DecreaseRemainingQuantitiy(
                                                    cju.Quantity,
                                                    cju.ReservedInventoryUsage,
                                                    this.Job.ProductionOrder.OrderNo,
                                                    this.Job.ProductionOrder.OrderControl
                                                );

                                                Job.JobItem.UsedInventoryOnhandList.AddUsedInventoryOnhand(
                                                    cju.UsedProduct.Code,
                                                    cju.UsedProduct.ConfigCode,
                                                    cju.Quantity,
                                                    MachineItem.Machine.Code,
                                                    Operation.Code
                                                );

                                                OperationItem.AddUsedItemCode(cju.UsedProduct);

                                                #region Tanımsız Stok preRequirement'ta karşılandığı için hata verdiriyor, çözüm;
                                                // Looks up the job pre-requirement for the same
                                                // product code and config code and adds the consumed
                                                // quantity to its free on-hand usage. Only the first
                                                // match is updated; when nothing matches, the usage
                                                // stays recorded only in the job's inventory list.
                                                PreRequirement preReq = this.Job.PreRequirementList.FirstOrDefault(x => x.PreRequirementItem.Product.Code == cju.UsedProduct.Code
                                                                                            && x.PreRequirementItem.Product.ConfigCode == cju.UsedProduct.ConfigCode);
                                                if (preReq != null)
                                                {
                                                    preReq.UsedFreeInventoryOnhandQuantity += cju.Quantity;
                                                }
                                                #endregion
                                            }
                                            else if (tCandidateType == TCandidateType.ctDocument)
                                            {
                                                IDocument doc = cju.CandidateDocument.Document;

                                                Job.JobItem.UsedCandidateDocumentList.AddUsedCandidateDocument(
                                                    doc.DocumentType,
                                                    doc.DocNumber,
                                                    doc.DocCont,
                                                    cju.Quantity,
                                                    MachineItem.Machine.Code,
                                                    Operation.Code
                                                );

                                                // The document's quantity is reduced in place, so
                                                // later candidates see less. For example, a document
                                                // with 50 and a usage of 20 leaves 30.
                                                cju.CandidateDocument.Document.DocumentQuantity -= cju.Quantity;

                                                OperationItem.AddUsedDocument(cju.CandidateDocument.Document);
                                            }
                                        }

                                        tmpCandidateUsage_All.AddRange(avtTime.usedCandidates);
                                    }
                                    else
                                    {
                                        // Only job-type candidates are recorded for later
                                        // operations. Inventory and document entries in the list
                                        // are not booked here, but they still go into
                                        // tmpCandidateUsage_All below.
                                        for (int i = 0; i < avtTime.usedCandidates.Count; i++)
                                        {
                                            CandidateUsageClass cju = avtTime.usedCandidates.ElementAt(i);

                                            if (cju.CandidateType == TCandidateType.ctJob)
                                            {
                                                Operation.UsedCandidateOperationList.AddUsedCandidateOperation(cju.CandidateJob.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, Operation.Code);
                                                cju.CandidateJobOperation.ConsumingOperationList.AddConsumingOperation(Job.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, Operation.Code);

                                            }
                                        }

                                        tmpCandidateUsage_All.AddRange(avtTime.usedCandidates);
                                    }
                                }
                                #endregion
                            }
                            catch (Exception ex)
                            {
                                // A failure while booking consumptions is wrapped here, and the
                                // outer catch wraps it once more.
                                throw new Netsis.Schedule.BaseAlgorithmException("Kullanılan ön ihtyaclarla ilgili kayıtların yapılması sırasında hata", "Schedule", ex);
                            }
                        }
                    }
                }

                // Runs after all slices are written. Only job-type usages adjust lot values, and
                // they are grouped by the candidate job's production order number.
                if (pUseCandidate && tmpCandidateUsage_All.Count > 0)
                {
                    // harcanan aday operasyonların lot değelerinin güncellenmesi
                    Dictionary<string, List<CandidateUsageClass>> tmpUsages = tmpCandidateUsage_All.Where(x => x.CandidateType == TCandidateType.ctJob).GroupBy(x => x.CandidateJob.ProductionOrder.Number).ToDictionary(g => g.Key, g => g.ToList());

                    foreach (KeyValuePair<string, List<CandidateUsageClass>> tmpCandidateJob in tmpUsages)
                    {
                        if (tmpCandidateJob.Value.Count > 0)
                        {
                            List<CandidateUsageClass> tmpOprLotValueListOfCandidateJob;

                            // The hash key is built from the first usage's order number and
                            // candidate operation. Every usage in the group is therefore matched
                            // against that one operation's lot list.
                            CandidateUsageClass cjTemp = tmpCandidateJob.Value.First();
                            string candidateKeyforOprs = Utility.GetOprLotValueHashKey(cjTemp.CandidateJob.ProductionOrder.Number, cjTemp.CandidateJobOperation);

                            if (Utility.oprLotValueHash.ContainsKey(candidateKeyforOprs))
                            {
                                tmpOprLotValueListOfCandidateJob = (List<CandidateUsageClass>)Utility.oprLotValueHash[candidateKeyforOprs];

                                if (tmpOprLotValueListOfCandidateJob.Count > 0)
                                {
                                    foreach (CandidateUsageClass cju in tmpCandidateJob.Value)
                                    {
                                        // A lot entry matches a usage by original start, original
                                        // end and machine code. An equal quantity removes the
                                        // entry; otherwise the usage is subtracted. For example, a
                                        // 30 lot with a 10 usage becomes 20, and with a 30 usage
                                        // it is removed. A usage with no matching entry changes
                                        // nothing.
                                        CandidateUsageClass cuj_candidate = tmpOprLotValueListOfCandidateJob.FirstOrDefault(x => x.StartDateOrg == cju.StartDateOrg && x.EndDateOrg == cju.EndDateOrg && x.MachineCode == cju.MachineCode);

                                        if (cuj_candidate != null)
                                        {
                                            if (Utils.CompareValue(cuj_candidate.Quantity, cju.Quantity) == 0)
                                                tmpOprLotValueListOfCandidateJob.Remove(cuj_candidate);
                                            else
                                                cuj_candidate.Quantity -= cju.Quantity;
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
                throw new Netsis.Schedule.BaseAlgorithmException("Planlama için seçilen işin makineye yerleştirimi işleminde hata", "Schedule", ex);
            }
        }
        /// <summary>
        /// Slice-based overload; it only delegates to the internal version below.
        /// </summary>
        private void AddNewScheduleInfo(AvailableTimeClass avtTime)
        {
            AddNewScheduleInfoInternal(avtTime);
        }
        /// <summary>
        /// Creates one record on this object's operation for this machine. It copies the slice's
        /// times, quantity, type, availability window, continuation link and simultaneity flag,
        /// attaches resource usage and saves the record.
        /// </summary>
        private void AddNewScheduleInfoInternal(AvailableTimeClass avtTime)
        {
            try
            {
                IJobScheduleInfo jsi = Operation.ScheduleInfoList.NewJobScheduleInfo();

                jsi.MachineCode = MachineItem.Machine.Code;
                jsi.StartDate = avtTime.StartTime;
                jsi.EndDate = avtTime.EndTime;
                jsi.OperationQuantity = avtTime.Quantity;
                jsi.ScheduleInfoType = avtTime.ScheduleInfoType;
                jsi.StartDateForAvailability = avtTime.StartDateForAvailability;
                jsi.EndDateForAvailability = avtTime.EndDateForAvailability;
                jsi.UseForAvailability = avtTime.UseForAvailability;
                // For manual assembly machines the processor count is stored as a percentage of
                // MaxProdResourceCount; for example, 3 of 12 is stored as 25. Every other machine
                // type stores the raw count.
                jsi.UsingProcessorCount = MachineItem.Machine.Type == ScheduleDataModel.TMachineType.mtManuelAssembly ? avtTime.UsingProcessorCount * 100d / MachineItem.Machine.MaxProdResourceCount : avtTime.UsingProcessorCount;
                jsi.ContinuedJobScheduleInfo = avtTime.ContinuedJobScheduleInfo;
                jsi.IsSimultaneously = avtTime.IsSimultaneously;
                // Resource usage is attached only when the operation has production resources.
                if (ProdResourceItems.Count > 0)
                {
                    AddProductionResourceUsageToJsi(jsi, ProdResourceItems, jsi.OperationQuantity);
                }

                jsi.Save();
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("İş parcacığının makineye yerleştirimi sırasında hata", "AddNewScheduleInfoInternal", ex);
            }
        }
        /// <summary>
        /// Attaches one usage per resource. Resources flagged JustForSetupTime are attached only to
        /// setup-time records. Lifetime consumption is scaled by quantity; for example, 0.5 per
        /// unit times 40 units gives 20.
        /// </summary>
        protected void AddProductionResourceUsageToJsi(IJobScheduleInfo jsi, List<ProdResourceClass> ProdResourceItems, double OperationQuantity)
        {
            foreach (ProdResourceClass pr in ProdResourceItems)
            {
                if (!pr.JustForSetupTime || jsi.ScheduleInfoType == TScheduleInfoType.sitSetupTime)
                    jsi.AddProductionResourceUsage(pr.ProdResourceCode, pr.RequiredProdResourceCount, pr.SetNo, (pr.LifetimeConsumption * OperationQuantity));
            }
        }
        /// <summary>
        /// Writes the same slot for the given operation and for each operation in the simultaneous
        /// list. All of them get identical machine, times, quantity and resource usage. An empty
        /// list yields a single record.
        /// </summary>
        private void AddNewScheduleInfo(IOperation Operation, string MachineCode, List<ProdResourceClass> ProdResourceItems, DateTime StartDate, DateTime EndDate, double Quantity, TScheduleInfoType ScheduleInfoType, List<IOperation> SimultaneouslyProductJobOperationList)
        {
            AddNewScheduleInfoInternal(Operation, MachineCode, ProdResourceItems, StartDate, EndDate, Quantity, ScheduleInfoType);

            foreach (IOperation item in SimultaneouslyProductJobOperationList)
            {
                AddNewScheduleInfoInternal(item, MachineCode, ProdResourceItems, StartDate, EndDate, Quantity, ScheduleInfoType);
            }
        }
        /// <summary>
        /// Unlike the slice-based version, every resource is attached regardless of
        /// JustForSetupTime. The availability, processor and continuation fields stay as
        /// NewJobScheduleInfo created them.
        /// </summary>
        private void AddNewScheduleInfoInternal(IOperation Operation, string MachineCode, List<ProdResourceClass> ProdResourceItems, DateTime StartDate, DateTime EndDate, double Quantity, TScheduleInfoType ScheduleInfoType)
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
                    foreach (ProdResourceClass pr in ProdResourceItems)
                    {
                        jsi.AddProductionResourceUsage(pr.ProdResourceCode, pr.RequiredProdResourceCount, pr.SetNo, (pr.LifetimeConsumption * jsi.OperationQuantity));
                    }
                }

                jsi.Save();
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException(Operation.Code + " Operasyonuna ait çizelgelenen iş parçacıklarının makinelere yerleştirilmesi sırasında hata", "AddNewScheduleInfoInternal", ex);
            }
        }

        /// <summary>
        /// Collects consecutive common free windows of the machine and its resources, starting at
        /// BaseTime, until they cover the run time. It then trims the last window and spreads
        /// Quantity over the windows. A run time of zero or less returns an empty list.
        /// </summary>
        internal List<AvailableTimeClass> IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                List<AvailableTimeClass> AvailableTimeItems = new List<AvailableTimeClass>();
                double calculatedRunTimeAsMilliSecond = 0;
                DateTime _BaseTime = BaseTime;
                // Each found window must end after the current cursor; otherwise the method
                // throws. That check also keeps the loop from repeating on the same cursor
                // forever.
                while (calculatedRunTimeAsMilliSecond < RunTimeAsMilliSecond)
                {
                    AvailableTimeClass atc = IntersectAvailableTimeOfMachineAndProdResources(_BaseTime, ScheduleInfoType);
                    if (atc != null && atc.EndTime > _BaseTime)
                    {
                        calculatedRunTimeAsMilliSecond += atc.TotalMilliSeconds;
                        AvailableTimeItems.Add(atc);
                        _BaseTime = atc.EndTime;
                    }
                    else
                    {
                        throw new Netsis.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime");
                    }
                }
                if (AvailableTimeItems.Count > 0)
                {
                    AvailableTimeClass atc = AvailableTimeItems.Last();
                    // Removes the overshoot from the last window. For example, for a 5-hour need
                    // covered by windows of 3 and 4 hours (7 hours in total), the last end moves
                    // back 2 hours.
                    atc.EndTime = atc.EndTime.AddMilliseconds(-1 * (calculatedRunTimeAsMilliSecond - RunTimeAsMilliSecond));
                }
                // Quantities are assigned to the windows against the requested run time, not
                // against the untrimmed total.
                Utility.setAvailableTimesQuantities(AvailableTimeItems, RunTimeAsMilliSecond, Quantity);
                return AvailableTimeItems;
            }
            catch (Exception ex)
            {
                // The message names the machine code and every resource name. Remove drops the
                // trailing ", " left by the loop.
                string tmpString = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (ProdResourceItems.Count > 0)
                {
                    tmpString += " ve ";
                    foreach (ProdResourceClass pr in ProdResourceItems)
                    {
                        tmpString += pr.ProdResource.ProductionResourceInfo.Name + ", ";
                    }
                    tmpString = tmpString.Remove(tmpString.Length - 2);
                    tmpString += " kaynakları ";
                }
                throw new Netsis.Schedule.BaseAlgorithmException(tmpString + "  için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime", ex);
            }

        }
        /// <summary>
        /// End-time variant. It collects windows from BaseTime up to EndTime, clips the window that
        /// crosses EndTime and assigns Quantity against the summed kept length. When BaseTime is
        /// not before EndTime, the list comes back empty.
        /// </summary>
        internal List<AvailableTimeClass> IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime(ref DateTime BaseTime, DateTime EndTime, double Quantity, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                double RunTimeAsMilliSecond = 0;
                List<AvailableTimeClass> AvailableTimeItems = new List<AvailableTimeClass>();
                DateTime _BaseTime = BaseTime;
                while (_BaseTime < EndTime)
                {
                    AvailableTimeClass atc = IntersectAvailableTimeOfMachineAndProdResources(_BaseTime, ScheduleInfoType);
                    if (atc != null && atc.EndTime > _BaseTime)
                    {
                        // A window that starts at or after EndTime is not kept. The cursor still
                        // moves to its end, which lies past EndTime and ends the loop.
                        if (atc.StartTime < EndTime)
                        {
                            // For example, a window from 14:00 to 18:00 with EndTime 16:00 is kept
                            // as 14:00 to 16:00. The cursor then equals EndTime, so the loop
                            // stops.
                            if (atc.EndTime > EndTime)
                            {
                                atc.EndTime = EndTime;
                            }
                            AvailableTimeItems.Add(atc);
                            RunTimeAsMilliSecond += atc.TotalMilliSeconds;
                        }
                        _BaseTime = atc.EndTime;
                    }
                    else
                    {
                        throw new Netsis.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime");
                    }
                }
                Utility.setAvailableTimesQuantities(AvailableTimeItems, RunTimeAsMilliSecond, Quantity);
                return AvailableTimeItems;
            }
            catch (Exception ex)
            {
                string tmpString = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (ProdResourceItems.Count > 0)
                {
                    tmpString += " ve ";
                    foreach (ProdResourceClass pr in ProdResourceItems)
                    {
                        tmpString += pr.ProdResource.ProductionResourceInfo.Name + ", ";
                    }
                    tmpString = tmpString.Remove(tmpString.Length - 2);
                    tmpString += " kaynakları ";
                }
                throw new Netsis.Schedule.BaseAlgorithmException(tmpString + "  için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime", ex);
            }
        }
        /// <summary>
        /// Builds a bracketed "order - operation - machine description" tag. string.Format turns a
        /// null description into an empty string.
        /// </summary>
        internal string GetExceptionDescription()
        {
            return "[" + Job.ProductionOrder.Number + " - " + Operation.Code + " - " + string.Format("{0}", MachineItem.Machine.Description) + "]";
        }
        /// <summary>
        /// pIsPreReqControl true only checks and sets isPreRequirementDone without computing
        /// slices. With false, the method also fills AvailableTimeItems when pre-requirements are
        /// met. pAfterUnschedule is passed through to every minimum start time update.
        /// </summary>
        public void CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(bool pIsPreReqControl, bool pAfterUnschedule)
        {
            try
            {
                Utility.ProfilerStart("CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");
                // Preparation runs before the pre-requirement dictionary is built and filled.
                PrepareFindCandidateJobUsageAndAvailableTimes(pIsPreReqControl);
                Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();

                List<CandidateUsageClass> tmpLotValueList;
                if (isFirstOprOnJobOperationList)
                {
                    // With no pre-requirements, the slices are computed without candidate usage
                    // and then re-arranged for the machine. In check-only mode the pre-requirement
                    // is simply marked done.
                    if (Utils.CompareValue(Job.PreRequirementList.Count, 0) == 0)
                    {
                        if (!pIsPreReqControl)
                        {
                            AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(false, preReqCandidateJobUsageDic);
                            Utility.ReArrangeAvailableTimes(this.MachineItem.Machine, this.AvailableTimeItems);
                        }
                        else
                        {
                            this.isPreRequirementDone = true;
                        }
                    }
                    else
                    {
                        // The start bound begins at the schedule start and can only move later.
                        DateTime maxAutoStartTime = ScheduleData.StartDate;
                        if (CheckAllPreRequirement(preReqCandidateJobUsageDic, this.MachineItem.Machine.Code))
                        {
                            foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageItem in preReqCandidateJobUsageDic)
                            {
                                if (preReqCandidateJobUsageDic.Values.Count > 0)
                                {
                                    // Picks the earliest usable candidate, since the lists are
                                    // sorted by EndDate in CheckAllPreRequirement. Usable means
                                    // either a job, or on-hand stock whose quantity alone covers
                                    // this operation's need for that pre-requirement.
                                    CandidateUsageClass v = preReqCandidateJobUsageItem.Value.FirstOrDefault(y => y.CandidateType == TCandidateType.ctJob || (y.CandidateType == TCandidateType.ctInventoryOnHand && Utils.CompareValue(y.Quantity, Utils.GetPreRequirementQuantityForQuantity(preReqCandidateJobUsageItem.Key.PreReq, ProductionOperationQuantity)) > -1));
                                    if (v != null)
                                    {
                                        DateTime tmpAvailableStartTime = v.EndDate;
                                        // Takes the running maximum over all pre-requirements. For
                                        // example, a schedule start of 08:00 and candidates ending
                                        // at 10:00 and 12:00 leave 12:00 as the bound.
                                        maxAutoStartTime = maxAutoStartTime < tmpAvailableStartTime ? tmpAvailableStartTime : maxAutoStartTime;
                                        this.MinStartTimeForPreRequirements.UpdateValue(maxAutoStartTime, pAfterUnschedule);
                                    }
                                }
                            }

                            // Under an automatic lot-size policy, a lot-based start time is
                            // computed and kept separately in MinStartTimeForAutoStart.
                            if (Utils.canLotSizeControlAuto(Utility.LotValuePolicy))
                            {
                                maxAutoStartTime = GetAutoStartTimeForLotValues(preReqCandidateJobUsageDic);
                                this.MinStartTimeForAutoStart.UpdateValue(maxAutoStartTime, pAfterUnschedule);
                            }
                            if (!pIsPreReqControl)
                            {
                                // Slices are computed with candidate usage, using the candidates
                                // gathered per pre-requirement.
                                AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);
                            }
                            else
                            {
                                this.isPreRequirementDone = true;
                            }

                        }
                        else
                        {
                            // A missed pre-requirement marks the operation not ready and leaves
                            // AvailableTimeItems untouched.
                            this.isPreRequirementDone = false;
                        }
                    }
                }
                else
                {
                    // For a later operation, the previous operation in the job's list acts as the
                    // pre-requirement and supplies its lots.
                    tmpLotValueList = new List<CandidateUsageClass>();
                    DateTime maxAutoStartTime = ScheduleData.StartDate;

                    // When this operation is not found in the job's list, nothing changes: neither
                    // the flag nor the slices.
                    Operation opr = this.Job.OperationList.FirstOrDefault(y => y.OperationItem == Operation);

                    if (opr != null)
                    {
                        int oprIndex = Job.OperationList.IndexOf(opr);
                        // Index 0 is the first operation, so only a positive index has a
                        // predecessor.
                        if (oprIndex > 0 && oprIndex - 1 < Job.OperationList.Count)
                        {
                            IOperation prevOpr = Job.OperationList[oprIndex - 1].OperationItem;
                            // An unscheduled predecessor means its output is not available yet, so
                            // the operation is marked not ready.
                            if (prevOpr.IsScheduled)
                            {


                                PreRequirementInfo preReqInfo = new PreRequirementInfo(prevOpr, Job.JobItem);

                                List<CandidateUsageClass> cuList = Utility.GetLotValueList(ScheduleData, this.Job.JobItem, prevOpr, this.Job.Product, true, this.Job.ProductionOrder.Number, this.MachineItem.Machine.Code);

                                // The lots must add up to at least this operation's quantity;
                                // otherwise the method throws. For example, a need of 100 with
                                // lots of 40 and 50 (90 in total) throws.
                                if (ValidationOfavailableQuantityOfCandidateJob(this.ProductionOperationQuantity, cuList))
                                {
                                    tmpLotValueList.AddRange(cuList);
                                    // Sorting by EndDate makes the first lot the earliest one
                                    // available, and that lot sets the start bound.
                                    tmpLotValueList = tmpLotValueList.OrderBy(x => x.EndDate).ToList();

                                    preReqCandidateJobUsageDic.Add(preReqInfo, tmpLotValueList);

                                    CandidateUsageClass v = tmpLotValueList.FirstOrDefault();
                                    if (v != null)
                                    {
                                        DateTime tmpAvailableStartTime = v.EndDate;
                                        maxAutoStartTime = maxAutoStartTime < tmpAvailableStartTime ? tmpAvailableStartTime : maxAutoStartTime;
                                        this.MinStartTimeForPreRequirements.UpdateValue(maxAutoStartTime, pAfterUnschedule);

                                        if (Utils.canLotSizeControlAuto(Utility.LotValuePolicy))
                                        {
                                            maxAutoStartTime = GetAutoStartTimeForLotValues(preReqCandidateJobUsageDic);
                                            this.MinStartTimeForAutoStart.UpdateValue(maxAutoStartTime, pAfterUnschedule);
                                        }

                                        if (!pIsPreReqControl)
                                        {
                                            AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);
                                        }
                                        else
                                        {
                                            this.isPreRequirementDone = true;
                                        }
                                    }
                                }
                                else
                                {
                                    throw new Netsis.Schedule.BaseAlgorithmException("Ön ihtiyacı karşılayacak " + prevOpr.Code + " kodlu operasyonun hesaplanan kullanılabilir miktarı ile kullanılabilir iş parcacıklarının miktarlarının toplamında uyumsuzluk tespit edilmiştir", "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");
                                }
                            }
                            else
                            {
                                this.isPreRequirementDone = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // In check-only mode a failure marks the operation not ready and surfaces as a
                // warning. Otherwise it is rethrown as an exception. Both wrap the original error.
                if (pIsPreReqControl)
                {
                    this.isPreRequirementDone = false;

                    throw new Netsis.Schedule.BaseAlgorithmWarnings(this.Job.JobItem.ProductionOrder.Number,
                            this.Operation.Code,
                            this.Job.JobItem.ProductionOrder.Number + " nolu işemrinin " + this.Operation.Code + " kodlu operasyonuna ait ön ihtiyacının karşılanıp karşılanmadığının kontrolu işleminde hata", "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes", ex);
                }

                throw new Netsis.Schedule.BaseAlgorithmException(
                        this.Job.JobItem.ProductionOrder.Number + " nolu işemrinin " + this.Operation.Code + " kodlu operasyonuna ait ön ihtiyacının karşılanıp karşılanmadığının kontrolu ve karşılanıyorsa " + MachineItem.Machine.MachineInfo.Code + " makinesine planlanması işleminde hata", "CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes", ex);
            }
            finally
            {
                // The stop call sits in finally, so the profiler start and stop stay paired even
                // when the method throws.
                Utility.ProfilerStop("CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes");
            }
        }
        /// <summary>
        /// Adds one dictionary entry per job pre-requirement and lets that pre-requirement fill its
        /// candidate list. The loop goes on after a miss, so every pre-requirement gets an entry.
        /// It returns true only when every pre-requirement is done.
        /// </summary>
        private bool CheckAllPreRequirement(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic, string pNextmachineCode)
        {
            try
            {
                Utility.ProfilerStart("CheckAllPreRequirement");
                List<PreRequirement> preReqList = Job.PreRequirementList;
                bool isAllPreRequirementDone = true;
                for (int i = 0; i < preReqList.Count; i++)
                {
                    PreRequirement preReqItem = Job.PreRequirementList[i];

                    PreRequirementInfo preReqInfo = new PreRequirementInfo(preReqItem.PreRequirementItem);
                    List<CandidateUsageClass> tmpPreReqInfoCandidateJobUsageList = new List<CandidateUsageClass>();
                    preReqCandidateJobUsageDic.Add(preReqInfo, tmpPreReqInfoCandidateJobUsageList);

                    // A copy of the quantity is passed by ref so the pre-requirement check can
                    // change it. The changed value is then applied to this and later operations
                    // below.
                    double tmpProductionOperationQuantity = ProductionOperationQuantity;
                    preReqItem.CheckPreRequirementDone(ScheduleData, tmpPreReqInfoCandidateJobUsageList, ref tmpProductionOperationQuantity, pNextmachineCode);

                    if (!preReqItem.IsPreRequirementDone)
                    {
                        isAllPreRequirementDone = false;
                    }
                    else
                    {
                        // For a met pre-requirement, each later operation and its siblings are
                        // capped at the new quantity; if either value is higher, both are set. For
                        // example, with a new quantity of 80, a later operation scheduling 100
                        // drops to 80.
                        for (int j = Job.OperationList.IndexOf(OperationItem) + 1; j < Job.OperationList.Count; j++)
                        {
                            Operation item = Job.OperationList[j];
                            foreach (var opr in item.siblingOprmiList)
                            {
                                if (Utils.CompareValue(item.QuantityToSchedule, tmpProductionOperationQuantity) == 1
                                    || Utils.CompareValue(opr.ProductionOperationQuantity, tmpProductionOperationQuantity) == 1)
                                {
                                    item.QuantityToSchedule = tmpProductionOperationQuantity;
                                    opr.ProductionOperationQuantity = tmpProductionOperationQuantity;
                                }
                            }
                        }

                        // Because the loop continues, each following pre-requirement is checked
                        // against the possibly reduced quantity.
                        ProductionOperationQuantity = tmpProductionOperationQuantity;

                        // A pre-requirement that reports done but found no candidates is treated
                        // as an error.
                        if (tmpPreReqInfoCandidateJobUsageList.Count > 0)
                        {
                            // Replaces the list with a copy sorted by EndDate, which callers use
                            // to take the earliest candidate.
                            preReqCandidateJobUsageDic[preReqInfo] = tmpPreReqInfoCandidateJobUsageList.OrderBy(x => x.EndDate).ToList();
                        }
                        else
                        {
                            throw new Netsis.Schedule.BaseAlgorithmException(preReqInfo.PreReq.Product.Code + " kodlu ön ihtiyacı karşılayacak aday iş parçacıkları listesi boş", "CheckAllPreRequirement");
                        }
                    }
                }
                return isAllPreRequirementDone;
            }
            finally
            {
                Utility.ProfilerStop("CheckAllPreRequirement");
            }
        }
        /// <summary>
        /// True when the lot quantities sum to at least the required amount under
        /// Utils.CompareValue. An empty list sums to 0.
        /// </summary>
        private bool ValidationOfavailableQuantityOfCandidateJob(double availableQuantityOfCandidateJob, List<CandidateUsageClass> tmpLotValueList)
        {
            double qty = 0;
            if (tmpLotValueList.Count > 0)
                qty = tmpLotValueList.Sum(x => x.Quantity);

            return Utils.CompareValue(qty, availableQuantityOfCandidateJob) >= 0;
        }
        /// <summary>
        /// Feeds each configured fuzzy criterion the measure it rates: priority, setup time,
        /// tardiness or remaining hours. Every other criterion is fed a constant 1.
        /// </summary>
        public void CalculateFuzzyValues(Dictionary<TFuzzyValueFor, List<FuzzyParameter>> FuzzyParametersDic)
        {
            foreach (KeyValuePair<TFuzzyValueFor, List<FuzzyParameter>> item in FuzzyParametersDic)
            {
                switch (item.Key)
                {
                    case TFuzzyValueFor.fvfLessThanPriority:
                        {
                            this.FuzzyValueList.Calculate(item.Value, item.Key, Priority);
                        }
                        break;
                    case TFuzzyValueFor.fvfLessThanSetupTime:
                        {
                            // Setup time is converted from milliseconds to whole seconds, rounded
                            // up, and then to minutes. For example, 90,500 ms becomes 91 seconds
                            // before the conversion.
                            this.FuzzyValueList.Calculate(item.Value, item.Key, Utils.ConvertTimeTo(Math.Ceiling(SetupTimeAsMilliSecond / 1000), TTimeUnit.tuSecond, TTimeUnit.tuMinute));
                        }
                        break;
                    case TFuzzyValueFor.fvfGreaterThanTardiness:
                        {
                            this.FuzzyValueList.Calculate(item.Value, item.Key, this.TardinessAsHour);
                        }
                        break;
                    case TFuzzyValueFor.fvfLessThanForRemainingHours:
                        {
                            this.FuzzyValueList.Calculate(item.Value, item.Key, this.RemainingHours);
                        }
                        break;
                    case TFuzzyValueFor.fvfLessThanQueueOperatorTime:
                    case TFuzzyValueFor.fvfEquallerThanMachineUnit:
                    case TFuzzyValueFor.fvfLessThanTardiness:
                    default:
                        {
                            this.FuzzyValueList.Calculate(item.Value, item.Key, 1);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// With useScheduledAvailableTimes set and committed slices present, the values come from
        /// ScheduledAvailableTimeItems; otherwise they come from AvailableTimeItems.
        /// </summary>
        public void PrepareProperties(bool useScheduledAvailableTimes = false)
        {
            try
            {
                List<AvailableTimeClass> ATItems;

                if (useScheduledAvailableTimes && ScheduledAvailableTimeItems.Count > 0)
                    ATItems = ScheduledAvailableTimeItems;
                else
                    ATItems = AvailableTimeItems;

                // điều kiện nếu có ATI xảy ra lỗi index
                if (ATItems.Count > 0)
                {
                    // ScheduledStartTime always comes from the committed slices, whichever list
                    // was chosen above.
                    if (ScheduledAvailableTimeItems.Count > 0)
                        ScheduledStartTime = ScheduledAvailableTimeItems.First().StartTime;

                    StartTime = ATItems.First().StartTime;
                    // First with a predicate throws when no slice is of schedule type, and the
                    // catch below wraps that error.
                    StartTimeWithOutSetupTime = ATItems.First(x => x.ScheduleInfoType == TScheduleInfoType.sitSchedule).StartTime;
                    CompletionTime = ATItems.Last().EndTime;
                    // At most one of tardiness and remaining hours is above zero. For example, a
                    // due time of 18:00 and completion at 20:30 give a tardiness of 2.5 and zero
                    // remaining hours.
                    TardinessAsHour = Math.Max((CompletionTime - OperationItem.OperationalDueDate).TotalHours, 0);
                    RemainingHours = Math.Max((OperationItem.OperationalDueDate - CompletionTime).TotalHours, 0);

                    // Resource change checking uses the freshly derived start time and runs only
                    // when slices exist.
                    CheckProdResourceChangeAt(StartTime);
                }

                CheckRuleViolationOfMaterialRotationAt(StartTime);
            }

            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("İşin makine üzerine hangi zamanlara yerleşeceğinin bulunmasından sonra başlangıç zamanı, tamamlanma zamanı, gecikme zamanı, kaynak değişim gibi özelliklerinin bulunması sırasında hata", "PrepareProperties", ex);
            }
        }
    }


}
