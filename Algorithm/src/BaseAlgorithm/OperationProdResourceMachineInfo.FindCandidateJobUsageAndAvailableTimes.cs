/*
 * Works out the time slices on one machine into which this operation's production quantity can be
 * placed. When candidateUsage is true, it also decides which candidate pre-requirement supplies
 * (jobs, on-hand inventory or documents) feed each slice. There are three placement strategies:
 * one for infinite-capacity subcontractors, one for manual assembly and one for boiler machines.
 * Manual assembly first sizes the machine's processor count and then delegates to
 * FindCandidateJobUsageAndAvailableTimesForSingleMachine, recursing when the result overruns the
 * delivery deadline. During the search, candidate usage objects have their Used and UsedQuantity
 * changed and are reset before returning. The chosen allocation survives only in each slice's
 * usedCandidates and mainAvtItem. Every failure is rewrapped in a BaseAlgorithmException.
 */
using System;
using System.Collections.Generic;
using Netsis.Schedule;
using ScheduleDataModel;
using System.Linq;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// Places the quantity in chunks, starting at the machine's first available time after
        /// MinStartTime. Each chunk is sized by the lots the candidates can supply, or is the whole
        /// remaining quantity when candidateUsage is false, so that case finishes in one pass. A
        /// machine with infinite capacity and zero run time gets a slice ending at a subcontractor
        /// logistic date. Any other machine gets a slice sized by the chunk's run time. Each
        /// chunk's slices get their candidate usages, and then the start moves to the next machine
        /// available time.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                IMachine machine = MachineItem.Machine;
                IJob activeJob = Job.JobItem;
                IOperation activeJobOperation = Operation;
                IProduct activeProduct = Job.Product;
                // tmpStartTime is the shared cursor. It is passed by ref to the lot and
                // intersection helpers, and after each chunk it is reset to the next machine
                // available time.
                DateTime tmpStartTime = MinStartTime;
                List<AvailableTimeClass> AvailableTimeItemsTmp = new List<AvailableTimeClass>();
                List<CandidateUsageClass> UsedCandidateJobList = new List<CandidateUsageClass>();
                // This dictionary is filled by GetProducibleQuantityOfLotValuesAndPrepareDic.
                // FindUsedCandidateJobUsages then reads it for each chunk to decide which
                // candidates the chunk consumes. It stays empty when candidateUsage is false.
                Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqNearestCanjobUsageItemListDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                IAvailableTimeList AvailableTimeListOfMachine = machine.AvailableTimes;
                if (AvailableTimeListOfMachine != null)
                {
                    IAvailableTime nextAvailableTime = null;
                    try
                    {
                        nextAvailableTime = AvailableTimeListOfMachine.GetNextAvailableTimeAfterTime(tmpStartTime);
                    }
                    catch (Exception ex)
                    {
                        throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesi için " + tmpStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
                    }
                    if (nextAvailableTime != null)
                    {
                        tmpStartTime = nextAvailableTime.StartTime;
                        // tmpQuantity is the quantity still to place. The loop ends only when
                        // Utils.CompareValue reports it as equal to zero.
                        double tmpQuantity = ProductionOperationQuantity;
                        while (Utils.CompareValue(tmpQuantity, 0) != 0)
                        {
                            double producibleQuantity = 0;
                            if (candidateUsage)
                            {
                                // The lot helper returns how much can be produced from the
                                // candidates that are available around tmpStartTime. It receives
                                // tmpStartTime by ref and records the candidates it considered in
                                // preReqNearestCanjobUsageItemListDic.
                                producibleQuantity = GetProducibleQuantityOfLotValuesAndPrepareDic(activeJobOperation, machine, preReqCandidaJobUsageDic_, ref tmpStartTime, preReqNearestCanjobUsageItemListDic);
                            }
                            else
                            {
                                producibleQuantity = ProductionOperationQuantity;
                            }
                            // The chunk never exceeds what is left. For example, if 40 remain and
                            // the lots allow 100, the chunk is 40.
                            producibleQuantity = (tmpQuantity < producibleQuantity ? tmpQuantity : producibleQuantity);
                            // For an infinite-capacity machine with zero run time, the slice is
                            // not sized by a run time. It is bounded by the next subcontractor
                            // departure found after tmpStartTime.
                            if (MachineItem.Machine.InfinityCapacity == true && MachineItem.Machine.RunTime==0)
                            {
                                var scl = Utility.NextDepartureSubContractorLogisticAfterTime(MachineItem.Machine, tmpStartTime);
                                ISubcontractorLogisticList SubcontractorLogList = scl.ReverseSubcontractorLogisticList;
                                // When no departure exists, no common window can be found and an
                                // exception is thrown.
                                if (SubcontractorLogList.SubcontractorLogisticCount > 0)
                                {
                                    // The slice end is derived from the first entry of the
                                    // departure's reverse logistic list, taken relative to
                                    // tmpStartTime.
                                    DateTime endtime = Utility.GetDateFromSubContractorLogisticAfterTime(SubcontractorLogList.GetSubcontractorLogistic(0), tmpStartTime);
                                    // The intersection helper takes tmpStartTime by ref. The
                                    // next-available lookup below therefore starts from wherever
                                    // the helper leaves it.
                                    List<AvailableTimeClass> _tmpAvtList = IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithEndTime(ref tmpStartTime, endtime, producibleQuantity, TScheduleInfoType.sitSchedule);
                                    if (_tmpAvtList != null)
                                    {
                                        // Candidates are charged against the slices just found
                                        // before the remaining quantity is reduced. As a result,
                                        // the usage records land on this chunk's first slice.
                                        FindUsedCandidateJobUsages(activeJobOperation, preReqNearestCanjobUsageItemListDic, producibleQuantity, UsedCandidateJobList, _tmpAvtList);
                                        tmpQuantity -= producibleQuantity;
                                        AvailableTimeItemsTmp.AddRange(_tmpAvtList);
                                        try
                                        {
                                            // Moves the cursor to the machine's next available
                                            // time so the next chunk starts there. If no later
                                            // time exists, the loop ends with an exception even
                                            // when the quantity was already fully placed.
                                            nextAvailableTime = AvailableTimeListOfMachine.GetNextAvailableTimeAfterTime(tmpStartTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesi için " + tmpStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
                                        }
                                        if (nextAvailableTime != null)
                                        {
                                            tmpStartTime = nextAvailableTime.StartTime;
                                        }
                                        else
                                        {
                                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                        }
                                    }
                                    else
                                    {
                                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                    }
                                }
                                else
                                {
                                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                }
                            }
                            else
                            {
                                // Every other machine gets a run time for the chunk, in
                                // milliseconds, and the slices are sized by it.
                                double runTimeForProducibleQuantity = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, machine, activeProduct, producibleQuantity);
                                // A CompareValue result of 1 means the run time is greater than
                                // zero. Only then are slices requested.
                                if (Utils.CompareValue(runTimeForProducibleQuantity, 0) == 1)
                                {
                                    List<AvailableTimeClass> _tmpAvtList = IntersectAvailableTimeOfMachineAndProdResourcesForSubContractorWithRunTime(runTimeForProducibleQuantity, producibleQuantity, ref tmpStartTime, TScheduleInfoType.sitSchedule);
                                    if (_tmpAvtList != null)
                                    {
                                        FindUsedCandidateJobUsages(activeJobOperation, preReqNearestCanjobUsageItemListDic, producibleQuantity, UsedCandidateJobList, _tmpAvtList);
                                        tmpQuantity -= producibleQuantity;
                                        AvailableTimeItemsTmp.AddRange(_tmpAvtList);
                                        try
                                        {
                                            nextAvailableTime = AvailableTimeListOfMachine.GetNextAvailableTimeAfterTime(tmpStartTime);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesi için " + tmpStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
                                        }
                                        if (nextAvailableTime != null)
                                        {
                                            tmpStartTime = nextAvailableTime.StartTime;
                                        }
                                        else
                                        {
                                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                        }
                                    }
                                    else
                                    {
                                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                                    }
                                }
                                else
                                {
                                    // A chunk with zero run time is counted as placed without
                                    // adding any slice or candidate usage.
                                    tmpQuantity -= producibleQuantity;
                                }
                            }
                        }
                        // Clears the Used flag and UsedQuantity on every candidate the chunks
                        // consumed. The search leaves no mark on the shared candidate objects; the
                        // allocation survives only in the slices' usedCandidates.
                        foreach (CandidateUsageClass x in UsedCandidateJobList)
                        {
                            x.Used = false;
                            x.UsedQuantity = 0;
                        }

                        // Also zeroes candidates that were partly drawn on but never marked Used.
                        // This covers the proportional case in FindUsedCandidateJobUsages, which
                        // adds to UsedQuantity without setting Used.
                        foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> x in preReqNearestCanjobUsageItemListDic)
                        {
                            foreach (CandidateUsageClass itm in x.Value)
                            {
                                if (!itm.Used && itm.UsedQuantity > 0)
                                {
                                    itm.Used = false;
                                    itm.UsedQuantity = 0;
                                }
                            }
                        }
                        return AvailableTimeItemsTmp;
                    }
                    else
                    {
                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                    }
                }
                else
                {
                    throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin uygun zamanlar listesinin bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor");
                }
            }
            catch (Exception ex)
            {
                // Any exception inside this method, including the BaseAlgorithmExceptions thrown
                // above, is wrapped once more. The message depends on whether candidate usage was
                // being resolved.
                if (candidateUsage)
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
                }
                else
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor", ex);
                }
            }
        }

        /// <summary>
        /// Starts the manual-assembly search with an old processor count of 0 and no earlier slice
        /// list. On this first pass any computed count is accepted (it is at least 0), and a fresh
        /// search always runs.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForManuelAssembly(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                return FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(candidateUsage, preReqCandidaJobUsageDic_, 0, null);
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForManuelAssembly", ex);
                }
                else
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForManuelAssembly", ex);
                }
            }
        }

        /// <summary>
        /// Fixes the machine's processor count, meaning how many resource sets work in parallel,
        /// then asks the single-machine search for slices. If the last slice ends after the day
        /// following the delivery date, it compresses the slices. If that yields a later start, it
        /// raises MinStartTimeForPreRequirements, unfixes the count and calls itself with the
        /// current count and list. The recursion stops when the start does not move, or when the
        /// next pass does not raise the count; in that case the earlier list is returned.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_, double pOldMachineProcessorCount, List<AvailableTimeClass> pAvtList)
        {
            try
            {
                bool procCountChanged = false;
                if (!this.ManuelAssemblyProcessorCountFixed)
                {
                    //Zamanı iki gündense daha fazla sığıştırabilme adedi
                    double howManyCanUse = 1;
                    //sığışabilecek kaynak sayısı
                    double howManyAvailable = 1;
                    // The common machine/resource slot at MinStartTime gives a Percentage. That
                    // Percentage caps how many processors fit right now.
                    AvailableTimeClass avt = IntersectAvailableTimeOfMachineAndProdResources(this.MinStartTime, TScheduleInfoType.sitSchedule);
                    if (avt != null)
                    {
                        // For example, with MaxProdResourceCount 10 and Percentage 45, floor(4.5)
                        // gives 4. The Math.Max keeps the value at least 1.
                        howManyAvailable = Math.Max(1, Math.Floor(this.MachineItem.Machine.MaxProdResourceCount * (avt.Percentage / 100)));
                    }
                    // The deadline is midnight at the start of the day after the delivery date. If
                    // MinStartTime is already past it, the machine maximum is allowed.
                    if (this.MinStartTime > this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1))
                    {
                        howManyCanUse = MachineItem.Machine.MaxProdResourceCount;
                    }
                    else
                    {
                        double tmpValue = MachineItem.GetTotalWorkingTimeBetweenDates(this.MinStartTime, this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1));
                        if (tmpValue > 0)
                        {
                            // The total work is RunTimeAsMilliSecond multiplied by the current
                            // ProcessorCount. Dividing it by the working time left before the
                            // deadline and rounding up gives the processors needed. For example,
                            // 10 h of work and 4 h of working time give ceil(2.5) = 3. A working
                            // time of zero leaves the value at 1.
                            howManyCanUse = Math.Ceiling(RunTimeAsMilliSecond * this.MachineItem.Machine.ProcessorCount / tmpValue);
                        }
                        howManyCanUse = Math.Min(this.MachineItem.Machine.MaxProdResourceCount, howManyCanUse);
                    }
                    // The count is the smaller of what fits now and what the deadline needs. It is
                    // then raised to the machine's MinProdResourceCount, which can push it above
                    // what fits.
                    howManyAvailable = Math.Min(howManyAvailable, howManyCanUse);
                    howManyAvailable = Math.Max(howManyAvailable, this.MachineItem.Machine.MinProdResourceCount);
                    foreach (ProdResourceClass pr in this.ProdResourceItems)
                    {
                        if (!pr.JustForSetupTime)
                        {
                            // The required count is reset before it is compared here and before it
                            // is multiplied by the processor count further down. Every pass
                            // therefore scales the value that the reset leaves.
                            pr.ResetRequiredProdResourceCount();
                            double prCanBeUsed = 0;
                            if (this.MinStartTime > this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1))
                            {
                                // Resource availability is counted up to the deadline, or up to
                                // the schedule end once the deadline has passed.
                                prCanBeUsed = pr.ProdResource.HowManyAvailableBetween(this.MinStartTime, this.ScheduleData.EndDate);
                            }
                            else
                            {
                                prCanBeUsed = pr.ProdResource.HowManyAvailableBetween(this.MinStartTime, this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1));
                            }
                            // If the resource cannot supply its requirement for every processor,
                            // the count drops to the number of full sets it can supply. For
                            // example, with 2 required, 3 processors and 5 available, 6 > 5, so
                            // floor(5/2) = 2. Later resources can only lower the count further.
                            if (pr.RequiredProdResourceCount * howManyAvailable > prCanBeUsed)
                            {
                                double tmpReqValue = Math.Floor(prCanBeUsed / pr.RequiredProdResourceCount);
                                // The reduced count must still reach the machine minimum, or
                                // placement fails here.
                                if (tmpReqValue < MachineItem.Machine.MinProdResourceCount)
                                {
                                    throw new BaseAlgorithmException(MachineItem.Machine.MachineInfo.Code + " makinesinin tanımlamada belirtilen Min. Çalışabilecek Kaynak Miktarı(" + MachineItem.Machine.MinProdResourceCount.ToString() + ") " + pr.ProdResource.ProductionResourceInfo.Name + " kaynağının " + this.MinStartTime + " anındaki toplam miktarından(" + tmpReqValue + ")  fazladır", "FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner");
                                }
                                else
                                {
                                    howManyAvailable = Math.Max(1, tmpReqValue);
                                }
                            }
                        }
                    }
                    // A count below the previous pass's count is not applied. An equal count is
                    // applied but does not count as a change, so the earlier slice list is reused.
                    if (howManyAvailable >= pOldMachineProcessorCount)
                    {
                        MachineItem.Machine.ProcessorCount = howManyAvailable;
                        ManuelAssemblyProcessorCount = howManyAvailable;
                        foreach (ProdResourceClass pr in this.ProdResourceItems)
                        {
                            if (!pr.JustForSetupTime)
                            {
                                // Each working resource requirement is multiplied by the chosen
                                // processor count. The false argument is passed through unchanged.
                                pr.SetRequiredProdResourceCount(pr.RequiredProdResourceCount * howManyAvailable, false);
                            }
                        }
                        // The run time depends on the new processor count, so it is recalculated
                        // before the search.
                        CalculateRunTimeAsMilliSecond();
                        if (howManyAvailable > pOldMachineProcessorCount)
                        {
                            procCountChanged = true;
                        }
                    }
                    else
                    {
                        // When the count would shrink, the requirements are scaled by the old
                        // count, and the machine keeps the ProcessorCount it already has.
                        foreach (ProdResourceClass pr in this.ProdResourceItems)
                        {
                            if (!pr.JustForSetupTime)
                            {
                                pr.SetRequiredProdResourceCount(pr.RequiredProdResourceCount * pOldMachineProcessorCount, false);
                            }
                        }
                    }
                    // Marking the count as fixed makes later calls reuse
                    // ManuelAssemblyProcessorCount instead of sizing again. Only the compression
                    // retry below clears the flag.
                    ManuelAssemblyProcessorCountFixed = true;
                }
                else
                {
                    // A fixed count is put back on the machine, and a fresh search is always
                    // forced.
                    MachineItem.Machine.ProcessorCount = this.ManuelAssemblyProcessorCount;
                    procCountChanged = true;
                }
                List<AvailableTimeClass> returnList = null;
                // A new search runs when there is no earlier list or the count grew. Otherwise the
                // earlier list is returned unchanged, which ends the recursion.
                if (((pAvtList == null) || ((pAvtList != null && pAvtList.Count == 0))) || procCountChanged == true)
                    returnList = FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic_);
                else
                {
                    return pAvtList;
                }

                if (returnList != null && returnList.Count > 0)
                {
                    // Only a plan whose last slice ends after the deadline is reconsidered. An
                    // empty or null result is returned as it is.
                    if (returnList.Last<AvailableTimeClass>().EndTime > this.Job.ProductionOrder.Clc_DeliveryDate.Date.AddDays(1))
                    {
                        // If compressing the slices gives a start later than MinStartTime, the
                        // pre-requirement start is pushed to it and the count is sized again from
                        // that later point.
                        DateTime minDateTime = CompressAvailableTimeAndFindNewStartTime(returnList);
                        if (minDateTime > this.MinStartTime)
                        {
                            this.MinStartTimeForPreRequirements.UpdateValue(minDateTime, false);
                            this.ManuelAssemblyProcessorCountFixed = false; ;
                            // Passes the current count as the old count, together with this list.
                            // The next pass either raises the count and searches again, or returns
                            // this list.
                            return FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner(candidateUsage, preReqCandidaJobUsageDic_, MachineItem.Machine.ProcessorCount, returnList);
                        }
                        else
                        {
                            return returnList;
                        }
                    }
                }

                return returnList;
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner", ex);
                }
                else
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForManuelAssemblyInner", ex);
                }
            }
        }

        /// <summary>
        /// Places the whole quantity on a boiler machine, using a run time that does not depend on
        /// the chunk size. It consumes candidates one current candidate per pre-requirement. The
        /// outer loop repeats the whole placement when the helpers or the next operation's setup
        /// check ask for it. The inner loop restarts from the full quantity when the intersection
        /// reports that candidate usage changed. At the end it resets candidate state and removes
        /// this operation's schedule infos for this machine.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForBoilerMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                double d_setupTimeForNextOperationAsMilliSecond, d_oldSetupTimeForNextOperationAsMilliSecond;
                IOperation activeJobOperation = this.Operation;
                IMachine machine = this.MachineItem.Machine;
                DateTime tmpStartTime = this.MinStartTime;
                List<AvailableTimeClass> AvailableTimeItemsTmp = new List<AvailableTimeClass>();
                List<CandidateUsageClass> UsedCandidateJobList = new List<CandidateUsageClass>();
                // Holds the candidate currently being drawn on for each pre-requirement. It is
                // filled by GetProducibleQuantityOfLotValues and trimmed once a candidate's
                // RemainingQuantity reaches zero.
                Dictionary<PreRequirementInfo, CandidateUsageClass> preReqCjuTmpDic = new Dictionary<PreRequirementInfo, CandidateUsageClass>();
                bool candidateJobUsageChanged = false;
                bool firstLoop = true;
                bool reCheckCandidateUsageTimeIntersection;
                IJobScheduleInfoList osiListForClear;
                do
                {
                    reCheckCandidateUsageTimeIntersection = false;
                    firstLoop = true;
                    double Quantity = this.ProductionOperationQuantity;
                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCjuTmpListDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    // Each pass works on a fresh clone of the caller's candidate lists. The
                    // removals below therefore never touch preReqCandidaJobUsageDic_.
                    ClonePreReqCadideJobUsageDic(preReqCjuTmpListDic, preReqCandidaJobUsageDic_);
                    while (Utils.CompareValue(Quantity, 0) != 0)
                    {
                        // The setup-time helper shares the slice list and the cursor, and the
                        // first-loop and change flags, by ref. A false result ends this pass's
                        // placement early; the helper may also request a full recheck.
                        if (!CalculateSetupTimeAndFindAvailableTimes(AvailableTimeItemsTmp, machine, ref tmpStartTime, ref firstLoop, ref candidateJobUsageChanged, ref reCheckCandidateUsageTimeIntersection))
                        {
                            break;
                        }
                        // Drops exhausted candidates. The k-- keeps the index on the element that
                        // slides into the removed position.
                        for (int k = 0; k < preReqCjuTmpDic.Count; k++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> x = preReqCjuTmpDic.ElementAt(k);
                            if (Utils.CompareValue(x.Value.RemainingQuantity, 0) == 0)
                            {
                                preReqCjuTmpDic.Remove(x.Key);
                                k--;
                            }
                        }
                        double producibleQuantity = 0;
                        if (candidateUsage)
                        {
                            producibleQuantity = GetProducibleQuantityOfLotValues(activeJobOperation, preReqCjuTmpListDic, ref tmpStartTime, preReqCjuTmpDic);
                        }
                        else
                        {
                            producibleQuantity = ProductionOperationQuantity;
                        }
                        producibleQuantity = Math.Min(Quantity, producibleQuantity);
                        // The run time comes from CalculateRunTimeAsMilliSecond(1), so it is the
                        // same whatever producibleQuantity is.
                        double runTimeForProducibleQuantity = CalculateRunTimeAsMilliSecond(1);
                        // A zero run time with a positive quantity is raised to just above the
                        // millisecond tolerance so that it still gets a slice. A zero run time
                        // with zero quantity aborts the placement.
                        if (Utils.CompareValue(runTimeForProducibleQuantity, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            if (Utils.CompareValue(producibleQuantity, 0) == 1)
                            {
                                runTimeForProducibleQuantity = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            }
                            else
                            {
                                throw new BaseAlgorithmException("İş için planlanması gereken " + Quantity.ToString() + " adet miktar olduğu halde " + producibleQuantity + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForBoilerMachine");
                            }
                        }
                        // The flag is cleared before the call.
                        // FindIntersectAvailableTimesOfRuntime sets it by ref when the candidate
                        // usage must be worked out again.
                        candidateJobUsageChanged = false;
                        List<AvailableTimeClass> _tmpAvtList = FindIntersectAvailableTimesOfRuntime(runTimeForProducibleQuantity, producibleQuantity, ref tmpStartTime, firstLoop, ref candidateJobUsageChanged, TScheduleInfoType.sitSchedule, false);
                        if (!candidateJobUsageChanged)
                        {
                            if (firstLoop)
                            {
                                firstLoop = false;
                            }
                            Quantity -= producibleQuantity;
                            AvailableTimeItemsTmp.AddRange(_tmpAvtList);
                            // Finds the next common machine/resource slot after the chunk. The
                            // cursor jumps there, and without such a slot placement fails.
                            AvailableTimeClass avt = IntersectAvailableTimeOfMachineAndProdResources(tmpStartTime, TScheduleInfoType.sitSchedule);
                            if (avt != null)
                            {
                                tmpStartTime = avt.StartTime;
                                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> x in preReqCjuTmpDic)
                                {
                                    double tmpUsedQ = 0;
                                    // HowManyCanProduced converts the candidate's remaining supply
                                    // into units of this operation, and the chunk then takes a
                                    // proportional share. For example, with 50 remaining that can
                                    // make 100 units and a chunk of 40, the share is 50 * 40 / 100
                                    // = 20.
                                    double tmpActualProducibleQuantity = HowManyCanProduced(activeJobOperation, x.Key, x.Value.RemainingQuantity);
                                    if (Utils.CompareValue(tmpActualProducibleQuantity, 0) == 1)
                                    {
                                        tmpUsedQ = (x.Value.RemainingQuantity * producibleQuantity) / tmpActualProducibleQuantity;
                                    }
                                    x.Value.UsedQuantity += tmpUsedQ;
                                    // A candidate that is now exhausted leaves the working list,
                                    // is marked Used and is tracked for the reset at the end.
                                    if (Utils.CompareValue(x.Value.RemainingQuantity, 0) == 0)
                                    {
                                        if (preReqCjuTmpListDic.Keys.Contains(x.Key))
                                        {
                                            preReqCjuTmpListDic[x.Key].Remove(x.Value);
                                        }
                                        x.Value.Used = true;
                                        UsedCandidateJobList.Add(x.Value);
                                    }
                                    CandidateUsageClass cjuTmp = x.Value;
                                    // The usage is recorded only on the chunk's first slice, and
                                    // every slice of the chunk points to that first slice through
                                    // mainAvtItem.
                                    for (int i = 0; i < _tmpAvtList.Count; i++)
                                    {
                                        AvailableTimeClass avtItem = _tmpAvtList.ElementAt(i);
                                        if (i == 0)
                                        {
                                            switch (cjuTmp.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(cjuTmp.CandidateJob, cjuTmp.CandidateJobOperation, cjuTmp.MachineCode, cjuTmp.UsingProcessorCount, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtItem.usedCandidates, cjuTmp.StartDateOrg, cjuTmp.EndDateOrg);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(cjuTmp.UsedProduct, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtItem.usedCandidates, cjuTmp.ReservedInventoryUsage);
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(cjuTmp.CandidateDocument, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtItem.usedCandidates);
                                                    break;
                                            }
                                            avtItem.mainAvtItem = avtItem;
                                        }
                                        else
                                        {
                                            avtItem.mainAvtItem = _tmpAvtList.ElementAt<AvailableTimeClass>(0);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForBoilerMachine");
                            }
                        }
                        else
                        {
                            // When the candidate usage changed, the full quantity is placed again
                            // after the collected slices and candidate state are cleared.
                            Quantity = this.ProductionOperationQuantity;
                            ResetCandidateJobUsageAndClearAvailableTimeItems(AvailableTimeItemsTmp, UsedCandidateJobList, preReqCjuTmpDic, ref firstLoop, preReqCjuTmpListDic, preReqCandidaJobUsageDic_);
                        }
                    }
                    d_setupTimeForNextOperationAsMilliSecond = 0;
                    d_oldSetupTimeForNextOperationAsMilliSecond = 0;
                    // After a complete placement, the operation that follows on the machine is
                    // checked. If the setup it needs after our last slice is longer than its
                    // stored setup, everything is cleared and the outer loop runs again.
                    if (reCheckCandidateUsageTimeIntersection == false && AvailableTimeItemsTmp.Count > 0)
                    {
                        IOperation nextOpOnMachine = machine.OperationAfterTime(AvailableTimeItemsTmp.Last<AvailableTimeClass>().EndTime);
                        if (nextOpOnMachine != null)
                        {
                            d_oldSetupTimeForNextOperationAsMilliSecond = Utils.ConvertTimeToMilliSecond(nextOpOnMachine.SetupTimeAsSecond, TTimeUnit.tuSecond);
                            d_setupTimeForNextOperationAsMilliSecond = CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, AvailableTimeItemsTmp.Last<AvailableTimeClass>().EndTime);
                            if (d_setupTimeForNextOperationAsMilliSecond > d_oldSetupTimeForNextOperationAsMilliSecond)
                            {
                                reCheckCandidateUsageTimeIntersection = true;
                                ResetCandidateJobUsageAndClearAvailableTimeItems(AvailableTimeItemsTmp, UsedCandidateJobList, preReqCjuTmpDic, ref firstLoop, preReqCjuTmpListDic, preReqCandidaJobUsageDic_);
                            }
                        }
                        // The next operation is stored even when a rerun follows. The rerun then
                        // overwrites it.
                        this.nextOperationOnMachine = nextOpOnMachine;
                    }
                }
                while (reCheckCandidateUsageTimeIntersection == true);
                // These values come from the final pass and are 0 when no later operation was
                // found.
                this.setupTimeForNextOperationAsMilliSecond = d_setupTimeForNextOperationAsMilliSecond;
                this.oldSetupTimeForNextOperationAsMilliSecond = d_oldSetupTimeForNextOperationAsMilliSecond;
                // Resets candidate state in the same way as the subcontractor path, so the
                // caller's candidate objects return to being unused.
                foreach (CandidateUsageClass x in UsedCandidateJobList)
                {
                    x.Used = false;
                    x.UsedQuantity = 0;
                }
                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> x in preReqCjuTmpDic)
                {
                    CandidateUsageClass itm = x.Value;
                    if (!itm.Used && Utils.CompareValue(itm.UsedQuantity, 0) == 1)
                    {
                        itm.Used = false;
                        itm.UsedQuantity = 0;
                    }
                }
                // Removes every schedule info of this operation whose machine code matches this
                // machine. The index only advances when nothing is removed, because a removal
                // shifts later entries down.
                osiListForClear = this.Operation.ScheduleInfoList;
                int clearIndex = 0;
                while (osiListForClear.JobScheduleInfoCount > clearIndex)
                {
                    if (osiListForClear.GetScheduleInfo(clearIndex).MachineCode == machine.Code)
                    {
                        this.Operation.ScheduleInfoList.RemoveScheduleInfoAt(clearIndex);
                    }
                    else
                    {
                        clearIndex++;
                    }
                }
                return AvailableTimeItemsTmp;
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForBoilerMachine", ex);
                }
                else
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForBoilerMachine", ex);
                }
            }
        }
        /// <summary>
        /// For each pre-requirement, walks its candidate list from the last element to the first,
        /// adding up how many units each candidate can make until the chunk quantity is covered.
        /// Candidates consumed whole are marked Used and listed in UsedCandidateJobList. The
        /// candidate that overshoots is drawn on proportionally and is not marked Used. For
        /// example, with a chunk of 100, if the last candidate makes 60 it is used whole; if the
        /// next makes 70, 130 &gt; 100, so it gives remaining * 40 / 70.
        /// </summary>
        private void FindUsedCandidateJobUsages(IOperation activeJobOperation, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqNearestCanjobUsageItemListDic, double ProducibleQuantity, List<CandidateUsageClass> UsedCandidateJobList, List<AvailableTimeClass> AvailableTimeItemsTmp)
        {
            try
            {
                foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> x in preReqNearestCanjobUsageItemListDic)
                {
                    double totalUsed = 0, usedQ = 0;
                    List<CandidateUsageClass> tmpCjuList = x.Value;
                    for (int i = tmpCjuList.Count - 1; i >= 0; i--)
                    {
                        usedQ = 0;
                        CandidateUsageClass cjuTmp = tmpCjuList[i];
                        double tmpActualProducibleQuantity = HowManyCanProduced(activeJobOperation, x.Key, cjuTmp.RemainingQuantity);
                        // An exact match consumes the candidate whole and ends the walk for this
                        // pre-requirement.
                        if (Utils.CompareValue(totalUsed + tmpActualProducibleQuantity, ProducibleQuantity) == 0)
                        {
                            usedQ = cjuTmp.RemainingQuantity;
                            cjuTmp.UsedQuantity += cjuTmp.RemainingQuantity;
                            cjuTmp.Used = true;
                            UsedCandidateJobList.Add(cjuTmp);
                            AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, cjuTmp, usedQ);
                            break;
                        }
                        else if (Utils.CompareValue(totalUsed + tmpActualProducibleQuantity, ProducibleQuantity) == 1)
                        {
                            // On overshoot, a candidate that can make nothing records no usage,
                            // and the walk still stops.
                            if (Utils.CompareValue(tmpActualProducibleQuantity, 0) == 1)
                            {
                                usedQ = (cjuTmp.RemainingQuantity * (ProducibleQuantity - totalUsed)) / tmpActualProducibleQuantity;
                                cjuTmp.UsedQuantity += usedQ;
                                AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, cjuTmp, usedQ);
                            }
                            break;
                        }
                        else
                        {
                            usedQ = cjuTmp.RemainingQuantity;
                            totalUsed += tmpActualProducibleQuantity;
                            cjuTmp.UsedQuantity += cjuTmp.RemainingQuantity;
                            cjuTmp.Used = true;
                            UsedCandidateJobList.Add(cjuTmp);
                            AddCandidateJobUsageToListAndFindMainAvtItem(AvailableTimeItemsTmp, cjuTmp, usedQ);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenecek operasyon ile ilgili ön ihtiyaçları karşılamak için aday işlerin hangi iş parçacıklarının kullanılacağının belirlenmesi işleminde hata", "FindUsedCandidateJobUsages", ex);
            }
        }

        /// <summary>
        /// Adds one usage record for the candidate to the first slice only, choosing the overload
        /// by candidate type. It also makes every slice's mainAvtItem the first slice. An empty
        /// list gets nothing, and a candidate type other than the three cases gets no record,
        /// though mainAvtItem is still set.
        /// </summary>
        private void AddCandidateJobUsageToListAndFindMainAvtItem(List<AvailableTimeClass> AvailableTimeItemsTmp, CandidateUsageClass cjuTmp, double tmpUsedQ)
        {
            for (int i = 0; i < AvailableTimeItemsTmp.Count; i++)
            {
                AvailableTimeClass avtItem = AvailableTimeItemsTmp.ElementAt(i);
                if (i == 0)
                {
                    switch (cjuTmp.CandidateType)
                    {
                        case TCandidateType.ctJob:
                            Utility.AddCandidateJobUsageToList(cjuTmp.CandidateJob, cjuTmp.CandidateJobOperation, cjuTmp.MachineCode, cjuTmp.UsingProcessorCount, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtItem.usedCandidates, cjuTmp.StartDateOrg, cjuTmp.EndDateOrg);
                            break;
                        case TCandidateType.ctInventoryOnHand:
                            Utility.AddCandidateJobUsageToList(cjuTmp.UsedProduct, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtItem.usedCandidates, cjuTmp.ReservedInventoryUsage);
                            break;
                        case TCandidateType.ctDocument:
                            Utility.AddCandidateJobUsageToList(cjuTmp.CandidateDocument, cjuTmp.StartDate, cjuTmp.EndDate, tmpUsedQ, avtItem.usedCandidates);
                            break;
                    }
                    avtItem.mainAvtItem = avtItem;
                }
                else
                {
                    avtItem.mainAvtItem = AvailableTimeItemsTmp.ElementAt<AvailableTimeClass>(0);
                }
            }
        }
    }
}
