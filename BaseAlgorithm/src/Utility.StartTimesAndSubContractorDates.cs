/*
 * Computes earliest-start limits and clash checks used while scheduling operations, plus weekly
 * subcontractor shipping dates. PrepareProdResourceList groups candidate operation-machine entries
 * (oprmi) by production-resource code into the shared prodResourceOprmiListHash.
 * findFirstMinStartTimesOverProdResourceItems later reads that hash, so the grouping must be built
 * first. Several methods push a later allowed start into other entries' value holders through
 * UpdateValue instead of returning it. The subcontractor helpers chain: a public Next/Prev
 * Departure/Arrival call picks a weekly logistic entry from the machine's list, turns it into a
 * concrete date, and moves that date to the start of the next available window. Most methods wrap
 * any failure in BaseAlgorithmException with a Turkish message, and those that start a profiler
 * stop it in finally, so it is closed on errors too.
 */
using System;
using System.Collections.Generic;
using Netsis.Schedule;
using ScheduleDataModel;
using System.Linq;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Re-evaluates whether the parent jobs feeding oprmi's job now meet their own
        /// prerequisites, and for each one that does, lets CheckPassivemachineToActive reconsider
        /// the machines recorded in PassiveMachineAndNewAvailabledatetimeDic. Only parents that are
        /// in JobList, have operations, and whose first operation is still unscheduled are
        /// examined.
        /// </summary>
        public static void FindParentsAndCheckPreRequriments(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo oprmi, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("FindParentsAndCheckPreRequriments", false);
                IParentsPreRequirementList preRequirementList = oprmi.Job.JobItem.ParentsPreRequirementList;
                for (int index = 0; index < preRequirementList.ParentsPreRequirementCount; index++)
                {
                    IPreRequirement iPreRequirement = preRequirementList.GetParentsPreRequirement(index);
                    if (iPreRequirement != null)
                    {
                        IJob iParentJob = iPreRequirement.PreRequirementList.Job;

                        Job parentJob = null;
                        // A parent missing from JobList leaves parentJob null, so it is skipped by
                        // the check below instead of raising an error.
                        JobList.TryGetValue(Utils.GetListKey(iParentJob), out parentJob);

                        if (parentJob != null && parentJob.OperationList.Count > 0)
                        {
                            // Only the entry at index 0 of OperationList is looked at; the
                            // parent's other operations are not checked here.
                            Operation lastOperationOfParentJob = parentJob.OperationList.ElementAt(0);
                            if (!lastOperationOfParentJob.OperationItem.IsScheduled)
                            {
                                if (lastOperationOfParentJob.siblingOprmiList.Count > 0)
                                {
                                    // Recomputes isPreRequirementDone across all siblings first,
                                    // because the next line reads the flag from the first sibling
                                    // only and needs it to be current.
                                    isPreRequirementDoneControl(lastOperationOfParentJob.siblingOprmiList, true);
                                    if (lastOperationOfParentJob.siblingOprmiList.ElementAt(0).isPreRequirementDone)
                                    {
                                        // Runs once per qualifying parent, so a job with several
                                        // ready parents triggers this check several times.
                                        CheckPassivemachineToActive(oprmi, lastOperationOfParentJob.OperationItem, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(@"Çizelgelenen iş işemrinin candidate olarak bulunduğu ön ihityacı karşılayıp karşılmadığının mevcut duruma göre tekrar hesaplanması işleminde hata", @"FindParentsAndCheckPreRequriments", ex);
            }
            finally
            {
                ProfilerStop("FindParentsAndCheckPreRequriments");
            }
        }

        /// <summary>
        /// When any can-not-be-produced-together rule exists, pushes back the earliest start of
        /// every unscheduled entry on any machine that oprmi's completion overlaps and that is
        /// incompatible with oprmi. The new start is oprmi's completion time. The value each such
        /// entry held before the push is kept in oprmi's updated dictionary, keyed by that entry.
        /// </summary>
        private static void UpdateCanNotProducedTogetherStartTime(List<Machine> MachineList, OperationProdResourceMachineInfo oprmi, Machine firstAvailableMachine)
        {
            try
            {
                ProfilerStart("UpdateCanNotProducedTogetherStartTime", false);
                if (AnyCanNotProducedTogetherRule)
                {
                    // Clearing first means the dictionary holds only the entries changed by this
                    // call.
                    oprmi.ClearCanProducibleTogetherOprmiDic();

                    foreach (Machine machine in MachineList)
                    {
                        foreach (OperationProdResourceMachineInfo otherOprmi in machine.OperationProdResourceMachineInfos)
                        {
                            // Compare returning 1 means CompletionTime is strictly later. With
                            // oprmi ending at 10:00, an entry that may start at 08:00 is affected,
                            // and one that may start at 10:00 is not.
                            if (DateTime.Compare(oprmi.CompletionTime, otherOprmi.MinStartTime) == 1 && !otherOprmi.Operation.IsScheduled)
                            {
                                if (!oprmi.CanProducedTogether(otherOprmi))
                                {
                                    // Records the value from before the update, so it must run
                                    // before UpdateValue on the next line.
                                    oprmi.AddToUpdatedCanProducibleTogetherOprmiDic(otherOprmi, otherOprmi.MinStartTimeForCanProducibleTogether.value);
                                    otherOprmi.MinStartTimeForCanProducibleTogether.UpdateValue(oprmi.CompletionTime, false);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(@"Aynı anda yapılamaz kuralı için işlerin başlayabileceği en erken zamanın bulunması işleminde hata", @"UpdateCanNotProducedTogetherStartTime", ex);
            }
            finally
            {
                ProfilerStop("UpdateCanNotProducedTogetherStartTime");
            }
        }

        /// <summary>
        /// Lets every entry on every machine compute its earliest start from its own production
        /// resources. It then runs the expiration check for each grouped resource that is not an
        /// employee and has a lifetime. The groups come from prodResourceOprmiListHash, so
        /// PrepareProdResourceList must already have filled it.
        /// </summary>
        public static void findFirstMinStartTimesOverProdResourceItems(List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("findFirstMinStartTimesOverProdResourceItems", false);
                foreach (Machine machine in MachineList)
                    foreach (OperationProdResourceMachineInfo oprmi in machine.OperationProdResourceMachineInfos)
                        oprmi.findFirstMinStartTimeOverProdResourceItems();

                // The expiration checks run after the per-entry pass, so they see start times
                // already derived from resources.
                foreach (ProdResource p in prodResourceOprmiListHash.Values)
                {
                    if (p.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && p.ProductionResourceInfo.HasLifetime)
                    {
                        CheckProductionResourceExpirationDate(p.ProdResourceCode, MachineList);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(@"Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", @"findFirstMinStartTimesOverProdResourceItems", ex);
            }
            finally
            {
                ProfilerStop("findFirstMinStartTimesOverProdResourceItems");
            }
        }

        /// <summary>
        /// For oven and boiler machines, finds the earliest point at which enough ready work has
        /// gathered to reach the machine's MinOccupancyRate, and delays that machine's
        /// occupancy-rate start to it. Example: with MinOccupancyRate 0.8 and ready entries using
        /// 0.3 and 0.6 of capacity in start order, the total reaches 0.9 at the second entry, so
        /// its MinStartTime becomes the limit.
        /// </summary>
        public static void findFirstMinStartTimesOverMinOccupancyRate(List<Machine> MachineList)
        {
            try
            {
                foreach (Machine machine in MachineList)
                {
                    if (machine.SampleMachine.Type == TMachineType.mtOven || machine.SampleMachine.Type == TMachineType.mtBoiler)
                    {
                        // Sorting by MinStartTime makes the capacity total grow in start order, so
                        // the chosen entry is the earliest one at which the threshold is met.
                        var oprmiList = machine.OperationProdResourceMachineInfos.OrderBy(p => p.MinStartTime).ToList();
                        double totalMinOccupancyRate = 0.0;
                        for (int i = 0; i < oprmiList.Count; i++)
                        {
                            var oprmi = oprmiList.ElementAt(i);
                            // Entries whose prerequisites are not done add nothing to the total
                            // and can never be the chosen entry.
                            if (oprmi.isPreRequirementDone)
                            {
                                totalMinOccupancyRate += GetCapacityUsageOnOvenOrBoiler(oprmi.ProductionOperationQuantity, machine.SampleMachine,
                                                                                        oprmi.Job.Product);
                                // Reaching the last index also triggers the update. A machine that
                                // never reaches the rate therefore takes the last entry's start,
                                // but only when that last entry is itself ready; otherwise nothing
                                // is updated.
                                if (i == oprmiList.Count - 1 || totalMinOccupancyRate >= machine.SampleMachine.MinOccupancyRate)
                                {
                                    // Updates every entry whose MachineItem.Machine matches the
                                    // chosen entry's, including entries whose prerequisites are
                                    // not yet done.
                                    var oprmiListOnMachine = oprmiList.Where(p => p.MachineItem.Machine == oprmi.MachineItem.Machine).ToList();
                                    foreach (var currentOprmi in oprmiListOnMachine)
                                    {
                                        currentOprmi.MinStartTimeForOvenOrBoilerMinOccupancyRate.UpdateValue(oprmi.MinStartTime, false);
                                    }
                                    // Stops at the first entry that triggers the update, so each
                                    // machine is updated at most once per call.
                                    break;
                                }
                            }
                        }
                    }
                }



            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(@"Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", @"findFirstMinStartTimesOverProdResourceItems", ex);
            }
        }

        /// <summary>
        /// Returns the share of the machine's batch capacity taken by the quantity, after
        /// converting the machine's ProductionQuantity with Utils.ConvertQuUnitToQuUnit1 for the
        /// product. Example: 50 over a converted capacity of 200 gives 0.25. A converted capacity
        /// of zero gives infinity or NaN from double division rather than an exception.
        /// </summary>
        private static double GetCapacityUsageOnOvenOrBoiler(double pProductionOperationQuantity, IMachine pMachine, IProduct pProduct)
        {
            return pProductionOperationQuantity / Utils.ConvertQuUnitToQuUnit1(pProduct, pMachine.ProductionQuantity, pMachine.ProductionQuantityUnit);
        }
        /// <summary>
        /// When ProdResourceControl is on, groups every sibling entry of every operation of every
        /// job by the code of each production resource it uses. The first entry seen for a code
        /// creates the ProdResource from that item's ProductionResourceInfo, and later entries are
        /// appended to its list. An entry using several resources appears in several groups, and
        /// one listing the same code twice is added twice.
        /// </summary>
        public static void PrepareProdResourceList(Dictionary<string, Job> JobList)
        {
            try
            {
                ProfilerStart("PrepareProdResourceList", true);
                if (ProdResourceControl)
                {
                    foreach (Job job in JobList.Values)
                    {
                        foreach (Operation operation in job.OperationList)
                            foreach (OperationProdResourceMachineInfo oprmi in operation.siblingOprmiList)
                                foreach (ProdResourceClass prc in oprmi.ProdResourceItems)
                                {
                                    if (prodResourceOprmiListHash.Contains(prc.ProdResourceCode))
                                        ((ProdResource)prodResourceOprmiListHash[prc.ProdResourceCode]).OperationProdResourceMachineInfos.Add(oprmi);
                                    else
                                    {
                                        ProdResource p = new ProdResource(prc.ProdResource.ProductionResourceInfo);
                                        p.OperationProdResourceMachineInfos.Add(oprmi);
                                        prodResourceOprmiListHash.Add(prc.ProdResourceCode, p);
                                    }
                                }
                    }


                }

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(@"Kaynaklar listesini oluşturma işleminde hata", @"PrepareProdResourceList", ex);
            }
            finally
            {
                ProfilerStop("PrepareProdResourceList");
            }
        }

        /// <summary>
        /// Tells whether the window from startDate to endDate on Machine clashes with a scheduled
        /// operation or leaves a production resource short, and sets BaseTime to the time from
        /// which the caller can retry. Machine clashes return at once. Resource shortages are all
        /// checked, and BaseTime ends as the value from the last resource that fell short. Every
        /// error, including those thrown inside, is rewrapped by the outer catch.
        /// </summary>
        public static bool IsItInScheduledJob(IMachine Machine, List<ProdResourceClass> ProdResourceItems, DateTime startDate, DateTime endDate, ref DateTime BaseTime)
        {
            try
            {
                bool isInScheduledJob = false;

                IOperation scheduledOperation = null;

                // First case: the operation after startDate overlaps the window if its first piece
                // on this machine starts no later than endDate; touching endDate exactly counts as
                // a clash.
                scheduledOperation = Machine.OperationAfterTime(startDate);
                if (scheduledOperation != null)
                {
                    IJobScheduleInfo jsi = Utils.GetFirstScheduleInfoOnMachine(scheduledOperation.ScheduleInfoList, Machine.Code, true);
                    if (jsi != null && jsi.StartDateForAvailability <= endDate)
                    {
                        isInScheduledJob = true;
                        // The retry time is the end of that operation's last piece on this
                        // machine, falling back to the operation's CompletionTime when no piece is
                        // found.
                        jsi = Utils.GetLastScheduleInfoOnMachine(scheduledOperation.ScheduleInfoList, Machine.Code, true);
                        if (jsi != null)
                            BaseTime = jsi.EndDateForAvailability;
                        else
                            BaseTime = scheduledOperation.CompletionTime;
                        return isInScheduledJob;
                    }
                }

                // Second case: the operation before endDate reaches into the window if its last
                // piece on this machine ends after startDate; ending exactly at startDate is not a
                // clash.
                scheduledOperation = Machine.OperationBeforeTime(endDate);
                if (scheduledOperation != null)
                {
                    IJobScheduleInfo jsi = Utils.GetLastScheduleInfoOnMachine(scheduledOperation.ScheduleInfoList, Machine.Code, true);
                    if (jsi != null && jsi.EndDateForAvailability > startDate)
                    {
                        isInScheduledJob = true;
                        BaseTime = jsi.EndDateForAvailability;
                        return isInScheduledJob;
                    }
                }

                if (ProdResourceItems != null)
                    foreach (ProdResourceClass prc in ProdResourceItems)
                    {
                        // A resource is short when fewer than RequiredProdResourceCount units are
                        // free over the window. The retry time then comes from that resource's
                        // availability list for the required count.
                        if (prc.ProdResource.HowManyAvailableBetween(startDate, endDate) < prc.RequiredProdResourceCount)
                        {
                            IAvailableTimeList atl = prc.ProdResource.AvailableTimesForQuantity(prc.RequiredProdResourceCount);
                            if (atl != null)
                            {
                                IAvailableTime at = atl.GetNextAvailableTimeAfterTime(startDate);
                                if (at != null)
                                {
                                    // Walks forward window by window until one ends at or after
                                    // endDate. Example with endDate 12:00: if the first window
                                    // returned is 09:00-11:00, it ends too early, so the next
                                    // window after 11:00 is fetched; if that is 13:00-18:00, the
                                    // walk stops and BaseTime is 13:00. Running out of windows
                                    // raises an error naming the resource and the last end time.
                                    while (DateTime.Compare(at.EndTime, endDate) == -1)
                                    {
                                        DateTime previousEndTime = at.EndTime;
                                        at = atl.GetNextAvailableTimeAfterTime(at.EndTime);
                                        if (at == null)
                                            throw new BaseAlgorithmException(prc.ProdResource.ProductionResourceInfo.Name + @" kaynağı için " + previousEndTime.ToString() + @" tarihinden sonraki uygunluk zamanının bulunması işleminde hata", @"IsItInScheduledJob");
                                    }
                                    isInScheduledJob = true;
                                    BaseTime = at.StartTime;
                                }
                                else
                                    throw new BaseAlgorithmException(prc.ProdResource.ProductionResourceInfo.Name + @" kaynağı için " + startDate.ToString() + @" tarihinden sonraki uygunluk zamanının bulunması işleminde hata", @"IsItInScheduledJob");
                            }
                            else
                                throw new BaseAlgorithmException(prc.ProdResource.ProductionResourceInfo.Name + @" kaynağının uygunluk zamanlarının oluşturulması işleminde hata", @"IsItInScheduledJob");
                        }
                    }

                return isInScheduledJob;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(startDate.ToString() + @" ile " + endDate.ToString() + @" zamanları mevcut çizelgelenmiş bir işin arasında olup olmadığı kontrolu sırasında hata", @"AnyScheduledJobBeetwenDatetimes", ex);
            }
        }

        /// <summary>
        /// A looser variant of IsItInScheduledJob. It reports a machine clash only when the last
        /// piece on this machine of the operation after startDate ends before endDate, and it does
        /// not look at operations before endDate. For a short resource, it sets BaseTime to the
        /// start of the first available window after startDate, without walking past endDate.
        /// </summary>
        public static bool AnyScheduledJobBeetwenDatetimes(IMachine Machine, List<ProdResourceClass> ProdResourceItems, DateTime startDate, DateTime endDate, ref DateTime BaseTime)
        {
            try
            {
                bool isInScheduledJob = false;

                IOperation scheduledOperation = null;
                scheduledOperation = Machine.OperationAfterTime(startDate);
                if (scheduledOperation != null)
                {
                    IJobScheduleInfo jsi = Utils.GetLastScheduleInfoOnMachine(scheduledOperation.ScheduleInfoList, Machine.Code, true);
                    // The comparison is strict, so a piece ending exactly at endDate is not
                    // counted.
                    if (jsi != null && jsi.EndDateForAvailability < endDate)
                    {
                        isInScheduledJob = true;
                        BaseTime = jsi.EndDateForAvailability;
                        return isInScheduledJob;
                    }
                }

                if (ProdResourceItems != null)
                    foreach (ProdResourceClass prc in ProdResourceItems)
                    {
                        // As in IsItInScheduledJob, each later short resource overwrites BaseTime,
                        // so the last one wins.
                        if (prc.ProdResource.HowManyAvailableBetween(startDate, endDate) < prc.RequiredProdResourceCount)
                        {
                            IAvailableTimeList atl = prc.ProdResource.AvailableTimesForQuantity(prc.RequiredProdResourceCount);
                            if (atl != null)
                            {
                                IAvailableTime at = atl.GetNextAvailableTimeAfterTime(startDate);
                                if (at != null)
                                {
                                    isInScheduledJob = true;
                                    BaseTime = at.StartTime;
                                }
                                else
                                    throw new BaseAlgorithmException(prc.ProdResource.ProductionResourceInfo.Name + @" kaynağı için " + startDate.ToString() + @" tarihinden sonraki uygunluk zamanının bulunması işleminde hata", @"AnyScheduledJobBeetwenDatetimes");
                            }
                            else
                                throw new BaseAlgorithmException(prc.ProdResource.ProductionResourceInfo.Name + @" kaynağının uygunluk zamanlarının oluşturulması işleminde hata", @"AnyScheduledJobBeetwenDatetimes");
                        }
                    }

                return isInScheduledJob;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(startDate.ToString() + @" ile " + endDate.ToString() + @" zamanların arasında mevcut çizelgelenmiş bir işin olup olmadığı kontrolu sırasında hata", @"AnyScheduledJobBeetwenDatetimes", ex);
            }
        }

        /// <summary>
        /// Next shipment date to the subcontractor after pDate: takes the forward entry from the
        /// machine's departure list and resolves it with GetNextDateOfSubContractor.
        /// </summary>
        public static DateTime GetNextDepartureDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetNextDateOfSubContractor(pMachine, pAvailableTimeList, pDate, NextDepartureSubContractorLogisticAfterTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından sonraki fasona gönderim tarihinin bulunması sırasında hata", @"GetNextDepartureDateOfSubContractor", ex);
            }
        }

        /// <summary>
        /// Same as the departure version, but reads the machine's arrival list, giving the next
        /// return date from the subcontractor.
        /// </summary>
        public static DateTime GetNextArrivalDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetNextDateOfSubContractor(pMachine, pAvailableTimeList, pDate, NextArrivalSubContractorLogisticAfterTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından sonraki ürünlerin fasondan dönüş tarihinin bulunması sırasında hata", @"GetNextArrivalDateOfSubContractor", ex);
            }
        }

        /// <summary>
        /// Previous shipment date: takes the entry before pDate from the departure list and
        /// resolves it with GetPrevDateOfSubContractor.
        /// </summary>
        public static DateTime GetPrevDepartureDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetPrevDateOfSubContractor(pMachine, pAvailableTimeList, pDate, PrevDepartureSubContractorLogisticBeforeTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından önceki fasona ürün gönderim tarihinin bulunması sırasında hata", @"GetPrevDepartureDateOfSubContractor", ex);
            }
        }

        /// <summary>
        /// Previous return date: takes the entry before pDate from the arrival list and resolves it
        /// with GetPrevDateOfSubContractor.
        /// </summary>
        public static DateTime GetPrevArrivalDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetPrevDateOfSubContractor(pMachine, pAvailableTimeList, pDate, PrevArrivalSubContractorLogisticBeforeTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından önceki ürünlerin fasondan dönüş tarihinin bulunması sırasında hata", @"GetPrevArrivalDateOfSubContractor", ex);
            }
        }

        /// <summary>
        /// Turns the logistic entry into its concrete date on or after pDate, then moves that date
        /// to the start of the next available window in pAvailableTimeList. If no window follows,
        /// the logistic date itself is returned.
        /// </summary>
        private static DateTime GetNextDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate, ISubcontractorLogistic nextSubContractorLogistic)
        {
            DateTime batchDate = pDate;

            batchDate = GetDateFromSubContractorLogisticAfterTime(nextSubContractorLogistic, pDate);

            IAvailableTime at = pAvailableTimeList.GetNextAvailableTimeAfterTime(batchDate);

            if (at != null)
                return at.StartTime;
            else
                return batchDate;
        }

        /// <summary>
        /// Turns the logistic entry into its concrete date before or at pDate, then still looks up
        /// the next available window after that date. The result can therefore be later than the
        /// logistic date; with no window, the logistic date is returned unchanged.
        /// </summary>
        private static DateTime GetPrevDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate, ISubcontractorLogistic preSubContractorLogistic)
        {
            DateTime batchDate = pDate;

            batchDate = GetDateFromSubContractorLogisticBeforeTime(preSubContractorLogistic, pDate);

            IAvailableTime at = pAvailableTimeList.GetNextAvailableTimeAfterTime(batchDate);

            if (at != null)
                return at.StartTime;
            else
                return batchDate;
        }

        /// <summary>
        /// Converts a weekly logistic entry (day number, time of day, week offset) into a concrete
        /// date. The day number is compared with .NET's DayOfWeek, where Sunday is 0. A null entry
        /// returns pDate unchanged.
        /// </summary>
        public static DateTime GetDateFromSubContractorLogisticAfterTime(ISubcontractorLogistic nextDepartureSubContractorLogistic, DateTime pDate)
        {
            DateTime batchDate = pDate;
            if (nextDepartureSubContractorLogistic != null)
            {
                // This week's day is used when the entry's day is later in the week, or when it is
                // the same day and either WeekIndex is 0 with the entry's time at or after pDate's
                // time, or WeekIndex is above 0 whatever the time. Example: pDate Wednesday 14:00
                // with an entry for Friday 09:00 gives Friday 09:00, two days later.
                if (nextDepartureSubContractorLogistic.DayOfWeek > (int)pDate.DayOfWeek ||
                    (nextDepartureSubContractorLogistic.DayOfWeek == (int)pDate.DayOfWeek && ((nextDepartureSubContractorLogistic.WeekIndex == 0 && TimeSpan.Compare(nextDepartureSubContractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) > -1) || nextDepartureSubContractorLogistic.WeekIndex > 0)))
                {
                    batchDate = pDate.AddDays(nextDepartureSubContractorLogistic.DayOfWeek - (int)pDate.DayOfWeek);
                    batchDate = batchDate.Date + nextDepartureSubContractorLogistic.Time.TimeOfDay;
                }
                else
                {
                    // Otherwise the day is taken from next week. An entry for Monday 10:00 against
                    // Wednesday 14:00 adds 1 + 7 - 3 = 5 days, giving next Monday 10:00; the same
                    // day at an earlier time adds 7.
                    batchDate = pDate.AddDays(nextDepartureSubContractorLogistic.DayOfWeek + 7 - (int)pDate.DayOfWeek);
                    batchDate = batchDate.Date + nextDepartureSubContractorLogistic.Time.TimeOfDay;
                }
            }
            // WeekIndex then shifts the result by whole weeks; for example, WeekIndex 1 moves next
            // Monday to the Monday after.
            return nextDepartureSubContractorLogistic != null ? batchDate.AddDays(nextDepartureSubContractorLogistic.WeekIndex * 7) : batchDate;
        }
        /// <summary>
        /// Finds the logistic date before pDate by taking the forward date and stepping back one
        /// week, unless the forward date equals pDate exactly. Example with WeekIndex 0: pDate
        /// Wednesday 14:00 and an entry for Monday 10:00 give next Monday, then this Monday 10:00.
        /// A null entry yields pDate, because the forward date equals it.
        /// </summary>
        public static DateTime GetDateFromSubContractorLogisticBeforeTime(ISubcontractorLogistic prevDepartureSubContractorLogistic, DateTime pDate)
        {
            DateTime batchDate = pDate;
            DateTime tempDate = GetDateFromSubContractorLogisticAfterTime(prevDepartureSubContractorLogistic, pDate);

            if (DateTime.Compare(tempDate, pDate) == 0)
                batchDate = tempDate;
            else
                batchDate = tempDate.AddDays(-7);

            return prevDepartureSubContractorLogistic != null ? batchDate.AddDays(prevDepartureSubContractorLogistic.WeekIndex * 7) : batchDate;
        }

        /// <summary>
        /// Forward search over the machine's departure list.
        /// </summary>
        public static ISubcontractorLogistic NextDepartureSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return NextSubContractorLogisticAfterTime(pMachine, pDate, pMachine.GetDepatureSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından sonrası için fasondan gidiş lojistik planının bulunması sırasında hata", @"NextDepartureSubContractorLogisticAfterTime", ex);
            }
        }

        /// <summary>
        /// Backward search over the machine's arrival list.
        /// </summary>
        public static ISubcontractorLogistic PrevArrivalSubContractorLogisticBeforeTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return PrevSubContractorLogistisBeforeTime(pMachine, pDate, pMachine.GetArrivalSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından öncesi için fasondan gidiş lojistik planının bulunması sırasında hata", @"PrevArrivalSubContractorLogisticBeforeTime", ex);
            }
        }

        /// <summary>
        /// Forward search over the machine's arrival list.
        /// </summary>
        public static ISubcontractorLogistic NextArrivalSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return NextSubContractorLogisticAfterTime(pMachine, pDate, pMachine.GetArrivalSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından sonrası için fasondan dönüş lojistik planının bulunması sırasında hata", @"NextArrivalSubContractorLogisticAfterTime", ex);
            }
        }

        /// <summary>
        /// Backward search over the machine's departure list.
        /// </summary>
        public static ISubcontractorLogistic PrevDepartureSubContractorLogisticBeforeTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return PrevSubContractorLogistisBeforeTime(pMachine, pDate, pMachine.GetDepatureSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından öncesi için fasondan dönüş lojistik planının bulunması sırasında hata", @"PrevDepartureSubContractorLogisticBeforeTime", ex);
            }
        }

        /// <summary>
        /// Returns the first entry, in list order, whose day is later in the week than pDate's, or
        /// that falls on the same day at or after pDate's time. When none qualifies, it wraps to
        /// entry 0, which is the earliest of next week only if the list is ordered by day and time.
        /// Example: entries Monday 08:00 and Thursday 08:00 with pDate Friday give Monday. A null
        /// list throws; an empty list returns null.
        /// </summary>
        private static ISubcontractorLogistic NextSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate, ISubcontractorLogisticList SubcontractorLogisticList)
        {
            try
            {
                if (SubcontractorLogisticList != null)
                {
                    for (int i = 0; i < SubcontractorLogisticList.SubcontractorLogisticCount; i++)
                    {
                        ISubcontractorLogistic scl = SubcontractorLogisticList.GetSubcontractorLogistic(i);
                        if (scl.DayOfWeek > (int)pDate.DayOfWeek ||
                            (scl.DayOfWeek == (int)pDate.DayOfWeek && TimeSpan.Compare(scl.Time.TimeOfDay, pDate.TimeOfDay) > -1))
                            return scl;
                        else
                            if (i == SubcontractorLogisticList.SubcontractorLogisticCount - 1)
                            {
                                scl = SubcontractorLogisticList.GetSubcontractorLogistic(0);
                                return scl;
                            }
                    }
                }
                else
                    throw new BaseAlgorithmException(pMachine.MachineInfo.Code + @" makinesi fason lojistik planını bulunamadı", @"NextSubContractorLogisticAfterTime");

                return null;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından sonrası için fason lojistik planının bulunması sırasında hata", @"NextSubContractorLogisticAfterTime", ex);
            }
        }

        /// <summary>
        /// Returns the entry just before the first one that falls strictly after pDate within the
        /// week. If the very first entry is already after pDate, it wraps to the last entry; if no
        /// entry is after pDate, it also returns the last one. Example with entries Monday 08:00
        /// and Thursday 08:00: pDate Tuesday gives Monday, and pDate Thursday 08:00 gives Thursday.
        /// A null list throws; an empty list returns null.
        /// </summary>
        private static ISubcontractorLogistic PrevSubContractorLogistisBeforeTime(IMachine pMachine, DateTime pDate, ISubcontractorLogisticList SubcontractorLogisticList)
        {
            try
            {
                if (SubcontractorLogisticList != null)
                {
                    for (int i = 0; i < SubcontractorLogisticList.SubcontractorLogisticCount; i++)
                    {
                        ISubcontractorLogistic scl = SubcontractorLogisticList.GetSubcontractorLogistic(i);
                        // Unlike the forward search, an equal time does not count as after, so an
                        // entry at exactly pDate is returned by both searches.
                        if (scl.DayOfWeek > (int)pDate.DayOfWeek ||
                            (scl.DayOfWeek == (int)pDate.DayOfWeek && TimeSpan.Compare(scl.Time.TimeOfDay, pDate.TimeOfDay) == 1))
                        {
                            if (i > 0)
                            {
                                scl = SubcontractorLogisticList.GetSubcontractorLogistic(i - 1);
                                return scl;
                            }
                            else
                            {
                                scl = SubcontractorLogisticList.GetSubcontractorLogistic(SubcontractorLogisticList.SubcontractorLogisticCount - 1);
                                return scl;
                            }
                        }
                        else
                            if (i == SubcontractorLogisticList.SubcontractorLogisticCount - 1)
                                return scl;
                    }
                }
                else
                    throw new BaseAlgorithmException(pMachine.MachineInfo.Code + @" makinesi fason lojistik planını bulunamadı", @"PrevSubContractorLogistisBeforeTime");

                return null;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + @" zamanından öncesi için fason lojistik planının bulunması sırasında hata", @"PrevSubContractorLogistisBeforeTime", ex);
            }
        }

        /// <summary>
        /// Splits ProducibleQuantity over the available windows. Every window but the last sets its
        /// own share from runTimeAsSecond, and the last takes whatever remains, so the shares
        /// always add up to ProducibleQuantity. A single window receives the whole quantity, and an
        /// empty list is left untouched.
        /// </summary>
        public static void setAvailableTimesQuantities(List<AvailableTimeClass> AvailableTimeItems, double runTimeAsSecond, double ProducibleQuantity)
        {
            try
            {
                ProfilerStart("setAvailableTimesQuantities", false);
                if (AvailableTimeItems.Count > 0)
                {
                    double sumQuantity = 0d;
                    for (int i = 0; i < AvailableTimeItems.Count - 1; i++)
                    {
                        AvailableTimeClass atc = AvailableTimeItems[i];
                        atc.SetQuantity(runTimeAsSecond, ProducibleQuantity);
                        sumQuantity += atc.Quantity;
                    }
                    // Assigning the remainder instead of calling SetQuantity absorbs rounding from
                    // the earlier shares. Example: 100 with the first two windows set to 33.3 each
                    // leaves 33.4 for the last.
                    AvailableTimeItems.Last().Quantity = ProducibleQuantity - sumQuantity;
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(@"Uygunluk zamanlarda çizelgelenecek miktarı hesaplama işleminde hata", @"setAvailableTimesQuantities", ex);
            }
            finally
            {
                ProfilerStop("setAvailableTimesQuantities");
            }
        }

    }
}
