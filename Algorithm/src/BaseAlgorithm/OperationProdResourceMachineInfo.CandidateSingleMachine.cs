/*
 * Places one operation on one machine. It runs the pre-placement checks (the
 * consecutive-production rule and whether a production resource changes), computes a weighted
 * index from fuzzy values, and gathers other jobs that can share a production resource and run at
 * the same time. FindCandidateJobUsageAndAvailableTimes picks a routine by machine type. The
 * single-machine routine reserves setup time once and then reserves run-time slices until the
 * whole quantity is placed, drawing on candidate prerequisite usages. It starts the placement over
 * when slices intermingle or when the next operation's setup would grow. AvailableTimeItems,
 * MinStartTimeForAlgorithm, SetupTimeAsMilliSecond and the static Utility.SetupTimePolicy are
 * shared with other members, and some methods change them temporarily.
 */
using System;
using System.Collections.Generic;
using ScheduleDataModel;
using Netsis.Schedule;
using System.Linq;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// Sets ruleViolationOfMaterialRotation to true only when the global flag shows that some
        /// "cannot be produced consecutively" rule exists and the operation item reports that it
        /// cannot follow what is on this machine at baseDateTime.
        /// </summary>
        public void CheckRuleViolationOfMaterialRotationAt(DateTime baseDateTime)
        {
            try
            {
                Utility.ProfilerStart("CheckRuleViolationOfMaterialRotationAt");
                // The flag is cleared first so a result from an earlier check does not carry over
                // when the rule check is skipped.
                ruleViolationOfMaterialRotation = false;

                // The global flag skips the per-item lookup when no such rule exists in the data.
                if (Utility.AnyCanNotProducedConsecutiveRule)
                {
                    // The machine code and time are passed so the operation item can judge against
                    // the machine's state at that moment.
                    ruleViolationOfMaterialRotation = !this.OperationItem.OperationItem.CanProducedConsecutive(MachineItem.Machine.Code, baseDateTime);
                }
            }
            catch (Exception ex)
            {
                // Any failure is wrapped with the operation description, and the finally block
                // still stops the profiler entry.
                throw new BaseAlgorithmException("İşn önceki işinden sonra 'Ard arda yapılamaz' kuralına uyup uymadığının bulunması sırasında hata" + GetExceptionDescription(), "CheckRuleViolationOfMaterialRotationAt", ex);
            }
            finally
            {
                Utility.ProfilerStop("CheckRuleViolationOfMaterialRotationAt");
            }
        }

        /// <summary>
        /// Computes placement as if the earliest start were dateTime and the setup policy were H.
        /// It saves the current minimum start and the static setup policy, swaps both, runs the
        /// prerequisite and availability search, and then restores both. Utility.SetupTimePolicy is
        /// static, so other placements would also see H if the restore were left out.
        /// </summary>
        internal void FindAvailableTimeItemsAfterTimeWithoutSetupTime(DateTime dateTime)
        {
            DateTime tempStartTime = MinStartTimeForAlgorithm.value;
            ESetupTimePolicy tmpSetupTimePolicy = Utility.SetupTimePolicy;
            Utility.SetupTimePolicy = ESetupTimePolicy.H;

            MinStartTimeForAlgorithm.UpdateValue(dateTime, false);
            // Both flags are false, the same arguments used when partners are recalculated in
            // PrepareSimmultaneouslyProductJobOperationList.
            CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
            // The saved value is written back, with a different second argument from the override
            // above.
            MinStartTimeForAlgorithm.UpdateValue(tempStartTime, true);

            Utility.SetupTimePolicy = tmpSetupTimePolicy;
        }

        /// <summary>
        /// Builds IndexValue as a weighted sum of four fuzzy values. The variables named
        /// LessThan/GreaterThan hold the fixed weights 5, 4, 4 and 0.5, and the DaysTo variables
        /// hold the fuzzy values read from FuzzyValueList. For example, values 1, 0.5, 0 and 1 give
        /// 5 + 2 + 0 + 0.5 = 7.5.
        /// </summary>
        internal void CalculateIndexValue()
        {
            double LessThanForRemainingHours, GreaterThanForTardiness, LessThanForSetuptime, GreaterThanForMachine;
            double DaysToRemainingHours = 0;
            double DaysToTardiness = 0;
            double DaysToSetuptime = 0;
            double DaysToMachine = 0;
            LessThanForRemainingHours = 5;
            GreaterThanForTardiness = 4;
            LessThanForSetuptime = 4;
            GreaterThanForMachine = 0.5;
            DaysToRemainingHours = FuzzyValueList.fvLessThanForRemainingHours.Value;
            DaysToTardiness = FuzzyValueList.fvGreaterThanForTardiness.Value;
            DaysToSetuptime = FuzzyValueList.fvLessThanForSetuptime.Value;
            DaysToMachine = FuzzyValueList.fvGreaterThanForMachine.Value;

            // The machine term has a weight of 0.5, so it moves the index far less than the
            // remaining-hours term with weight 5.
            this.IndexValue = LessThanForRemainingHours * DaysToRemainingHours + GreaterThanForTardiness * DaysToTardiness + LessThanForSetuptime * DaysToSetuptime + GreaterThanForMachine * DaysToMachine;
        }

        /// <summary>
        /// Sets prodResourceChange to true when this candidate needs at least one production
        /// resource and none of those resource codes was used by the operation that ran on this
        /// machine before BaseDateTime. It stays true when no earlier operation exists. When
        /// ProdResourceItems is empty, the field is not assigned and keeps its previous value.
        /// </summary>
        public void CheckProdResourceChangeAt(DateTime BaseDateTime)
        {
            try
            {
                Utility.ProfilerStart("CheckProdResourceChangeAt");
                if (this.ProdResourceItems.Count > 0)
                {
                    // Assumes a change first, then clears the assumption as soon as one shared
                    // resource is found.
                    prodResourceChange = true;
                    IOperation oldOperation = MachineItem.Machine.OperationBeforeTime(BaseDateTime);
                    if (oldOperation != null)
                    {
                        // Only the first schedule info of the earlier operation on this machine is
                        // inspected, and its resource usages are compared by code.
                        IProdResourceUsageList lastProdUsageList = Utils.GetFirstScheduleInfoOnMachine(oldOperation.ScheduleInfoList, MachineItem.Machine.Code, false).ProdResourceUsageList;
                        if (lastProdUsageList.ProdResourceUsageCount > 0)
                        {
                            for (int prodUsageIndex = 0; prodUsageIndex < lastProdUsageList.ProdResourceUsageCount; prodUsageIndex++)
                            {
                                IProdResourceUsage pru = lastProdUsageList.GetProdResourceUsage(prodUsageIndex);
                                // A single matching resource code is enough to treat the resource
                                // as unchanged, so the loop stops at the first match.
                                if (ProdResourceItems.Any(x => x.ProdResourceCode == pru.ProdResource.ProductionResourceInfo.Code))
                                {
                                    this.prodResourceChange = false;
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kaynak değişimi olup olmadığı kontrolu sırasında hata", "CheckProdResourceChangeAt", ex);
            }
            finally
            {
                Utility.ProfilerStop("CheckProdResourceChangeAt");
            }
        }

        /// <summary>
        /// Resets the per-search collections before a new availability search. The boiler start/end
        /// list and the available time items are always cleared. ManuelAssemblyProcessorCountFixed
        /// is reset only when the call is made for prerequisite control.
        /// </summary>
        internal void PrepareFindCandidateJobUsageAndAvailableTimes(bool pIsPreReqControl)
        {
            this.MyBoilerStartEndDateList.Clear();
            this.AvailableTimeItems.Clear();
            if (pIsPreReqControl)
            {
                this.ManuelAssemblyProcessorCountFixed = false;
            }
        }

        /// <summary>
        /// Returns this candidate first, followed by partners from
        /// OperationProdResourceMachineInfoList that can be produced at the same time on the same
        /// production resource. It takes the first resource that has product sets and scans those
        /// sets for the one listing this job's item and configuration code. For each other pair in
        /// that set it adds the first matching candidate found. The scan stops after the first set
        /// that yields any partner. When no such resource or set exists, the list holds only this.
        /// </summary>
        public List<OperationProdResourceMachineInfo> PrepareSimmultaneouslyProductJobOperationList(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                Utility.ProfilerStart("PrepareSimmultaneouslyProductJobOperationList");
                List<OperationProdResourceMachineInfo> retList = new List<OperationProdResourceMachineInfo>();
                retList.Add(this);

                // Only the first resource that defines product sets is examined. Other resources
                // of this candidate are ignored for simultaneous production.
                ProdResourceClass usedProdResource = GetUsedProdResourceForSimultaneouslyProduct();
                if (usedProdResource != null)
                {
                    IProdResource usedPRSringP = usedProdResource.ProdResource;
                    // Becomes true once any partner is found and ends the set scan after the
                    // current set.
                    bool isCreated = false;
                    List<IProdResourceProductPair> tmpprPairList = new List<IProdResourceProductPair>();
                    for (int prSetIndexP = 0; prSetIndexP < usedPRSringP.ProductionResourceInfo.ProdResourceProductSetList.ProdResourceProductSetCount; prSetIndexP++)
                    {
                        IProdResourceProductSet prSetItemP = usedPRSringP.ProductionResourceInfo.ProdResourceProductSetList.GetProdResourceProductSet(prSetIndexP);
                        // The pair list is rebuilt for each set, so only pairs of the current set
                        // are considered partners.
                        tmpprPairList.Clear();
                        // Marks that the current set contains this job's own product. The pair
                        // holding that product is taken out of tmpprPairList, so the pairs that
                        // remain are the possible partners.
                        bool done = false;
                        for (int pairIndexP = 0; pairIndexP < prSetItemP.ProdResourceProductPairList.ProdResourceProductPairCount; pairIndexP++)
                        {
                            IProdResourceProductPair pairItemP = prSetItemP.ProdResourceProductPairList.GetProdResourceProductPair(pairIndexP);
                            tmpprPairList.Add(pairItemP);
                            // After the own product is found, later pairs are still collected but
                            // no longer searched.
                            if (!done)
                            {
                                IProductList prodListP = pairItemP.ProductList;
                                for (int prodIndexP = 0; prodIndexP < prodListP.ProductCount; prodIndexP++)
                                {
                                    IProduct prodP = prodListP.GetProduct(prodIndexP);
                                    if (prodP.Code == Job.JobItem.ProductionOrder.ItemCode && prodP.ConfigCode == Job.JobItem.ProductionOrder.ConfigCode)
                                    {
                                        done = true;
                                        tmpprPairList.Remove(pairItemP);
                                    }
                                }
                            }
                        }
                        // A set that does not contain this job's product contributes no partners.
                        if (done)
                        {
                            for (int myProdListIndex = 0; myProdListIndex < tmpprPairList.Count; myProdListIndex++)
                            {
                                IProductList prProductList = tmpprPairList.ElementAt(myProdListIndex).ProductList;
                                bool creada = false;
                                for (int myProdIndex = 0; myProdIndex < prProductList.ProductCount; myProdIndex++)
                                {
                                    IProduct prProduct = prProductList.GetProduct(myProdIndex);
                                    // A partner must be unfixed and have its prerequisites done.
                                    // It must be able to start no later than this StartTime and
                                    // belong to a different production order. It must also match
                                    // the pair's item and config code and share the calculated
                                    // delivery date. Its quantity may not exceed this one, its
                                    // machine must have the same RunTime, and its operation code
                                    // must be the same. FirstOrDefault takes the first match in
                                    // list order.
                                    OperationProdResourceMachineInfo tmpData =
                                        OperationProdResourceMachineInfoList.Where(
                                            (x) =>
                                                !x.OperationItem.isFixed &&
                                                x.isPreRequirementDone &&
                                                x.MinStartTime <= StartTime &&
                                                x.Job.ProductionOrder.Number != Job.ProductionOrder.Number &&
                                                x.Job.JobItem.ProductionOrder.ItemCode == prProduct.Code &&
                                                x.Job.JobItem.ProductionOrder.ConfigCode == prProduct.ConfigCode &&
                                                x.Job.ProductionOrder.Clc_DeliveryDate == Job.ProductionOrder.Clc_DeliveryDate &&
                                                x.ProductionOperationQuantity <= this.ProductionOperationQuantity &&
                                                x.MachineItem.Machine.RunTime == this.MachineItem.Machine.RunTime &&
                                                x.Operation.Code == Operation.Code
                                        ).FirstOrDefault();
                                    if (tmpData != null)
                                    {
                                        retList.Add(tmpData);
                                        creada = true;
                                        isCreated = true;
                                        // Quantities are raised to the larger of the two, so both
                                        // run the same amount. For example, if this candidate has
                                        // 100 and the partner 80, the partner is raised to 100.
                                        if (tmpData.ProductionOperationQuantity < this.ProductionOperationQuantity)
                                        {
                                            tmpData.OperationItem.QuantityToSchedule = this.ProductionOperationQuantity;
                                            tmpData.ProductionOperationQuantity = this.ProductionOperationQuantity;
                                        }
                                        else if (tmpData.ProductionOperationQuantity > this.ProductionOperationQuantity)
                                        {
                                            // When this candidate is raised instead, its own
                                            // placement and properties are recomputed for the new
                                            // quantity.
                                            this.OperationItem.QuantityToSchedule = tmpData.ProductionOperationQuantity;
                                            this.ProductionOperationQuantity = tmpData.ProductionOperationQuantity;
                                            CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                            PrepareProperties(false);
                                        }
                                        // The partner is recomputed with its new quantity, and its
                                        // slices are then marked as simultaneous and excluded from
                                        // availability use.
                                        tmpData.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                        tmpData.PrepareProperties(false);
                                        tmpData.SetUseForAvailablility(false);
                                    }
                                    // Only one partner is taken per pair; the next pair is then
                                    // tried.
                                    if (creada)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Partners come from one set only; the first set that yields any ends the
                        // search.
                        if (isCreated)
                        {
                            break;
                        }

                    }
                }
                return retList;

            }
            catch (Exception ex)
            {

                // The error message carries the production order number and the operation code so
                // the failing job can be identified.
                throw new BaseAlgorithmException("Çizelgeleme için seçilen " + Job.ProductionOrder.Number + " işemri numaralı " + OperationItem.OperationItem.Code + " operasyonun kaynakları ile eşzamanlı üretilebilecek başka bir ürünlerin bulunması sırasında hata", "PrepareSimmultaneouslyProductJobOperationList", ex);
            }
            finally
            {
                Utility.ProfilerStop("PrepareSimmultaneouslyProductJobOperationList");
            }
        }

        /// <summary>
        /// Marks every available time item of this candidate. IsSimultaneously is always set to the
        /// opposite of UseForAvailability.
        /// </summary>
        private void SetUseForAvailablility(bool pUseForAvailability)
        {
            foreach (AvailableTimeClass avtItem in AvailableTimeItems)
            {
                avtItem.IsSimultaneously = !pUseForAvailability;
                avtItem.UseForAvailability = pUseForAvailability;
            }
        }

        /// <summary>
        /// Returns the first production resource that has at least one product set. Returns null
        /// when there are no resources or none defines a set.
        /// </summary>
        private ProdResourceClass GetUsedProdResourceForSimultaneouslyProduct()
        {
            if (ProdResourceItems.Count > 0)
            {
                return ProdResourceItems.Where((x) => x.ProdResource.ProductionResourceInfo.ProdResourceProductSetList.ProdResourceProductSetCount > 0).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// For each production resource, gets its availability for the required count and takes the
        /// next free interval after MinStartTime. That interval's start is passed to
        /// MinStartTimeForProdResourcesAvailablity.UpdateValue. Resources with no availability list
        /// or no later interval add nothing.
        /// </summary>
        public void findFirstMinStartTimeOverProdResourceItems()
        {
            try
            {
                Utility.ProfilerStart("findFirstMinStartTimeOverProdResourceItems");
                foreach (ProdResourceClass prItem in ProdResourceItems)
                {
                    IAvailableTimeList avtList = prItem.ProdResource.AvailableTimesForQuantity(prItem.RequiredProdResourceCount);
                    if (avtList != null)
                    {
                        IAvailableTime avtItem = avtList.GetNextAvailableTimeAfterTime(MinStartTime);
                        if (avtItem != null)
                        {
                            this.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtItem.StartTime, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The wrapped exception names DoPreProcessOfOprmis as its source rather than this
                // method.
                throw new BaseAlgorithmException("Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", "DoPreProcessOfOprmis", ex);
            }
            finally
            {
                Utility.ProfilerStop("findFirstMinStartTimeOverProdResourceItems");
            }
        }

        /// <summary>
        /// Runs the placement with candidate usage and stores the result in AvailableTimeItems as a
        /// side effect. It then derives a start time by packing setup plus run time backwards from
        /// the end of that placement.
        /// </summary>
        private DateTime GetAutoStartTimeForLotValues(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic)
        {
            try
            {
                AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);
                return CompressAvailableTimeAndFindNewStartTime(AvailableTimeItems);
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Geçiş miktarlarının otomatik hesaplanması sırasında hata", "GetAutoStartTimeForLotValues", ex);
            }
        }

        /// <summary>
        /// Returns a start time from which setup plus run time fills the machine's free intervals
        /// and ends where the placed slices end. It walks backwards from the last slice end and
        /// subtracts whole free intervals until the remainder fits in one. For example, with a
        /// total of 5 h and earlier free intervals 14:00–16:00 (2 h) and 08:00–12:00 (4 h), 3 h
        /// remain after the first interval, so it returns 12:00 − 3 h = 09:00.
        /// </summary>
        private DateTime CompressAvailableTimeAndFindNewStartTime(List<AvailableTimeClass> pAvailableTimeItems)
        {
            try
            {
                // An empty placement means the job could not be put on the machine, and the else
                // branch throws.
                if (pAvailableTimeItems.Count > 0)
                {
                    DateTime returnDate = pAvailableTimeItems.First().StartTime;

                    DateTime startTime;
                    DateTime endTime;
                    TimeSpan ts;
                    startTime = pAvailableTimeItems.First().StartTime;
                    endTime = pAvailableTimeItems.Last().EndTime;
                    ts = endTime - startTime;

                    // When the placed span is not longer than one second by Utils.CompareValue
                    // with the millisecond epsilon, the first slice start is returned unchanged.
                    if (
                !(Utils.CompareValue(ts.TotalMilliseconds, 1000, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                )
                    {
                        return returnDate;
                    }
                    double totalTimeToCompress = 0;
                    // Uses the SetupTimeAsMilliSecond and RunTimeAsMilliSecond fields, so they
                    // must already hold the values for this placement.
                    totalTimeToCompress = SetupTimeAsMilliSecond + RunTimeAsMilliSecond;
                    IAvailableTimeList aTimeList = MachineItem.AvailableTimeList;
                    if (aTimeList != null)
                    {

                        // Failures while walking back, including the "no earlier interval" throws
                        // below, are caught here. They are logged as a warning in
                        // Utility.ErrorList, and the last slice end is returned instead of failing
                        // the call.
                        try
                        {

                            IAvailableTime pTime = aTimeList.GetPrevAvailableTimeBeforeTime(pAvailableTimeItems.Last().EndTime);
                            if (pTime != null)
                            {

                                if (Utils.CompareValue(totalTimeToCompress, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                {
                                    while (Utils.CompareValue(totalTimeToCompress, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                    {
                                        ts = pTime.EndTime - pTime.StartTime;
                                        double tmpAvtValue = ts.TotalMilliseconds;
                                        // An interval shorter than the remainder is used up
                                        // completely, and the walk moves to the interval before
                                        // its start.
                                        if (Utils.CompareValue(totalTimeToCompress, tmpAvtValue, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                        {
                                            totalTimeToCompress = totalTimeToCompress - tmpAvtValue;
                                            DateTime lastStartDate = pTime.StartTime;
                                            pTime = MachineItem.AvailableTimeList.GetPrevAvailableTimeBeforeTime(lastStartDate);
                                            if (pTime == null)
                                            {
                                                throw new BaseAlgorithmException("Makine için " + lastStartDate.ToString() + " tarihi öncesinde uygun zaman bulunamadı", "CompressAvailableTimeAndFindNewStartTime");
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            // An exact fit returns the interval start. Otherwise
                                            // the start is set back from the interval end by the
                                            // remainder in milliseconds.
                                            if (Utils.CompareValue(totalTimeToCompress, tmpAvtValue, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                                            {
                                                return pTime.StartTime;
                                            }
                                            else
                                            {
                                                return pTime.EndTime.AddMilliseconds(-1 * (totalTimeToCompress));
                                            }
                                        }
                                    }
                                    return pTime.StartTime;
                                }

                                // When setup plus run time is zero, there is nothing to pack back,
                                // so the placement end is returned.
                                return pAvailableTimeItems.Last().EndTime;
                            }
                            else
                            {
                                throw new BaseAlgorithmException("Makine için " + pAvailableTimeItems.Last().EndTime.ToString() + " tarihi öncesinde uygun zaman bulunamadı", "CompressAvailableTimeAndFindNewStartTime");
                            }

                        }
                        catch (Exception ex)
                        {
                            Utility.ErrorList.Add(new BaseAlgorithmWarnings("Makine için " + pAvailableTimeItems.Last().EndTime.ToString() + " tarihi öncesinde uygun zaman bulunması işleminde hata", "CompressAvailableTimeAndFindNewStartTime", ex));
                            return pAvailableTimeItems.Last().EndTime;
                        }
                    }
                    else
                    {
                        // A null machine availability list, like an empty placement, escapes the
                        // inner catch and is rewrapped by the outer catch.
                        throw new BaseAlgorithmException(MachineItem.Machine.MachineInfo.Code + " makinesinin uygun zamanlar listesinin bulunması işleminde hata", "CompressAvailableTimeAndFindNewStartTime");
                    }
                }
                else
                {
                    throw new BaseAlgorithmException("İş makineye geçici olarak yerleştirilemedi", "CompressAvailableTimeAndFindNewStartTime");
                }

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Geçiş miktarlarının otomatik hesaplanması sırasında hata", "CompressAvailableTimeAndFindNewStartTime", ex);
            }
        }

        /// <summary>
        /// Acts only while forFirstTimeFlag is true, meaning before any slice of the current
        /// attempt is placed, so setup is reserved once per attempt. It finds common free time of
        /// the machine and its resources from tmpBaseTime and adds detached setup to attached
        /// setup. It then reserves setup slices and advances tmpBaseTime to their end. It returns
        /// false only when those slices intermingle, which makes the caller leave its quantity
        /// loop. For example, 1,800,000 ms attached plus 600,000 ms detached reserves 2,400,000 ms.
        /// </summary>
        private bool CalculateSetupTimeAndFindAvailableTimes(List<AvailableTimeClass> GlobalAvailableTimeItems, IMachine activeJobOperationMachine, ref DateTime tmpBaseTime, ref bool forFirstTimeFlag, ref bool InterminglingFlag, ref bool SetupTimeWarning)
        {
            if (forFirstTimeFlag)
            {
                AvailableTimeClass tmpAvtItem = IntersectAvailableTimeOfMachineAndProdResources(tmpBaseTime, TScheduleInfoType.sitSetupTime);
                if (tmpAvtItem != null)
                {
                    // The search starts at the beginning of the common free interval, not at the
                    // requested base time.
                    tmpBaseTime = tmpAvtItem.StartTime;
                    double setupTimeAsMilliSeconds = CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttAttached, tmpBaseTime);

                    double DetachedsetupTimeAsMilliSeconds = CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttDetached, tmpBaseTime);
                    if (DetachedsetupTimeAsMilliSeconds > 0)
                    {
                        // Detached setup can move the start, computed against the active machine
                        // and the schedule start date.
                        tmpBaseTime = FindNewStarTimeByDetachedSetup(tmpBaseTime, DetachedsetupTimeAsMilliSeconds, activeJobOperationMachine, ScheduleData.StartDate);
                        setupTimeAsMilliSeconds = setupTimeAsMilliSeconds + DetachedsetupTimeAsMilliSeconds;
                    }

                    if (setupTimeAsMilliSeconds > 0)
                    {
                        InterminglingFlag = false;
                        List<AvailableTimeClass> tmpSetupTimeItems = FindIntersectAvailableTimesOfRuntime(setupTimeAsMilliSeconds, 0, ref tmpBaseTime, forFirstTimeFlag, ref InterminglingFlag, TScheduleInfoType.sitSetupTime, false);
                        // Setup slices are kept only when they do not intermingle, and the base
                        // time moves to their end for the run-time slices.
                        if (!InterminglingFlag)
                        {
                            GlobalAvailableTimeItems.AddRange(tmpSetupTimeItems);
                            if (GlobalAvailableTimeItems.Count > 0)
                            {
                                tmpBaseTime = GlobalAvailableTimeItems.Last().EndTime;
                            }
                            forFirstTimeFlag = false;
                        }
                        else
                        {
                            // Intermingling clears every slice collected so far and keeps
                            // forFirstTimeFlag true. It also raises the warning flag, which in the
                            // single-machine routine makes the whole placement repeat.
                            SetupTimeWarning = true;
                            GlobalAvailableTimeItems.Clear();
                            forFirstTimeFlag = true;
                            return false;
                        }
                    }
                    // Stores the total including detached setup. The field is not updated when
                    // intermingling returns false first.
                    SetupTimeAsMilliSecond = setupTimeAsMilliSeconds;
                }
                else
                {
                    // Without a common free interval of the machine and its resources, no
                    // placement is possible, so this throws.
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "CalculateSetupTimeAndFindAvailableTimes");
                }
            }
            return true;
        }

        /// <summary>
        /// Selects the placement routine by machine type. Continuous ovens and assembly lines share
        /// one routine, and subcontractors are split by infinite capacity. Any unlisted type falls
        /// back to the single-machine routine. Exceptions pass through unwrapped, and only the
        /// profiler entry is closed.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimes(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic)
        {
            try
            {
                Utility.ProfilerStart("FindCandidateJobUsageAndAvailableTimes");
                switch (MachineItem.Machine.Type)
                {
                    case TMachineType.mtSingleProcessor:
                        return FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic);

                    case TMachineType.mtMultipleProcessor:
                        return FindCandidateJobUsageAndAvailableTimesForMultipleProcessorMachine(candidateUsage, preReqCandidaJobUsageDic);

                    case TMachineType.mtOven:
                        return FindCandidateJobUsageAndAvailableTimesForOvenMachine(candidateUsage, preReqCandidaJobUsageDic);

                    case TMachineType.mtContinuousOven:
                    case TMachineType.mtAssemblyLine:
                        return FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine(candidateUsage, preReqCandidaJobUsageDic);

                    case TMachineType.mtSubcontractor:
                        {
                            if (!MachineItem.Machine.InfinityCapacity)
                            {
                                return FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor(candidateUsage, preReqCandidaJobUsageDic);
                            }
                            else
                            {
                                return FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor(candidateUsage, preReqCandidaJobUsageDic);
                            }
                        }
                    case TMachineType.mtManuelAssembly:
                        return FindCandidateJobUsageAndAvailableTimesForManuelAssembly(candidateUsage, preReqCandidaJobUsageDic);

                    case TMachineType.mtBoiler:
                        return FindCandidateJobUsageAndAvailableTimesForBoilerMachine(candidateUsage, preReqCandidaJobUsageDic);
                    default:
                        return FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic);
                }
            }
            finally
            {
                Utility.ProfilerStop("FindCandidateJobUsageAndAvailableTimes");
            }
        }

        /// <summary>
        /// Places setup and then run-time chunks on a single machine until the whole
        /// ProductionOperationQuantity is covered. With candidateUsage, each chunk is sized by lot
        /// values from prerequisite candidates, and the chunk is charged to those candidates. The
        /// outer loop repeats the whole placement while noSetupTimeRetHIsHWarning is set. That
        /// happens when setup slices intermingle or when ending here would raise the next
        /// operation's setup. Returns the placed slices and resets the usage marks on the shared
        /// candidate objects.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForSingleMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                Utility.ProfilerStart("FindCandidateJobUsageAndAvailableTimesForSingleMachine");

                IOperation activeJobOperation = this.Operation;
                IMachine activeJobOperationMachine = this.MachineItem.Machine;
                // tmpBaseTime advances across all attempts and is never set back to MinStartTime,
                // so a retry continues from where the discarded placement left it.
                DateTime tmpBaseTime = MinStartTime;

                List<AvailableTimeClass> retAvailableTimeItems = new List<AvailableTimeClass>();
                List<CandidateUsageClass> candidateJobUsageItems = new List<CandidateUsageClass>();
                Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic = new Dictionary<PreRequirementInfo, CandidateUsageClass>();

                bool InterminglingFlag = false;
                bool forFirstTimeFlag = true;
                bool noSetupTimeRetHIsHWarning = false;
                do
                {
                    noSetupTimeRetHIsHWarning = false;
                    forFirstTimeFlag = true;

                    // Each attempt starts again with the full quantity.
                    double remainingProductionOperationQuantity = ProductionOperationQuantity;

                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    // Works on a copy of the caller's dictionary, so removing exhausted candidates
                    // does not change the caller's lists. The candidate objects are still shared.
                    ClonePreReqCadideJobUsageDic(preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                    // The loop ends when the remaining quantity reaches zero by
                    // Utils.CompareValue, or on the break after failed setup.
                    while (Utils.CompareValue(remainingProductionOperationQuantity, 0) != 0)
                    {
                        if (!CalculateSetupTimeAndFindAvailableTimes(retAvailableTimeItems, activeJobOperationMachine, ref tmpBaseTime, ref forFirstTimeFlag, ref InterminglingFlag, ref noSetupTimeRetHIsHWarning))
                        {
                            break;
                        }

                        // Drops nearest candidates whose remaining quantity is zero. The i-- makes
                        // up for the removal while indexing with ElementAt.
                        for (int i = 0; i < preReqNearestCanjobUsageItemDic.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> KVP = preReqNearestCanjobUsageItemDic.ElementAt(i);
                            if (Utils.CompareValue(KVP.Value.RemainingQuantity, 0) == 0)
                            {
                                preReqNearestCanjobUsageItemDic.Remove(KVP.Key);
                                i--;
                            }
                        }
                        double ProductionOperationQuantityTemp = 0;
                        if (candidateUsage)
                        {
                            // Lot values give the chunk size, and the call may also move
                            // tmpBaseTime and fill the nearest-candidate dictionary.
                            ProductionOperationQuantityTemp = GetProducibleQuantityOfLotValues(activeJobOperation, preReqCandidaJobUsageDic, ref tmpBaseTime, preReqNearestCanjobUsageItemDic);
                        }
                        else
                        {
                            ProductionOperationQuantityTemp = ProductionOperationQuantity;
                        }
                        // The chunk never exceeds what is left. For example, with 30 remaining and
                        // a lot value of 50, 30 is placed.
                        ProductionOperationQuantityTemp = Math.Min(remainingProductionOperationQuantity, ProductionOperationQuantityTemp);


                        double runTimeAsMilliSecondTemp = CalculateRunTimeAsMilliSecond(ProductionOperationQuantityTemp);
                        // A positive chunk whose run time rounds to zero gets just over the
                        // epsilon, so a slice is still placed. A zero chunk throws, because the
                        // remaining quantity would never fall and the loop would not end.
                        if (Utils.CompareValue(runTimeAsMilliSecondTemp, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            if (Utils.CompareValue(ProductionOperationQuantityTemp, 0) == 1)
                            {
                                runTimeAsMilliSecondTemp = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            }
                            else
                            {
                                throw new BaseAlgorithmException("İş için planlanması gereken " + remainingProductionOperationQuantity.ToString() + " adet miktar olduğu halde " + ProductionOperationQuantityTemp + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForSingleMachine");
                            }
                        }
                        InterminglingFlag = false;
                        List<AvailableTimeClass> tmpRuntimeItems = FindIntersectAvailableTimesOfRuntime(runTimeAsMilliSecondTemp, ProductionOperationQuantityTemp, ref tmpBaseTime, forFirstTimeFlag, ref InterminglingFlag, TScheduleInfoType.sitSchedule, false);
                        // Only slices that do not intermingle are kept. Intermingling instead
                        // discards this attempt's progress in the else branch.
                        if (!InterminglingFlag)
                        {
                            if (forFirstTimeFlag)
                            {
                                forFirstTimeFlag = false;
                            }
                            remainingProductionOperationQuantity = remainingProductionOperationQuantity - ProductionOperationQuantityTemp;
                            retAvailableTimeItems.AddRange(tmpRuntimeItems);

                            if (retAvailableTimeItems.Count > 0)
                            {
                                // The next chunk starts where the last slice ends.
                                tmpBaseTime = retAvailableTimeItems.Last().EndTime;

                                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> KP in preReqNearestCanjobUsageItemDic)
                                {
                                    double tmpCandidateJobUsageItemQuantity = 0;
                                    double TotalCanAllQuantity = HowManyCanProduced(activeJobOperation, KP.Key, KP.Value.RemainingQuantity);
                                    if (Utils.CompareValue(TotalCanAllQuantity, 0) == 1)
                                    {
                                        // Charges the candidate in proportion to the chunk. For
                                        // example, with 40 remaining, 80 producible from it and a
                                        // chunk of 20, 40 × 20 / 80 = 10 is used. A non-positive
                                        // producible total charges 0.
                                        tmpCandidateJobUsageItemQuantity = (KP.Value.RemainingQuantity * ProductionOperationQuantityTemp) / TotalCanAllQuantity;
                                    }
                                    KP.Value.UsedQuantity = KP.Value.UsedQuantity + tmpCandidateJobUsageItemQuantity;
                                    // An exhausted candidate is removed from the working list so
                                    // it is not chosen again. It is also marked Used and recorded
                                    // for the reset at the end.
                                    if (Utils.CompareValue(KP.Value.RemainingQuantity, 0) == 0)
                                    {
                                        if (preReqCandidaJobUsageDic.Keys.Contains(KP.Key))
                                        {
                                            preReqCandidaJobUsageDic[KP.Key].Remove(KP.Value);
                                        }
                                        KP.Value.Used = true;
                                        candidateJobUsageItems.Add(KP.Value);
                                    }

                                    CandidateUsageClass tmpCandidateUsageItem = KP.Value;
                                    // The usage is recorded in the usedCandidates of the chunk's
                                    // first slice only. Later slices of the same chunk point their
                                    // mainAvtItem at that first slice.
                                    for (int myAvtIndex = 0; myAvtIndex < tmpRuntimeItems.Count; myAvtIndex++)
                                    {
                                        AvailableTimeClass tmpAvailableTimeClass = tmpRuntimeItems.ElementAt(myAvtIndex);
                                        if (myAvtIndex == 0)
                                        {
                                            switch (tmpCandidateUsageItem.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(tmpCandidateUsageItem.CandidateJob, tmpCandidateUsageItem.CandidateJobOperation, tmpCandidateUsageItem.MachineCode,
                                                    tmpCandidateUsageItem.UsingProcessorCount, tmpCandidateUsageItem.StartDate, tmpCandidateUsageItem.EndDate, tmpCandidateJobUsageItemQuantity, tmpAvailableTimeClass.usedCandidates, tmpCandidateUsageItem.StartDateOrg, tmpCandidateUsageItem.EndDateOrg);
                                                    break;

                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(tmpCandidateUsageItem.UsedProduct, tmpCandidateUsageItem.StartDate, tmpCandidateUsageItem.EndDate, tmpCandidateJobUsageItemQuantity, tmpAvailableTimeClass.usedCandidates, tmpCandidateUsageItem.ReservedInventoryUsage);
                                                    break;

                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(tmpCandidateUsageItem.CandidateDocument, tmpCandidateUsageItem.StartDate, tmpCandidateUsageItem.EndDate, tmpCandidateJobUsageItemQuantity, tmpAvailableTimeClass.usedCandidates);
                                                    break;

                                            }
                                            tmpAvailableTimeClass.mainAvtItem = tmpAvailableTimeClass;
                                        }
                                        else
                                        {
                                            tmpAvailableTimeClass.mainAvtItem = tmpRuntimeItems.ElementAt(0);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Intermingling restarts the quantity and clears slices and usages,
                            // while tmpBaseTime keeps its advanced value.
                            remainingProductionOperationQuantity = ProductionOperationQuantity;
                            ResetCandidateJobUsageAndClearAvailableTimeItems(retAvailableTimeItems, candidateJobUsageItems, preReqNearestCanjobUsageItemDic, ref forFirstTimeFlag, preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                        }
                    }
                    double setupTimeForNextOperationAsMilliSecondTemp = 0;
                    double oldSetupTimeForNextOperationAsMilliSecondTemp_ = 0;
                    // Once placement succeeds, the operation after the last slice end is checked.
                    // If ending here would need more setup for it than it now has, the attempt is
                    // discarded and the outer loop retries.
                    if (!noSetupTimeRetHIsHWarning && retAvailableTimeItems.Count > 0)
                    {
                        IOperation afterOperation = activeJobOperationMachine.OperationAfterTime(retAvailableTimeItems.Last().EndTime);
                        if (afterOperation != null)
                        {
                            // The next operation's current setup is stored in seconds and
                            // converted to milliseconds for the comparison.
                            oldSetupTimeForNextOperationAsMilliSecondTemp_ = Utils.ConvertTimeToMilliSecond(afterOperation.SetupTimeAsSecond, TTimeUnit.tuSecond);
                            setupTimeForNextOperationAsMilliSecondTemp = CalculateSetupTimeAsMilliSeconds(true, TSetupTimeType.sttAttached, retAvailableTimeItems.Last().EndTime);
                            if (setupTimeForNextOperationAsMilliSecondTemp > oldSetupTimeForNextOperationAsMilliSecondTemp_)
                            {
                                noSetupTimeRetHIsHWarning = true;
                                ResetCandidateJobUsageAndClearAvailableTimeItems(retAvailableTimeItems, candidateJobUsageItems, preReqNearestCanjobUsageItemDic, ref forFirstTimeFlag, preReqCandidaJobUsageDic, preReqCandidaJobUsageDic_);
                            }
                        }
                        // Remembered only when the check ran, which means the attempt had slices
                        // and no setup warning.
                        nextOperationOnMachine = afterOperation;
                    }
                    // Written on each attempt, so the fields keep the values of the last one.
                    setupTimeForNextOperationAsMilliSecond = setupTimeForNextOperationAsMilliSecondTemp;
                    oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeForNextOperationAsMilliSecondTemp_;

                } while (noSetupTimeRetHIsHWarning);

                // Usage marks were only working state during the search; after it ends they are
                // cleared on the shared candidate objects.
                foreach (CandidateUsageClass candidateitem in candidateJobUsageItems)
                {
                    candidateitem.Used = false;
                    candidateitem.UsedQuantity = 0;
                }

                // Nearest candidates that were charged but not exhausted also get their used
                // quantity set back to zero.
                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> KP in preReqNearestCanjobUsageItemDic)
                {
                    CandidateUsageClass cuc = KP.Value;
                    if (!cuc.Used && Utils.CompareValue(cuc.UsedQuantity, 0) == 1)
                    {
                        cuc.Used = false;
                        cuc.UsedQuantity = 0;
                    }
                }

                return retAvailableTimeItems;
            }
            catch (Exception ex)
            {
                // The message says whether candidate prerequisite usage was being searched.
                if (candidateUsage)
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
                }
                else
                {
                    throw new BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
                }
            }
            finally
            {
                Utility.ProfilerStop("FindCandidateJobUsageAndAvailableTimesForSingleMachine");
            }
        }

        /// <summary>
        /// Copies each key with a new list of the same candidate objects, so list removals stay
        /// local while changes to the objects are shared. Dictionary.Add throws on an existing key,
        /// so the target must start empty.
        /// </summary>
        private void ClonePreReqCadideJobUsageDic(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> kvp in preReqCandidaJobUsageDic_)
            {
                preReqCandidaJobUsageDic.Add(kvp.Key, kvp.Value.ToList());
            }
        }

        /// <summary>
        /// Undoes one failed attempt. It clears the collected slices and resets and forgets the
        /// exhausted candidates. It resets charged nearest candidates that are not exhausted, sets
        /// forFirstTimeFlag so setup is reserved again, and rebuilds the working dictionary from
        /// the caller's original. The nearest-candidate dictionary itself is left as it is.
        /// </summary>
        private void ResetCandidateJobUsageAndClearAvailableTimeItems(List<AvailableTimeClass> GlobalAvailableTimeItems, List<CandidateUsageClass> UsedCandidateJobList,
            Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic, ref bool forFirstTimeFlag, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            try
            {
                GlobalAvailableTimeItems.Clear();

                foreach (CandidateUsageClass candidateitem in UsedCandidateJobList)
                {
                    candidateitem.Used = false;
                    candidateitem.UsedQuantity = 0;
                }
                UsedCandidateJobList.Clear();

                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> KP in preReqNearestCanjobUsageItemDic)
                {
                    CandidateUsageClass cuc = KP.Value;
                    if (!cuc.Used && Utils.CompareValue(cuc.UsedQuantity, 0) == 1)
                    {
                        cuc.Used = false;
                        cuc.UsedQuantity = 0;
                    }
                }
                forFirstTimeFlag = true;

                // Clearing first is required because the re-adding uses Dictionary.Add, which
                // throws on keys that are still present.
                preReqCandidaJobUsageDic.Clear();
                foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> kvp in preReqCandidaJobUsageDic_)
                {
                    preReqCandidaJobUsageDic.Add(kvp.Key, kvp.Value.ToList());
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşe ait gecici önihtiyaç kullanımları ve makine yerleştirimlerinin kaldırılması işleminde hata", "ResetCandidateJobUsageAndClearAvailableTimeItems", ex);

            }
        }
    }
}
