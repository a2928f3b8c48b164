/*
 * Places one operation's production quantity on an oven, continuous oven, multi-processor or
 * capacity-limited subcontractor machine. It returns the AvailableTimeClass windows the run
 * occupies, and the candidate pre-requirements that feed each chunk. The oven variants split the
 * quantity into chunks and find availability for each chunk. They share candidate usage out in
 * proportion, and start the whole quantity again when a placement is rejected or when the setup
 * owed to the next operation on the machine grows. Candidate Used and UsedQuantity values are
 * scratch state during the search and are reset before returning; the chosen usage is kept in each
 * chunk's first window's usedCandidates. The file also shifts a detached setup earlier across
 * availability gaps, trims windows to a required duration, and pads subcontractor windows out to
 * logistic dates.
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
        /// Builds a search window for a setup that is not tied to the job and hands it to
        /// InternalFindNewStarTimeByDetachedSetup. The lower bound is minStartTime, or the
        /// EndDateForAvailability of the last schedule entry on this machine of the operation that
        /// runs before BaseTime, when that entry exists. The upper bound is BaseTime moved back by
        /// the setup duration.
        /// </summary>
        private DateTime FindNewStarTimeByDetachedSetup(DateTime BaseTime, double SetupTimeForDetachAsMilliSecond, IMachine activeJobOperationMachine, DateTime minStartTime)
        {
            try
            {
                // Both locals are the same AvailableTimes object of the machine, cast to
                // IAvailableTimeList. The "next" and "previous" lookups in the helper therefore
                // work on one list.
                IAvailableTimeList atlForNext = (IAvailableTimeList)activeJobOperationMachine.AvailableTimes;
                IAvailableTimeList atlForPrev = (IAvailableTimeList)activeJobOperationMachine.AvailableTimes;
                if (atlForNext != null && atlForPrev != null)
                {
                    // With no earlier operation on the machine, the lower bound stays at
                    // minStartTime.
                    IOperation prevOperation = activeJobOperationMachine.OperationBeforeTime(BaseTime);
                    DateTime first = minStartTime;
                    if (prevOperation != null)
                    {
                        IJobScheduleInfo lastScheduleInfo = Utils.GetLastScheduleInfoOnMachine(prevOperation.ScheduleInfoList, activeJobOperationMachine.Code, false);
                        if (lastScheduleInfo != null)
                            first = lastScheduleInfo.EndDateForAvailability;
                    }
                    // The setup is truncated to whole milliseconds before it is subtracted. For
                    // example, BaseTime 10:00 and a setup of 1,800,000.7 ms give 09:30:00.000.
                    DateTime last = BaseTime.AddMilliseconds((double)-1 * Math.Truncate(SetupTimeForDetachAsMilliSecond));
                    DateTime MinStartTime = BaseTime;
                    return InternalFindNewStarTimeByDetachedSetup(first, last, MinStartTime, atlForNext, atlForPrev);
                }
                else
                {
                    // This exception is thrown inside the try. The catch below therefore wraps it
                    // as the inner exception of the generic message.
                    throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code + " makinesinin uygunluk zamanları listesinin oluşturulmasında hata", "FindNewStarTimeByDetachedSetup");
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşe bağlı olmayan hazırlık süresin için yeni başlangıç zamanı bulma işlemi sırasında hata", "FindNewStarTimeByDetachedSetup", ex);
            }

        }

        /// <summary>
        /// Moves the window [first, last] earlier until the time inside it that is not available
        /// has been made up. It adds up the gaps between availability windows that fall before
        /// last, then repeats on a window shifted back by that total. It stops when the shifted
        /// start would no longer be after MinStartTime.
        /// </summary>
        private DateTime InternalFindNewStarTimeByDetachedSetup(DateTime MinStartTime, DateTime first, DateTime last, IAvailableTimeList atlForNext, IAvailableTimeList atlForPrev)
        {
            // If MinStartTime is already later than first, no search is done and MinStartTime is
            // returned.
            if (DateTime.Compare(MinStartTime, first) == 1)
                return MinStartTime;
            DateTime st = first;
            IAvailableTime nextAvailableTime = atlForNext.GetNextAvailableTimeAfterTime(st);

            double detachedMilliSeconds = 0;

            // A gap between first and the next window is counted only when that window starts
            // strictly inside (first, last). In that case st becomes the end of the availability
            // window just before the gap, so later shifts are measured from there.
            if (nextAvailableTime.StartTime > st && nextAvailableTime.StartTime < last)
            {
                // Gap lengths are cast to int, which drops fractional milliseconds before they are
                // added.
                detachedMilliSeconds += (int)(nextAvailableTime.StartTime - st).TotalMilliseconds;

                st = atlForPrev.GetPrevAvailableTimeBeforeTime(nextAvailableTime.StartTime).EndTime;
            }

            // The next window covers everything up to last and no gap was counted, so its start is
            // returned directly without any shifting.
            if (nextAvailableTime.EndTime >= last && detachedMilliSeconds == 0)
                return nextAvailableTime.StartTime;

            // Each pass either steps to the following window while the current one ends before
            // last, or stops and shifts. The loop only leaves through the returns in the else
            // branch.
            while (true)
            {
                if (nextAvailableTime.EndTime < last)
                {
                    DateTime et = nextAvailableTime.EndTime;
                    // GetNextAvailableTime takes no time argument and is called on atlForNext. The
                    // gap between the end of the previous window and the start of this one is
                    // added to the total.
                    nextAvailableTime = atlForNext.GetNextAvailableTime();

                    detachedMilliSeconds += (int)(nextAvailableTime.StartTime - et).TotalMilliseconds;
                }
                else
                {
                    // Example: MinStartTime 08:00, first 10:00, last 12:00, windows 10:00–11:00
                    // and 11:30–13:00. The 30-minute gap is counted, and then 13:00 ≥ 12:00 ends
                    // the loop. newFirst is 09:30, which is after 08:00, so the search repeats on
                    // [09:30, 10:00].
                    DateTime newFirst = st.AddMilliseconds((double)-1 * detachedMilliSeconds);
                    if (newFirst > MinStartTime)
                    {
                        DateTime newLast = st;
                        // The recursive call passes its arguments in the helper's own order
                        // (MinStartTime, first, last). Each level shrinks the window to end at st.
                        return InternalFindNewStarTimeByDetachedSetup(MinStartTime, newFirst, newLast, atlForNext, atlForPrev);
                    }
                    else
                    {
                        // Shifting back would pass MinStartTime, so the earliest allowed time is
                        // returned instead.
                        return MinStartTime;
                    }


                }
            }
        }
        
        /// <summary>
        /// Uses the single-machine placement unchanged. The multi-processor case gets the same
        /// windows and candidate usage.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForMultipleProcessorMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {

            return  FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic_);
        }


        /// <summary>
        /// Places the quantity on an oven machine chunk by chunk. Each chunk's size comes from the
        /// producible lot quantity of the candidates, and each chunk's start is taken from the
        /// common availability of the machine and its production resources. The outer do-while
        /// reruns the whole placement when CalculateSetupTimeAndFindAvailableTimes sets
        /// calculateSetup, or when the setup toward the next operation on the machine exceeds the
        /// setup that operation already has.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForOvenMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                double setupTimeToNextOperation;
                double oldSetupTimeToNextOperation;

                IOperation operationOnTheWork = this.Operation;

                IMachine usedMachine = MachineItem.Machine;
                DateTime minStarTime = MinStartTime;

                List<AvailableTimeClass> globalAvailableTimeItems = new List<AvailableTimeClass>();
                List<CandidateUsageClass> usedCandidatesForAllJobOperationMachine = new List<CandidateUsageClass>();
                Dictionary<PreRequirementInfo, CandidateUsageClass> newPreRequirementCandidateJobUsageDic = new Dictionary<PreRequirementInfo, CandidateUsageClass>();
                // FindIntersectAvailableTimesOfRuntime sets this flag by ref. When it is true, the
                // chunk just computed is rejected and the quantity is placed again from the start.
                bool skipMoveToRightFirtstCheckAfterStartTimeForSetup = false;
                // makedAvailable is true only until the first chunk of an attempt is accepted. It
                // is set back to true at every pass of the outer loop, and the reset helper also
                // receives it by ref.
                bool makedAvailable = true;
                bool calculateSetup;
                do
                {
                    calculateSetup = false;
                    makedAvailable = true;//İlk durumda hep bunu düşünüyoruz inşallah sonra false yapılıyor 
                    double reminingQuantity = ProductionOperationQuantity;


                    // tmpOld is filled from the caller's dictionary for this pass, and fully
                    // consumed candidates are removed from it below. preReqCandidaJobUsageDic_
                    // itself is only passed on to the clone and reset helpers.
                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> tmpOldPreRequirementCandidateJobUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    ClonePreReqCadideJobUsageDic(tmpOldPreRequirementCandidateJobUsageDic, preReqCandidaJobUsageDic_);

                    // The loop ends when the remaining quantity compares equal to zero under
                    // Utils.CompareValue. An early false from the setup helper also ends it.
                    while (Utils.CompareValue(reminingQuantity, 0) != 0)
                    {
                        // This helper can move minStarTime and change all three flags by ref. A
                        // false result stops the chunking with whatever windows have been
                        // collected so far.
                        if (!CalculateSetupTimeAndFindAvailableTimes(globalAvailableTimeItems, usedMachine, ref minStarTime, ref makedAvailable, ref skipMoveToRightFirtstCheckAfterStartTimeForSetup, ref calculateSetup))
                            break;

                        // Removes candidates whose remaining quantity reads as zero. The i-- makes
                        // the entry that now sits at index i get checked too.
                        for (int i = 0; i < newPreRequirementCandidateJobUsageDic.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> firstCandidateJobUsageKvp = newPreRequirementCandidateJobUsageDic.ElementAt(i);
                            if (Utils.CompareValue(firstCandidateJobUsageKvp.Value.RemainingQuantity, 0) == 0)
                            {
                                newPreRequirementCandidateJobUsageDic.Remove(firstCandidateJobUsageKvp.Key);
                                i--;
                            }
                        }

                        double quantityForRun = 0;
                        // With candidate usage on, GetProducibleQuantityOfLotValues gives the
                        // chunk size and may move minStarTime. It works with
                        // newPreRequirementCandidateJobUsageDic and the tmpOld lists.
                        if (candidateUsage)
                            quantityForRun = GetProducibleQuantityOfLotValues(operationOnTheWork, tmpOldPreRequirementCandidateJobUsageDic,ref minStarTime, newPreRequirementCandidateJobUsageDic);
                        else
                            quantityForRun = ProductionOperationQuantity;

                        // Example: remaining 30 and producible 50 give a chunk of 30. Remaining 80
                        // and producible 50 give a chunk of 50.
                        quantityForRun = Math.Min(reminingQuantity, quantityForRun);

                        // Run time is asked for with an argument of 1, independent of
                        // quantityForRun, so it is the same for every chunk in this method.
                        double runTimeForQuantityAsMilliseconds = CalculateRunTimeAsMilliSecond(1);

                        // A run time of zero becomes epsilon + 1 ms when there is something to
                        // run, so the chunk still takes a real interval. A zero chunk while
                        // quantity remains throws, and the catch below wraps the exception.
                        if (Utils.CompareValue(runTimeForQuantityAsMilliseconds, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                            if (Utils.CompareValue(quantityForRun, 0) == 1)
                                runTimeForQuantityAsMilliseconds = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            else
                                throw new BaseAlgorithmException("İş için planlanması gereken " + reminingQuantity.ToString() + " adet miktar olduğu halde " + quantityForRun + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForOvenMachine");

                        // The flag is cleared before each search so that a true value after the
                        // call refers to this chunk only.
                        skipMoveToRightFirtstCheckAfterStartTimeForSetup = false;

                        List<AvailableTimeClass> workUnitAvailableTimeItems = FindIntersectAvailableTimesOfRuntime(runTimeForQuantityAsMilliseconds, quantityForRun, ref minStarTime, makedAvailable, ref skipMoveToRightFirtstCheckAfterStartTimeForSetup, TScheduleInfoType.sitSchedule, false);

                        if (!skipMoveToRightFirtstCheckAfterStartTimeForSetup)
                        {
                            // From the second accepted chunk on, later searches are done with
                            // makedAvailable false.
                            if (makedAvailable)
                                makedAvailable = false;

                            reminingQuantity -= quantityForRun;

                            globalAvailableTimeItems.AddRange(workUnitAvailableTimeItems);

                            // The next chunk starts where the machine and its production resources
                            // are next available together, searching from the current minStarTime.
                            AvailableTimeClass avtIntersect = IntersectAvailableTimeOfMachineAndProdResources(minStarTime, TScheduleInfoType.sitSchedule);

                            if (avtIntersect!= null)
                            {
                                minStarTime = avtIntersect.StartTime;

                                // Each candidate in use is charged in proportion to the chunk.
                                // usedQuantity = remaining × quantityForRun / producible; for
                                // example, remaining 40, chunk 20 and producible 80 give 10. When
                                // producible is not positive, the charge is 0.
                                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> kvp in newPreRequirementCandidateJobUsageDic)
                                {
                                    // İşlenen ürünün adeti 
                                    // hesaplanan sürede işlenen aday adedi
                                    double usedQuantity = 0;
                                    double producible = HowManyCanProduced(operationOnTheWork, kvp.Key, kvp.Value.RemainingQuantity);
                                    if (Utils.CompareValue(producible, 0) == 1)
                                        usedQuantity = kvp.Value.RemainingQuantity * quantityForRun / producible;

                                    kvp.Value.UsedQuantity += usedQuantity;

                                    // A candidate whose remaining quantity now reads zero leaves
                                    // its tmpOld list, is marked Used, and is collected so it can
                                    // be reset at the end.
                                    if (Utils.CompareValue(kvp.Value.RemainingQuantity, 0) == 0)
                                    {
                                        if (tmpOldPreRequirementCandidateJobUsageDic.Keys.Contains(kvp.Key))
                                        {
                                            tmpOldPreRequirementCandidateJobUsageDic[kvp.Key].Remove(kvp.Value);
                                        }

                                        kvp.Value.Used = true;
                                        usedCandidatesForAllJobOperationMachine.Add(kvp.Value);
                                    }

                                    CandidateUsageClass candidateJobUsage = kvp.Value;
                                    // Only the first window of the chunk gets the candidate
                                    // record. Every later window of the chunk points its
                                    // mainAvtItem at that first window. These links are set only
                                    // when the dictionary holds at least one candidate.
                                    for (int avlIndex = 0; avlIndex < workUnitAvailableTimeItems.Count; avlIndex++)
                                    {
                                        AvailableTimeClass avl = workUnitAvailableTimeItems.ElementAt(avlIndex);
                                        if (avlIndex == 0)
                                        {
                                            switch (candidateJobUsage.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    // The record written is this chunk's usedQuantity,
                                                    // not the candidate's running UsedQuantity.
                                                    Utility.AddCandidateJobUsageToList(candidateJobUsage.CandidateJob, candidateJobUsage.CandidateJobOperation, candidateJobUsage.MachineCode, candidateJobUsage.UsingProcessorCount, candidateJobUsage.StartDate, candidateJobUsage.EndDate, usedQuantity, avl.usedCandidates, candidateJobUsage.StartDateOrg, candidateJobUsage.EndDateOrg);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(candidateJobUsage.UsedProduct, candidateJobUsage.StartDate, candidateJobUsage.EndDate, usedQuantity, avl.usedCandidates, candidateJobUsage.ReservedInventoryUsage);        
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(candidateJobUsage.CandidateDocument, candidateJobUsage.StartDate, candidateJobUsage.EndDate, usedQuantity, avl.usedCandidates);
                                                    break;
                                                // Other candidate types add no record, but the
                                                // mainAvtItem links are still set.
                                                default:
                                                    break;
                                            }

                                            avl.mainAvtItem = avl;
                                        }
                                        else
                                        {

                                            avl.mainAvtItem = workUnitAvailableTimeItems.ElementAt(0);
                                        }
                                    }
                                }

                            }
                            else
                            {
                                
                                    // No common window exists for the next chunk. The throw is
                                    // inside the try and is wrapped by the catch below.
                                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindCandidateJobUsageAndAvailableTimesForOvenMachine");


                            }
                        }
                        else
                        {

                            // A rejected chunk resets the full quantity. The helper then clears
                            // the collected windows and candidate usage, so placement restarts.
                            reminingQuantity = ProductionOperationQuantity;

                            ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, usedCandidatesForAllJobOperationMachine, newPreRequirementCandidateJobUsageDic, ref makedAvailable, tmpOldPreRequirementCandidateJobUsageDic,preReqCandidaJobUsageDic_);
                        }
                    }


                    setupTimeToNextOperation = 0;
                    oldSetupTimeToNextOperation = 0;

                    // The setup check runs only after a complete attempt that produced windows and
                    // did not already ask for a setup rerun.
                    if (!calculateSetup && globalAvailableTimeItems.Count > 0)
                    {

                       IOperation nextOpt =  usedMachine.OperationAfterTime(globalAvailableTimeItems.Last().EndTime);
                       if (nextOpt != null)
                       {
                           // The setup the next operation already carries is converted from
                           // seconds to milliseconds, for comparison with the attached setup
                           // computed from this run's last end time.
                           oldSetupTimeToNextOperation = Utils.ConvertTimeToMilliSecond(nextOpt.SetupTimeAsSecond, TTimeUnit.tuSecond);
                           setupTimeToNextOperation = CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, globalAvailableTimeItems.Last().EndTime);

                           // A larger setup for the next operation means this placement would
                           // crowd that operation. Everything is cleared and the do-while runs
                           // again with calculateSetup true.
                           if (setupTimeToNextOperation > oldSetupTimeToNextOperation)
                           {
                               calculateSetup = true;
                               ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, usedCandidatesForAllJobOperationMachine, newPreRequirementCandidateJobUsageDic, ref makedAvailable, tmpOldPreRequirementCandidateJobUsageDic,preReqCandidaJobUsageDic_);
                           }
                       }

                        // nextOperationOnMachine is set on each checked attempt, including to null
                        // when nothing follows on the machine.
                        nextOperationOnMachine = nextOpt;
                    }

                } while (calculateSetup);


                // These fields keep the values from the final pass. Both are 0 when no next
                // operation was found or no check ran.
                setupTimeForNextOperationAsMilliSecond = setupTimeToNextOperation;
                oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeToNextOperation;

                // Candidates consumed during the search go back to unused with zero usage. Their
                // usage stays recorded in the windows' usedCandidates.
                foreach (CandidateUsageClass cjUsage in usedCandidatesForAllJobOperationMachine)
                {
                    cjUsage.Used = false;
                    cjUsage.UsedQuantity = 0;
                }

                // Partially used candidates still in the dictionary are zeroed as well. Only
                // UsedQuantity changes, because Used is already false for them.
                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> candidateKVP in newPreRequirementCandidateJobUsageDic)
                {
                    CandidateUsageClass candidateJobUsage = candidateKVP.Value;
                    if (!candidateJobUsage.Used && Utils.CompareValue(candidateJobUsage.UsedQuantity, 0) == 1)
                    {
                            candidateJobUsage.Used = false;
                            candidateJobUsage.UsedQuantity = 0;
                    }
                }


                // Removes entries from the front of the operation's schedule info list for as long
                // as the first entry belongs to this machine. The removal stops at the first entry
                // for another machine.
                IJobScheduleInfoList jsiList = this.Operation.ScheduleInfoList;
                while (jsiList.JobScheduleInfoCount > 0 && jsiList.GetScheduleInfo(0).MachineCode == usedMachine.Code)
                    this.Operation.ScheduleInfoList.RemoveScheduleInfoAt(0);

                return globalAvailableTimeItems;

            }
            catch (Exception ex)
            {
                // Any failure, including the exceptions thrown above, is wrapped. The message says
                // whether candidate selection was part of the work.
                if (candidateUsage)
                    throw new BaseAlgorithmException(
                        "Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata"
                        , "FindCandidateJobUsageAndAvailableTimesForOvenMachine", ex);
                else
                    throw new BaseAlgorithmException
                        ("Operasyonun makineye yerleştirilmesi işleminde hata"
                        , "FindCandidateJobUsageAndAvailableTimesForOvenMachine", ex);
            }

        }

        /// <summary>
        /// Works like the oven placement but with two differences. The first chunk uses the full
        /// job run time and later chunks use the continuous machine's second-part run time. Each
        /// chunk starts right where the previous accepted window ends, not at a resource
        /// intersection. At the end, windows beyond the required duration are trimmed.
        /// </summary>
        private List<AvailableTimeClass>
            FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine(bool candidateUsage
            , Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {

                double setupTimeToNextOperation;
                double oldSetupTimeToNextOperation;

                IJob job = this.Job.JobItem;

                IOperation operationOnTheMachine = this.Operation;
                IMachine usedMachine = MachineItem.Machine;

                IProduct ProdOfJob = this.Job.Product;

                DateTime minStarTime = MinStartTime;

                List<AvailableTimeClass> globalAvailableTimeItems = new List<AvailableTimeClass>();
                List<CandidateUsageClass> usedCandidatesForAllJobOperationMachine = new List<CandidateUsageClass>();
                Dictionary<PreRequirementInfo, CandidateUsageClass> newPreRequirementCandidateJobUsageDic = new Dictionary<PreRequirementInfo, CandidateUsageClass>();

                bool skipMoveToRightFirtstCheckAfterStartTimeForSetup = false;
                bool makedAvailable = true;

                bool calculateSetup;
                // Declared outside the do-while, so once cleared it stays false for the rest of
                // the method, including restarts and setup reruns.
                bool firstCalculateRunTimeItemForEachOperationItem = true;
                do
                {
                    calculateSetup = false;
                    makedAvailable = true;
                    double reminingQuantity = ProductionOperationQuantity;


                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> tmpOldPreRequirementCandidateJobUsageDic
                                        = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();

                    ClonePreReqCadideJobUsageDic(tmpOldPreRequirementCandidateJobUsageDic, preReqCandidaJobUsageDic_);

                    while (Utils.CompareValue(reminingQuantity, 0) != 0)
                    {
                        if (!CalculateSetupTimeAndFindAvailableTimes(globalAvailableTimeItems
                                    , usedMachine, ref minStarTime, ref makedAvailable
                                    , ref skipMoveToRightFirtstCheckAfterStartTimeForSetup, ref calculateSetup))
                            break;

                        for (int i = 0; i < newPreRequirementCandidateJobUsageDic.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> firstCandidateJobUsageKvp
                                            = newPreRequirementCandidateJobUsageDic.ElementAt(i);
                            if (Utils.CompareValue(firstCandidateJobUsageKvp.Value.RemainingQuantity, 0) == 0)
                            {
                                newPreRequirementCandidateJobUsageDic.Remove(firstCandidateJobUsageKvp.Key);
                                i--;
                            }
                        }

                        double quantityForRun = 0;
                        if (candidateUsage)

                            quantityForRun = GetProducibleQuantityOfLotValues(operationOnTheMachine, tmpOldPreRequirementCandidateJobUsageDic,ref  minStarTime
                                        , newPreRequirementCandidateJobUsageDic);
                        else
                            quantityForRun = ProductionOperationQuantity;

                        quantityForRun = Math.Min(reminingQuantity, quantityForRun);

                        double runTimeForQuantityAsMilliseconds = 0;
                        // GetJobOperationRunTimeForQuantityAsMilliSeconds is used only for the
                        // first chunk. Later chunks use the second-part formula for
                        // quantityForRun.
                        if (firstCalculateRunTimeItemForEachOperationItem)
                        {
                            runTimeForQuantityAsMilliseconds = Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(
                                            job, operationOnTheMachine, usedMachine, ProdOfJob, quantityForRun);
                        }
                        else
                        {

                            runTimeForQuantityAsMilliseconds
                                            = Utils.GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(job, operationOnTheMachine,
                                         usedMachine, quantityForRun, false);
                        }

                        if (Utils.CompareValue(runTimeForQuantityAsMilliseconds, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                            if (Utils.CompareValue(quantityForRun, 0) == 1)
                                runTimeForQuantityAsMilliseconds = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            else
                                throw new BaseAlgorithmException("İş için planlanması gereken " + reminingQuantity.ToString() + " adet miktar olduğu halde " + quantityForRun + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine");

                        skipMoveToRightFirtstCheckAfterStartTimeForSetup = false;

                        // The first-chunk flag is also passed to the window search, so the first
                        // search can treat the run differently from the rest.
                        List<AvailableTimeClass> workUnitAvailableTimeItems =
                                        FindIntersectAvailableTimesOfRuntime(
                                        runTimeForQuantityAsMilliseconds, quantityForRun, ref minStarTime
                                        , makedAvailable, ref skipMoveToRightFirtstCheckAfterStartTimeForSetup
                                        , TScheduleInfoType.sitSchedule, firstCalculateRunTimeItemForEachOperationItem);
                        // The flag is cleared right after the first search, whether that chunk is
                        // accepted or rejected.
                        firstCalculateRunTimeItemForEachOperationItem = false;
                        if (!skipMoveToRightFirtstCheckAfterStartTimeForSetup)
                        {
                            if (makedAvailable)
                                makedAvailable = false;

                            reminingQuantity -= quantityForRun;

                            globalAvailableTimeItems.AddRange(workUnitAvailableTimeItems);

                            // Chunks are placed back to back: the next search starts at the end of
                            // the last window collected.
                            if (globalAvailableTimeItems.Count > 0)
                            {
                                minStarTime = globalAvailableTimeItems.Last().EndTime;

                                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> kvp in
                                            newPreRequirementCandidateJobUsageDic)
                                {
                                    // İşlenen ürünün adeti 
                                    // hesaplanan sürede işlenen aday adedi
                                    double usedQuantity = 0;
                                    double producible = HowManyCanProduced(operationOnTheMachine, kvp.Key, kvp.Value.RemainingQuantity);
                                    if (Utils.CompareValue(producible, 0) == 1)
                                        usedQuantity = kvp.Value.RemainingQuantity * quantityForRun / producible;

                                    kvp.Value.UsedQuantity += usedQuantity;

                                    if (Utils.CompareValue(kvp.Value.RemainingQuantity, 0) == 0)
                                    {
                                        if (tmpOldPreRequirementCandidateJobUsageDic.Keys.Contains(kvp.Key))
                                        {
                                            tmpOldPreRequirementCandidateJobUsageDic[kvp.Key].Remove(kvp.Value);
                                        }

                                        kvp.Value.Used = true;
                                        usedCandidatesForAllJobOperationMachine.Add(kvp.Value);
                                    }

                                    CandidateUsageClass candidateJobUsage = kvp.Value;
                                    for (int avlIndex = 0; avlIndex < workUnitAvailableTimeItems.Count; avlIndex++)
                                    {
                                        AvailableTimeClass avl = workUnitAvailableTimeItems.ElementAt(avlIndex);
                                        if (avlIndex == 0)
                                        {
                                            switch (candidateJobUsage.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(candidateJobUsage.CandidateJob, candidateJobUsage.CandidateJobOperation, candidateJobUsage.MachineCode, candidateJobUsage.UsingProcessorCount, candidateJobUsage.StartDate, candidateJobUsage.EndDate, usedQuantity, avl.usedCandidates, candidateJobUsage.StartDateOrg, candidateJobUsage.EndDateOrg);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                     Utility.AddCandidateJobUsageToList(candidateJobUsage.UsedProduct, candidateJobUsage.StartDate, candidateJobUsage.EndDate, usedQuantity, avl.usedCandidates, candidateJobUsage.ReservedInventoryUsage);        
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(candidateJobUsage.CandidateDocument, candidateJobUsage.StartDate, candidateJobUsage.EndDate, usedQuantity, avl.usedCandidates);
                                                    break;
                                                default:
                                                    break;
                                            }


                                            avl.mainAvtItem = avl;
                                        }
                                        else
                                        {

                                            avl.mainAvtItem = workUnitAvailableTimeItems.ElementAt(0);
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            // A rejected chunk restarts the full quantity, as in the oven variant.
                            reminingQuantity = ProductionOperationQuantity;

                            ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, usedCandidatesForAllJobOperationMachine, newPreRequirementCandidateJobUsageDic, ref makedAvailable, tmpOldPreRequirementCandidateJobUsageDic,preReqCandidaJobUsageDic_);
                        }
                    }

                    setupTimeToNextOperation = 0;
                    oldSetupTimeToNextOperation = 0;

                    // The next-operation setup check works as in the oven variant and can force
                    // another pass of the do-while.
                    if (!calculateSetup && globalAvailableTimeItems.Count > 0)
                    {
                        IOperation nextOpt =  usedMachine.OperationAfterTime(globalAvailableTimeItems.Last().EndTime);
                        if (nextOpt != null)
                        {
                            oldSetupTimeToNextOperation = Utils.ConvertTimeToMilliSecond(nextOpt.SetupTimeAsSecond, TTimeUnit.tuSecond);
                            setupTimeToNextOperation = CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, globalAvailableTimeItems.Last().EndTime);

                            if (setupTimeToNextOperation > oldSetupTimeToNextOperation)
                            {
                                calculateSetup = true;
                                ResetCandidateJobUsageAndClearAvailableTimeItems(globalAvailableTimeItems, usedCandidatesForAllJobOperationMachine, newPreRequirementCandidateJobUsageDic, ref makedAvailable, tmpOldPreRequirementCandidateJobUsageDic,preReqCandidaJobUsageDic_);
                            }

                        }

                        nextOperationOnMachine = nextOpt;
                    }


                } while (calculateSetup);

                setupTimeForNextOperationAsMilliSecond = setupTimeToNextOperation;
                oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeToNextOperation;

                // The reset of candidate flags matches the oven variant; the chosen usage stays in
                // the windows.
                foreach (CandidateUsageClass cjUsage in usedCandidatesForAllJobOperationMachine)
                {
                    cjUsage.Used = false;
                    cjUsage.UsedQuantity = 0;
                }

                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> candidateKVP in newPreRequirementCandidateJobUsageDic)
                {
                    CandidateUsageClass candidateJobUsage = candidateKVP.Value;
                    if (!candidateJobUsage.Used && Utils.CompareValue(candidateJobUsage.UsedQuantity, 0) == 1)
                    {
                            candidateJobUsage.Used = false;
                            candidateJobUsage.UsedQuantity = 0;
                    }
                }

                // Marks windows beyond the required duration as unused, and cuts short the one
                // where that duration is reached.
                PrepareUnuseForAvailabilityAndEndDateForAvilablability(globalAvailableTimeItems);

                return globalAvailableTimeItems;
            }
            catch (Exception ex)
            {
                if (candidateUsage)
                    throw new BaseAlgorithmException
                        ("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata"
                        , "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
                else
                    throw new BaseAlgorithmException
                        ("Operasyonun makineye yerleştirilmesi işleminde hata"
                        , "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
            }
        }


        /// <summary>
        /// Walks the windows in order and adds up their durations against a required total. Windows
        /// before the total is reached are left as they are. The window where it is reached is kept
        /// whole on an exact match, or gets an EndDateForAvailability at the point where the total
        /// runs out. Every later window is flagged UseForAvailability = false. If the total is
        /// never reached, nothing changes.
        /// </summary>
        private void PrepareUnuseForAvailabilityAndEndDateForAvilablability(List<AvailableTimeClass> pGlobalAvailableTimeItems)
        {
            // The required total is setup plus run time, minus the machine's own RunTime converted
            // with its RunTimeUnit.
            double totalRequiredMilliseconds = SetupTimeAsMilliSecond + RunTimeAsMilliSecond - Utils.ConvertTimeToMilliSecond(MachineItem.Machine.RunTime, MachineItem.Machine.RunTimeUnit);

            double currentTotalAvailableTimeAsMilliseconds = 0;

            bool skip = false;
            foreach (AvailableTimeClass avi in pGlobalAvailableTimeItems)
            {
                if (skip)
                {
                    avi.UseForAvailability = false;
                    continue;
                }

                // Example: required 90 minutes and windows of 60, 60 and 30 minutes. After the
                // first window the sum is 60. The second would reach 120 > 90, so its
                // EndDateForAvailability becomes its start plus 30 minutes, and the third window
                // is flagged unused.
                if (Utils.CompareValue(currentTotalAvailableTimeAsMilliseconds + avi.TotalMilliSeconds, totalRequiredMilliseconds) == 0)
                {
                    skip = true;
                    continue;
                }

                if (Utils.CompareValue(currentTotalAvailableTimeAsMilliseconds + avi.TotalMilliSeconds, totalRequiredMilliseconds) == 1)
                {
                    avi.EndDateForAvailability = avi.StartTime.AddMilliseconds(totalRequiredMilliseconds - currentTotalAvailableTimeAsMilliseconds);
                    skip = true;
                    continue;
                }

                // The sum grows only for windows that fit entirely before the required total.
                currentTotalAvailableTimeAsMilliseconds += avi.TotalMilliSeconds;

            }
        }

        /// <summary>
        /// Operasyon için yapılan planlama sonucu, operasyonda kullanılan adayların bilgileri
        /// ile , müsait zaman birimlerinin kesişmesi sonucu üretilen ortak müsaitlikler
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor(bool candidateUsage , Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            // Places the run like a single machine and then pads the result with the sample
            // machine's clean availability, out to dates taken from the subcontractor logistics.
            // All padding windows have UseForAvailability = false and a quantity argument of 0.
            try
            {
                List<AvailableTimeClass> result = FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic_);

                // An empty placement throws. The throw is inside the try, so the catch wraps it.
                if (result.Count > 0)
                {
                    AvailableTimeClass firstAvtItemForSkippedDates = result.First();
                    AvailableTimeClass lastAvtItemForSkippedDates = result.Last();

                    // The front date comes from the last logistic entry found by
                    // PrevDepartureSubContractorLogisticBeforeTime before the first placed
                    // window's start.
                    ISubcontractorLogistic skippedSCLArrival = Utility.PrevDepartureSubContractorLogisticBeforeTime(AvailableMachine.SampleMachine, firstAvtItemForSkippedDates.StartTime);
                    DateTime fakeFirstAvailableTime = Utility.GetDateFromSubContractorLogisticBeforeTime(skippedSCLArrival, firstAvtItemForSkippedDates.StartTime);

                    // The first entry of that logistic's reverse list gives the date from which
                    // the end date is decided.
                    ISubcontractorLogistic skippedSCLOut = (ISubcontractorLogistic)skippedSCLArrival.ReverseSubcontractorLogisticList.GetSubcontractorLogistic(0);
                    DateTime skippedSCLOutDate = Utility.GetDateFromSubContractorLogisticAfterTime(skippedSCLOut, fakeFirstAvailableTime);
                    DateTime fakeLastDate;

                    // If the run ends after that date, padding goes up to the next arrival after
                    // the run's end. Otherwise it goes up to the reverse logistic's date.
                    if (DateTime.Compare(lastAvtItemForSkippedDates.EndTime, skippedSCLOutDate) == 1)
                    {
                        ISubcontractorLogistic skippedSCLAfter = Utility.NextArrivalSubContractorLogisticAfterTime(AvailableMachine.SampleMachine, lastAvtItemForSkippedDates.EndTime);
                        DateTime skippedSCLAfterDate = Utility.GetDateFromSubContractorLogisticAfterTime(skippedSCLAfter, lastAvtItemForSkippedDates.EndTime);
                        fakeLastDate = skippedSCLAfterDate;
                    }
                    else
                    {
                        fakeLastDate = skippedSCLOutDate;
                    }

                    AvailableTimeClass avtTmp;
                    // Padding before the run is added only when the front date is earlier than the
                    // first placed window.
                    if (DateTime.Compare(fakeFirstAvailableTime, firstAvtItemForSkippedDates.StartTime) == -1)
                    {
                        IAvailableTime avtAfter = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(fakeFirstAvailableTime);
                        int fistIndex = 0;
                        while (avtAfter.EndTime < firstAvtItemForSkippedDates.StartTime)
                        {

                            avtTmp = new AvailableTimeClass(avtAfter.StartTime, avtAfter.EndTime, TScheduleInfoType.sitSchedule, 0);
                            avtTmp.UseForAvailability = false;
                            // Inserting at an increasing index keeps the front padding in time
                            // order, ahead of the placed windows.
                            result.Insert(fistIndex, avtTmp);
                            fistIndex++;
                            avtAfter = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(avtAfter.EndTime);
                        }
                        // The window that overlaps the run's start is cut off at that start, so
                        // padding never overlaps placed time.
                        if (avtAfter.StartTime < firstAvtItemForSkippedDates.StartTime)
                        {
                            avtTmp = new AvailableTimeClass(avtAfter.StartTime, firstAvtItemForSkippedDates.StartTime, TScheduleInfoType.sitSchedule, 0);
                            avtTmp.UseForAvailability = false;
                            result.Insert(fistIndex, avtTmp);
                        }
                    }

                    // Padding after the run is appended the same way, with full windows up to
                    // fakeLastDate.
                    if (DateTime.Compare(lastAvtItemForSkippedDates.EndTime, fakeLastDate) == -1)
                    {
                        IAvailableTime avtAfter = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(lastAvtItemForSkippedDates.EndTime);
                        int fistIndex = 0;
                        while (avtAfter.EndTime < fakeLastDate)
                        {

                            avtTmp = new AvailableTimeClass(avtAfter.StartTime, avtAfter.EndTime, TScheduleInfoType.sitSchedule, 0);
                            avtTmp.UseForAvailability = false;
                            result.Add(avtTmp);
                            fistIndex++;
                            avtAfter = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTimeOnClean(avtAfter.EndTime);
                        }
                        // The last padding window is cut at fakeLastDate.
                        if (avtAfter.StartTime < fakeLastDate)
                        {
                            avtTmp = new AvailableTimeClass(avtAfter.StartTime, fakeLastDate, TScheduleInfoType.sitSchedule, 0);
                            avtTmp.UseForAvailability = false;
                            result.Add(avtTmp);
                        }
                    }
                    return result;
                }
                else
                    throw new BaseAlgorithmException("Operasyonun kapasiteli fason makinesine üretim süresi kadar yerleştirilmesi işleminde hata"
                  , "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor");
            }
            catch (Exception ex)
            {
                // Wraps any failure, including the empty-result exception, with a message that
                // depends on whether candidates were being selected.
                if (candidateUsage)
                    throw new BaseAlgorithmException
                        ("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata"
                        , "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor", ex);
                else
                    throw new BaseAlgorithmException
                        ("Operasyonun makineye yerleştirilmesi işleminde hata"
                        , "FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor", ex);
            }
        }
    }
    
}
