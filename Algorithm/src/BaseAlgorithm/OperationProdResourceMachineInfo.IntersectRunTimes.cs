/*
 * Finds and books time on a machine together with the production resources it needs.
 * IntersectAvailableTimeOfMachineAndProdResources does the core work. From a base time it takes
 * the machine's next free slot and narrows it by each resource's free time, or by an employee
 * group's span. Whenever a resource does not overlap, it starts again later, up to a day limit.
 * The FindIntersect methods call it repeatedly until the slices cover the run time, then cut the
 * surplus off the last slice and set quantities; the oven and boiler variants split the quantity
 * into machine-load batches and record each slice through AddNewScheduleInfo, replacing the last
 * record after the cut. Two private checks test a time window against jobs already on the sample
 * machine and against resource shortages, and return a later BaseTime to retry from.
 */
namespace BaseAlgorithm
{
    using Netsis.Schedule;
    using ScheduleDataModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// Reports whether the window from pStartTime to pEndTime is blocked, by a job on the
        /// sample machine or by a resource that is short. On true, BaseTime is moved to a time a
        /// retry could start from. On false, BaseTime is left as passed in.
        /// </summary>
        private bool AnyScheduledJobBeetwenDatetimes(DateTime pStartTime, DateTime pEndTime, ref DateTime BaseTime)
        {
            try
            {
                // Start and stop are paired through try/finally, so the profiler entry is closed
                // on the early return and on any throw.
                Utility.ProfilerStart("AnyScheduledJobBeetwenDatetimes");
                bool flag = false;

                // Only the next job after the window start on the sample machine is looked at;
                // earlier jobs are not considered by this check.
                IOperation operationAfterTime = this.AvailableMachine.SampleMachine.OperationAfterTime(pStartTime);
                if (operationAfterTime != null)
                {
                    IJobScheduleInfo lastScheduleInfoOnMachine = Utils.GetLastScheduleInfoOnMachine(operationAfterTime.ScheduleInfoList, this.AvailableMachine.SampleMachine.Code, true);
                    // Only a job whose availability end falls before pEndTime counts as blocking
                    // here, and BaseTime jumps to that end. A job ending at or after pEndTime
                    // falls through to the resource checks instead.
                    if ((lastScheduleInfoOnMachine != null) && (lastScheduleInfoOnMachine.EndDateForAvailability < pEndTime))
                    {
                        flag = true;
                        BaseTime = lastScheduleInfoOnMachine.EndDateForAvailability;
                        return flag;
                    }
                }
                // A null resource list skips the resource checks entirely, so only the machine
                // test above can give true.
                if (this.ProdResourceItems != null)
                {
                    foreach (ProdResourceClass class2 in this.ProdResourceItems)
                    {

                        // When an employee group is set, employee resources are skipped here,
                        // because IntersectAvailableTimeOfMachineAndProdResources handles them
                        // through the group's spans.
                        if ((this.Group == null) || (class2.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee))
                        {
                            // A resource counts as short when fewer units than
                            // RequiredProdResourceCount are free over the whole window.
                            if (class2.ProdResource.HowManyAvailableBetween(pStartTime, pEndTime) < class2.RequiredProdResourceCount)
                            {
                                // The slot list is built for the required count, so a slot found
                                // in it can hold the full requirement.
                                IAvailableTimeList availableTimesForQuantity = class2.ProdResource.AvailableTimesForQuantity(class2.RequiredProdResourceCount);
                                if (availableTimesForQuantity != null)
                                {
                                    IAvailableTime time2 = availableTimesForQuantity.GetNextAvailableTimeAfterTime(pStartTime);
                                    if (time2 != null)
                                    {
                                        flag = true;
                                        // There is no return here, so the loop carries on and a
                                        // later short resource overwrites BaseTime. The last short
                                        // resource in list order decides the retry time, not the
                                        // earliest or latest slot.
                                        BaseTime = time2.StartTime;
                                    }
                                    else
                                    {
                                        // A short resource with no slot after the window start is
                                        // a hard error rather than a false result.
                                        throw new BaseAlgorithmException(class2.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pStartTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
                                    }


                                }
                                else
                                {
                                    throw new BaseAlgorithmException(class2.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
                                }
                            }

                        }
                    }
                }
                // False means the machine test did not trigger and no checked resource is short
                // over the window.
                return flag;
            }
            finally
            {
                Utility.ProfilerStop("AnyScheduledJobBeetwenDatetimes");
            }
        }



        /// <summary>
        /// A fuller overlap test than AnyScheduledJobBeetwenDatetimes. It checks the machine job
        /// after the window start, then the job before the window end, then resource shortages, and
        /// returns at the first machine overlap. On true, BaseTime is where a retry should start;
        /// on false, it is unchanged.
        /// </summary>
        private bool IsItInScheduledJob(DateTime pStartTime, DateTime pEndTime, ref DateTime BaseTime)
        {
            try
            {
                Utility.ProfilerStart("IsItInScheduledJob");
                bool flag = false;

                IOperation iOperationAfter = null;
                IOperation iOperationBefore = null;

                iOperationAfter = this.AvailableMachine.SampleMachine.OperationAfterTime(pStartTime);
                if (iOperationAfter != null)
                {
                    // Records are taken per machine, so parts of the same operation run on other
                    // machines do not count as overlap.
                    IJobScheduleInfoList jobScheduleInfoList = iOperationAfter.GetMachineBasedScheduleInfoList(this.AvailableMachine.SampleMachine.Code);


                    if (jobScheduleInfoList != null)
                    {
                        IJobScheduleInfo lastItem = Utils.GetFirstScheduleInfoOnMachine(jobScheduleInfoList, this.AvailableMachine.SampleMachine.Code, true);
                        // The next job's first record starting at or before pEndTime means that
                        // job reaches into the window.
                        if ((lastItem != null) && (lastItem.StartDateForAvailability <= pEndTime))
                        {
                            flag = true;
                            // The retry point is set past the whole job. It is taken from the last
                            // record in its full ScheduleInfoList, and CompletionTime is used when
                            // no record for this machine exists.
                            lastItem = Utils.GetLastScheduleInfoOnMachine(iOperationAfter.ScheduleInfoList, this.AvailableMachine.SampleMachine.Code, true);
                            if (lastItem != null)
                            {
                                BaseTime = lastItem.EndDateForAvailability;
                            }
                            else
                            {
                                BaseTime = iOperationAfter.CompletionTime;
                            }
                            return flag;
                        }
                    }
                }

                // Reached only when the job after the start does not overlap. It catches a job
                // that started before the window and is still running inside it.
                iOperationBefore = this.AvailableMachine.SampleMachine.OperationBeforeTime(pEndTime);
                if (iOperationBefore != null)
                {
                    IJobScheduleInfoList jobScheduleInfoList = iOperationBefore.GetMachineBasedScheduleInfoList(this.AvailableMachine.SampleMachine.Code);
                    if (jobScheduleInfoList != null)
                    {
                        IJobScheduleInfo lastItem = Utils.GetLastScheduleInfoOnMachine(jobScheduleInfoList, this.AvailableMachine.SampleMachine.Code, true);
                        // A job whose last record ends after pStartTime overlaps. For example, a
                        // window of 10:00-12:00 and a job ending at 10:30 give true with BaseTime
                        // 10:30.
                        if (lastItem.EndDateForAvailability > pStartTime)
                        {
                            flag = true;
                            BaseTime = lastItem.EndDateForAvailability;
                            return flag;
                        }
                    }

                }

                if (this.ProdResourceItems != null)
                {
                    foreach (ProdResourceClass class2 in this.ProdResourceItems)
                    {
                        if ((this.Group == null) || (class2.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee))
                        {
                            // The same shortage test as the other check, but the retry point must
                            // leave room for the whole window, not just the next free slot.
                            if (class2.ProdResource.HowManyAvailableBetween(pStartTime, pEndTime) < class2.RequiredProdResourceCount)
                            {
                                IAvailableTimeList availableTimesForQuantity = class2.ProdResource.AvailableTimesForQuantity(class2.RequiredProdResourceCount);
                                if (availableTimesForQuantity != null)
                                {
                                    IAvailableTime item = availableTimesForQuantity.GetNextAvailableTimeAfterTime(pStartTime);
                                    if (item != null)
                                    {
                                        // Walks forward slot by slot until one ends at or after
                                        // pEndTime. For a 10:00-12:00 window, with slots returned
                                        // as 09:00-11:00 and then 13:00-18:00, the first ends
                                        // before 12:00, the next ends after it, and BaseTime
                                        // becomes 13:00.
                                        while (DateTime.Compare(item.EndTime, pEndTime) < 0)
                                        {
                                            DateTime previousEndTime = item.EndTime;
                                            // Each step searches from the previous slot's end, so
                                            // the walk moves forward and throws once the list runs
                                            // out.
                                            item = availableTimesForQuantity.GetNextAvailableTimeAfterTime(previousEndTime);
                                            if (item == null)
                                            {
                                                throw new BaseAlgorithmException(class2.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + previousEndTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");

                                            }


                                        }

                                        // The loop goes on after this, so the last short resource
                                        // in list order decides BaseTime.
                                        flag = true;
                                        BaseTime = item.StartTime;
                                    }
                                    else
                                    {
                                        throw new BaseAlgorithmException(class2.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pStartTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");

                                    }
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(class2.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "IsItInScheduledJob");
                                }

                            }

                        }
                    }
                }
                return flag;
            }
            finally
            {
                Utility.ProfilerStop("IsItInScheduledJob");
            }
        }




        /// <summary>
        /// Collects common machine and resource slices from BaseTime until their lengths reach
        /// RunTimeAsMilliSecond. It then cuts the surplus off the last slice and sets slice
        /// quantities. BaseTime is only read here.
        /// </summary>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForSubContractor(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {

            List<AvailableTimeClass> atList = new List<AvailableTimeClass>();
            double dSpanTotal = 0;
            DateTime dtNext = BaseTime;
            // A run time of zero or less skips the loop, leaves the list empty and leads to the
            // exception below. A null or empty slice throws at once, so the loop cannot spin
            // without progress.
            while (dSpanTotal < RunTimeAsMilliSecond)
            {

                AvailableTimeClass avtItem;


                // Each search starts at the end of the previous slice, so the slices come back in
                // time order.
                avtItem = IntersectAvailableTimeOfMachineAndProdResources(dtNext, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    if (atList.Count > 0)
                    {
                        dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;
                        atList.Add(avtItem);
                        dtNext = avtItem.EndTime;
                    }
                    else
                    {
                        dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;
                        atList.Add(avtItem);
                        dtNext = avtItem.EndTime;
                    }
                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSubContractor");
                }


            }

            // Only a run time of zero or less reaches the else branch, because any slice that is
            // missing or empty has already thrown inside the loop.
            if (atList.Count > 0)
            {
                AvailableTimeClass item = atList.Last();

                // Moves the last slice's end back by the overshoot. With a run of 5 hours and
                // slices of 3 and 4 hours, the total is 7 hours, so the last end moves back 2
                // hours and the slices sum to exactly 5 hours.
                item.EndTime = item.EndTime.AddMilliseconds((-1) * (dSpanTotal - RunTimeAsMilliSecond));
                // This runs only after the cut, so the list it receives already sums to the run
                // time.
                Utility.setAvailableTimesQuantities(atList, RunTimeAsMilliSecond, Quantity);

                return atList;
            }
            else
            {
                throw new BaseAlgorithmException(RunTimeAsMilliSecond + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSubContractor");
            }
        }



        /// <summary>
        /// Builds the slices like the subcontractor variant, then splits the run time into two
        /// parts and lets each scheduled slice set its quantity from those parts and from the share
        /// of the second part that is still left.
        /// </summary>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType, bool forFirstPartOfContinuousFlag)
        {

            List<AvailableTimeClass> atList = new List<AvailableTimeClass>();
            double dSpanTotal = 0;
            DateTime dtNext = BaseTime;
            while (dSpanTotal < RunTimeAsMilliSecond)
            {

                AvailableTimeClass avtItem;


                // As in the other variants, a slice that is missing or has zero length throws at
                // once, so every pass of the loop adds positive time.
                avtItem = IntersectAvailableTimeOfMachineAndProdResources(dtNext, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;
                    atList.Add(avtItem);
                    dtNext = avtItem.EndTime;
                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine");
                }


            }

            if (atList.Count > 0)
            {

                double dFirstpart = 0;
                double dSecondpart = 0;
                AvailableTimeClass item = atList.Last();


                // The cut happens before the split below, so the last slice's shortened length is
                // the one counted against the second part.
                item.EndTime = item.EndTime.AddMilliseconds((-1) * (dSpanTotal - RunTimeAsMilliSecond));


                // dFirstpart comes from the Utils helper for this job, operation, machine and
                // quantity, and forFirstPartOfContinuousFlag is passed through. The rest of the
                // run time is taken as the second part.
                dFirstpart = Utils.GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(Job.JobItem, this.Operation, MachineItem.Machine, Quantity, forFirstPartOfContinuousFlag);
                dSecondpart = RunTimeAsMilliSecond - dFirstpart;

                // Tracks how much of the second part is still uncovered as the slices are visited
                // in time order.
                double dSecondPartLeftover = dSecondpart;

                foreach (AvailableTimeClass avt in atList)
                {
                    // Only slices of the plain schedule type get a quantity from SetQuantity2, and
                    // the leftover only shrinks on those slices.
                    if (avt.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                    {

                        double dMachineProductionQuantity = Utils.GetQuantityAsMachineProductionQuantityUnit(this.Job.Product, MachineItem.Machine, 1);

                        avt.SetQuantity2(dFirstpart, dSecondpart, Quantity, forFirstPartOfContinuousFlag, dSecondPartLeftover, dMachineProductionQuantity);
                        // The leftover is floored at zero. With a 10-hour run and a 4-hour first
                        // part, the second part is 6 hours. Slices of 5 and 5 hours see 6 hours,
                        // then 1 hour, after which max(0, 1 - 5) gives 0.
                        dSecondPartLeftover = Math.Max(0, dSecondPartLeftover - avt.TotalMilliSeconds);
                    }
                    else
                    {
                        // Slices of any other schedule type carry no quantity.
                        avt.Quantity = 0;
                    }
                }
                return atList;
            }
            else
            {
                throw new BaseAlgorithmException(RunTimeAsMilliSecond + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine");
            }
        }

        /// <summary>
        /// Splits Quantity into batches of one machine load each. Every batch gets its own run of
        /// RunTimeAsMilliSecond, built from one or more slices, and every slice is also written to
        /// the operation through AddNewScheduleInfo, so the schedule and the returned list grow
        /// together.
        /// </summary>
        private List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForOvenMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> atList = new List<AvailableTimeClass>();
            double dSpanTotal = 0;
            DateTime dtNext = BaseTime;
            // Machine capacity, passed through Utils.ConvertQuUnitToQuUnit1, serves as the 100
            // percent base for the batch arithmetic below.
            double dMachinePrdQty1 = Utils.ConvertQuUnitToQuUnit1(this.Job.Product, this.MachineItem.Machine.ProductionQuantity, this.MachineItem.Machine.ProductionQuantityUnit);
            // The order size as a percentage of one load. A capacity of 200 and a Quantity of 500
            // give 250.
            double dOrderQtyPercentAsMach = (100 * Quantity) / dMachinePrdQty1;

            double dQtyAsPercentAsMach = 0;
            double dQtyAsMach = Quantity;


            // The part of Quantity not yet assigned to a batch. The batch that overshoots the
            // target takes all of it.
            double dRestOfQty = Quantity;



            // One pass per batch. With a target of 250 and slices of 100 percent each, the running
            // total goes 100, 200, 300 and the loop stops after the third batch. A zero Quantity
            // gives a target of zero, so the loop does not run and an empty list is returned.
            while (Utils.CompareValue(dQtyAsPercentAsMach, dOrderQtyPercentAsMach) < 0)
            {
                // Reset on each batch because each batch needs the full run time of its own.
                dSpanTotal = 0;
                AvailableTimeClass avtItem;


                avtItem = IntersectAvailableTimeOfMachineAndProdResources(dtNext, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;
                    // Percentage holds the machine slot's Count, as set in
                    // IntersectAvailableTimeOfMachineAndProdResources, and is added as the share
                    // of one load this batch fills.
                    dQtyAsPercentAsMach = dQtyAsPercentAsMach + avtItem.Percentage;
                    atList.Add(avtItem);


                    // Below or exactly on the target, the batch takes capacity times its slice
                    // share. With capacity 200 and 100 percent, that is 200.
                    if ((Utils.CompareValue(dQtyAsPercentAsMach, dOrderQtyPercentAsMach) == -1))
                    {

                        dQtyAsMach = dMachinePrdQty1 * avtItem.Percentage / 100.0;
                    }
                    else if ((Utils.CompareValue(dQtyAsPercentAsMach, dOrderQtyPercentAsMach) == 0))
                    {
                        dQtyAsMach = dMachinePrdQty1 * avtItem.Percentage / 100.0;
                    }
                    else
                    {
                        // Past the target, the batch takes what remains. In the 500 example, the
                        // third batch takes 500 - 200 - 200 = 100 instead of another 200.
                        dQtyAsMach = dRestOfQty;
                    }


                    avtItem.Quantity = dQtyAsMach;
                    // Each slice is recorded as soon as it is found, so the searches that follow
                    // see it as booked time on the operation.
                    AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(), avtItem.StartTime, avtItem.EndTime, dQtyAsMach, TScheduleInfoType.sitSchedule, new List<IOperation>());


                    // Continues the same batch from the end of the last slice until the batch's
                    // own slices cover the run time.
                    while (dSpanTotal < RunTimeAsMilliSecond)
                    {
                        avtItem = IntersectAvailableTimeOfMachineAndProdResources(avtItem.EndTime, ScheduleInfoType);

                        if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                        {
                            dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;
                            atList.Add(avtItem);
                            avtItem.Quantity = dQtyAsMach;
                            // Continuation slices carry the same batch quantity and are flagged as
                            // continuing the batch's earlier record.
                            avtItem.ContinuedJobScheduleInfo = true;

                            AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(), avtItem.StartTime, avtItem.EndTime, dQtyAsMach, TScheduleInfoType.sitSchedule, new List<IOperation>());
                        }

                        else
                        {
                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");

                        }
                    }

                    // A copy of the last slice is taken before the cut.
                    // RemoveLastAddedScheduleInfo matches on exact start and end, and after the
                    // cut the end would no longer match the record added in the loop.
                    AvailableTimeClass item = new AvailableTimeClass(avtItem.StartTime, avtItem.EndTime, avtItem.ScheduleInfoType, avtItem.UsingProcessorCount);

                    AvailableTimeClass item2 = atList.Last();

                    // Cuts the batch overshoot off the last slice, in the same way as the summing
                    // variants.
                    item2.EndTime = item2.EndTime.AddMilliseconds((-1) * (dSpanTotal - RunTimeAsMilliSecond));

                    // Removes the uncut record and then writes it again with the shortened end, so
                    // the schedule matches the returned slice.
                    RemoveLastAddedScheduleInfo(Operation.ScheduleInfoList, item);

                    AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(), item2.StartTime, item2.EndTime, dQtyAsMach, TScheduleInfoType.sitSchedule, new List<IOperation>());

                    // Reduces the remaining quantity, so a later overshooting batch gets only what
                    // is left.
                    dRestOfQty = dRestOfQty - dQtyAsMach;


                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");

                }


            }

            // No trailing cut or quantity pass is needed here, because each batch was cut and
            // given its quantity inside the loop.
            return atList;
        }

        /// <summary>
        /// Removes the schedule record that matches this machine and the slice's exact start and
        /// end. At most one record is removed, and when nothing matches, the list is left as it
        /// was.
        /// </summary>
        private void RemoveLastAddedScheduleInfo(IJobScheduleInfoList iJobScheduleInfoList, AvailableTimeClass avtItem)
        {
            try
            {
                // Scans from the end so the most recently added match is the one removed when
                // several are identical.
                for (int i = iJobScheduleInfoList.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    IJobScheduleInfo item = iJobScheduleInfoList.GetScheduleInfo(i);
                    // Both the start and the end must be exactly equal; a record that differs by
                    // even one tick is not removed.
                    if (item.MachineCode == MachineItem.Machine.Code && DateTime.Compare(item.StartDate, avtItem.StartTime) == 0 && DateTime.Compare(item.EndDate, avtItem.EndTime) == 0)
                    {
                        iJobScheduleInfoList.RemoveScheduleInfoAt(i);
                        break;
                    }
                }

            }
            catch (Exception fex)
            {
                // Any failure during the scan or the removal is wrapped, with the original
                // exception kept as the inner one.
                throw new BaseAlgorithmException("Çizelgelenmiş iş parçacığının kaldırılması sırasında hata", "RemoveLastAddedScheduleInfo", fex);
            }
        }

        /// <summary>
        /// The same accumulate-and-cut approach as the subcontractor variant, with the quantities
        /// set over the whole run once the cut is done.
        /// </summary>
        private List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {

            List<AvailableTimeClass> atList = new List<AvailableTimeClass>();
            double dSpanTotal = 0;
            DateTime dtNext = BaseTime;
            while (dSpanTotal < RunTimeAsMilliSecond)
            {

                AvailableTimeClass avtItem;


                avtItem = IntersectAvailableTimeOfMachineAndProdResources(dtNext, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;
                    atList.Add(avtItem);
                    dtNext = avtItem.EndTime;

                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");

                }


            }

            if (atList.Count > 0)
            {
                AvailableTimeClass item = atList.Last();

                // With a 90-minute run and a single 2-hour slice, the surplus is 30 minutes and
                // the slice ends 30 minutes earlier.
                item.EndTime = item.EndTime.AddMilliseconds((-1) * (dSpanTotal - RunTimeAsMilliSecond));
                Utility.setAvailableTimesQuantities(atList, RunTimeAsMilliSecond, Quantity);

                return atList;
            }
            else
            {
                throw new BaseAlgorithmException(RunTimeAsMilliSecond + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine");
            }
        }



        /// <summary>
        /// Finds run time for a manual assembly machine with the same summing, end cut and quantity
        /// step as the multiple processor variant.
        /// </summary>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {

            List<AvailableTimeClass> atList = new List<AvailableTimeClass>();
            double dSpanTotal = 0;
            DateTime dtNext = BaseTime;
            // The slices are summed in milliseconds. Any slice that is missing or empty ends the
            // search with an exception rather than retrying.
            while (dSpanTotal < RunTimeAsMilliSecond)
            {

                AvailableTimeClass avtItem;


                avtItem = IntersectAvailableTimeOfMachineAndProdResources(dtNext, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;
                    atList.Add(avtItem);
                    dtNext = avtItem.EndTime;

                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine");

                }


            }

            if (atList.Count > 0)
            {
                AvailableTimeClass item = atList.Last();

                item.EndTime = item.EndTime.AddMilliseconds((-1) * (dSpanTotal - RunTimeAsMilliSecond));
                Utility.setAvailableTimesQuantities(atList, RunTimeAsMilliSecond, Quantity);

                return atList;
            }
            else
            {
                throw new BaseAlgorithmException(RunTimeAsMilliSecond + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine");
            }
        }




        /// <summary>
        /// A batch variant like the oven's, with two differences. Slices are stretched to the end
        /// of any listed boiler window their start falls in. Each batch's overall start and end is
        /// saved in MyBoilerStartEndDateList, and the next batch searches from the end of the
        /// previous one.
        /// </summary>
        private List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForBoilerMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> atList = new List<AvailableTimeClass>();
            double dSpanTotal = 0;
            DateTime dtNext = BaseTime;
            // The same capacity base and order percentage as the oven variant; a capacity of 200
            // and a Quantity of 500 give a target of 250.
            double dMachinePrdQty1 = Utils.ConvertQuUnitToQuUnit1(this.Job.Product, this.MachineItem.Machine.ProductionQuantity, this.MachineItem.Machine.ProductionQuantityUnit);
            double dOrderQtyPercentAsMach = (100 * Quantity) / dMachinePrdQty1;

            double dQtyAsPercentAsMach = 0;
            double dQtyAsMach = Quantity;


            double dRestOfQty = Quantity;




            while (Utils.CompareValue(dQtyAsPercentAsMach, dOrderQtyPercentAsMach) < 0)
            {

                dSpanTotal = 0;
                AvailableTimeClass avtItem;


                avtItem = IntersectAvailableTimeOfMachineAndProdResources(dtNext, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    // Describes this batch's overall span. Its start and end are reset below, once
                    // the batch's slices are final.
                    BoilerStartEndDate mcx = new BoilerStartEndDate(avtItem.StartTime, avtItem.EndTime, this);

                    dQtyAsPercentAsMach = dQtyAsPercentAsMach + avtItem.Percentage;



                    if ((Utils.CompareValue(dQtyAsPercentAsMach, dOrderQtyPercentAsMach) == -1))
                    {

                        dQtyAsMach = dMachinePrdQty1 * avtItem.Percentage / 100.0;
                    }
                    else if ((Utils.CompareValue(dQtyAsPercentAsMach, dOrderQtyPercentAsMach) == 0))
                    {
                        dQtyAsMach = dMachinePrdQty1 * avtItem.Percentage / 100.0;
                    }
                    else
                    {
                        dQtyAsMach = dRestOfQty;
                    }


                    avtItem.Quantity = dQtyAsMach;



                    // Looks for a listed window that contains the slice start. Start is inclusive
                    // and end is exclusive, so a slice starting exactly at a window's end does not
                    // match it.
                    BoilerStartEndDate mcendate = Utility.FirstAvailableMachine.BoilerStartEndDateList.Where(x => (avtItem.StartTime >= x.StartDate) && (avtItem.StartTime < x.EndDate)).FirstOrDefault();

                    if (mcendate != null)
                    {
                        // The slice end is set to the window end, which can make the slice longer
                        // than the common free time that was found. The span total below counts
                        // this adjusted length.
                        avtItem.EndTime = mcendate.EndDate;
                    }

                    atList.Add(avtItem);
                    AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(), avtItem.StartTime, avtItem.EndTime, dQtyAsMach, TScheduleInfoType.sitSchedule, new List<IOperation>());
                    // Set after the window lookup, and the lookup does not move the start, so the
                    // batch span begins at the first slice.
                    mcx.StartDate = avtItem.StartTime;
                    // The length is added after the end was adjusted. A slice starting at 09:00
                    // inside a window running from 08:00 to 14:00 counts as 5 hours.
                    dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;
                    while (dSpanTotal < RunTimeAsMilliSecond)
                    {
                        // Continues the batch from the end of the last slice, which may be the end
                        // of a boiler window.
                        avtItem = IntersectAvailableTimeOfMachineAndProdResources(avtItem.EndTime, ScheduleInfoType);

                        if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                        {

                            avtItem.Quantity = dQtyAsMach;
                            avtItem.ContinuedJobScheduleInfo = true;



                            mcendate = Utility.FirstAvailableMachine.BoilerStartEndDateList.Where(x => (avtItem.StartTime >= x.StartDate) && (avtItem.StartTime < x.EndDate)).FirstOrDefault();

                            if (mcendate != null)
                            {
                                avtItem.EndTime = mcendate.EndDate;
                            }


                            atList.Add(avtItem);
                            AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(), avtItem.StartTime, avtItem.EndTime, dQtyAsMach, TScheduleInfoType.sitSchedule, new List<IOperation>());
                            dSpanTotal = dSpanTotal + avtItem.TotalMilliSeconds;


                        }

                        else
                        {
                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForBoilerMachine");

                        }
                    }

                    // A copy is taken before any cut, so RemoveLastAddedScheduleInfo can match the
                    // record exactly as it was added.
                    AvailableTimeClass item = new AvailableTimeClass(avtItem.StartTime, avtItem.EndTime, avtItem.ScheduleInfoType, avtItem.UsingProcessorCount);
                    RemoveLastAddedScheduleInfo(this.Operation.ScheduleInfoList, item);
                    AvailableTimeClass item2 = atList.Last();


                    // The cut applies only when the overshoot is larger than the epsilon and the
                    // last lookup found no boiler window. A slice that was stretched to a window
                    // end keeps that end even when it runs past the run time. When the inner loop
                    // did not run, mcendate still holds this batch's first lookup.
                    if ((Utils.CompareValue(dSpanTotal, RunTimeAsMilliSecond, Utils.cnsCompareMillisecondsEpsilonValue) == 1) && (mcendate == null))
                    {
                        item2.EndTime = item2.EndTime.AddMilliseconds((-1) * (dSpanTotal - RunTimeAsMilliSecond));
                    }
                    // Writes the record again, with the cut end or the kept end, in place of the
                    // one removed above.
                    AddNewScheduleInfo(Operation, MachineItem.Machine.Code, new List<ProdResourceClass>(), item2.StartTime, item2.EndTime, dQtyAsMach, TScheduleInfoType.sitSchedule, new List<IOperation>());



                    dRestOfQty = dRestOfQty - dQtyAsMach;



                    // The batch span ends where its last slice ends, after any cut.
                    mcx.EndDate = item2.EndTime;

                    // Adds the span only if no saved span has the same start and end, so equal
                    // batches do not create duplicate entries.
                    if (MyBoilerStartEndDateList.Any(x => (x.StartDate == mcx.StartDate) && (x.EndDate == mcx.EndDate)) == false)
                    {
                        MyBoilerStartEndDateList.Add(mcx);
                    }
                    // The next batch searches from this batch's end.
                    dtNext = mcx.EndDate;



                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForBoilerMachine");

                }


            }

            return atList;
        }




