/*
 * Places one operation on its machine in time and derives the timing figures the scheduler
 * compares. FindCandidateJobUsageAndAvailableTimes picks a placement routine by machine type. The
 * single-machine routine books setup slots, then run slices, and for each slice draws quantity
 * from prerequisite candidates, producing a list of AvailableTimeClass slots. PrepareProperties
 * turns those slots into start, completion, tardiness and remaining hours, and
 * CheckProdResourceChangeAt compares production resources with the preceding operation.
 * PrepareSimmultaneouslyProductJobOperationList groups partner operations that share a production
 * resource, aligning their quantities and re-placing them. Compressing the slots walks machine
 * windows backward to find a later start.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        /// <summary>
        /// Returns true when the lot quantities in tmpLotValueList add up to at least
        /// availableQuantityOfCandidateJob, compared through Utils.CompareValue. For example, lots
        /// of 3 and 4 against an available 7 compare equal, which gives 0, so the result is true.
        /// An empty list sums to 0, so it passes only when the available quantity is not above
        /// zero.
        /// </summary>
        private bool ValidationOfavailableQuantityOfCandidateJob(double availableQuantityOfCandidateJob, List<CandidateUsageClass> tmpLotValueList)
        {
            double tmpProductionLotValues = 0;
            // Sum over an empty list is also 0, so this guard only skips the call and does not
            // change the result.
            if (tmpLotValueList.Count > 0)
            {
                tmpProductionLotValues = tmpLotValueList.Sum(x => x.Quantity);
            }

            return Utils.CompareValue(tmpProductionLotValues, availableQuantityOfCandidateJob) >= 0;
        }

        /// <summary>
        /// Derives the timing properties from a placement that has already been computed. Call it
        /// after AvailableTimeItems or ScheduledAvailableTimeItems has been filled, because it only
        /// reads the first and last slots and the first run slot. Any exception, including a
        /// missing run slot, is rethrown wrapped in BaseAlgorithmException.
        /// </summary>
        public void PrepareProperties(bool useScheduledAvailableTimes = false)
        {
            try
            {
                List<AvailableTimeClass> tmpAvailableTimeItems;
                // The scheduled slots are used only when the caller asks for them and some exist.
                // Otherwise the method falls back to the tentative AvailableTimeItems.
                if (useScheduledAvailableTimes && (ScheduledAvailableTimeItems.Count > 0))
                {
                    tmpAvailableTimeItems = ScheduledAvailableTimeItems;
                }
                else
                {
                    tmpAvailableTimeItems = AvailableTimeItems;
                }
                // With no slots in the chosen list, none of the properties are touched, so they
                // keep whatever values they held before.
                if (tmpAvailableTimeItems.Count > 0)
                {
                    // ScheduledStartTime follows the scheduled list whenever that list is
                    // non-empty, even when the tentative list was chosen above.
                    if (ScheduledAvailableTimeItems.Count > 0)
                    {
                        ScheduledStartTime = ScheduledAvailableTimeItems.First().StartTime;
                    }
                    // StartTime can be the start of a setup slot. The next line skips setup by
                    // taking the first slot of type sitSchedule. If there is no such slot, First
                    // throws, and the catch below wraps the error.
                    StartTime = tmpAvailableTimeItems.First().StartTime;
                    StartTimeWithOutSetupTime = tmpAvailableTimeItems.First(x => x.ScheduleInfoType == ScheduleDataModel.TScheduleInfoType.sitSchedule).StartTime;
                    CompletionTime = tmpAvailableTimeItems.Last().EndTime;
                    // Both values are clamped at zero, so at most one of them is positive. For
                    // example, completion at 10:00 against a due time of 08:00 gives a tardiness
                    // of 2 and a remaining of 0. Completion at 06:00 gives a tardiness of 0 and a
                    // remaining of 2.
                    TardinessAsHour = Math.Max((CompletionTime - OperationItem.OperationalDueDate).TotalHours, 0);
                    RemainingHours = Math.Max((OperationItem.OperationalDueDate - CompletionTime).TotalHours, 0);

                    //Kaynak değişimi var mı?
                    CheckProdResourceChangeAt(StartTime);
                }
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("İşin makine üzerine hangi zamanlara yerleşeceğinin bulunmasından sonra başlangıç zamanı, tamamlanma zamanı, gecikme zamanı, kaynak değişim gibi özelliklerinin bulunması sırasında hata", "PrepareProperties", ex);
            }
        }

        /// <summary>
        /// Sets prodResourceChange to true when this operation uses any production resource. It
        /// then sets it back to false if the operation that precedes BaseDateTime on the same
        /// machine used a resource with a matching code. When ProdResourceItems is empty, the field
        /// is left as it was.
        /// </summary>
        public void CheckProdResourceChangeAt(DateTime BaseDateTime)
        {
            try
            {
            	Utility.ProfilerStart("CheckProdResourceChangeAt", false);
                if (ProdResourceItems.Count > 0)
                {
                    // The flag starts as true and is cleared only by a match, so a missing
                    // previous operation counts as a resource change.
                    prodResourceChange = true;

                    ScheduleDataModel.IOperation beforeOperation = MachineItem.Machine.OperationBeforeTime(BaseDateTime);

                    if (beforeOperation != null)
                    {
                        // Only the first schedule info of the previous operation on this machine
                        // code is examined for its resource usages.
                        ScheduleDataModel.IProdResourceUsageList beforeOperationsProdResourceUsage = Utils.GetFirstScheduleInfoOnMachine(beforeOperation.ScheduleInfoList, MachineItem.Machine.Code, false).ProdResourceUsageList;

                        if (beforeOperationsProdResourceUsage.ProdResourceUsageCount > 0)
                        {
                            for (int i = 0; i < beforeOperationsProdResourceUsage.ProdResourceUsageCount; i++)
                            {
                                ScheduleDataModel.IProdResourceUsage tmpProdResourceUsage = beforeOperationsProdResourceUsage.GetProdResourceUsage(i);
                                // The match is by production resource code alone. The first common
                                // code is enough to clear the flag and stop the scan.
                                if (ProdResourceItems.Any(x => x.ProdResourceCode == tmpProdResourceUsage.ProdResource.ProductionResourceInfo.Code))
                                {
                                    prodResourceChange = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("Kaynak değişimi olup olmadığı kontrolu sırasında hata", "CheckProdResourceChangeAt", ex);
            }
            finally
            {
            	Utility.ProfilerStop("CheckProdResourceChangeAt");
            }
        }

        /// <summary>
        /// Resets the per-placement state before a new placement is computed: the boiler start/end
        /// list and the tentative slots. ManuelAssemblyProcessorCountFixed is cleared only on a
        /// prerequisite-control pass.
        /// </summary>
        internal void PrepareFindCandidateJobUsageAndAvailableTimes(bool pIsPreReqControl)
        {
            MyBoilerStartEndDateList.Clear();
            AvailableTimeItems.Clear();
            if (pIsPreReqControl)
            {
                ManuelAssemblyProcessorCountFixed = false;
            }
        }

        /// <summary>
        /// Builds the group of operations produced together with this one on a shared production
        /// resource. The group always starts with this operation. A partner is added only from the
        /// first product set of the resource that lists this job's item and config code and yields
        /// any match. At most one partner is taken for each of the other pairs in that set.
        /// Partners have their quantity raised to this operation's quantity, are re-placed, and
        /// their slots are marked as simultaneous. If no resource has product sets, the list holds
        /// only this operation.
        /// </summary>
        public List<OperationProdResourceMachineInfo> PrepareSimmultaneouslyProductJobOperationList(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
            	Utility.ProfilerStart("PrepareSimmultaneouslyProductJobOperationList", false);
                List<OperationProdResourceMachineInfo> tmpSimmultaneouslyProductJobOperationsList = new List<OperationProdResourceMachineInfo>();

                tmpSimmultaneouslyProductJobOperationsList.Add(this);

                // This is the first of the operation's resources that defines product sets. Any
                // others are not considered.
                ProdResourceClass pROp = GetUsedProdResourceForSimultaneouslyProduct();
                if (pROp != null)
                {
                    ScheduleDataModel.IProdResource prodResource = pROp.ProdResource;

                    bool tmpOnePrProductSetCompleted = false;
                    List<ScheduleDataModel.IProdResourceProductPair> tmpForconstraintedPrproPairsList = new List<ScheduleDataModel.IProdResourceProductPair>();
                    for (int i = 0; i < prodResource.ProductionResourceInfo.ProdResourceProductSetList.ProdResourceProductSetCount; i++)
                    {
                        ScheduleDataModel.IProdResourceProductSet pRPSet = prodResource.ProductionResourceInfo.ProdResourceProductSetList.GetProdResourceProductSet(i);
                        // The pair list is rebuilt for each product set, so only the pairs of the
                        // set currently being examined can become partners.
                        tmpForconstraintedPrproPairsList.Clear();

                        bool constrainedPrproFound = false;
                        for (int j = 0; j < pRPSet.ProdResourceProductPairList.ProdResourceProductPairCount; j++)
                        {
                            ScheduleDataModel.IProdResourceProductPair tmpPrprop = pRPSet.ProdResourceProductPairList.GetProdResourceProductPair(j);

                            tmpForconstraintedPrproPairsList.Add(tmpPrprop);
                            // Only the first pair that contains this job's product is removed from
                            // the partner list. After that, later pairs are not inspected and all
                            // of them stay as partner pairs, even one that lists the same product.
                            if (!constrainedPrproFound)//for constrained pair
                            {
                                ScheduleDataModel.IProductList productInPr = tmpPrprop.ProductList;
                                for (int k = 0; k < productInPr.ProductCount; k++)
                                {
                                    ScheduleDataModel.IProduct product = productInPr.GetProduct(k);

                                    if ((product.Code == Job.JobItem.ProductionOrder.ItemCode) &&
                                        (product.ConfigCode == Job.JobItem.ProductionOrder.ConfigCode))
                                    {
                                        constrainedPrproFound = true;
                                        // Removing the pair that holds this job's own product
                                        // leaves only the other pairs as places to look for
                                        // partners.
                                        tmpForconstraintedPrproPairsList.Remove(tmpPrprop);
                                    }
                                }
                            }
                        }
                        if (constrainedPrproFound)
                        {
                            for (int k = 0; k < tmpForconstraintedPrproPairsList.Count; k++)
                            {
                                ScheduleDataModel.IProductList prProductList = tmpForconstraintedPrproPairsList.ElementAt(k).ProductList;
                                bool tmpItemFound = false;
                                for (int i2 = 0; i2 < prProductList.ProductCount; i2++)
                                {
                                    ScheduleDataModel.IProduct prProduct = prProductList.GetProduct(i2);

                                    // A partner must meet every condition here. It must not
                                    // already be in the group and must not be fixed. Its
                                    // prerequisites must be done and it must be able to start by
                                    // this operation's StartTime. It must belong to another
                                    // production order while having the pair product's item and
                                    // config, the same calculated delivery date, and the same
                                    // operation code. Its quantity must not exceed this
                                    // operation's quantity. FirstOrDefault takes the first such
                                    // entry in list order.
                                    OperationProdResourceMachineInfo tmpItem = OperationProdResourceMachineInfoList.Where(x =>
                                            (!tmpSimmultaneouslyProductJobOperationsList.Contains(x)) &&
                                            (!x.OperationItem.isFixed) &&
                                            (x.isPreRequirementDone) &&
                                            (x.MinStartTime <= this.StartTime) &&
                                            (x.Job.ProductionOrder.Number != this.Job.ProductionOrder.Number) &&
                                            (x.Job.JobItem.ProductionOrder.ItemCode == prProduct.Code) &&
                                            (x.Job.JobItem.ProductionOrder.ConfigCode == prProduct.ConfigCode) &&
                                            (x.Job.ProductionOrder.Clc_DeliveryDate == this.Job.ProductionOrder.Clc_DeliveryDate) &&
                                            (x.ProductionOperationQuantity <= this.ProductionOperationQuantity) &&
                                            (x.Operation.Code == this.Operation.Code)).FirstOrDefault();

                                    if (tmpItem != null)
                                    {
                                        tmpSimmultaneouslyProductJobOperationsList.Add(tmpItem);

                                        tmpItemFound = true;
                                        // This records that the current product set produced a
                                        // partner, so the outer loop stops after this set instead
                                        // of trying further sets.
                                        tmpOnePrProductSetCompleted = true;

                                        //quantitty check
                                        if (tmpItem.ProductionOperationQuantity < this.ProductionOperationQuantity)
                                        {
                                            tmpItem.OperationItem.QuantityToSchedule = this.ProductionOperationQuantity;
                                            tmpItem.ProductionOperationQuantity = this.ProductionOperationQuantity;

                                        }
                                        else if (tmpItem.ProductionOperationQuantity > this.ProductionOperationQuantity)
                                        {
                                            this.OperationItem.QuantityToSchedule = tmpItem.ProductionOperationQuantity;
                                            this.ProductionOperationQuantity = tmpItem.ProductionOperationQuantity;
                                            CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                            PrepareProperties();
                                        }

                                        // The partner is placed again and its properties are
                                        // re-derived, so its slots reflect the possibly changed
                                        // quantity before they are flagged.
                                        tmpItem.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                        tmpItem.PrepareProperties();

                                        // Marks the partner's slots as simultaneous and excludes
                                        // them from availability use.
                                        tmpItem.SetUseForAvailablility(false);

                                    }
                                    // This takes at most one partner per pair. The first matching
                                    // product of the pair ends the search in that pair.
                                    if (tmpItemFound)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        if (tmpOnePrProductSetCompleted)
                        {
                            break;
                        }
                    }
                }
                return tmpSimmultaneouslyProductJobOperationsList;
            }
            catch (Exception ex)
            {
                // The wrapped error names this job's production order number and operation code,
                // to identify which placement failed.
                throw new Netsis.Schedule.BaseAlgorithmException("Çizelgeleme için seçilen " + Job.ProductionOrder.Number + " işemri numaralı " + OperationItem.OperationItem.Code + " operasyonun kaynakları ile eşzamanlı üretilebilecek başka bir ürünlerin bulunması sırasında hata", "PrepareSimmultaneouslyProductJobOperationList", ex);
            }
            finally
            {
            	Utility.ProfilerStop("PrepareSimmultaneouslyProductJobOperationList");
            }
        }

        /// <summary>
        /// Sets every tentative slot's IsSimultaneously to the opposite of pUseForAvailability and
        /// sets its UseForAvailability to pUseForAvailability. Only AvailableTimeItems are changed,
        /// not the scheduled slots.
        /// </summary>
        private void SetUseForAvailablility(bool pUseForAvailability)
        {
            foreach (AvailableTimeClass avti in AvailableTimeItems)
            {
                avti.IsSimultaneously = !pUseForAvailability;
                avti.UseForAvailability = pUseForAvailability;
            }
        }

        /// <summary>
        /// Returns the first production resource with at least one product set, or null when there
        /// is none. A null result makes the simultaneous-product grouping return only this
        /// operation.
        /// </summary>
        private ProdResourceClass GetUsedProdResourceForSimultaneouslyProduct()
        {
            if (ProdResourceItems.Count > 0)
            {
                return ProdResourceItems.Where(x => x.ProdResource.ProductionResourceInfo.ProdResourceProductSetList.ProdResourceProductSetCount > 0).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// For each production resource, takes the resource's available times for the required
        /// count and finds the next window after MinStartTime. That window's start is passed to
        /// MinStartTimeForProdResourcesAvailablity.UpdateValue. Resources with no list or no later
        /// window contribute nothing.
        /// </summary>
        public void findFirstMinStartTimeOverProdResourceItems()
        {
            try
            {
            	Utility.ProfilerStart("findFirstMinStartTimeOverProdResourceItems", false);
                foreach (ProdResourceClass prodResourceItem in ProdResourceItems)
                {
                    ScheduleDataModel.IAvailableTimeList avTimeList = prodResourceItem.ProdResource.AvailableTimesForQuantity(prodResourceItem.RequiredProdResourceCount);
                    if (avTimeList != null)
                    {
                        ScheduleDataModel.IAvailableTime tmpAvTime = avTimeList.GetNextAvailableTimeAfterTime(MinStartTime);
                        if (tmpAvTime != null)
                        {
                            MinStartTimeForProdResourcesAvailablity.UpdateValue(tmpAvTime.StartTime, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", "DoPreProcessOfOprmis", ex);
            }
            finally
            {
            	Utility.ProfilerStop("findFirstMinStartTimeOverProdResourceItems");
            }
        }

        /// <summary>
        /// This overwrites AvailableTimeItems with a placement that uses candidates, as a side
        /// effect, before deriving the start time from it. Callers that read AvailableTimeItems
        /// afterwards see this placement.
        /// </summary>
        private DateTime GetAutoStartTimeForLotValues(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidateJobUsageDic)
        {
            try
            {
                AvailableTimeItems = FindCandidateJobUsageAndAvailableTimes(true, preReqCandidateJobUsageDic);

                // Lotların bulunma periyotları öncesinde var olan tüm zamanlar
                // silinmeli ve işe başlama tarihi güncellenmeli.
                // Elimizde son hali buldumuz lot değerleri ile kullanılan
                // zamanlar var.
                // Ama içlerinde kağıt kesimi +setup gelmeden kullanılanlar vardır.
                // İlk zamanlardan gelenleride çakarak öne çekmeliyiz.
                // Bu işlemi yapalım.
                return CompressAvailableTimeAndFindNewStartTime(AvailableTimeItems);
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("Geçiş miktarlarının otomatik hesaplanması sırasında hata", "GetAutoStartTimeForLotValues", ex);
            }
        }

        /// <summary>
        /// Returns a start time for the slots in pAvailableTimeItems. If they span no more than one
        /// second, it returns the first slot's start. Otherwise it walks the machine's available
        /// windows backward from the one before the last slot's end, t2, consuming setup plus run
        /// time. Failures while walking are logged to Utility.ErrorList as a warning, and t2 is
        /// returned. An empty list or a missing machine window list throws.
        /// </summary>
        private DateTime CompressAvailableTimeAndFindNewStartTime(List<AvailableTimeClass> pAvailableTimeItems)
        {
            try
            {
                if (pAvailableTimeItems.Count > 0)
                {
                    DateTime operationStartTime = pAvailableTimeItems.First().StartTime;
                    DateTime t2 = pAvailableTimeItems.Last().EndTime;
                    TimeSpan tsDateDiff = t2 - operationStartTime;
                    // The one-second test uses the millisecond epsilon, so spans within tolerance
                    // of a second count as short and keep the first slot's start.
                    if (Utils.CompareValue(tsDateDiff.TotalMilliseconds, 1000, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                    {
                        ScheduleDataModel.IAvailableTimeList avTimeList = MachineItem.AvailableTimeList;
                        if (avTimeList != null)
                        {
                            try
                            {
                                // The walk starts from the machine window before the last slot's
                                // end, not from the slots themselves.
                                ScheduleDataModel.IAvailableTime a = avTimeList.GetPrevAvailableTimeBeforeTime(t2);
                                if (a != null)
                                {
                                    double remaningSetupTime;
                                    double runTime;

                                    // This variable holds setup plus run time, the total length
                                    // that has to fit before t2.
                                    remaningSetupTime = this.SetupTimeAsMilliSecond + this.RunTimeAsMilliSecond;

                                    // If the total is zero or less, nothing is pulled back and the
                                    // method returns t2.
                                    if (Utils.CompareValue(remaningSetupTime, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                    {
                                        while (Utils.CompareValue(remaningSetupTime, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                        {
                                            tsDateDiff = a.EndTime - a.StartTime;
                                            runTime = tsDateDiff.TotalMilliseconds;

                                            // This handles a window shorter than what is left. For
                                            // example, with 3h left and a window from 10:00 to
                                            // 12:00, 1h remains and the walk steps to the previous
                                            // window. If that window runs from 06:00 to 09:00, it
                                            // is longer than the 1h left, so the result is 09:00
                                            // minus 1h, which is 08:00.
                                            if (Utils.CompareValue(remaningSetupTime, runTime, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                                            {
                                                remaningSetupTime -= runTime;

                                                DateTime tmpStartTime = a.StartTime;
                                                a = this.MachineItem.AvailableTimeList.GetPrevAvailableTimeBeforeTime(tmpStartTime);
                                                if (a == null)
                                                {
                                                    // Running out of earlier windows throws. The inner
                                                    // catch turns that into a warning and returns t2.
                                                    throw new Netsis.Schedule.BaseAlgorithmException("Makine için " + tmpStartTime.ToString() + " tarihi öncesinde uygun zaman bulunamadı", "CompressAvailableTimeAndFindNewStartTime");
                                                }
                                            }
                                            else if (Utils.CompareValue(remaningSetupTime, runTime, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                                            {
                                                // When what is left equals the window length within
                                                // epsilon, the start of that window is the result.
                                                return a.StartTime;
                                            }
                                            else
                                            {
                                                return a.EndTime.AddMilliseconds(-1 * remaningSetupTime);
                                            }
                                        }
                                        return a.StartTime;
                                    }
                                    else
                                    {
                                        return t2;
                                    }
                                }
                                else
                                {
                                    throw new Netsis.Schedule.BaseAlgorithmException("Makine için " + t2.ToString() + " tarihi öncesinde uygun zaman bulunamadı", "CompressAvailableTimeAndFindNewStartTime");
                                }
                            }
                            catch (Exception ex)
                            {
                                // This catch also receives the exceptions thrown just above, so no
                                // earlier window becomes a warning plus t2 rather than an error.
                                Utility.ErrorList.Add(new Netsis.Schedule.BaseAlgorithmWarnings("Makine için " + t2.ToString() + " tarihi öncesinde uygun zaman bulunması işleminde hata", "CompressAvailableTimeAndFindNewStartTime", ex));
                                return t2;
                            }
                        }
                        else
                        {
                            throw new Netsis.Schedule.BaseAlgorithmException(this.MachineItem.Machine.MachineInfo.Code + " makinesinin uygun zamanlar listesinin bulunması işleminde hata", "CompressAvailableTimeAndFindNewStartTime");
                        }
                    }
                    else
                        return operationStartTime;
                }
                else
                {
                    throw new Netsis.Schedule.BaseAlgorithmException("İş makineye geçici olarak yerleştirilemedi", "CompressAvailableTimeAndFindNewStartTime");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the empty-list and null-window branches are wrapped once more
                // here with the same message text.
                throw new Netsis.Schedule.BaseAlgorithmException("Geçiş miktarlarının otomatik hesaplanması sırasında hata", "CompressAvailableTimeAndFindNewStartTime", ex);
            }
        }

        /// <summary>
        /// Books the setup portion only on the first slice of a placement, when forFirstTimeFlag is
        /// true. On later calls it just returns true. It returns false after clearing
        /// GlobalAvailableTimeItems when the setup slots run into other work. In that case it sets
        /// SetupTimeWarning and re-arms forFirstTimeFlag, so the caller's outer loop retries from
        /// the current tmpBaseTime.
        /// </summary>
        private bool CalculateSetupTimeAndFindAvailableTimes(List<AvailableTimeClass> GlobalAvailableTimeItems, ScheduleDataModel.IMachine activeJobOperationMachine, ref DateTime tmpBaseTime, ref bool forFirstTimeFlag, ref bool InterminglingFlag, ref bool SetupTimeWarning)
        {
            #region setup
            if (forFirstTimeFlag)
            {
                // Setup can start only where the machine and the production resources are both
                // available. Without such a common window, the method throws.
                AvailableTimeClass tmpProAvTime = IntersectAvailableTimeOfMachineAndProdResources(tmpBaseTime, ScheduleDataModel.TScheduleInfoType.sitSetupTime);
                if (tmpProAvTime != null)
                {
                    tmpBaseTime = tmpProAvTime.StartTime;

                    // The attached setup length is computed for the base time that the
                    // intersection just moved to.
                    double shouldbeSetupTimeAsMiliSecond = CalculateSetupTimeAsMilliSeconds(false,
                        ScheduleDataModel.TSetupTimeType.sttAttached, tmpBaseTime);

                    double shouldbeDetachedSetupTime = CalculateSetupTimeAsMilliSeconds(false,
                        ScheduleDataModel.TSetupTimeType.sttDetached, tmpBaseTime);

                    // A detached setup moves the base time through FindNewStarTimeByDetachedSetup
                    // and is added to the total that gets booked. For example, 20 minutes attached
                    // plus 10 minutes detached books 30 minutes.
                    if (shouldbeDetachedSetupTime > 0)
                    {
                        tmpBaseTime = FindNewStarTimeByDetachedSetup(tmpBaseTime, shouldbeDetachedSetupTime, activeJobOperationMachine, ScheduleData.StartDate);
                        shouldbeSetupTimeAsMiliSecond += shouldbeDetachedSetupTime;
                    }

                    if (shouldbeSetupTimeAsMiliSecond > 0)
                    {
                        InterminglingFlag = false;
                        // Setup slots are booked with a quantity of 0, so they carry no produced
                        // amount. InterminglingFlag is reset first, so a true value here comes
                        // only from this booking.
                        List<AvailableTimeClass> tmpResultAvTimeItems = FindIntersectAvailableTimesOfRuntime(shouldbeSetupTimeAsMiliSecond, 0, ref tmpBaseTime, forFirstTimeFlag, ref InterminglingFlag, ScheduleDataModel.TScheduleInfoType.sitSetupTime, false);
                        if (!InterminglingFlag)
                        {
                            GlobalAvailableTimeItems.AddRange(tmpResultAvTimeItems);
                            if (GlobalAvailableTimeItems.Count > 0)
                            {
                                // The run slices that follow start at the end of the last setup
                                // slot.
                                tmpBaseTime = GlobalAvailableTimeItems.Last().EndTime;
                            }
                            forFirstTimeFlag = false;
                        }
                        else
                        {
                            SetupTimeWarning = true;

                            // On a collision, all slots booked so far are dropped. tmpBaseTime
                            // keeps whatever FindIntersectAvailableTimesOfRuntime left in it, and
                            // the retry starts from there.
                            GlobalAvailableTimeItems.Clear();
                            forFirstTimeFlag = true;
                            return false;
                        }
                    }

                    // The combined setup length is stored even when it is zero, replacing any
                    // earlier value.
                    this.SetupTimeAsMilliSecond = shouldbeSetupTimeAsMiliSecond;
                }
                else
                {
                    throw new Netsis.Schedule.BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "CalculateSetupTimeAndFindAvailableTimes");
                }
            }
            #endregion setup

            return true;
        }

        /// <summary>
        /// Ama sadece Natural ve automatik için
        /// Eğer operasyonun toplam miktarı toplam kalan olgun oluşma miktarından büyük ise normal bir operasyon planlanır.
        /// Eğer operasyon miktarı kalan olgun oluşma miktarından büyükse candidateJobs dan ön ihtiyaçlar bulunur, 
        /// operasyonun geçici olarak en erken başlayabiliceği tarih heaplanır, geçici zamanlar adayıların kullanabileceği miktarlar güncellenir ve
        /// O zaman diliminde produce edilen miktar kadar operasyon bunlar ile eşzamanlı hesaplanır. 
        /// daha sonra sıradaki operasyon makineye tekrar atanır ve eğer miktarları değişmiş ise sıradaki öncü işlere bulunur ... kalan miktarlar işlenir.
        /// Ve sonuçlarlar operasyonlar, tezgah üzerinde önceye ve sonraya doğru heaplanır
        /// Yapılan hesaplamada bir önceki operasyonu setuptime kalmışsa operasyonun başlangıcı değiştirilir zamanlar kaydırılması süreceği için 
        /// tekrar candidatejobs üzerinde işlemler yapılır ve hatta bir sonraki operasyon içinde değiştirilebilir.
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimes(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic)
        {
            // Chooses the placement routine from the machine type. Continuous ovens and assembly
            // lines share one routine. Subcontractors split on InfinityCapacity, and any unlisted
            // type is placed as a single processor. This method only brackets the call with the
            // profiler, so exceptions reach the caller as the chosen routine threw them.
            try
            {
                Utility.ProfilerStart("FindCandidateJobUsageAndAvailableTimes", false);
                switch (MachineItem.Machine.Type)
                {
                    case ScheduleDataModel.TMachineType.mtSingleProcessor:
                        {
                            return FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic);
                        }
                    case ScheduleDataModel.TMachineType.mtMultipleProcessor:
                        {
                            return FindCandidateJobUsageAndAvailableTimesForMultipleProcessorMachine(candidateUsage, preReqCandidaJobUsageDic);
                        }
                    case ScheduleDataModel.TMachineType.mtOven:
                        {
                            return FindCandidateJobUsageAndAvailableTimesForOvenMachine(candidateUsage, preReqCandidaJobUsageDic);
                        }
                    case ScheduleDataModel.TMachineType.mtContinuousOven:
                    case ScheduleDataModel.TMachineType.mtAssemblyLine:
                        {
                            return FindCandidateJobUsageAndAvailableTimesForContinuousOvenMachine(candidateUsage, preReqCandidaJobUsageDic);
                        }
                    case ScheduleDataModel.TMachineType.mtSubcontractor:
                        {
                            if (!MachineItem.Machine.InfinityCapacity)
                                return FindCandidateJobUsageAndAvailableTimesForNotInfinitySubcontractor(candidateUsage, preReqCandidaJobUsageDic);
                            else
                                return FindCandidateJobUsageAndAvailableTimesForInfinitySubcontractor(candidateUsage, preReqCandidaJobUsageDic);
                        }
                    case ScheduleDataModel.TMachineType.mtManuelAssembly:
                        {
                            return FindCandidateJobUsageAndAvailableTimesForManuelAssembly(candidateUsage, preReqCandidaJobUsageDic);
                        }
                    case ScheduleDataModel.TMachineType.mtBoiler:
                        {
                            return FindCandidateJobUsageAndAvailableTimesForBoilerMachine(candidateUsage, preReqCandidaJobUsageDic);
                        }
                    default:
                        {
                            return FindCandidateJobUsageAndAvailableTimesForSingleMachine(candidateUsage, preReqCandidaJobUsageDic);
                        }
                }
            }
            finally
            {
                Utility.ProfilerStop("FindCandidateJobUsageAndAvailableTimes");
            }
        }

        /// <summary>
        /// Bu bir operasyon bir tezgaha yerleştirilecek
        /// bu yerleşime göre aday geçici değerler hesaplanacak
        /// sonucta bulanan değerler aday hesaplanırken kullanılacak
        /// </summary>
        private List<AvailableTimeClass> FindCandidateJobUsageAndAvailableTimesForSingleMachine(bool candidateUsage, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            // Places this operation on a single-processor machine starting from MinStartTime. The
            // outer do loop repeats while SetupTimeWarning is set. Each pass books setup once and
            // then run slices until the whole quantity is placed, drawing each slice's quantity
            // from prerequisite candidates when candidateUsage is true. The usage flags of shared
            // candidate objects are cleared before returning, and the combined slot list is the
            // result.
            try
            {
                Utility.ProfilerStart("FindCandidateJobUsageAndAvailableTimesForSingleMachine", false);
                ScheduleDataModel.IOperation tmpOperation = this.Operation;
                ScheduleDataModel.IMachine tmpMachine = MachineItem.Machine; //activeJobOperationMachine

                // tmpBaseTime advances through the placement and is not reset between passes of
                // the outer loop, so a retry continues from where the last attempt stopped.
                DateTime tmpBaseTime = MinStartTime;

                List<AvailableTimeClass> GlobalAvailableTimeItems = new List<AvailableTimeClass>();
                List<CandidateUsageClass> usedCandidates_ = new List<CandidateUsageClass>();

                Dictionary<PreRequirementInfo, CandidateUsageClass> remainingCandidates_ = new Dictionary<PreRequirementInfo, CandidateUsageClass>();


                bool InterminglingFlag = false;

                double setupTimeForNextOperationAsMilliSecondTmp;
                double oldSetupTimeForNextOperationAsMilliSecondTmp;

                // The after flag means "next slice is the first". It makes
                // CalculateSetupTimeAndFindAvailableTimes book setup, and it is passed to the
                // runtime booking as its first-time flag.
                bool after = true;
                bool SetupTimeWarning;
                do
                {
                    SetupTimeWarning = false;
                    after = true;

                    double remainingQuantity = ProductionOperationQuantity;
                    Dictionary<PreRequirementInfo, List<CandidateUsageClass>> clonedPreReqCadideUsageDic = new Dictionary<PreRequirementInfo, List<CandidateUsageClass>>();
                    // Each pass works on fresh list copies, so removing exhausted candidates does
                    // not shrink the caller's lists. The CandidateUsageClass objects themselves
                    // are still shared, which is why their usage is reset at the end.
                    ClonePreReqCadideJobUsageDic(clonedPreReqCadideUsageDic, preReqCandidaJobUsageDic_);
                    // The loop ends only when the remaining quantity compares equal to zero within
                    // cnsCompareEpsilonValue.
                    while (Utils.CompareValue(remainingQuantity, 0, Utils.cnsCompareEpsilonValue) != 0)
                    {
                        // A false result leaves this loop with SetupTimeWarning already set, so
                        // the do loop starts another pass.
                        if (!CalculateSetupTimeAndFindAvailableTimes(GlobalAvailableTimeItems, tmpMachine, ref tmpBaseTime, ref after, ref InterminglingFlag, ref SetupTimeWarning))
                        {
                            break;
                        }

                        #region normal
                        // This drops candidates whose remaining quantity compares equal to zero.
                        // The index is stepped back after each removal so that the entry now at
                        // that position is not skipped.
                        for (int i = 0; i < remainingCandidates_.Count; i++)
                        {
                            KeyValuePair<PreRequirementInfo, CandidateUsageClass> remainingCandidate = remainingCandidates_.ElementAt(i);
                            if (Utils.CompareValue(remainingCandidate.Value.RemainingQuantity, 0) == 0)
                            {
                                remainingCandidates_.Remove(remainingCandidate.Key);
                                i--;
                            }
                        }

                        double producibleQuantity = 0;

                        if (candidateUsage)
                        {
                            // GetProducibleQuantityOfLotValues can move tmpBaseTime by reference
                            // and add entries to remainingCandidates_, which the distribution
                            // below then draws from.
                            producibleQuantity = GetProducibleQuantityOfLotValues(tmpOperation, clonedPreReqCadideUsageDic, ref tmpBaseTime, remainingCandidates_);
                        }
                        else
                        {
                            producibleQuantity = ProductionOperationQuantity;
                        }

                        // A slice never exceeds what is still unplaced. For example, 40 remaining
                        // with 100 producible books a slice of 40.
                        producibleQuantity = Math.Min(remainingQuantity, producibleQuantity);
                        double runTimeAsMilliSecond = CalculateRunTimeAsMilliSecond(producibleQuantity);

                        // A positive quantity with a run time that computes to zero gets a length
                        // of epsilon plus 1 ms, so the slot counts as non-empty. A zero quantity
                        // throws, because the remaining quantity could not shrink and the loop
                        // would not progress.
                        if (Utils.CompareValue(runTimeAsMilliSecond, 0, Utils.cnsCompareMillisecondsEpsilonValue) == 0)
                        {
                            if (Utils.CompareValue(producibleQuantity, 0) == 1)
                            {
                                runTimeAsMilliSecond = Utils.cnsCompareMillisecondsEpsilonValue + 1;
                            }
                            else
                            {
                                throw new Netsis.Schedule.BaseAlgorithmException("İş için planlanması gereken " + remainingQuantity.ToString() + " adet miktar olduğu halde " + producibleQuantity + " adetlik iş parçacığının işlem süresi 0 olarak hesaplanmıştır", "FindCandidateJobUsageAndAvailableTimesForSingleMachine");
                            }
                        }

                        InterminglingFlag = false;
                        // The run slices are booked as sitSchedule slots from tmpBaseTime, and
                        // InterminglingFlag is cleared just before.
                        List<AvailableTimeClass> tmpResultAvTimeItems = FindIntersectAvailableTimesOfRuntime(runTimeAsMilliSecond, producibleQuantity, ref tmpBaseTime, after, ref InterminglingFlag, ScheduleDataModel.TScheduleInfoType.sitSchedule, false);

                        if (InterminglingFlag)
                        {
                            // A run slice that collides with other work discards the whole
                            // attempt. The full quantity is restored, and candidate usage, booked
                            // slots and the first-slice flag are reset to start over.
                            remainingQuantity = ProductionOperationQuantity;
                            ResetCandidateJobUsageAndClearAvailableTimeItems(GlobalAvailableTimeItems, usedCandidates_, remainingCandidates_, ref after, clonedPreReqCadideUsageDic, preReqCandidaJobUsageDic_);
                        }
                        else
                        {
                            if (after)// for first time
                            {
                                // Once the first run slice is booked, after is false, so later
                                // slices neither book setup again nor count as first.
                                after = false;
                            }

                            remainingQuantity -= producibleQuantity;
                            GlobalAvailableTimeItems.AddRange(tmpResultAvTimeItems);
                            if (GlobalAvailableTimeItems.Count > 0)
                            {
                                // The next slice and any later candidate search start at the end
                                // of the slot booked last.
                                tmpBaseTime = GlobalAvailableTimeItems.Last().EndTime;

                                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> remainingCandidate in remainingCandidates_)
                                {
                                    double producibleCandiateProductionOPQuantity = 0;

                                    // Each candidate's share is proportional to the slice.
                                    // HowManyCanProduced converts the candidate's remaining amount
                                    // into this operation's units. For example, a candidate with
                                    // 50 remaining that converts to 100 units, with a slice of 40,
                                    // gives a used amount of 50 times 40 divided by 100, which is
                                    // 20. A conversion of zero or less uses nothing.
                                    double candiateeOperationQuantityConvertedAccordingToCurrentOperation = HowManyCanProduced(tmpOperation, remainingCandidate.Key, remainingCandidate.Value.RemainingQuantity);
                                    if (Utils.CompareValue(candiateeOperationQuantityConvertedAccordingToCurrentOperation, 0) == 1)
                                    {
                                        producibleCandiateProductionOPQuantity = (remainingCandidate.Value.RemainingQuantity * producibleQuantity / candiateeOperationQuantityConvertedAccordingToCurrentOperation);
                                    }
                                    remainingCandidate.Value.UsedQuantity += producibleCandiateProductionOPQuantity;

                                    // Once a candidate's RemainingQuantity compares equal to zero,
                                    // it is taken out of the cloned list so later slices cannot
                                    // offer it again. It is also flagged Used and kept in
                                    // usedCandidates_ so its state can be reset on retry or
                                    // return.
                                    if (Utils.CompareValue(remainingCandidate.Value.RemainingQuantity, 0) == 0)
                                    {
                                        if (clonedPreReqCadideUsageDic.Keys.Contains(remainingCandidate.Key))
                                        {
                                            clonedPreReqCadideUsageDic[remainingCandidate.Key].Remove(remainingCandidate.Value);
                                        }
                                        remainingCandidate.Value.Used = true;
                                        usedCandidates_.Add(remainingCandidate.Value);
                                    }

                                    CandidateUsageClass remainingCandidateRef = remainingCandidate.Value;
                                    // Candidate usage is recorded once per slice, on its first
                                    // slot, in a form that depends on the candidate type. Every
                                    // slot of the slice points to that first slot through
                                    // mainAvtItem, and the first slot points to itself.
                                    for (int i = 0; i < tmpResultAvTimeItems.Count; i++)
                                    {
                                        AvailableTimeClass tmpAvTimeItem = tmpResultAvTimeItems.ElementAt(i);
                                        if (i == 0)
                                        {
                                            switch (remainingCandidateRef.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    Utility.AddCandidateJobUsageToList(remainingCandidateRef.CandidateJob, remainingCandidateRef.CandidateJobOperation, remainingCandidateRef.MachineCode, remainingCandidateRef.UsingProcessorCount,
                                                        remainingCandidateRef.StartDate, remainingCandidateRef.EndDate, producibleCandiateProductionOPQuantity, tmpAvTimeItem.usedCandidates, remainingCandidateRef.StartDateOrg, remainingCandidateRef.EndDateOrg);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    Utility.AddCandidateJobUsageToList(remainingCandidateRef.UsedProduct, remainingCandidateRef.StartDate, remainingCandidateRef.EndDate, producibleCandiateProductionOPQuantity, tmpAvTimeItem.usedCandidates, remainingCandidateRef.ReservedInventoryUsage);
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    Utility.AddCandidateJobUsageToList(remainingCandidateRef.CandidateDocument, remainingCandidateRef.StartDate, remainingCandidateRef.EndDate, producibleCandiateProductionOPQuantity, tmpAvTimeItem.usedCandidates);
                                                    break;
                                                default:
                                                    break;
                                            }
                                            tmpAvTimeItem.mainAvtItem = tmpAvTimeItem;
                                        }
                                        else
                                        {
                                            tmpAvTimeItem.mainAvtItem = tmpResultAvTimeItems.ElementAt(0);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion normal
                    }

                    setupTimeForNextOperationAsMilliSecondTmp = 0;
                    oldSetupTimeForNextOperationAsMilliSecondTmp = 0;
                    // After a full placement, the check below makes sure the operation that
                    // follows on the machine does not need a longer setup than it already has.
                    if (!SetupTimeWarning)
                    {
                        if (GlobalAvailableTimeItems.Count > 0)
                        {
                            ScheduleDataModel.IOperation op = null;
                            op = tmpMachine.OperationAfterTime(GlobalAvailableTimeItems.Last().EndTime);
                            if (op != null)
                            {
                                // The next operation's existing setup is converted from seconds to
                                // milliseconds so it can be compared with the newly computed
                                // attached setup.
                                oldSetupTimeForNextOperationAsMilliSecondTmp = Utils.ConvertTimeToMilliSecond(op.SetupTimeAsSecond, ScheduleDataModel.TTimeUnit.tuSecond);
                                setupTimeForNextOperationAsMilliSecondTmp = CalculateSetupTimeAsMilliSeconds(true, ScheduleDataModel.TSetupTimeType.sttAttached, GlobalAvailableTimeItems.Last().EndTime);
                                // Only a longer setup for the next operation forces a reset and
                                // another pass. An equal or shorter one is accepted.
                                if (setupTimeForNextOperationAsMilliSecondTmp > oldSetupTimeForNextOperationAsMilliSecondTmp)
                                {
                                    SetupTimeWarning = true;
                                    ResetCandidateJobUsageAndClearAvailableTimeItems(GlobalAvailableTimeItems, usedCandidates_, remainingCandidates_, ref after, clonedPreReqCadideUsageDic, preReqCandidaJobUsageDic_);
                                }
                            }
                            // nextOperationOnMachine is updated even when no next operation
                            // exists, in which case it becomes null.
                            nextOperationOnMachine = op;
                        }
                    }
                } while (SetupTimeWarning);

                // The setup figures are copied to the fields only after the loop, so they describe
                // the final pass. They are zero when the final pass ended on a setup collision or
                // booked no slots.
                setupTimeForNextOperationAsMilliSecond = setupTimeForNextOperationAsMilliSecondTmp;
                oldSetupTimeForNextOperationAsMilliSecond = oldSetupTimeForNextOperationAsMilliSecondTmp;

                // Candidates used up during placement are restored to unused with zero usage,
                // because the objects are shared with the caller's dictionary.
                foreach (CandidateUsageClass candidate in usedCandidates_)
                {
                    candidate.Used = false;
                    candidate.UsedQuantity = 0;
                }
                // Candidates that were partly drawn but not used up also get their usage cleared.
                foreach (KeyValuePair<PreRequirementInfo, CandidateUsageClass> remainingCandidate in remainingCandidates_)
                {
                    CandidateUsageClass candidate = remainingCandidate.Value;
                    if ((!candidate.Used) && (Utils.CompareValue(candidate.UsedQuantity, 0) == 1))
                    {
                        candidate.Used = false;
                        candidate.UsedQuantity = 0;
                    }
                }
                return GlobalAvailableTimeItems;
            }
            catch (Exception ex)
            {
                // The wrapped message depends on candidateUsage, so errors from plain placement
                // and from placement with candidates can be told apart.
                if (candidateUsage)
                {
                    throw new Netsis.Schedule.BaseAlgorithmException("Operasyonun makineye yerleştirilmesi ve hangi aday ön ihtiyaçları kullanacağının bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
                }
                else
                {
                    throw new Netsis.Schedule.BaseAlgorithmException("Operasyonun makineye yerleştirilmesi işleminde hata", "FindCandidateJobUsageAndAvailableTimesForSingleMachine", ex);
                }
            }
            finally
            {
                Utility.ProfilerStop("FindCandidateJobUsageAndAvailableTimesForSingleMachine");
            }
        }

        /// <summary>
        /// Fills preReqCandidaJobUsageDic with the keys of preReqCandidaJobUsageDic_ and a new list
        /// for each key holding the same candidate objects. The target must not already contain any
        /// of those keys, since Add throws on a duplicate key, which is why callers pass a freshly
        /// created dictionary.
        /// </summary>
        private void ClonePreReqCadideJobUsageDic(Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic_)
        {
            foreach (KeyValuePair<PreRequirementInfo, List<CandidateUsageClass>> preReq in preReqCandidaJobUsageDic_)
            {
                preReqCandidaJobUsageDic.Add(preReq.Key, preReq.Value.ToList());
            }
        }
    }
}
