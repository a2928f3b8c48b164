/*
 * Places an operation on a machine lot by lot and picks which candidate prerequisite supplies
 * (jobs, on-hand inventory, documents) each lot consumes. The oven and continuous-oven methods
 * share one loop: CalculateSetupTimeAndFindAvailableTimes runs first,
 * GetProducibleQuantityOfLotValues bounds the lot, and FindIntersectAvailableTimesOfRuntime finds
 * the time slots; the usage is then recorded on the lot's first slot. A lot that spills into a new
 * day discards the whole attempt through ResetCandidateJobUsageAndClearAvailableTimeItems and
 * starts again from the full quantity. A finished placement also restarts if the next operation on
 * the machine would need a longer setup than it has now. Multiple-processor and capacity-limited
 * subcontractor placement delegate to the single-machine method, and the subcontractor variant
 * pads the result out to logistic send and receive times. FindNewStarTimeByDetachedSetup moves a
 * setup window earlier until it has enough available time.
 */
using Netsis.Schedule;
using ScheduleDataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {


        #region Common Methods

        /// <summary>
        /// Undoes a failed placement attempt so the next attempt starts from clean shared state.
        /// The caller's list and dictionary references are kept, so everything is cleared in place.
        /// Each working candidate list is rebuilt with ToList, so later Remove calls on the working
        /// dictionary do not change the lists in preReqCandidaJobUsageDic_. The CandidateUsageClass
        /// objects themselves are shared between both dictionaries, which is why their Used and
        /// UsedQuantity are reset here by hand.
        /// </summary>
        private void ResetCandidateJobUsageAndClearAvailableTimeItems(List<AvailableTimeClass> GlobalAvailableTimeItems,
                        List<CandidateUsageClass> UsedCandidateJobList,
                        Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic,
                        ref bool forFirstTimeFlag,
                        Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic,
                        Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_
                )
        {
            try
            {
                // Slots from lots already accepted in this attempt are dropped, because the
                // attempt is being replanned from its first lot.
                GlobalAvailableTimeItems.Clear();

                // These are the candidates that were fully consumed (Used set to true) during the
                // discarded attempt; all of their usage is rolled back.
                foreach (CandidateUsageClass candidateUsageItem in UsedCandidateJobList)
                {
                    candidateUsageItem.Used = false;
                    candidateUsageItem.UsedQuantity = 0;
                }
                UsedCandidateJobList.Clear();

                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> item in preReqNearestCanjobUsageItemDic)
                {
                    CandidateUsageClass candidateUsageItem = item.Value;
                    // Nearest candidates that were only partly consumed (not Used, but with
                    // UsedQuantity greater than zero under Utils.CompareValue) also get their
                    // quantity zeroed. Candidates with zero usage need no change.
                    if (!candidateUsageItem.Used && Utils.CompareValue(candidateUsageItem.UsedQuantity, 0) == 1)
                    {
                        candidateUsageItem.Used = false;
                        candidateUsageItem.UsedQuantity = 0;
                    }
                }

                // The next lot placed after the reset counts again as the operation's first lot.
                forFirstTimeFlag = true;


                // Removing then re-adding every key keeps the working dictionary's key set the
                // same as the source, including keys whose lists had been emptied.
                preReqCandidaJobUsageDic.Clear();
                foreach (var item in preReqCandidaJobUsageDic_)
                {
                    preReqCandidaJobUsageDic.Add(item.Key, item.Value.ToList());
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the loops above, is rethrown as a
                // BaseAlgorithmException that carries this method's name and the inner exception.
                throw new BaseAlgorithmException("İşe ait gecici önihtiyaç kullanımları ve makine yerleştirimlerinin kaldırılması işleminde hata", "ResetCandidateJobUsageAndClearAvailableTimeItems", ex);
            }
        }

        /// <summary>
        /// Finds a start time for a setup that must end at BaseTime and last
        /// SetupTimeForDetachAsMilliSecond. Unavailable stretches inside the window push the start
        /// earlier. The start is never earlier than a lower bound: the EndDateForAvailability of
        /// the previous operation's last schedule info on this machine, or the minStartTime
        /// argument when that does not exist. The backward search itself is done by
        /// InternalFindNewStarTimeByDetachedSetup.
        /// </summary>
        private DateTime FindNewStarTimeByDetachedSetup(DateTime BaseTime, double SetupTimeForDetachAsMilliSecond, IMachine activeJobOperationMachine, DateTime minStartTime)
        {
            try
            {
                // Both names refer to the same AvailableTimes list. The helper uses one for
                // forward lookups and the other for lookups of the previous period.
                IAvailableTimeList atlForNext = activeJobOperationMachine.AvailableTimes;
                IAvailableTimeList atlForPrev = activeJobOperationMachine.AvailableTimes;
                // If the list is null, the exception thrown in the else branch is caught by this
                // method's own catch and wrapped a second time.
                if (atlForNext != null && atlForPrev != null)
                {
                    // The previous operation is taken before BaseTime, so the bound is the point
                    // where the machine is freed by whatever runs before this setup.
                    var prevOperation = activeJobOperationMachine.OperationBeforeTime(BaseTime);

                    DateTime MinStartTime;

                    if (prevOperation != null)
                    {
                        var prevInfo = Utils.GetLastScheduleInfoOnMachine(prevOperation.ScheduleInfoList, activeJobOperationMachine.Code, false);
                        if (prevInfo != null)
                            MinStartTime = prevInfo.EndDateForAvailability;
                        else
                            MinStartTime = minStartTime;
                    }
                    else
                        MinStartTime = minStartTime;

                    // The starting window runs from BaseTime minus the setup duration up to
                    // BaseTime. Math.Truncate drops fractional milliseconds, so a setup of
                    // 1,800,000.7 ms gives a window of exactly 30 minutes.
                    DateTime First = BaseTime.AddMilliseconds(-1 * Math.Truncate(SetupTimeForDetachAsMilliSecond));
                    DateTime Last = BaseTime;

                    return InternalFindNewStarTimeByDetachedSetup(MinStartTime, First, Last, atlForNext, atlForPrev);
                }
                else
                    throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code + " makinesinin uygunluk zamanları listesinin oluşturulmasında hata", "FindNewStarTimeByDetachedSetup");
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşe bağlı olmayan hazırlık süresin için yeni başlangıç zamanı bulma işlemi sırasında hata", "FindNewStarTimeByDetachedSetup", ex);
            }
        }

        /// <summary>
        /// Recursive step of the backward search. It adds up the unavailable gaps that fall inside
        /// [first, last] into SumLabourTime, then moves the window start earlier by that total and
        /// checks the new, earlier stretch again, because moving earlier can expose more gaps. It
        /// stops when no gap is found, or when the shifted start would reach MinStartTime.
        /// </summary>
        private DateTime InternalFindNewStarTimeByDetachedSetup(DateTime MinStartTime, DateTime first, DateTime last, IAvailableTimeList atlForNext, IAvailableTimeList atlForPrev)
        {
            // If the window already starts before the lower bound, the bound is returned at once.
            // This also ends the recursion once enough shifting has happened.
            if (DateTime.Compare(MinStartTime, first) == 1)
                return MinStartTime;

            DateTime Workfirst;
            TimeSpan tmpDiff;
            DateTime Worklast;
            DateTime tmplast;
            double SumLabourTime = 0;

            Worklast = first;

            // This is the first available period the list reports for the window start. The
            // branches below measure unavailable time from this period on.
            IAvailableTime nextAvt = atlForNext.GetNextAvailableTimeAfterTime(Worklast);

            // When that period starts strictly inside the window, the stretch from the window
            // start up to the period start is unavailable and is counted. Worklast then moves to
            // the end of the period just before that start.
            if (nextAvt.StartTime > Worklast && nextAvt.StartTime < last)
            {
                Workfirst = Worklast;
                tmpDiff = nextAvt.StartTime - Workfirst;
                // The int cast truncates the gap to whole milliseconds before it is added.
                SumLabourTime = SumLabourTime + ((int)(tmpDiff).TotalMilliseconds);
                Worklast = atlForPrev.GetPrevAvailableTimeBeforeTime(nextAvt.StartTime).EndTime;
            }

            // Each following period that still ends before the window end adds the gap between its
            // end and the next period's start. The loop stops at the first period that reaches or
            // passes the window end.
            if (nextAvt.EndTime < last)
            {
                while (nextAvt.EndTime < last)
                {
                    tmplast = nextAvt.EndTime;
                    // The call takes no argument and steps to the following period in the same
                    // list.
                    nextAvt = atlForNext.GetNextAvailableTime();
                    tmpDiff = nextAvt.StartTime - tmplast;
                    SumLabourTime = SumLabourTime + ((int)(tmpDiff).TotalMilliseconds);
                }
            }
            else if (SumLabourTime == 0)
            {
                return nextAvt.StartTime;
            }

            // The gaps must be made up before Worklast, so the new window is [Worklast −
            // SumLabourTime, Worklast]. For example, 10 minutes of gaps with Worklast at 09:30
            // gives a new window of 09:20–09:30, which the recursive call checks for its own gaps.
            DateTime detachedAssemblyStationArrivalTime = Worklast.AddMilliseconds(-1 * SumLabourTime);
            // If the shifted start reaches or passes the lower bound, the bound is returned
            // instead of searching further back.
            if (detachedAssemblyStationArrivalTime > MinStartTime)
            {
                DateTime first_ = Worklast;
                return InternalFindNewStarTimeByDetachedSetup(MinStartTime, detachedAssemblyStationArrivalTime, first_, atlForNext, atlForPrev);
            }
            else
            {
                return MinStartTime;
            }
        }


        /// <summary>
        /// Multiple-processor machines are placed with the single-machine logic unchanged. The
        /// region label matches that.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForMultipleProcessorMachine(
            bool candidateUsage,
            Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            #region single machine

            return FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic_);

            #endregion


        }

        /// <summary>
        /// Places the operation on an oven machine. The outer do-while repeats the whole placement
        /// when the next operation on the machine would need a longer setup. The inner while
        /// consumes the quantity lot by lot. Before returning, it rolls back all candidate usage on
        /// the shared candidate objects and removes this operation's schedule infos for the
        /// machine. After that, usage is kept only in the usedCandidates lists of the returned
        /// slots.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForOvenMachine(
            bool candidateUsage,
            Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_
            )
        {
            try
            {
                IOperation activeJobOperation = this.Operation;
                IMachine machine = this.MachineItem.Machine;
                // This is a local copy that moves forward as lots are placed. It is not reset when
                // the outer loop restarts.
                DateTime MinStartTime = this.MinStartTime;


                double newSetupTimeForNextOperationAsMilliSecond, oldSetupTimeForNextOperationAsMilliSecond;

                // Holds the accepted slots of every lot in order. This is the list returned to the
                // caller.
                List<AvailableTimeClass> globalAvailableTimeItems = new List<AvailableTimeClass>();
                // Collects candidates fully consumed in the current attempt so their usage can be
                // undone on reset and at the end.
                List<CandidateUsageClass> UsedCandidateJobList = new List<CandidateUsageClass>();

                // Holds one nearest candidate per prerequisite. GetProducibleQuantityOfLotValues
                // fills it, and the usage loop below updates its quantities.
                Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic = new Dictionary<PreRequirementInfo, CandidateUsageClass>();

                // FindIntersectAvailableTimesOfRuntime sets this by reference. When it comes back
                // true, the lot is rejected and the attempt is discarded.
                bool findFirstSpaceNewDay = false;

                bool forFirstTimeFlag = true;

                bool restart;

                do
                {
                    restart = false;
                    forFirstTimeFlag = true;
                    // Every pass of the outer loop plans the full production quantity again.
                    double pProducibleQuantity = this.ProductionOperationQuantity;

                    // The working dictionary is filled from preReqCandidaJobUsageDic_. The
                    // parameter stays untouched as the source for resets.
                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    this.ClonePreReqCadideJobUsageDic(preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);

                    // The loop runs until the remaining quantity equals zero within CompareValue's
                    // tolerance.
                    while (Utils.CompareValue(pProducibleQuantity, 0) != 0)
                    {

                        // A false result ends lot placement and goes straight to the restart
                        // check. The same call can also set restart through its ref argument.
                        if (!CalculateSetupTimeAndFindAvailableTimes(globalAvailableTimeItems, machine,
                                                    ref MinStartTime, ref forFirstTimeFlag, ref findFirstSpaceNewDay, ref restart))
                            break;


                        // Drops nearest candidates whose RemainingQuantity has reached zero. The
                        // i-- keeps the index on the entry that shifts into the removed position.
                        for (int i = 0; i < preReqNearestCanjobUsageItemDic.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> item = preReqNearestCanjobUsageItemDic.ElementAt(i);
                            if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                            {
                                preReqNearestCanjobUsageItemDic.Remove(item.Key);
                                i--;
                            }
                        }

                        double producibleQuantityOfLot = 0;
                        // With candidate usage, the lot is limited to what the candidate
                        // prerequisites can supply, and MinStartTime may move later to when they
                        // become available. Without it, the whole operation quantity is offered.
                        if (candidateUsage)
                        {
                            producibleQuantityOfLot = this.GetProducibleQuantityOfLotValues(activeJobOperation, preReqCandidaJobUsageDic,
                                                                    ref MinStartTime, preReqNearestCanjobUsageItemDic);
                        }
                        else
                            producibleQuantityOfLot = ProductionOperationQuantity;

                        // The lot is capped at what is still left. For example, 40 remaining with
                        // candidates allowing 100 gives a lot of 40.
                        producibleQuantityOfLot = Math.Min(pProducibleQuantity, producibleQuantityOfLot);


                        // The run time is computed with argument 1 and does not take
                        // producibleQuantityOfLot. So the lot size does not change the duration
                        // requested for an oven lot.
                        double operationRunTimeAsMilliSecond = this.CalculateRunTimeAsMilliSecond(1);
                        // A zero run time with a positive lot is raised to just above the
                        // millisecond comparison epsilon, so the lot still takes up a measurable
                        // slot. A zero run time with a zero lot is an error.
                        if (Utils.CompareValue(operationRunTimeAsMilliSecond, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            if (Utils.CompareValue(producibleQuantityOfLot, 0) == 1)
                            {
                                operationRunTimeAsMilliSecond = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            }
                            else
                                throw new BaseAlgorithmException("İş için planlanması gereken " + pProducibleQuantity.ToString() + " adet miktar olduğu halde " +
                                    producibleQuantityOfLot.ToString() + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır"
                                    , "FindCandidateJobUsageAndAvailableTimesForOvenMachine");
                        }


                        // The flag is cleared before each call so that only this lot's result
                        // decides whether it is accepted.
                        findFirstSpaceNewDay = false;
                        List<AvailableTimeClass> availableTimeItems = FindIntersectAvailableTimesOfRuntime(operationRunTimeAsMilliSecond, producibleQuantityOfLot, ref MinStartTime,
                            forFirstTimeFlag, ref findFirstSpaceNewDay, TScheduleInfoType.sitSchedule, false);



                        if (!findFirstSpaceNewDay)
                        {
                            // Only the first accepted lot is placed with forFirstTimeFlag set to
                            // true.
                            if (forFirstTimeFlag)
                                forFirstTimeFlag = false;

                            pProducibleQuantity = pProducibleQuantity - producibleQuantityOfLot;
                            globalAvailableTimeItems.AddRange(availableTimeItems);

                            // The next lot starts at the common available time of the machine and
                            // the production resources that contains or follows MinStartTime.
                            // MinStartTime was just moved forward by
                            // FindIntersectAvailableTimesOfRuntime. A null result stops the
                            // placement with an exception.
                            AvailableTimeClass mainAvailableTime = this.IntersectAvailableTimeOfMachineAndProdResources(MinStartTime, TScheduleInfoType.sitSchedule);
                            if (mainAvailableTime != null)
                            {
                                MinStartTime = mainAvailableTime.StartTime;
                                // aday ön ihtiyaçlarda (es ön ihtiyaçlar) kullanılan zamanı belirlenen uygun sürelerle 
                                //  ilişkilendirip burada döndürmeliyiz..
                                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> item in preReqNearestCanjobUsageItemDic)
                                {
                                    // Usage is split in proportion: usedQuantity =
                                    // RemainingQuantity × lot ÷ howManyCanProduced. For example,
                                    // 50 remaining units that can supply 100 units of the
                                    // operation give 20 used for a lot of 40.
                                    double usedQuantity = 0;
                                    double remQty = item.Value.RemainingQuantity;

                                    // If the candidate can supply nothing, usedQuantity stays 0
                                    // and no division by zero happens.
                                    double howManyCanProduced = this.HowManyCanProduced(activeJobOperation, item.Key, remQty);
                                    if (Utils.CompareValue(howManyCanProduced, 0) == 1)
                                        usedQuantity = ((item.Value.RemainingQuantity * producibleQuantityOfLot) / howManyCanProduced);

                                    item.Value.UsedQuantity = item.Value.UsedQuantity + usedQuantity;

                                    // A fully consumed candidate is taken out of the working list
                                    // so later lots cannot pick it again. It is flagged Used and
                                    // tracked for rollback.
                                    if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                                    {
                                        if (preReqCandidaJobUsageDic.Keys.Contains(item.Key))
                                        {
                                            preReqCandidaJobUsageDic[item.Key].Remove(item.Value);
                                        }
                                        item.Value.Used = true;
                                        UsedCandidateJobList.Add(item.Value);
                                    }

                                    CandidateUsageClass candidateUsageItemForUsedCandidates = item.Value;
                                    // The usage is recorded only on the lot's first slot. That
                                    // slot's mainAvtItem points to itself, and every later slot of
                                    // the lot points to it.
                                    for (int i = 0; i < availableTimeItems.Count; i++)
                                    {
                                        AvailableTimeClass avtItemForUsedCandidates = availableTimeItems.ElementAt(i);

                                        if (i == 0)
                                        {
                                            // Each of the three candidate types uses its own
                                            // AddCandidateJobUsageToList overload. For any other
                                            // type nothing is recorded, but mainAvtItem is still
                                            // set.
                                            switch (candidateUsageItemForUsedCandidates.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(candidateUsageItemForUsedCandidates.CandidateJob,
                                                        candidateUsageItemForUsedCandidates.CandidateJobOperation, candidateUsageItemForUsedCandidates.MachineCode,
                                                        candidateUsageItemForUsedCandidates.UsingProcessorCount,
                                                        candidateUsageItemForUsedCandidates.StartDate,
                                                        candidateUsageItemForUsedCandidates.EndDate,
                                                        usedQuantity, avtItemForUsedCandidates.usedCandidates,
                                                        candidateUsageItemForUsedCandidates.StartDateOrg, candidateUsageItemForUsedCandidates.EndDateOrg);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(candidateUsageItemForUsedCandidates.UsedProduct,
                                                        candidateUsageItemForUsedCandidates.StartDate,
                                                        candidateUsageItemForUsedCandidates.EndDate,
                                                        usedQuantity, avtItemForUsedCandidates.usedCandidates, candidateUsageItemForUsedCandidates.ReservedInventoryUsage);
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(candidateUsageItemForUsedCandidates.CandidateDocument, candidateUsageItemForUsedCandidates.StartDate, candidateUsageItemForUsedCandidates.EndDate,
                                                                                            usedQuantity, avtItemForUsedCandidates.usedCandidates);
                                                    break;
                                            }
                                            avtItemForUsedCandidates.mainAvtItem = avtItemForUsedCandidates;
                                        }
                                        else
                                            avtItemForUsedCandidates.mainAvtItem = availableTimeItems.ElementAt(0);
                                    }
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı"
                                   , "FindCandidateJobUsageAndAvailableTimesForOvenMachine");
                            }
                        }
                        else
                        {
                            // The lot spilled into a new day. The quantity returns to the full
                            // amount and all state of this attempt is reset, so placement begins
                            // again from the first lot at the current MinStartTime.
                            pProducibleQuantity = this.ProductionOperationQuantity;
                            this.ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, UsedCandidateJobList,
                                                        preReqNearestCanjobUsageItemDic, ref forFirstTimeFlag, preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                        }
                    }



                    // Both values are zeroed on every pass, so a pass without a following
                    // operation reports zero setups.
                    newSetupTimeForNextOperationAsMilliSecond = 0;
                    oldSetupTimeForNextOperationAsMilliSecond = 0;

                    // Only a complete placement that was not already marked for restart is checked
                    // against the operation that follows it on the machine.
                    if (!restart && globalAvailableTimeItems.Count > 0)
                    {
                        // The next operation's stored setup is compared with the attached setup it
                        // would need if it followed this operation's last slot. If the new setup
                        // is longer, the whole placement is discarded and the outer loop runs
                        // again, starting no earlier than the MinStartTime it had already reached.
                        IOperation operationForMachine = machine.OperationAfterTime(globalAvailableTimeItems.Last().EndTime);
                        if (operationForMachine != null)
                        {
                            // The stored setup is kept in seconds and converted to milliseconds
                            // for the comparison.
                            oldSetupTimeForNextOperationAsMilliSecond = Utils.ConvertTimeToMilliSecond(operationForMachine.SetupTimeAsSecond, TTimeUnit.tuSecond);
                            newSetupTimeForNextOperationAsMilliSecond = this.CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached,
                                                                        globalAvailableTimeItems.Last().EndTime);
                            if (newSetupTimeForNextOperationAsMilliSecond > oldSetupTimeForNextOperationAsMilliSecond)
                            {
                                restart = true;
                                this.ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, UsedCandidateJobList,
                                                                            preReqNearestCanjobUsageItemDic, ref forFirstTimeFlag,
                                                                            preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                            }
                        }
                        // The instance field is set even when no operation follows, in which case
                        // it becomes null.
                        nextOperationOnMachine = operationForMachine;
                    }

                } while (restart);

                // The values from the last pass are published to the instance fields.
                setupTimeForNextOperationAsMilliSecond = newSetupTimeForNextOperationAsMilliSecond;
                this.oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeForNextOperationAsMilliSecond;


                // Fully consumed candidates are returned to an unused state on the shared objects.
                foreach (CandidateUsageClass item in UsedCandidateJobList)
                {
                    item.Used = false;
                    item.UsedQuantity = 0;
                }

                // Nearest candidates that were only partly consumed are zeroed as well. Candidates
                // with no usage are left as they are.
                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> item in preReqNearestCanjobUsageItemDic)
                {
                    CandidateUsageClass candidateUsageItem = item.Value;
                    if (!candidateUsageItem.Used)
                    {
                        if (Utils.CompareValue(candidateUsageItem.UsedQuantity, 0) == 1)
                        {
                            candidateUsageItem.Used = false;
                            candidateUsageItem.UsedQuantity = 0;
                        }
                    }
                }

                // Every schedule info of this operation on this machine is removed. The index
                // moves on only when nothing is removed, because RemoveScheduleInfoAt shifts the
                // later entries down.
                IJobScheduleInfoList scheduleInfoList = this.Operation.ScheduleInfoList;
                int scheduleInfoIndex = 0;
                while (scheduleInfoIndex < scheduleInfoList.JobScheduleInfoCount)
                {
                    if (scheduleInfoList.GetScheduleInfo(scheduleInfoIndex).MachineCode == machine.Code)
                    {
                        this.Operation.ScheduleInfoList.RemoveScheduleInfoAt(scheduleInfoIndex);
                    }
                    else
                        scheduleInfoIndex++;
                }
                return globalAvailableTimeItems;
            }
            catch (Exception ex)
            {
                // The wrapping message depends on whether candidate usage was being planned.
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForOvenMachine", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForOvenMachine", ex);
            }
        }
        /// <summary>
        /// Continuous-oven placement follows the oven method's structure with four differences. The
        /// run time depends on the lot size and on whether this is the first lot. Each next lot
        /// starts at the end of the previous lot's last slot, so lots follow each other directly.
        /// There is no exception when no slots exist. The result goes through
        /// PrepareUnuseForAvailabilityAndEndDateForAvilablability instead of removing schedule
        /// infos. Its error messages name FindCandidateJobUsageAndAvailableTimesForSingleMachine.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine(
            bool candidateUsage,
            Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_
            )
        {
            try
            {
                IJob activeJob = this.Job.JobItem;
                IOperation activeJobOperation = this.Operation;
                IMachine activeJobOperationMachine = this.MachineItem.Machine;
                IProduct product = this.Job.Product;
                DateTime MinStartTime = this.MinStartTime;


                double newSetupTimeForNextOperationAsMilliSecond, oldSetupTimeForNextOperationAsMilliSecond;

                List<AvailableTimeClass> globalAvailableTimeItems = new List<AvailableTimeClass>();
                List<CandidateUsageClass> UsedCandidateJobList = new List<CandidateUsageClass>();

                Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic = new Dictionary<PreRequirementInfo, CandidateUsageClass>();

                bool findFirstSpaceNewDay = false;
                bool forFirstTimeFlag = true;

                // True while the lot being placed is the first lot of the current attempt. It
                // chooses which run-time formula is used.
                bool fillFirstDay = true;

                bool restart;

                do
                {
                    restart = false;
                    forFirstTimeFlag = true;
                    double pProducibleQuantity = this.ProductionOperationQuantity;


                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    this.ClonePreReqCadideJobUsageDic(preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);


                    // Each pass of the outer loop starts again with a first lot.
                    fillFirstDay = true;
                    while (Utils.CompareValue(pProducibleQuantity, 0) != 0)
                    {
                        if (!CalculateSetupTimeAndFindAvailableTimes(globalAvailableTimeItems, activeJobOperationMachine,
                                                    ref MinStartTime, ref forFirstTimeFlag, ref findFirstSpaceNewDay, ref restart))
                            break;

                        // Drops nearest candidates that have reached zero remaining quantity,
                        // adjusting the index after each Remove.
                        for (int i = 0; i < preReqNearestCanjobUsageItemDic.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> item = preReqNearestCanjobUsageItemDic.ElementAt(i);
                            if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                            {
                                preReqNearestCanjobUsageItemDic.Remove(item.Key);
                                i--;
                            }
                        }

                        double producibleQuantityOfLot = 0;
                        if (candidateUsage)
                        {
                            // Candidate availability can limit the lot and move MinStartTime
                            // later, as in the oven method.
                            producibleQuantityOfLot = this.GetProducibleQuantityOfLotValues(activeJobOperation, preReqCandidaJobUsageDic,
                                                                    ref MinStartTime, preReqNearestCanjobUsageItemDic);
                        }
                        else
                            producibleQuantityOfLot = ProductionOperationQuantity;

                        producibleQuantityOfLot = Math.Min(pProducibleQuantity, producibleQuantityOfLot);

                        double operationRunTimeAsMilliSecond = 0;
                        // The first lot uses the full run time for its quantity. Later lots use
                        // the second-part formula with false as its last argument.
                        if (fillFirstDay)
                            operationRunTimeAsMilliSecond = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine,
                                                                                                                            product, producibleQuantityOfLot);
                        else
                            operationRunTimeAsMilliSecond = Utils.GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(activeJob, activeJobOperation,
                                                                activeJobOperationMachine, producibleQuantityOfLot, false);



                        // A zero run time with a positive lot is raised just above the epsilon.
                        // With a zero lot it is an error.
                        if (Utils.CompareValue(operationRunTimeAsMilliSecond, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            if (Utils.CompareValue(producibleQuantityOfLot, 0) == 1)
                            {
                                operationRunTimeAsMilliSecond = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            }
                            else
                                throw new BaseAlgorithmException("İş için planlanması gereken " + pProducibleQuantity.ToString() + " adet miktar olduğu halde " +
                                    producibleQuantityOfLot.ToString() + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır"
                                    , "FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine");
                        }

                        findFirstSpaceNewDay = false;
                        List<AvailableTimeClass> availableTimeItems = FindIntersectAvailableTimesOfRuntime(operationRunTimeAsMilliSecond, producibleQuantityOfLot, ref MinStartTime,
                            forFirstTimeFlag, ref findFirstSpaceNewDay, TScheduleInfoType.sitSchedule, fillFirstDay);
                        // Cleared once a lot is accepted. A lot that spills into a new day restarts
                        // the placement from the first lot, which again uses the full pass time.
                        fillFirstDay = findFirstSpaceNewDay;
                        if (!findFirstSpaceNewDay)
                        {
                            if (forFirstTimeFlag)
                                forFirstTimeFlag = false;

                            pProducibleQuantity = pProducibleQuantity - producibleQuantityOfLot;
                            globalAvailableTimeItems.AddRange(availableTimeItems);
                            // If no slots have been collected yet, the lot advances nothing and
                            // records no candidate usage.
                            if (globalAvailableTimeItems.Count > 0)
                            {
                                // The next lot begins exactly where this lot's last slot ends.
                                MinStartTime = globalAvailableTimeItems.Last().EndTime;
                                // aday ön ihtiyaçlarda (es ön ihtiyaçlar) kullanılan zamanı belirlenen uygun sürelerle 
                                //  ilişkilendirip burada döndürmeliyiz..
                                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> item in preReqNearestCanjobUsageItemDic)
                                {
                                    // The same proportional split as in the oven method:
                                    // RemainingQuantity × lot ÷ howManyWillBeProduced, or 0 when
                                    // the candidate can supply nothing.
                                    double usedQuantity = 0;
                                    double remQty = item.Value.RemainingQuantity;

                                    double howManyWillBeProduced = this.HowManyCanProduced(activeJobOperation, item.Key, remQty);
                                    if (Utils.CompareValue(howManyWillBeProduced, 0) == 1)
                                        usedQuantity = ((item.Value.RemainingQuantity * producibleQuantityOfLot) / howManyWillBeProduced);

                                    item.Value.UsedQuantity = item.Value.UsedQuantity + usedQuantity;

                                    // A candidate used up by this lot leaves the working list and
                                    // is tracked so its usage can be rolled back.
                                    if (Utils.CompareValue(item.Value.RemainingQuantity, 0) == 0)
                                    {
                                        if (preReqCandidaJobUsageDic.Keys.Contains(item.Key))
                                        {
                                            preReqCandidaJobUsageDic[item.Key].Remove(item.Value);
                                        }
                                        item.Value.Used = true;
                                        UsedCandidateJobList.Add(item.Value);
                                    }

                                    CandidateUsageClass candidateUsageItemForUsedCandidates = item.Value;
                                    // Usage goes on the lot's first slot, and later slots link to
                                    // that slot through mainAvtItem.
                                    for (int i = 0; i < availableTimeItems.Count; i++)
                                    {
                                        AvailableTimeClass avtItemForUsedCandidates = availableTimeItems.ElementAt(i);
                                        if (i == 0)
                                        {
                                            switch (candidateUsageItemForUsedCandidates.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(candidateUsageItemForUsedCandidates.CandidateJob,
                                                        candidateUsageItemForUsedCandidates.CandidateJobOperation, candidateUsageItemForUsedCandidates.MachineCode,
                                                        candidateUsageItemForUsedCandidates.UsingProcessorCount,
                                                        candidateUsageItemForUsedCandidates.StartDate,
                                                        candidateUsageItemForUsedCandidates.EndDate,
                                                        usedQuantity, avtItemForUsedCandidates.usedCandidates,
                                                        candidateUsageItemForUsedCandidates.StartDateOrg, candidateUsageItemForUsedCandidates.EndDateOrg);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(candidateUsageItemForUsedCandidates.UsedProduct,
                                                        candidateUsageItemForUsedCandidates.StartDate,
                                                        candidateUsageItemForUsedCandidates.EndDate,
                                                        usedQuantity, avtItemForUsedCandidates.usedCandidates, candidateUsageItemForUsedCandidates.ReservedInventoryUsage);
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(candidateUsageItemForUsedCandidates.CandidateDocument, candidateUsageItemForUsedCandidates.StartDate, candidateUsageItemForUsedCandidates.EndDate,
                                                                                            usedQuantity, avtItemForUsedCandidates.usedCandidates);
                                                    break;
                                            }
                                            avtItemForUsedCandidates.mainAvtItem = avtItemForUsedCandidates;
                                        }
                                        else
                                            avtItemForUsedCandidates.mainAvtItem = availableTimeItems.ElementAt(0);
                                    }
                                }
                            }

                        }
                        else
                        {

                            // A lot spilled into a new day. The attempt is reset and the full
                            // quantity is placed again. fillFirstDay stays true, so the first lot
                            // uses the full pass time.
                            pProducibleQuantity = this.ProductionOperationQuantity;
                            this.ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, UsedCandidateJobList,
                                                        preReqNearestCanjobUsageItemDic, ref forFirstTimeFlag, preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                        }
                    }


                    newSetupTimeForNextOperationAsMilliSecond = 0;
                    oldSetupTimeForNextOperationAsMilliSecond = 0;

                    // Checks whether the next operation on the machine would need a longer
                    // attached setup after this placement, and restarts from the current
                    // MinStartTime if it would.
                    if (!restart && globalAvailableTimeItems.Count > 0)
                    {
                        IOperation operationForMachine = activeJobOperationMachine.OperationAfterTime(globalAvailableTimeItems.Last().EndTime);
                        if (operationForMachine != null)
                        {

                            oldSetupTimeForNextOperationAsMilliSecond = Utils.ConvertTimeToMilliSecond(operationForMachine.SetupTimeAsSecond, TTimeUnit.tuSecond);
                            newSetupTimeForNextOperationAsMilliSecond = this.CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached,
                                                                        globalAvailableTimeItems.Last().EndTime);
                            if (newSetupTimeForNextOperationAsMilliSecond > oldSetupTimeForNextOperationAsMilliSecond)
                            {
                                restart = true;
                                this.ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, UsedCandidateJobList,
                                                                            preReqNearestCanjobUsageItemDic, ref forFirstTimeFlag,
                                                                            preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                            }
                        }
                        nextOperationOnMachine = operationForMachine;
                    }

                } while (restart);


                // The setup values from the last pass are stored on the instance.
                setupTimeForNextOperationAsMilliSecond = newSetupTimeForNextOperationAsMilliSecond;
                this.oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeForNextOperationAsMilliSecond;


                // Rolls back consumed and partly consumed candidate usage on the shared objects
                // after placement.
                foreach (CandidateUsageClass item in UsedCandidateJobList)
                {
                    item.Used = false;
                    item.UsedQuantity = 0;
                }

                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> item in preReqNearestCanjobUsageItemDic)
                {
                    CandidateUsageClass candidateUsageItem = item.Value;
                    if (!candidateUsageItem.Used)
                    {
                        if (Utils.CompareValue(candidateUsageItem.UsedQuantity, 0) == 1)
                        {
                            candidateUsageItem.Used = false;
                            candidateUsageItem.UsedQuantity = 0;
                        }
                    }
                }


                // Before returning, marks which slots count toward the machine's availability and
                // trims the slot where the occupation target is reached.
                PrepareUnuseForAvailabilityAndEndDateForAvilablability(globalAvailableTimeItems);

                return globalAvailableTimeItems;
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
            }
        }

        /// <summary>
        /// Walks the slots in order and adds up their durations against a target of setup + run
        /// time − the machine's own RunTime converted to milliseconds. The slot that exactly
        /// reaches the target is left as it is. A slot that passes the target gets
        /// EndDateForAvailability cut at the target. Every slot after either case gets
        /// UseForAvailability set to false. For example, with a target of 5 h and slots of 3 h, 3 h
        /// and 2 h, the second slot's EndDateForAvailability becomes its start + 2 h and the third
        /// is excluded.
        /// </summary>
        private void PrepareUnuseForAvailabilityAndEndDateForAvilablability(List<AvailableTimeClass> pGlobalAvailableTimeItems)
        {
            var targetForOccupationTime = this.SetupTimeAsMilliSecond + this.RunTimeAsMilliSecond -
                                                    Utils.ConvertTimeToMilliSecond(this.MachineItem.Machine.RunTime, this.MachineItem.Machine.RunTimeUnit);

            double currentForOccupationTime = 0;
            bool okForAvailabilityCalc = false;
            foreach (var availableTimeItem in pGlobalAvailableTimeItems)
            {
                if (okForAvailabilityCalc)
                    availableTimeItem.UseForAvailability = false;
                else
                {
                    // The sum is compared before currentForOccupationTime is updated at the end of
                    // the loop body, so the check includes the current slot.
                    if (Utils.CompareValue(currentForOccupationTime + availableTimeItem.TotalMilliSeconds, targetForOccupationTime) == 0)
                    {
                        okForAvailabilityCalc = true;
                    }
                    else if (Utils.CompareValue(currentForOccupationTime + availableTimeItem.TotalMilliSeconds, targetForOccupationTime) == 1)
                    {
                        // The cut falls at the part of the target not yet covered by earlier
                        // slots.
                        availableTimeItem.EndDateForAvailability = availableTimeItem.StartTime.AddMilliseconds(targetForOccupationTime - currentForOccupationTime);
                        okForAvailabilityCalc = true;
                    }
                }
                currentForOccupationTime += availableTimeItem.TotalMilliSeconds;
            }

        }

        /// <summary>
        /// Places the operation on a capacity-limited subcontractor using the single-machine logic.
        /// The result is then padded with slots where UseForAvailability is false: at the front
        /// from the previous logistic send time up to the first slot, and at the back from the last
        /// slot up to the time the goods must be received back.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor(bool candidateUsage,
            Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {

            try
            {

                // An empty result triggers the exception in the else branch, which the catch below
                // wraps again.
                List<AvailableTimeClass> availableTimeItems = FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage,
                                                            preReqCandidaJobUsageDic_);
                if (availableTimeItems.Count > 0)
                {
                    AvailableTimeClass targetFirstAvailableTime = availableTimeItems.First();
                    AvailableTimeClass targetLastAvailableTime = availableTimeItems.Last();

                    // The previous departure logistic before the first slot gives the send time.
                    // The first entry of its reverse logistic list gives the agreed receiving time
                    // after that send.
                    ISubcontractorLogistic prevLogistic = Utility.PrevDepartureSubContractorLogisticBeforeTime(this.AvailableMachine.SampleMachine, targetFirstAvailableTime.StartTime);
                    DateTime prevLogisticSendingTime = Utility.GetDateFromSubContractorLogisticBeforeTime(prevLogistic, targetFirstAvailableTime.StartTime);
                    DateTime agreedPrevLogisticReceivingTime = Utility.GetDateFromSubContractorLogisticAfterTime(prevLogistic.ReverseSubcontractorLogisticList.GetSubcontractorLogistic(0), prevLogisticSendingTime);

                    DateTime requiredNextLogisticReceivingTime = targetLastAvailableTime.EndTime;
                    // If the work ends after the agreed receiving time, the return must use the
                    // next arrival logistic after the work's end. Otherwise the agreed receiving
                    // time is kept.
                    if (DateTime.Compare(targetLastAvailableTime.EndTime, agreedPrevLogisticReceivingTime) == 1)
                        requiredNextLogisticReceivingTime = Utility.GetDateFromSubContractorLogisticAfterTime(
                            Utility.NextArrivalSubContractorLogisticAfterTime(this.AvailableMachine.SampleMachine, targetLastAvailableTime.EndTime),
                            targetLastAvailableTime.EndTime);
                    else
                        requiredNextLogisticReceivingTime = agreedPrevLogisticReceivingTime;



                    // Front padding runs only when goods are sent before work starts. Clean
                    // available periods that end before the first slot are inserted at the front
                    // in time order, because indexStart advances after each insert.
                    if (DateTime.Compare(prevLogisticSendingTime, targetFirstAvailableTime.StartTime) == -1)
                    {
                        IAvailableTime avt = this.AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(prevLogisticSendingTime);
                        int indexStart = 0;
                        while (avt.EndTime < targetFirstAvailableTime.StartTime)
                        {
                            AvailableTimeClass avtItem = new AvailableTimeClass(avt.StartTime, avt.EndTime, TScheduleInfoType.sitSchedule, 0);
                            avtItem.UseForAvailability = false;
                            availableTimeItems.Insert(indexStart, avtItem);
                            indexStart += 1;
                            avt = this.AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(avt.EndTime);
                        }
                        // The period that runs into the first slot is cut at the first slot's
                        // start so the padding does not overlap the work.
                        if (avt.StartTime < targetFirstAvailableTime.StartTime)
                        {
                            AvailableTimeClass avtItem = new AvailableTimeClass(avt.StartTime, targetFirstAvailableTime.StartTime, TScheduleInfoType.sitSchedule, 0);
                            avtItem.UseForAvailability = false;
                            availableTimeItems.Insert(indexStart, avtItem);
                        }
                    }

                    // Back padding runs only when the required receiving time is after the work's
                    // end. Whole clean periods are appended, then the last one is cut at the
                    // receiving time.
                    if (DateTime.Compare(targetLastAvailableTime.EndTime, requiredNextLogisticReceivingTime) == -1)
                    {
                        IAvailableTime avt = this.AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(targetLastAvailableTime.EndTime);
                        int indexStart = 0;
                        while (avt.EndTime < requiredNextLogisticReceivingTime)
                        {
                            AvailableTimeClass avtItem = new AvailableTimeClass(avt.StartTime, avt.EndTime, TScheduleInfoType.sitSchedule, 0);
                            avtItem.UseForAvailability = false;
                            availableTimeItems.Add(avtItem);
                            indexStart += 1;
                            avt = this.AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(avt.EndTime);
                        }
                        if (avt.StartTime < requiredNextLogisticReceivingTime)
                        {
                            AvailableTimeClass avtItem = new AvailableTimeClass(avt.StartTime, requiredNextLogisticReceivingTime, TScheduleInfoType.sitSchedule, 0);
                            avtItem.UseForAvailability = false;
                            availableTimeItems.Add(avtItem);
                        }


                    }

                    return availableTimeItems;

                }
                else
                    throw new BaseAlgorithmException("Operasyonun kapasiteli fason makinesine üretim süresi kadar yerleştirilmesi işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor");
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor", ex);
                else
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata",
                        "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor", ex);
            }
        }
        #endregion


    }


}