        /// <summary>
        /// Returns one slice during which the machine and every applicable resource are free,
        /// searching from BaseTime. The machine's next slot is narrowed by each resource in turn.
        /// If a resource has no overlap, the whole search starts again from that resource's next
        /// slot. When the machine has no slot, a zero-length slice at the current BaseTime is
        /// returned.
        /// </summary>
        public AvailableTimeClass IntersectAvailableTimeOfMachineAndProdResources(DateTime BaseTime, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                Utility.ProfilerStart("IntersectAvailableTimeOfMachineAndProdResources");
                DateTime dtNext = BaseTime;
                // The retry guard. A restart that would start later than this many days after the
                // original base time throws instead of searching on.
                DateTime dtNextLimit = BaseTime.AddDays(Utility.EndlessLoopDayRange);

                // Starts as a zero-length slice, so it stays zero-length only on the path where
                // the machine has no next slot, and callers treat that as failure.
                AvailableTimeClass returnValue = new AvailableTimeClass(BaseTime, BaseTime, ScheduleInfoType, this.MachineItem.Machine.ProcessorCount);

                IAvailableTimeList atl1 = null;
                IAvailableTimeList prtimec = null;
                IAvailableTime mtimec = null;
                IAvailableTime pritimec = null;

                bool Loopm = false;
                // Each pass takes a fresh machine slot from the current BaseTime. A restart sets
                // Loopm to false and breaks out of the resource loop to begin the next pass.
                while (Loopm == false)
                {
                    Loopm = true;
                    atl1 = MachineItem.AvailableTimeList;
                    if (atl1 != null)
                    {
                        try
                        {
                            // Wrapped so that a failure in the machine lookup names the machine
                            // code and the base time.
                            mtimec = GetNextAvailableTimeAfterTimeFM(atl1, BaseTime);
                        }
                        catch (Exception ex)
                        {
                            throw new BaseAlgorithmException(MachineItem.Machine.MachineInfo.Code + " makinesi için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
                        }

                        if (mtimec != null)
                        {
                            returnValue.StartTime = mtimec.StartTime;
                            returnValue.EndTime = mtimec.EndTime;
                            // The slot's Count is copied into Percentage, which the oven and
                            // boiler variants add up as each batch's share of a machine load.
                            returnValue.Percentage = mtimec.Count;

                            // The resources narrow the slice one after another. Each later
                            // resource searches from the start as already narrowed by the earlier
                            // ones.
                            foreach (ProdResourceClass prItem in ProdResourceItems)
                            {
                                // Resources marked as needed only for setup are ignored unless
                                // setup time is being scheduled.
                                if ((!prItem.JustForSetupTime) || (ScheduleInfoType == TScheduleInfoType.sitSetupTime))
                                {
                                    bool ProdResourceFlag = false;
                                    // An employee resource under a group is checked against the
                                    // group's span first. When no group span is found,
                                    // ProdResourceFlag stays false and the resource's own slots
                                    // are used below.
                                    if (this.Group != null && prItem.ProdResource.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee)
                                    {
                                        bool findGrFlag = false;
                                        bool continueTimeGrFlag = false;
                                        DateTime grStartTime = returnValue.StartTime, grEndTime = returnValue.EndTime;
                                        // Finds the first group span that contains the slice
                                        // start, or the first one starting after it, then joins
                                        // each following span that starts exactly where the
                                        // previous one ended. The first gap stops the scan and
                                        // sets continueTimeGrFlag.
                                        foreach (AvailableTimeClass grAtItem in this.Group.AvailableTimeList)
                                        {
                                            if (findGrFlag == false)
                                            {
                                                // A span starting at or before the slice start
                                                // qualifies only if it is still open at that moment.
                                                if (grAtItem.StartTime <= returnValue.StartTime)
                                                {
                                                    if (grAtItem.EndTime > returnValue.StartTime)
                                                    {
                                                        grStartTime = grAtItem.StartTime;
                                                        grEndTime = grAtItem.EndTime;
                                                        findGrFlag = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // The first span that starts after the slice start
                                                    // is taken as is.
                                                    grStartTime = grAtItem.StartTime;
                                                    grEndTime = grAtItem.EndTime;
                                                    findGrFlag = true;
                                                }
                                            }
                                            else
                                            {
                                                // Spans that touch end to start are merged. For
                                                // example, 08:00-12:00 and 12:00-16:00 become
                                                // 08:00-16:00.
                                                if (grEndTime == grAtItem.StartTime)
                                                {
                                                    grEndTime = grAtItem.EndTime;
                                                }
                                                else
                                                {
                                                    continueTimeGrFlag = true;
                                                    break;
                                                }
                                            }
                                        }

                                        // When a gap ended the scan, the joined span is used
                                        // directly. When the list ran out while the spans were
                                        // still contiguous, the resource's own slots are consulted
                                        // after the span's end.
                                        if (findGrFlag)
                                        {
                                            if (continueTimeGrFlag == false)
                                            {
                                                prtimec = GetProdResourceAvailabletimeForQuantity(prItem);
                                                if (prtimec != null)
                                                {
                                                    try
                                                    {
                                                        // Searches the resource's slots from the end of the
                                                        // joined group span and stretches that end to the
                                                        // slot's end.
                                                        pritimec = GetNextAvailableTimeAfterTimeFPR(prtimec, grEndTime);

                                                        if (pritimec != null)
                                                        {
                                                            grEndTime = pritimec.EndTime;
                                                            // The overlap test is against the group span's
                                                            // start. If the machine slice ends at or before that
                                                            // start, the search restarts from the resource
                                                            // slot's start.
                                                            if (returnValue.EndTime <= grStartTime)
                                                            {
                                                                Loopm = false;
                                                                BaseTime = pritimec.StartTime;
                                                                // Compares against the limit set from the original
                                                                // base time; dtNext keeps that original value for
                                                                // the message.
                                                                if (DateTime.Compare(BaseTime, dtNextLimit) == 1)
                                                                {
                                                                    throw new BaseAlgorithmException(dtNext.ToString() + " tarihinden " + dtNextLimit.ToString() + " tarihine kadar geçen süre boyunca(" + Utility.EndlessLoopDayRange.ToString() + " gün) makine ve kaynak için ortak bir uygun zaman bulunamamıştır", "IntersectAvailableTimeOfMachineAndProdResources");
                                                                }
                                                                break;

                                                            }
                                                            else
                                                            {
                                                                // Narrowing to the later of the two starts.
                                                                returnValue.StartTime = returnValue.StartTime > grStartTime ? returnValue.StartTime : grStartTime;
                                                                // The end keeps the slice end when it is earlier
                                                                // than the span end, otherwise it takes the span
                                                                // end. This narrows to the overlap.
                                                                returnValue.EndTime = returnValue.EndTime < grEndTime ? returnValue.EndTime : grEndTime;
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        throw new BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // The same narrowing as above, applied directly to
                                                // the group span when a gap ended the scan.
                                                returnValue.StartTime = returnValue.StartTime > grStartTime ? returnValue.StartTime : grStartTime;
                                                returnValue.EndTime = returnValue.EndTime < grEndTime ? returnValue.EndTime : grEndTime;
                                            }
                                            // Marks the resource as handled, so the general path
                                            // below is skipped even when the resource-slot branch
                                            // made no change.
                                            ProdResourceFlag = true;
                                        }
                                    }


                                    if (ProdResourceFlag == false)
                                    {
                                        prtimec = GetProdResourceAvailabletimeForQuantity(prItem);
                                        if (prtimec != null)
                                        {
                                            try
                                            {
                                                // Searches from the slice start as it stands now,
                                                // which may already have been narrowed by earlier
                                                // resources.
                                                pritimec = GetNextAvailableTimeAfterTimeFPR(prtimec, returnValue.StartTime);
                                            }
                                            catch (Exception ex)
                                            {
                                                throw new BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);
                                            }

                                            if (pritimec != null)
                                            {

                                                // No overlap. For example, a machine slot of
                                                // 08:00-16:00 and a resource slot of 17:00-20:00
                                                // make the search restart at 17:00. The machine is
                                                // then asked for its slot after 17:00, and every
                                                // resource is checked again.
                                                if (returnValue.EndTime <= pritimec.StartTime)
                                                {
                                                    Loopm = false;
                                                    BaseTime = pritimec.StartTime;
                                                    if (DateTime.Compare(BaseTime, dtNextLimit) == 1)
                                                    {
                                                        throw new BaseAlgorithmException(dtNext.ToString() + " tarihinden " + dtNextLimit.ToString() + " tarihine kadar geçen süre boyunca(" + Utility.EndlessLoopDayRange.ToString() + " gün) makine ve kaynak için ortak bir uygun zaman bulunamamıştır", "IntersectAvailableTimeOfMachineAndProdResources");
                                                    }
                                                    break;

                                                }
                                                else
                                                {
                                                    // Narrowing to the overlap. For example, 08:00-16:00
                                                    // and 10:00-12:00 give 10:00-12:00.
                                                    returnValue.StartTime = returnValue.StartTime > pritimec.StartTime ? returnValue.StartTime : pritimec.StartTime;
                                                    returnValue.EndTime = returnValue.EndTime < pritimec.EndTime ? returnValue.EndTime : pritimec.EndTime;
                                                }

                                            }

                                        }

                                    }
                                }
                            }



                        }
                        else
                        {
                            // With no machine slot, the start and end are both set to BaseTime,
                            // and that BaseTime may already have been moved forward by restarts.
                            returnValue.StartTime = BaseTime;
                            returnValue.EndTime = BaseTime;
                        }





                    }
                }
                return returnValue;
            }
            catch (Exception ex)
            {

                // Every exception, including the ones thrown above, is wrapped again here with the
                // machine code and all resource names. The time in the message is BaseTime as
                // moved by any restarts.
                string ProdResourceInfo = MachineItem.Machine.MachineInfo.Code + " makinesi";
                if (this.ProdResourceItems.Count > 0)
                {
                    ProdResourceInfo = ProdResourceInfo + " ve ";

                    foreach (ProdResourceClass itm in this.ProdResourceItems)
                    {
                        ProdResourceInfo = ProdResourceInfo + itm.ProdResource.ProductionResourceInfo.Name + ", ";
                    }

                    // Removes the trailing comma and space after the last name, so two resources
                    // read as "name1, name2".
                    ProdResourceInfo = ProdResourceInfo.Remove(ProdResourceInfo.Length - 2);



                    // The suffix word is chosen by the resource count: one form for exactly one
                    // resource, another for two or more.
                    if (this.ProdResourceItems.Count == 1)
                    {
                        ProdResourceInfo = ProdResourceInfo + " kaynağı";
                    }
                    else
                    {
                        ProdResourceInfo = ProdResourceInfo + " kaynakları";
                    }


                }

                throw new BaseAlgorithmException(ProdResourceInfo + " için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "IntersectAvailableTimeOfMachineAndProdResources", ex);

            }
            finally
            {
                Utility.ProfilerStop("IntersectAvailableTimeOfMachineAndProdResources");
            }


        }



        /// <summary>
        /// Returns the resource item's own slot list, which both the group path and the general
        /// path in the intersection use.
        /// </summary>
        private IAvailableTimeList GetProdResourceAvailabletimeForQuantity(ProdResourceClass prItem)
        {
            return prItem.AvailableTimeList;
        }


        /// <summary>
        /// Kept separate so the machine lookup in the intersection can be wrapped in its own try,
        /// which attaches the machine code to any failure.
        /// </summary>
        private IAvailableTime GetNextAvailableTimeAfterTimeFM(IAvailableTimeList atl, DateTime BaseTime)
        {
            return atl.GetNextAvailableTimeAfterTime(BaseTime);
        }



    }
}
