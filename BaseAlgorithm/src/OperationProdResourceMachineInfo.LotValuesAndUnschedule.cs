/*
 * Works out how much of an operation can be produced from the prerequisite lots that are ready by
 * a base time. It also handles the bookkeeping that undoes a scheduled placement, plus
 * resource-lifetime, produce-together, fixed-job delay and machine-priority helpers. The two lot
 * methods walk per-prerequisite candidate usage lists. Either may move the caller's BaseTime
 * forward until enough supply has ended. Each result is the minimum producible quantity over all
 * prerequisites, converted through HowManyCanProduced. AfterUnSchedule reverses a placement in a
 * set order: it returns this entry to its machine lists, restores saved minimum start times, frees
 * machine and resource availability, and finally re-evaluates prerequisites.
 */
using Netsis.Schedule;
using ScheduleDataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BaseAlgorithm
{
    #region OperationProdResourceMachineInfo
    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// Fills preReqNearestCanjobUsageItemListDic with the unused usages that have ended by
        /// BaseTime, grouped by prerequisite. If a prerequisite meets a usage still running before
        /// it has collected any ready usage, BaseTime moves one second on and then to the next
        /// machine availability start. The collected map is then emptied and the scan restarts from
        /// the first prerequisite. A usage ending after BaseTime is skipped once its prerequisite
        /// already has a ready usage.
        /// </summary>
        private double GetProducibleQuantityOfLotValuesAndPrepareDic(IOperation activeJobOperation, IMachine activeJobOperationMachine, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, ref DateTime BaseTime, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqNearestCanjobUsageItemListDic)
        {
            try
            {
                // The output map is the caller's and is rebuilt from scratch on every call.
                preReqNearestCanjobUsageItemListDic.Clear();

                for (int i = 0; i < preReqCandidaJobUsageDic.Count; i++)
                {
                    PreRequirementInfo tmpPreRequirement = preReqCandidaJobUsageDic.Keys.ElementAt(i);
                    List<CandidateUsageClass> tmpCandJobUsageList = preReqCandidaJobUsageDic.Values.ElementAt(i);
                    for (int j = 0; j < tmpCandJobUsageList.Count; j++)
                    {
                        CandidateUsageClass tmpCandidateUsage = tmpCandJobUsageList[j];
                        // Only usages that ended by BaseTime can supply the operation, so only
                        // these are collected.
                        if (tmpCandidateUsage.EndDate <= BaseTime)
                        {
                            if (!tmpCandidateUsage.Used)
                            {
                                if (preReqNearestCanjobUsageItemListDic.ContainsKey(tmpPreRequirement))
                                {
                                    preReqNearestCanjobUsageItemListDic[tmpPreRequirement].Add(tmpCandidateUsage);
                                }
                                else
                                {
                                    List<CandidateUsageClass> tmpList = new List<CandidateUsageClass>();
                                    tmpList.Add(tmpCandidateUsage);
                                    preReqNearestCanjobUsageItemListDic.Add(tmpPreRequirement, tmpList);
                                }
                            }
                        }
                        else
                        {
                            // A later usage is ignored once this prerequisite already has ready
                            // supply; it only forces a time move when nothing is ready yet.
                            if (!preReqNearestCanjobUsageItemListDic.ContainsKey(tmpPreRequirement))
                            {
                                // The one-second step keeps the next lookup from returning the
                                // slot that holds the current BaseTime.
                                BaseTime = BaseTime.AddSeconds(1);
                                IAvailableTimeList availableTimeList = activeJobOperationMachine.AvailableTimes;
                                if (availableTimeList != null)
                                {
                                    IAvailableTime nextAvailableTime = null;
                                    try
                                    {
                                        nextAvailableTime = availableTimeList.GetNextAvailableTimeAfterTime(BaseTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code + " makinesi için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "GetProducibleQuantityOfLotValuesAndPrepareDic", ex);
                                    }
                                    if (nextAvailableTime != null)
                                    {
                                        BaseTime = nextAvailableTime.StartTime;
                                    }
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code + " makinesinin uygun zamanlar listesinin bulunması işleminde hata", "GetProducibleQuantityOfLotValuesAndPrepareDic");
                                }

                                // Setting i to -1 and breaking makes the outer loop restart at
                                // index 0 with the later BaseTime, because earlier prerequisites
                                // may now have more ready usages.
                                preReqNearestCanjobUsageItemListDic.Clear();
                                i = -1;
                                break;
                            }
                        }
                    }
                }
                // An empty map yields 0. A prerequisite whose usages are all used and ended adds
                // no entry, so it takes no part in the minimum.
                double result = 0;
                if (preReqNearestCanjobUsageItemListDic.Count > 0)
                {
                    // Takes the smallest producible amount over prerequisites, each from its
                    // summed remaining quantity, so the scarcest prerequisite sets the limit.
                    // Example: A holds 20 and B holds 8, both with conversion 1, which gives 8.
                    result = preReqNearestCanjobUsageItemListDic.Min(x => HowManyCanProduced(activeJobOperation, x.Key, x.Value.Sum(y => y.RemainingQuantity)));
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(BaseTime.ToString() + " tarihinde çizelgelenebilecek işlerin hangi ön ihtiyaçlardan karşılanacağının bulunması sırasında hata", "GetProducibleQuantityOfLotValuesAndPrepareDic", ex);
            }
        }


        /// <summary>
        /// Chooses one nearest usage per prerequisite and caches it in
        /// preReqNearestCanjobUsageItemDic, so later calls reuse it. Returns the smallest quantity
        /// these choices allow. An empty candidate list, or no usable usage, raises an error naming
        /// the product.
        /// </summary>
        private double GetProducibleQuantityOfLotValues(IOperation activeJobOperation, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, ref DateTime BaseTime, Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic)
        {
            try
            {
                // This large starting bound is returned unchanged when the input map has no
                // prerequisites.
                double result = 100000000;
                foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> pair in preReqCandidaJobUsageDic)
                {
                    CandidateUsageClass tmpCandJobUsageItem;
                    if (preReqNearestCanjobUsageItemDic.ContainsKey(pair.Key))
                    {
                        tmpCandJobUsageItem = preReqNearestCanjobUsageItemDic[pair.Key];
                    }
                    else if (pair.Value.Count > 0)
                    {
                        // GetNearestLotValue may push BaseTime forward. Entries already cached for
                        // earlier prerequisites are not checked again against the new time.
                        tmpCandJobUsageItem = GetNearestLotValue(pair.Value, ref BaseTime);
                        if (tmpCandJobUsageItem != null)
                        {
                            preReqNearestCanjobUsageItemDic.Add(pair.Key, tmpCandJobUsageItem);
                        }
                        else
                        {
                            throw new BaseAlgorithmException("İşin '" + pair.Key.PreReq.Product.Code + "' önihtiyacını karşılayabileceği bir iş parçacığı bulunamdı", "GetProducibleQuantityOfLotValues");
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("İşin '" + pair.Key.PreReq.Product.Code + "' önihtiyacını karşılayabileceği iş parçacıkları listesi boş olduğundan herhangi bir uygun parça bulunamdı", "GetProducibleQuantityOfLotValues");
                    }

                    double canProducedQuantity = HowManyCanProduced(activeJobOperation, pair.Key, tmpCandJobUsageItem.RemainingQuantity);
                    // Keeps the running minimum of the producible quantities.
                    if (Utils.CompareValue(result, canProducedQuantity) == 1)
                    {
                        result = canProducedQuantity;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin önihtiyaclarını karşılayabileceği en uygun iş parçacıklarının bulunması işleminde hata", "GetProducibleQuantityOfLotValues", ex);
            }
        }
        /// <summary>
        /// Converts a usage quantity into operation quantity. Job-type prerequisites multiply by
        /// the unit prerequisite quantity, for example 20 × 0.5 gives 10. Operation-type
        /// prerequisites pass the quantity through unchanged.
        /// </summary>
        private double HowManyCanProduced(IOperation activeJobOperation, PreRequirementInfo preReq, double Quantity)
        {
            try
            {
                if (preReq.PreReqType == TPreReqType.prtJob)
                {
                    return Quantity * preReq.PreReq.UnitPreRequirementQuantity;
                }
                else
                {
                    return Quantity;
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(preReq.PreReq.Product.Code + " önihtiyacına ait iş parçacığı ile ne kadarlık bir üretim yapılabileceğinin hesaplanması sırasında hata", "HowManyCanProduced", ex);
            }
        }
        /// <summary>
        /// Returns the unused usage to consume at BaseTime. This is the last ready one found by the
        /// forward scan from the search index before the first usage still running. If no ready
        /// usage comes first, the first running one is taken and BaseTime is moved to its EndDate.
        /// Example: BaseTime 10:00 and unused usages ending 08:00, 09:00 and 11:00 give index 1,
        /// and the 09:00 usage is returned with BaseTime unchanged. If the 09:00 usage were used,
        /// the 11:00 usage would be returned and BaseTime would become 11:00.
        /// </summary>
        private static CandidateUsageClass GetNearestLotValue(List<CandidateUsageClass> list, ref DateTime BaseTime)
        {

            CandidateUsageClass Result = null;
            bool Breaked = false;

            int targetIndex = 0;
            targetIndex = BinarySearch(list, BaseTime);


            for (int i = targetIndex; i < list.Count; i++)
            {
                CandidateUsageClass temp = list[i];
                if (!temp.Used)
                {
                    if (temp.EndDate <= BaseTime)
                    {
                        Result = temp;
                        // Breaked records that a ready usage is held, so the first running usage
                        // after it ends the scan instead of replacing it.
                        Breaked = true;
                    }
                    else
                    {

                        if (Breaked)
                        {
                            break;
                        }
                        else
                        {
                            Result = temp;
                            BaseTime = Result.EndDate;
                            break;
                        }
                    }
                }
            }
			// Reached when every usage from the search index onward is used; the same rule is then
			// applied walking back toward index 0.
			if(Result == null)
            {
                for (int i = targetIndex; i >= 0; i--)
                {
                    CandidateUsageClass temp = list[i];
                    if (!temp.Used)
                    {
                        if (temp.EndDate <= BaseTime)
                        {
                            Result = temp;
                            Breaked = true;
                        }
                        else
                        {

                            if (Breaked)
                            {
                                break;
                            }
                            else
                            {
                                Result = temp;
                                BaseTime = Result.EndDate;
                                break;
                            }
                        }
                    }
                }

            }
            return Result;
        }

        /// <summary>
        /// Binary search over EndDate that is meaningful only when the list is ordered by ascending
        /// EndDate. It returns the index of an exact match; otherwise it returns the last index
        /// whose EndDate is before BaseTime. The result is 0 when no such index exists, when the
        /// list is empty, or when a null item is met. Example: EndDates 08:00, 09:00, 11:00 with
        /// BaseTime 10:00 return 1.
        /// </summary>
        private static int BinarySearch(List<CandidateUsageClass> list, DateTime BaseTime)
        {

            int startIndex;
            int endIndex;
            int targetIndex;
            int index;
            DateTime target;
            CandidateUsageClass tmpSearch = null;



            index = 0;
            if (list.Count > 0)
            {
                // The bounds are exclusive (-1 and Count), so startIndex always marks an item
                // before BaseTime and endIndex an item after it.
                startIndex = -1;
                endIndex = list.Count;
                while (startIndex < endIndex - 1)
                {
                    targetIndex = (startIndex + endIndex) / 2;

                    if (targetIndex > -1 && targetIndex < list.Count)
                    {
                        tmpSearch = list[targetIndex];
                        if (tmpSearch != null)
                        {
                            target = tmpSearch.EndDate;

                            if (BaseTime < target)
                            {
                                endIndex = targetIndex;
                            }
                            else if (BaseTime == target)
                            {
                                return targetIndex;
                            }
                            else
                            {
                                startIndex = targetIndex;
                            }
                        }
                        else
                        {
                            index = 0;
                            break;
                        }
                        // Clamped at 0, so callers always receive a valid start index for a
                        // non-empty list.
                        index = Math.Max(0, startIndex);
                    }
                    else
                    {
                        index = 0;
                    }

                }
            }
            return index;
        }

        #region UnSchedule
        /// <summary>
        /// Reverses the side effects of placing this entry on its machine. The machine's
        /// availableTime is reset to the next slot at or after the freed start. Resources with
        /// enough free capacity over the freed interval pass their new start to every entry that
        /// uses them. Prerequisite data is recomputed last, once machine and resource times are
        /// current.
        /// </summary>
        public void AfterUnSchedule(List<Machine> MachineList)
        {
            try
            {
                // The entry goes back into the machine's candidate list only when the operation is
                // no longer scheduled anywhere, and duplicates are avoided.
                if (!Operation.IsScheduled)
                {
                    if (!AvailableMachine.OperationProdResourceMachineInfos.Contains(this))
                        AvailableMachine.OperationProdResourceMachineInfos.Add(this);

                    // For a fixed operation, sibling entries are registered again on those of
                    // their machines that appear in the fixed machine code list, and the recorded
                    // delay is dropped.
                    if (OperationItem.isFixed)
                    {
                        foreach (var oprmi in OperationItem.siblingOprmiList)
                        {
                            if (OperationItem.FixMachineCodeList.Contains(oprmi.AvailableMachine.code) && !oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Contains(oprmi))
                            {
                                oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Add(oprmi);
                            }
                        }
                        RemoveFixedJobDelayedInfo();
                    }
                }

                AvailableMachine.ScheduledOperationProdResourceMachineInfos.Remove(this);

                // Must run before the minimum start times are recomputed, so the values saved for
                // entries this placement changed are put back.
                RestoreUpdatedminStartTimeForCanProducibleTogether();

                AvailableMachine.RemoveBoilerStartEndDatesList(this);

                AvailableMachine.availableTime = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(ScheduledStartTime).StartTime;
                foreach (ProdResourceClass PrcS in ProdResourceItems)
                {
                    // The new start is spread only when the resource's free count over the freed
                    // window meets the required count.
                    if (PrcS.ProdResource.HowManyAvailableBetween(ScheduledStartTime, CompletionTime) >= PrcS.RequiredProdResourceCount)
                    {
                        // update new availability time of hr for all machines
                        IAvailableTime newHRAvailabilityTime = PrcS.ProdResource.AvailableTimesForQuantity(1).GetNextAvailableTimeAfterTime(ScheduledStartTime);
                        string prodResCode = PrcS.ProdResourceCode;
                        foreach (var mach in MachineList)
                        {
                            // ToList takes a snapshot of the matching entries before their minimum
                            // start times are updated.
                            foreach (var oprmi in mach.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(pr => pr.ProdResourceCode == prodResCode)).ToList())
                            {
                                oprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(newHRAvailabilityTime.StartTime, true);
                            }
                        }
                    }
                }

                CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true, true);
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(MachineItem.Machine.MachineInfo.Code + " makinesine yerleştirilmiş olan " + Job.ProductionOrder.Number + " numaralı işemrinin " + OperationItem.OperationItem.Code + " kodlu operasyonun makineden kaldırılması sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterUnSchedule", ex);
            }
        }

        /// <summary>
        /// Writes each saved earlier value back to the entry it was taken from.
        /// </summary>
        private void RestoreUpdatedminStartTimeForCanProducibleTogether()
        {
            foreach (var tmpUpdatetOprmi in UpdatedCanProducibleTogetherOprmiDic.Keys)
            {
                tmpUpdatetOprmi.MinStartTimeForCanProducibleTogether.UpdateValue(UpdatedCanProducibleTogetherOprmiDic[tmpUpdatetOprmi], true);

            }
        }

        /// <summary>
        /// Only the first saved value per entry is kept, so a later restore returns the entry to
        /// its value before this placement's first change.
        /// </summary>
        internal void AddToUpdatedCanProducibleTogetherOprmiDic(OperationProdResourceMachineInfo tmpOprmi, DateTime oldMinStarTimeForCanProducibleTogether)
        {
            if (!UpdatedCanProducibleTogetherOprmiDic.ContainsKey(tmpOprmi))
            {
                UpdatedCanProducibleTogetherOprmiDic.Add(tmpOprmi, oldMinStarTimeForCanProducibleTogether);
            }
        }

        internal void ClearCanProducibleTogetherOprmiDic()
        {
            UpdatedCanProducibleTogetherOprmiDic.Clear();
        }

        #endregion

        /// <summary>
        /// Reports whether every non-employee resource that has a lifetime can cover this
        /// operation's whole quantity. An empty code checks all resources; a given code checks only
        /// the matching resource. An unknown code passes. Example: consumption 0.5 per unit × 100
        /// units needs 50, so a remaining lifetime of 40 gives false.
        /// </summary>
        public bool CheckProdResourcesRemainingLifetimeEnoughToSchedule(string specifiedPrcCode = "")
        {
            try
            {
                Utility.ProfilerStart("CheckProdResourcesRemainingLifetimeEnoughToSchedule", false);

                if (specifiedPrcCode == "")
                {
                    foreach (ProdResourceClass PrcS in ProdResourceItems)
                    {
                        if (PrcS.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee)
                        {
                            if (PrcS.ProdResource.ProductionResourceInfo.HasLifetime)
                            {
                                //gerekli kaynakların ömrü operasyon miktarına göre ayırma yapılmadan işlendiği için planlama sırasında sıkıntı çıkabilir
                                double consumedLifetime = PrcS.LifetimeConsumption * ProductionOperationQuantity;
                                if (PrcS.ProdResource.RemainingLifetime() < consumedLifetime)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    var prcSpec = ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == specifiedPrcCode);
                    if (prcSpec != null)
                    {
                        if (prcSpec.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee)
                        {
                            if (prcSpec.ProdResource.ProductionResourceInfo.HasLifetime)
                            {
                                //gerekli kaynakların ömrü operasyon miktarına göre ayırma yapılmadan işlendiği için planlama sırasında sıkıntı çıkabilir
                                double consumedLifetime = prcSpec.LifetimeConsumption * ProductionOperationQuantity;
                                if (prcSpec.ProdResource.RemainingLifetime() < consumedLifetime)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin kaynağın kalan ömrüyle tamamı planlanabilecek bir işin olup olmadığının kontrolu aşamasında hata" + GetExceptionDescription(), "CheckProdResourcesRemainingLifetimeEnoughToSchedule", ex);
            }
            finally
            {
                // Stopping the profiler in finally keeps its start and stop calls paired even on
                // early return or error.
                Utility.ProfilerStop("CheckProdResourcesRemainingLifetimeEnoughToSchedule");
            }
        }

        /// <summary>
        /// Asks the operation whether it may run together with another entry and caches the answer.
        /// The cache key is built from the other entry's operation code, machine code, product code
        /// and config code. A machine code that is not numeric makes int.Parse throw, and the error
        /// is rethrown with context.
        /// </summary>
        internal bool CanProducedTogether(OperationProdResourceMachineInfo tmpOprmi)
        {
            try
            {
                Utility.ProfilerStart("CanProducedTogether", false);
                bool result;
                string key = tmpOprmi.Operation.Code+ "##" + tmpOprmi.MachineItem.Machine.Code + "##" + tmpOprmi.Job.Product.Code + "##" + tmpOprmi.Job.Product.ConfigCode;
                if (CanProducedTogetherDic.TryGetValue(key, out result))
                {
                    return result;
                }
                int OperationCode = int.Parse(MachineItem.Machine.Code);
                int MachineCode = int.Parse(tmpOprmi.MachineItem.Machine.Code);
                result = Operation.CanProducedTogether(OperationCode, tmpOprmi.Operation.Code, MachineCode, tmpOprmi.Job.Product.Code, tmpOprmi.Job.Product.ConfigCode);
                // Interning lets identical keys built on later calls share one string instance.
                CanProducedTogetherDic.Add(string.Intern(key), result);
                return result;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Operasyon ile " + tmpOprmi.Job.ProductionOrder.Number + " numaralı iş emrinin " + tmpOprmi.Operation.Code + " kodlu operasyonunun " + tmpOprmi.MachineItem.Machine.MachineInfo.Code + " kodlu makinesinde yapılması durumunda birlikte yapılabilir kuralına uygunluğunun kontrolu sırasında hata" + GetExceptionDescription(), "CanProducedTogether", ex);
            }
            finally
            {
                Utility.ProfilerStop("CanProducedTogether");
            }
        }

        /// <summary>
        /// In fixed-job scheduling, records a delay when the planned fixed start on the given
        /// machine is before this entry's StartTime, or when the original fixed start precedes the
        /// schedule start date. The reason is chosen in this order: schedule start date,
        /// prerequisites, produce-together rules, resource availability, then machine shift or
        /// plan. Otherwise the reason stays algorithmic.
        /// </summary>
        public void CheckAddFixedJobDelayedInfo(bool pIsFixedJobScheduling, Machine firstAvailableMachine)
        {
            if (pIsFixedJobScheduling)
            {
                var scheduledTime = OperationItem.FixMachineStartTime[firstAvailableMachine.code];
                var orginalScheduledTime = OperationItem.FixMachineOrginalStartTime[firstAvailableMachine.code];
                if (scheduledTime < StartTime || orginalScheduledTime < Utility.ScheduleData.StartDate)
                {
                    TFixedJobDelayReasonType tFixedJobDelayReasonType = TFixedJobDelayReasonType.frtAlgorithmic;
                    if (scheduledTime <= Utility.ScheduleData.StartDate && orginalScheduledTime < Utility.ScheduleData.StartDate)
                    {
                        tFixedJobDelayReasonType = TFixedJobDelayReasonType.frtSchedulingStartDate;
                        // For delays caused by the schedule start date, the original fixed start
                        // is reported as the planned time.
                        scheduledTime = OperationItem.FixMachineOrginalStartTime[firstAvailableMachine.code];
                    }
                    else if (scheduledTime < MinStartTimeForPreRequirements.value)
                    {
                        tFixedJobDelayReasonType = TFixedJobDelayReasonType.frtPreRequirement;
                    }
                    else if (Utility.AnyCanNotProducedTogetherRule && scheduledTime < MinStartTimeForCanProducibleTogether.value)
                    {
                        tFixedJobDelayReasonType = TFixedJobDelayReasonType.frtCanNotProducibleTogether;
                    }
                    else if (scheduledTime < MinStartTimeForProdResourcesAvailablity.value)
                    {
                        tFixedJobDelayReasonType = TFixedJobDelayReasonType.frtProdResourcesAvailablity;
                    }
                    else if (scheduledTime < AvailableTimeItems.First().StartTime)
                    {
                        if (MachineItem.Machine.IsOnBreakAt(scheduledTime))
                        {
                            tFixedJobDelayReasonType = TFixedJobDelayReasonType.frtMachineShiftPlan;
                        }
                        else
                        {
                            tFixedJobDelayReasonType = TFixedJobDelayReasonType.frtMachineSchedulePlan;
                        }
                    }
                    // The delay spans from the planned time to the start of this entry's first
                    // available time item.
                    Operation.AddFixedJobDelayedInfo(scheduledTime, AvailableTimeItems.First().StartTime, tFixedJobDelayReasonType, "");
                }
            }
        }

        public void RemoveFixedJobDelayedInfo()
        {
            Operation.RemoveFixedJobDelayedInfo();
        }

        /// <summary>
        /// Returns the sort key used to choose among machines for one operation group. When the
        /// group's work centers use different selection modes, machine priority numbers are used so
        /// the keys stay comparable. Otherwise the key follows the mode: priority number, machine
        /// age in days (a machine bought 400 days ago gives 400), unit run time, or unit cost.
        /// </summary>
        internal object GetPriorityOrderValue(IGrouping<IOperation, OperationProdResourceMachineInfo> grp)
        {
            IMachine machine = MachineItem.Machine;

            int distinctCount = grp.Select(s => s.MachineItem.Machine.WorkCenter.MachineSelectionPriority).Distinct().Count();
            if (distinctCount > 1)
            {
                return machine.PriorityNumber;
            }
            switch (machine.WorkCenter.MachineSelectionPriority)
            {
                case TMachineSelectionPriority.mspPriorityDefOnMachine:
                    return machine.PriorityNumber;

                case TMachineSelectionPriority.mspOldNew:
                    return (DateTime.Today - machine.MachineInfo.PurchasingDate).Days;

                case TMachineSelectionPriority.mspShortLong:
                    return GetUnitRunTimeAsMilliSeconds();

                case TMachineSelectionPriority.mspCost:
                    return machine.MachineInfo.UnitCost;

                default:
                    return machine.PriorityNumber;
            }
        }

        /// <summary>
        /// Run time per unit in milliseconds, for example 60000 ms over 20 units gives 3000. A
        /// quantity not above zero gives 0 and avoids division by zero.
        /// </summary>
        private double GetUnitRunTimeAsMilliSeconds()
        {
            if (Utils.CompareValue(ProductionOperationQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
            {
                return RunTimeAsMilliSecond / ProductionOperationQuantity;
            }
            else
            {
                return 0;
            }
        }
    }
    #endregion
}
