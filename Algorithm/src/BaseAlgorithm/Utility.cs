/*
 * Static scheduling helpers. They turn IScheduleData into Job entries and into per-machine
 * candidate lists of OperationProdResourceMachineInfo items (oprmi in the code). They then pick
 * which machine and candidates to schedule next, and carry each scheduling step through to machine
 * availability, prerequisites, production resources, employee usages and can-not-produced-together
 * limits. State is kept in static fields: policy flags, lazily created Hashtable caches, and
 * ErrorList, where recoverable problems are stored as BaseAlgorithmWarnings while the affected job
 * or oprmi is dropped and work goes on. The resource methods look codes up in
 * prodResourceOprmiListHash, so PrepareProdResourceList has to fill it before they can find
 * anything. Many methods wrap their body in ProfilerStart/ProfilerStop and rethrow failures as
 * BaseAlgorithmException, together with the method name.
 */
using ScheduleDataModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    #region "Extensions"
    #endregion Extensions

    #region "Utility"
    public static class Utility
    {
        #region "Properties"
        public static IScheduleData ScheduleData;

        public static bool IsemrindenOncelikOkunsun;
        public static bool SiparistenOncelikOkunsun;
        public static bool PlanKayitlarindanOncelikOkunsun;
        public static bool CheckMetarialRequirementPlan;
        public static int EarliestPlaningDayCount;
        /// <summary>
        /// Checked in AfterScheduleForProdResources: when set, a maintainable resource that has run
        /// out of lifetime gets a maintenance plan instead of losing its pending oprmis.
        /// </summary>
        public static bool PlanMaintenanceOfOutOfLifetimeOfProdResource;
        /// <summary>
        /// When false, PrepareProdResourceList leaves prodResourceOprmiListHash empty, so the
        /// lookups of the resource methods find nothing.
        /// </summary>
        public static bool ProdResourceControl;
        /// <summary>
        /// Read by canLotSizeControl, passed to Utils.GetLotValueList by GetLotValueList, and
        /// tested through Utils.canLotSizeControlAuto in isPreRequirementDoneControl.
        /// </summary>
        public static ELotValuePolicy LotValuePolicy;
        /// <summary>
        /// Temporarily switched to H by CacheSetuptimeControl and switched back by
        /// ResetSetuptimeControlFromCache.
        /// </summary>
        public static ESetupTimePolicy SetupTimePolicy;
        /// <summary>
        /// Holds the policy saved by CacheSetuptimeControl until ResetSetuptimeControlFromCache
        /// restores it; it starts at H, so a reset without a prior cache sets H.
        /// </summary>
        private static ESetupTimePolicy tmpSetupTimePolicy = ESetupTimePolicy.H;
        public static EProdResourcePolicy ProdResourcePolicy;
        /// <summary>
        /// Only jsDisable makes ScheduleStartedAndNotFinishedUakRecordOperations schedule the
        /// continuing oprmi itself; any other value just releases the operation from the pending
        /// list.
        /// </summary>
        public static EJobSplittingPolicy JobSplittingPolicy;
        public static bool InventoryOnhandControl;
        public static bool CheckPreReqQuantiy;
        public static double TimeToleranceAsMilliSeconds;

        /// <summary>
        /// Window in days used by FindFirstAvailableMachine. Candidates whose delivery date is more
        /// than this many days after the earliest candidate delivery date are left for later. For
        /// example, with 10 and an earliest delivery of 1 March, orders due up to 11 March stay.
        /// </summary>
        public static int RangeDayCount = 365;
        /// <summary>
        /// Same value as the fallback that GetEndLessLoopDayRange returns when the special
        /// parameter is missing or unreadable.
        /// </summary>
        public static int EndlessLoopDayRange = 30;
        /// <summary>
        /// Same value as the fallback of GetCountOfConsideredJobInGroup.
        /// </summary>
        public static int CountOfConsideredJobInGroup = 4;
        /// <summary>
        /// Gate for UpdateCanNotProducedTogetherStartTime; while it is false that method does
        /// nothing after a schedule step.
        /// </summary>
        public static bool AnyCanNotProducedTogetherRule = false;
        public static bool AnyCanNotProducedConsecutiveRule = false;
        public static double MSecsPerSec = 1000;
        public static int floatingPointDecimal = 8;

        /// <summary>
        /// Created on first read and kept for the life of the process. BaseAlgorithmWarnings from
        /// every preparation and scheduling phase pile up here instead of stopping the run.
        /// </summary>
        public static List<BaseAlgorithmWarnings> ErrorList
        {
            get
            {
                if (fErrorList != null)
                    return fErrorList;

                fErrorList = new List<BaseAlgorithmWarnings>();
                return fErrorList;
            }
        }
        static List<BaseAlgorithmWarnings> fErrorList;

        private static Hashtable _oprLotValueHash;
        /// <summary>
        /// Cache for GetLotValueList, keyed by GetOprLotValueHashKey. Each value is the
        /// List&lt;CandidateUsageClass&gt; computed on the first request for that order, job index
        /// and operation code.
        /// </summary>
        public static Hashtable oprLotValueHash
        {
            get
            {
                if (_oprLotValueHash == null)
                {
                    _oprLotValueHash = new Hashtable();
                }
                return _oprLotValueHash;
            }
        }

        private static Hashtable _prodResourceOprmiListHash;
        /// <summary>
        /// Maps a production resource code to its ProdResource wrapper, whose
        /// OperationProdResourceMachineInfos lists each oprmi that needs the resource.
        /// PrepareProdResourceList fills it. The lifetime, expiration and quantity methods cast
        /// their lookups to ProdResource and expect the code to be present.
        /// </summary>
        public static Hashtable prodResourceOprmiListHash
        {
            get
            {
                if (_prodResourceOprmiListHash == null)
                {
                    _prodResourceOprmiListHash = new Hashtable();
                }
                return _prodResourceOprmiListHash;
            }
        }

        private static Hashtable _itemProdOrderHash;
        /// <summary>
        /// Maps an item code to a nested Hashtable whose keys are production order numbers.
        /// AfterSchedule reads it to find the orders whose prerequisites depend on an item that was
        /// just scheduled.
        /// </summary>
        public static Hashtable itemProdOrderHash
        {
            get
            {
                if (_itemProdOrderHash == null)
                {
                    _itemProdOrderHash = new Hashtable();
                }
                return _itemProdOrderHash;
            }
        }
        
        /// <summary>
        /// Optional; while it is null, ProfilerStart and ProfilerStop do nothing, so timing can be
        /// left off.
        /// </summary>
        public static NetProfiler Profiler;
        public static Machine FirstAvailableMachine;

        #endregion

        #region "Main Subs"
        /// <summary>
        /// Records a candidate usage backed by a product's inventory over [startTimeOfPreq,
        /// endTimeOfPreq]; pReservedInventoryUsage marks use of reserved stock. The item is
        /// appended at the end, so ordering and duplicates are up to the caller.
        /// </summary>
        public static void AddCandidateJobUsageToList(IProduct prod, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList, bool pReservedInventoryUsage)
        {
            CandidateUsageClass candidateJobUsageItem = new CandidateUsageClass(prod);
            candidateJobUsageItem.StartDate = startTimeOfPreq;
            candidateJobUsageItem.EndDate = endTimeOfPreq;
            candidateJobUsageItem.Quantity = RequirementQuantity;
            candidateJobUsageItem.ReservedInventoryUsage = pReservedInventoryUsage;
            candidateJobUsageList.Add(candidateJobUsageItem);
        }

        /// <summary>
        /// Records a candidate usage produced by a job operation on MachineCode with
        /// pUsingProcessorCount processors. StartDateOrg and EndDateOrg keep the original window
        /// next to the possibly adjusted StartDate and EndDate.
        /// </summary>
        public static void AddCandidateJobUsageToList(IJob pCandidateJob, IOperation JobOperation, string MachineCode, double pUsingProcessorCount, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList, DateTime startTimeOfPreqOrg, DateTime endTimeOfPreqOrg)
        {
            CandidateUsageClass candidateJobUsageItem = new CandidateUsageClass(pCandidateJob, JobOperation, MachineCode, pUsingProcessorCount);
            candidateJobUsageItem.StartDate = startTimeOfPreq;
            candidateJobUsageItem.EndDate = endTimeOfPreq;
            candidateJobUsageItem.StartDateOrg = startTimeOfPreqOrg;
            candidateJobUsageItem.EndDateOrg = endTimeOfPreqOrg;
            candidateJobUsageItem.Quantity = RequirementQuantity;
            candidateJobUsageList.Add(candidateJobUsageItem);
        }

        /// <summary>
        /// Records a candidate usage backed by a candidate document. Unlike the other overloads, it
        /// sets no machine, no reserved flag and no original dates.
        /// </summary>
        public static void AddCandidateJobUsageToList(ICandidateDocument iCandidateDocument, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList)
        {
            CandidateUsageClass candidateJobUsageItem = new CandidateUsageClass(iCandidateDocument);
            candidateJobUsageItem.StartDate = startTimeOfPreq;
            candidateJobUsageItem.EndDate = endTimeOfPreq;
            candidateJobUsageItem.Quantity = RequirementQuantity;
            candidateJobUsageList.Add(candidateJobUsageItem);
        }

        /// <summary>
        /// Only usages tied to a machine get a move time; product and document usages have no
        /// Machine and are skipped. The move time from that machine to pNextMachineCode, given in
        /// its own TTimeUnit, is converted to milliseconds before UpdateMovingTime is called.
        /// </summary>
        private static void AddMoveTimeToCandidateUsages(List<CandidateUsageClass> pCandidateUsageList, string pNextMachineCode)
        {            
            foreach (CandidateUsageClass clsCandidateUsages in pCandidateUsageList)
            {
                if (clsCandidateUsages.Machine != null)
                {
                    double moveTimeForNextMachine = clsCandidateUsages.Machine.GetMoveTimeForNextMachine(pNextMachineCode);
                    TTimeUnit moveTimeUnitForNextMachine = clsCandidateUsages.Machine.GetMoveTimeUnitForNextMachine(pNextMachineCode);
                    double moveTimeAsMilliseconds = Utils.ConvertTimeToMilliSecond(moveTimeForNextMachine, moveTimeUnitForNextMachine);

                    clsCandidateUsages.UpdateMovingTime(moveTimeAsMilliseconds);                    
                }
            }
        }

        /// <summary>
        /// Returns the lot-value candidate usages for one operation of one production order.
        /// Utils.GetLotValueList computes them under the current LotValuePolicy on the first
        /// request only; later requests are served from oprLotValueHash. The same list object comes
        /// back each time, and UpdateMovingTime is called on its items for the given next machine
        /// on every call.
        /// </summary>
        public static List<CandidateUsageClass> GetLotValueList(IScheduleData scheduleData, IJob activeJob, IOperation activeJobOperation, IProduct activeProduct, bool forPrevOpr, string productionOrderNumber, string pNextMachineCode)
        {
            try
            {
                ProfilerStart("GetLotValueList");

                List<CandidateUsageClass> candidateUsageList = null;
                // The key ignores forPrevOpr, activeProduct and pNextMachineCode, so calls that
                // differ only in these share one cached result.
                string oprLotValueHashKey = GetOprLotValueHashKey(productionOrderNumber, activeJobOperation);
                if (oprLotValueHash.ContainsKey(oprLotValueHashKey))
                {
                    candidateUsageList = (List<CandidateUsageClass>)oprLotValueHash[oprLotValueHashKey];
                }
                else
                {
                    candidateUsageList = Utils.GetLotValueList(activeJob, activeJobOperation, activeProduct, forPrevOpr, LotValuePolicy);
                    oprLotValueHash.Add(oprLotValueHashKey, candidateUsageList);
                }

                // Runs on cached and fresh lists alike, so the move time toward the current next
                // machine is applied on every call.
                AddMoveTimeToCandidateUsages(candidateUsageList, pNextMachineCode);

                return candidateUsageList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(activeJob.ProductionOrder.Number + " numaralı işemrinin " + activeJobOperation.Code + " kodlu operasyonunun birsonraki operasyona geçiş anlarının bulunması işleminde hata", "GetLotValueList", ex);
            }
            finally
            {
                ProfilerStop("GetLotValueList");
            }
        }
        /// <summary>
        /// Builds an upper-case key from order number, operation job index and operation code; for
        /// example "po7", 2 and "op10" give "PO7#2#OP10". Differences in letter case therefore
        /// reach the same cache entry.
        /// </summary>
        public static string GetOprLotValueHashKey(string productionOrderNumber, IOperation activeJobOperation)
        {
            return (productionOrderNumber + "#" + activeJobOperation.JobIndex + "#" + activeJobOperation.Code).ToUpper();
        }
        /// <summary>
        /// Merges the slices of a planned run in bestAvailableTimeItems in place, adding up their
        /// quantities; which slices merge depends on the machine type. Subcontractor and default
        /// machines merge neighbours that touch end-to-start. Oven and boiler machines merge slices
        /// that have the same start and the same end.
        /// </summary>
        public static void ReArrangeAvailableTimes(IMachine machine, List<AvailableTimeClass> bestAvailableTimeItems)
        {
            try
            {
                ProfilerStart("ReArrangeAvailableTimes");

                switch (machine.Type)
                {

                    case TMachineType.mtSubcontractor:
                        {
                            // Subcontractors with infinite capacity keep every slice separate.
                            if (!machine.InfinityCapacity)
                            {
                                // Starts at 1 and compares each slice with the one before it.
                                // After a merge, p is stepped back so the widened predecessor is
                                // compared with the next slice.
                                for (int p = 1; p < bestAvailableTimeItems.Count; p++)
                                {
                                    AvailableTimeClass avtPrev = bestAvailableTimeItems.ElementAt(p - 1);
                                    AvailableTimeClass avtCurrent = bestAvailableTimeItems.ElementAt(p);

                                    // Touching end-to-start with the same ScheduleInfoType is not
                                    // enough: the predecessor's availability end must equal its
                                    // end, and the current slice's availability start must equal
                                    // its start.
                                    if (avtPrev.ScheduleInfoType == avtCurrent.ScheduleInfoType
                                        && DateTime.Compare(avtPrev.EndTime, avtCurrent.StartTime) == 0
                                        && DateTime.Compare(avtPrev.EndDateForAvailability, avtPrev.EndTime) == 0
                                        && DateTime.Compare(avtCurrent.StartDateForAvailability, avtCurrent.StartTime) == 0)
                                    {
                                        // UseForAvailability decides which availability bounds
                                        // survive. If both slices use it, the availability window
                                        // stretches to the current slice's end. If only the
                                        // predecessor does, its availability end stays while its
                                        // end time grows. If only the current one does, the merged
                                        // slice takes over its availability start and end. If
                                        // neither does, the availability end follows the current
                                        // slice.
                                        if (avtPrev.UseForAvailability)
                                        {
                                            if (avtCurrent.UseForAvailability)
                                            {
                                                avtPrev.EndTime = avtCurrent.EndTime;
                                                avtPrev.EndDateForAvailability = avtCurrent.EndDateForAvailability;
                                            }
                                            else
                                            {
                                                DateTime prevavtPrevEndDateForAvailability = avtPrev.EndDateForAvailability;

                                                avtPrev.EndTime = avtCurrent.EndTime;
                                                avtPrev.EndDateForAvailability = prevavtPrevEndDateForAvailability;
                                            }
                                        }
                                        else if (avtCurrent.UseForAvailability)
                                        {
                                            avtPrev.StartDateForAvailability = avtCurrent.StartDateForAvailability;
                                            avtPrev.UseForAvailability = true;
                                            avtPrev.EndTime = avtCurrent.EndTime;
                                            avtPrev.EndDateForAvailability = avtCurrent.EndDateForAvailability;
                                        }
                                        else
                                        {
                                            avtPrev.EndTime = avtCurrent.EndTime;
                                            avtPrev.EndDateForAvailability = avtCurrent.EndDateForAvailability;
                                        }
                                        // Common to all three branches: quantities add up, and the
                                        // absorbed slice's used candidates move to the predecessor
                                        // as it leaves the list.
                                        avtPrev.Quantity = avtPrev.Quantity + avtCurrent.Quantity;

                                        bestAvailableTimeItems.RemoveAt(p);
                                        p--;
                                        avtPrev.usedCandidates.AddRange(avtCurrent.usedCandidates);
                                    }
                                }
                            }
                            break;
                        }
                    case TMachineType.mtOven:
                        {
                            // For ovens, each slice absorbs the other slices that have the same
                            // ContinuedJobScheduleInfo, ScheduleInfoType, start and end. Their
                            // quantities are added and they are removed; for example, two
                            // 08:00-10:00 slices of 40 and 60 become one slice of 100.
                            for (int p = 0; p < bestAvailableTimeItems.Count; p++)
                            {
                                AvailableTimeClass avtTmp = bestAvailableTimeItems.ElementAt(p);

                                // ToList materializes the matches first; removing from
                                // bestAvailableTimeItems while a lazy Where was still enumerating
                                // it would throw.
                                List<AvailableTimeClass> avtHm =
                                    bestAvailableTimeItems.Where(avt => avt != avtTmp
                                        && avt.ContinuedJobScheduleInfo == avtTmp.ContinuedJobScheduleInfo
                                        && avt.ScheduleInfoType == avtTmp.ScheduleInfoType
                                        && DateTime.Compare(avt.StartTime, avtTmp.StartTime) == 0
                                        && DateTime.Compare(avt.EndTime, avtTmp.EndTime) == 0
                                        ).ToList();

                                foreach (AvailableTimeClass avt in avtHm)
                                {
                                    avtTmp.Quantity += avt.Quantity;
                                    avtTmp.EndTime = avt.EndTime;
                                    bestAvailableTimeItems.Remove(avt);
                                }
                            }
                            break;
                        }
                case TMachineType.mtBoiler:
                        {
                            // Boiler slices are merged exactly as oven slices are.
                            for (int p = 0; p < bestAvailableTimeItems.Count; p++)
                            {
                                AvailableTimeClass avtTmp = bestAvailableTimeItems.ElementAt(p);

                                List<AvailableTimeClass> avtHm =
                                    bestAvailableTimeItems.Where(avt => avt != avtTmp
                                        && avt.ContinuedJobScheduleInfo == avtTmp.ContinuedJobScheduleInfo
                                        && avt.ScheduleInfoType == avtTmp.ScheduleInfoType
                                        && DateTime.Compare(avt.StartTime, avtTmp.StartTime) == 0
                                        && DateTime.Compare(avt.EndTime, avtTmp.EndTime) == 0
                                        ).ToList();

                                foreach (AvailableTimeClass avt in avtHm)
                                {
                                    avtTmp.Quantity += avt.Quantity;
                                    avtTmp.EndTime = avt.EndTime;
                                    bestAvailableTimeItems.Remove(avt);
                                }
                            }
                            break;
                        }
                        default:
                        {
                            // Other machine types merge any end-to-start neighbours of the same
                            // ScheduleInfoType and ignore availability bounds. For example,
                            // 08:00-10:00 q5, 10:00-12:00 q3 and 12:00-13:00 q2 collapse into
                            // 08:00-13:00 q10 because of the p-- step.
                            for (int p = 1; p < bestAvailableTimeItems.Count; p++)
                            {
                                AvailableTimeClass avtPrev = bestAvailableTimeItems.ElementAt(p - 1);
                                AvailableTimeClass avtCurrent = bestAvailableTimeItems.ElementAt(p);

                                if (avtPrev.ScheduleInfoType == avtCurrent.ScheduleInfoType
                                    && DateTime.Compare(avtPrev.EndTime, avtCurrent.StartTime) == 0)
                                {
                                    avtPrev.Quantity = avtPrev.Quantity + avtCurrent.Quantity;
                                    avtPrev.EndTime = avtCurrent.EndTime;
                                    bestAvailableTimeItems.RemoveAt(p);
                                    p--;
                                    avtPrev.usedCandidates.AddRange(avtCurrent.usedCandidates);
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Yanyana planlanan iş parçacıklarının birleştirilmesi işleminde hata", "ReArrangeAvailableTimes", ex);
            }
            finally
            {
                ProfilerStop("ReArrangeAvailableTimes");
            }
        }
        /// <summary>
        /// For each robot machine, expands every robot product set into all concrete groups of
        /// oprmis that can be produced together. Each group is linked both ways: the group lists
        /// its oprmis, each oprmi lists its groups, and the machine lists the group. A set with
        /// details D1 and D2 pairs every possible pick for D1 with every pick for D2; for example,
        /// 2 possible picks for D1 and 3 for D2 give 6 groups.
        /// </summary>
        internal static void PrepareRobotProductGroup(List<Machine> machineList, Dictionary<string, Job> jobList)
        {

            try
            {
                ProfilerStart("PrepareRobotProductGroup");
                foreach (Machine machine in machineList)
                {
                    if (machine.SampleMachine.Type == TMachineType.mtRobot)
                    {
                        IRobotProductSetList robotProdctSetList = machine.SampleMachine.RobotProductSetList;
                        if (robotProdctSetList != null)
                        {
                            int reCount = robotProdctSetList.RobotProductSetCount;
                            for (int i = 0; i < reCount; i++)
                            {
                                IRobotProductSet tmpRs = robotProdctSetList.GetRobotProductSet(i);
                                if (tmpRs != null)
                                {
                                    IRobotProductSetDetailList robotProductSetDetailList = tmpRs.RobotProductSetDetailList;
                                    if (robotProductSetDetailList != null)
                                    {
                                        int rsredCount = robotProductSetDetailList.RobotProductSetCount;

                                        List<List<OperationProdResourceMachineInfo>> oprmiListListTmp = new List<List<OperationProdResourceMachineInfo>>();
                                        for (int s = 0; s < rsredCount; s++)
                                        {
                                            IRobotProductSetDetail tmpRsd = robotProductSetDetailList.GetRobotProductSetDetail(s);
                                            if (tmpRsd != null)
                                            {
                                                List<List<OperationProdResourceMachineInfo>> listListOprmiTmp = new List<List<OperationProdResourceMachineInfo>>();
                                                // Candidates are the machine's oprmis whose job
                                                // product matches the detail under the set's
                                                // grouping option. Convert.ToInt32 rounds
                                                // ProductionQuantity to the number of oprmis to
                                                // pick; for example, 2 out of {A,B,C} gives {A,B},
                                                // {A,C} and {B,C}.
                                                foreach (IEnumerable<OperationProdResourceMachineInfo> list in Combinations2(machine.OperationProdResourceMachineInfos
                                                    .Where(x => CheckMacthed(tmpRs, tmpRsd, x.Job.Product))
                                                    .ToList(), Convert.ToInt32(tmpRsd.ProductionQuantity)))
                                                {
                                                    // Each yielded combination is a lazy view over the
                                                    // index array that NextCombination changes when
                                                    // Combinations2 advances, so it must be copied with
                                                    // ToList before the loop moves on.
                                                    List<OperationProdResourceMachineInfo> oprmiList = list.Cast<OperationProdResourceMachineInfo>().ToList();
                                                    // For the first detail, its picks seed
                                                    // the product. Later details multiply every existing
                                                    // partial set by each of their picks.
                                                    if (oprmiListListTmp.Count > 0)
                                                    {
                                                        foreach (List<OperationProdResourceMachineInfo> item in oprmiListListTmp)
                                                        {
                                                            // A fresh list for each pair keeps the earlier
                                                            // partial set intact, so it can also pair with the
                                                            // next pick.
                                                            List<OperationProdResourceMachineInfo> oprmiListInner = new List<OperationProdResourceMachineInfo>();
                                                            oprmiListInner.AddRange(item);
                                                            oprmiListInner.AddRange(oprmiList);
                                                            listListOprmiTmp.Add(oprmiListInner);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        listListOprmiTmp.Add(oprmiList);
                                                    }
                                                }
                                                // After this step the accumulator holds only the
                                                // sets extended by this detail. If this detail
                                                // matched nothing, the accumulator becomes empty
                                                // and no set is built.
                                                oprmiListListTmp.Clear();
                                                oprmiListListTmp.AddRange(listListOprmiTmp);
                                                if (oprmiListListTmp.Count == 0)
                                                    break;
                                            }
                                        }

                                        // An empty accumulator, caused by a set without details or
                                        // by a detail with no match, creates no groups for that
                                        // set.
                                        foreach (List<OperationProdResourceMachineInfo> oprmiList in oprmiListListTmp)
                                        {
                                            RobotProductGroup rpg = new RobotProductGroup(tmpRs);
                                            foreach (OperationProdResourceMachineInfo oprmi in oprmiList)
                                            {
                                                rpg.OprmiList.Add(oprmi);
                                                oprmi.RobotProductGroupList.Add(rpg);
                                            }
                                            machine.RobotProductGroupList.Add(rpg);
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
                throw new BaseAlgorithmException("Robot tipli makinelerin eş zamanlı iş setlerinin bulunması işleminde hata", "PrepareRobotProductGroup", ex);
            }
            finally
            {
                ProfilerStop("PrepareRobotProductGroup");
            }
        }
        /// <summary>
        /// Compares the detail's ProductValue with the product field chosen by the set's
        /// GroupingOption. Only grpsProduct also requires ConfigCode to match, and an unlisted
        /// option falls back to the product code.
        /// </summary>
        private static bool CheckMacthed(IRobotProductSet tmpRs, IRobotProductSetDetail tmpRsd, IProduct product)
        {
            switch (tmpRs.GroupingOption)
            {
                case TGroupingOptionOnRobotProductSet.grpsProduct:
                    return tmpRsd.ProductValue == product.Code && tmpRsd.ConfigCode == product.ConfigCode;
                case TGroupingOptionOnRobotProductSet.grpsGroupCode:
                    return tmpRsd.ProductValue == product.GroupCode;
                case TGroupingOptionOnRobotProductSet.grpsCode1:
                    return tmpRsd.ProductValue == product.Code1;
                case TGroupingOptionOnRobotProductSet.grpsCode2:
                    return tmpRsd.ProductValue == product.Code2;
                case TGroupingOptionOnRobotProductSet.grpsCode3:
                    return tmpRsd.ProductValue == product.Code3;
                case TGroupingOptionOnRobotProductSet.grpsCode4:
                    return tmpRsd.ProductValue == product.Code4;
                case TGroupingOptionOnRobotProductSet.grpsCode5:
                    return tmpRsd.ProductValue == product.Code5;
                case TGroupingOptionOnRobotProductSet.grpsProductGroup:
                    return tmpRsd.ProductValue == product.ProductionGroup;
                default:
                    return tmpRsd.ProductValue == product.Code;
            }
        }

        /// <summary>
        /// Advances num, a strictly increasing array of k indices taken from 0..n-1, to the next
        /// combination in lexicographic order, and returns false after the last one. It raises the
        /// rightmost index that still has room (num[i] &lt; n-k+i) and resets the indices to its
        /// right to consecutive values. With n=4 and k=2 the sequence is
        /// [0,1],[0,2],[0,3],[1,2],[1,3],[2,3], followed by false.
        /// </summary>
        private static bool NextCombination(IList<int> num, int n, int k)
        {
            bool finished;
            bool changed;

            changed = finished = false;

            // With k at zero or below there is nothing to advance.
            if (k <= 0) return false;

            for (int i = k - 1; !finished && !changed; i--)
            {
                if (num[i] < n - 1 - (k - 1) + i)
                {
                    num[i]++;
                    if (i < k - 1)
                        for (int j = i + 1; j < k; j++)
                            num[j] = num[j - 1] + 1;
                    changed = true;
                }
                finished = (i == 0);
            }
            return changed;
        }

        /// <summary>
        /// Yields every k-element subset of elements in lexicographic index order. A k larger than
        /// the element count yields nothing. A k of zero yields one empty selection, because the
        /// do-while body runs once before NextCombination returns false.
        /// </summary>
        private static IEnumerable Combinations2<T>(IEnumerable<T> elements, int k)
        {
            // Copied to an array once so that indices can be resolved by position.
            var elem = elements.ToArray();
            var size = elem.Length;

            if (k > size) yield break;

            int[] numbers = new int[k];
            for (int i = 0; i < k; i++)
                numbers[i] = i;

            do
            {
                yield return numbers.Select(n => elem[n]);
            } while (NextCombination(numbers, size, k));
        }
        /// <summary>
        /// pCalcMemo is passed on unchanged; every Start should be matched by a Stop with the same
        /// description, which is why callers put the Stop in a finally block.
        /// </summary>
        public static void ProfilerStart(string pDesc, bool pCalcMemo = false)
        {
            if (Profiler != null)
                Profiler.Start(pDesc, pCalcMemo);
        }
        public static void ProfilerStop(string pDesc)
        {
            if (Profiler != null)
                Profiler.Stop(pDesc);
        }
        /// <summary>
        /// Extension on IScheduleData that reads the special parameter looked up below as an int. A
        /// missing parameter, an unparsable value or any exception from the lookup gives 30.
        /// </summary>
        public static int GetEndLessLoopDayRange(this IScheduleData ScheduleData)
        {
            try
            {
                ISpecialParameter espEndLessLoopDayRange = ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("GENEL", "SONSUZDONGUDENCIKISGUNSAYISI");
                if (espEndLessLoopDayRange != null)
                {
                    return Int32.Parse(espEndLessLoopDayRange.Value);
                }
                else
                    return 30;
            }
            catch
            {
                return 30;
            }
        }
        /// <summary>
        /// Same pattern as GetEndLessLoopDayRange for its own special parameter, falling back to 4
        /// when the parameter is missing or unreadable.
        /// </summary>
        public static int GetCountOfConsideredJobInGroup(this IScheduleData ScheduleData)
        {
            try
            {
                ISpecialParameter espCountOfConsideredJobInGroup = ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("GENEL", "COUNTOFCONSIDEREDJOBINGROUP");
                if (espCountOfConsideredJobInGroup != null)
                {
                    return Int32.Parse(espCountOfConsideredJobInGroup.Value);
                }
                else
                    return 4;
            }
            catch
            {
                return 4;
            }
        }
        /// <summary>
        /// True for lvEnable and lvAuto, false for every other LotValuePolicy.
        /// </summary>
        public static bool canLotSizeControl()
        {
            return LotValuePolicy == ELotValuePolicy.lvEnable || LotValuePolicy == ELotValuePolicy.lvAuto ;
        }
        /// <summary>
        /// Case-insensitive Enum.Parse; an unknown name throws ArgumentException, which reaches the
        /// caller unwrapped.
        /// </summary>
        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
        /// <summary>
        /// Saves the current SetupTimePolicy and forces H; it must be paired with
        /// ResetSetuptimeControlFromCache. Nesting is not supported: a second call before the reset
        /// saves H, and the original policy is lost.
        /// </summary>
        public static void CacheSetuptimeControl()
        {
            tmpSetupTimePolicy = SetupTimePolicy;
            SetupTimePolicy = ESetupTimePolicy.H;
        }
        /// <summary>
        /// Restores whatever the last CacheSetuptimeControl call saved, or H if it never ran.
        /// </summary>
        public static void ResetSetuptimeControlFromCache()
        {
            SetupTimePolicy = tmpSetupTimePolicy;
        }
        /// <summary>
        /// Returns true as soon as one job's JobItem is unscheduled; an empty dictionary gives
        /// false.
        /// </summary>
        public static bool ContainsUnScheduledJob(Dictionary<string, Job> JobList)
        {
            for (int j = 0; j < JobList.Values.Count; j++)
            {
                if (JobList.Values.ElementAt(j).JobItem.IsScheduled == false)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Runs the prerequisite check over each machine's candidate list in turn.
        /// </summary>
        public static void isPreRequirementDoneControl(List<Machine> MachineList, bool controlAgain = false)
        {
            foreach (Machine MachineItem in MachineList)
            {
                isPreRequirementDoneControl(MachineItem.OperationProdResourceMachineInfos, controlAgain);
            }
        }

        /// <summary>
        /// Decides for each oprmi whether its prerequisites are met and sets its earliest start
        /// times. Oprmis of the same operation on the same machine code share one result: the first
        /// is computed in full, and later ones copy its flag and minimum start times. With
        /// controlAgain false only oprmis not yet done are checked; with true, all of them are
        /// rechecked.
        /// </summary>
        public static void isPreRequirementDoneControl(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfos, bool controlAgain = false)
        {
            try
            {
                ProfilerStart("isPreRequirementDoneControl");

                bool finished = false;
                // A BaseAlgorithmWarnings from one check removes every oprmi of that order and
                // operation, logs the warning and restarts the whole pass with a fresh sibling
                // cache, until a pass ends without warnings. Any other exception ends the method.
                while (!finished)
                {
                    try
                    {
                        List<OperationProdResourceMachineInfo> oprmiListTmp = new List<OperationProdResourceMachineInfo>();

                        foreach (var oprmiItem in OperationProdResourceMachineInfos)
                        {
                            if (oprmiItem.isPreRequirementDone == false || controlAgain == true)
                            {
                                var siblingOprmi = oprmiListTmp.FirstOrDefault(x => x.OperationItem == oprmiItem.OperationItem && x.MachineItem.Machine.Code == oprmiItem.MachineItem.Machine.Code);
                                if (siblingOprmi != null)
                                {
                                    oprmiItem.isPreRequirementDone = siblingOprmi.isPreRequirementDone;
                                    oprmiItem.MinStartTimeForPreRequirements.UpdateValue(siblingOprmi.MinStartTimeForPreRequirements.value, forceUpdate: false);
                                    // The auto-start minimum is copied only when
                                    // Utils.canLotSizeControlAuto accepts the current
                                    // LotValuePolicy.
                                    if (Utils.canLotSizeControlAuto(LotValuePolicy))
                                        oprmiItem.MinStartTimeForAutoStart.UpdateValue(siblingOprmi.MinStartTimeForAutoStart.value, forceUpdate: false);
                                }
                                else
                                {
                                    // First oprmi of its operation on this machine: it is computed
                                    // in full and remembered for its siblings.
                                    oprmiItem.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(pIsPreReqControl: true, pAfterUnschedule: false);
                                    oprmiListTmp.Add(oprmiItem);
                                }
                            }
                        }
                        finished = true;
                    }


                    catch (BaseAlgorithmWarnings ex)
                    {
                        // ToList takes a snapshot of the matches so they can be removed from
                        // OperationProdResourceMachineInfos inside the loop.
                        foreach (OperationProdResourceMachineInfo oprmiItem in OperationProdResourceMachineInfos.Where(x => x.Job.ProductionOrder.Number == ex.ProdOrdeNumber && x.Operation.Code == ex.OperationCode).ToList())
                        {
                            // Removing the oprmi from its machine's candidate and fixed lists
                            // means FindFirstAvailableMachine no longer sees it.
                            oprmiItem.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmiItem);
                            oprmiItem.AvailableMachine.OperationProdResourceMachineInfos.Remove(oprmiItem);
                            OperationProdResourceMachineInfos.Remove(oprmiItem);
                        }
                        ErrorList.Add(ex);
                    }
                    catch (Exception ex)
                    {
                        throw new BaseAlgorithmException("İşlerin ön ihtiyaçlarının karşılanıp karşılanmadığının kontrolu ve en erken başlayabileceği zamanın belirlenmesi işleminde hata", "isPreRequirementDoneControl", ex);
                    }
                }
            }
            finally
            {
                ProfilerStop("isPreRequirementDoneControl");
            }
        }
        /// <summary>
        /// Builds the Machine objects that can run each unscheduled operation, fills their oprmi
        /// lists and each operation's siblingOprmiList, then gives each operation with oprmis an
        /// OperationalDueDate derived from the order's delivery date. Flow-shop work centres are
        /// treated specially: follower machines are collected in InlineMachineDic instead of the
        /// returned list. Failures are contained at three levels: one machine, one operation, or
        /// the whole job, which is then removed from JobList after the loop.
        /// </summary>
        public static List<Machine> PrepareMachineList(IScheduleData ScheduleData, Dictionary<string, Job> JobList, Dictionary<string, List<Machine>> InlineMachineDic)
        {
            try
            {
                ProfilerStart("PrepareMachineList", true);

                OperationProdResourceMachineInfo tmpOprmi;

                List<Machine> newMachineList = new List<Machine>();

                List<Job> removedJobList = new List<Job>();

                // Values are read by index, and removals wait in removedJobList, because removing
                // during this loop would shift positions and skip jobs.
                for (int j = 0; j < JobList.Values.Count; j++)
                {
                    Job jobTmp = JobList.Values.ElementAt(j);

                    if (jobTmp != null)
                    {
                        try
                        {
                            List<Operation> OperationList = jobTmp.OperationList;

                            // Run time in milliseconds of the unscheduled operations counted so
                            // far, one sibling oprmi per operation; the run time of the operations
                            // chained after the list is added later.
                            double sumOccupationRunTimeOfOtherOperations = 0;
                            // Collects the run time of the operations reached through
                            // GetNextOperation after the last list entry.
                            double occupationRunTimeOfFirstOperation = 0;

                            // Latest completion time among the operations already scheduled; it is
                            // never earlier than the schedule start date.
                            DateTime maxCompTime = ScheduleData.StartDate.Date;

                            Operation firstOperation = null;

                            for (int i = 0; i < OperationList.Count; i++)
                            {
                                // Reassigned on every pass, so after the loop this variable refers
                                // to the last entry of OperationList.
                                firstOperation = OperationList[i];
                                if (firstOperation != null)
                                {
                                    try
                                    {

                                        if (firstOperation.OperationItem.IsScheduled == false)
                                        {
                                            IMachineList machineList = firstOperation.OperationItem.MachineList;
                                            if (machineList != null)
                                            {
                                                for (int k = 0; k < machineList.MachineCount; k++)
                                                {
                                                    IMachine tmpMachine = machineList.GetMachine(k);

                                                    if (tmpMachine != null)
                                                    {
                                                        try
                                                        {
                                                            // A fixed operation gets candidates only on the
                                                            // machines listed in FixMachineCodeList.
                                                            if (firstOperation.isFixed == false
                                                                || (firstOperation.isFixed == true && firstOperation.FixMachineCodeList.Contains(tmpMachine.Code)))
                                                            {

                                                                IWorkCenter wCenter = tmpMachine.WorkCenter;
                                                                if (wCenter != null)
                                                                {
                                                                    if (wCenter.FlowShopWorkCenter)
                                                                    {
                                                                        // The first machine of the centre is an ordinary
                                                                        // schedulable machine; an empty InlineMachineDic
                                                                        // entry under its code is reserved for the machines
                                                                        // that follow it.
                                                                        if (Utils.IsFirstMachineOfWorkCenter(tmpMachine, wCenter))
                                                                        {
                                                                            CreateOrFindMachineAndPrepareOprmiList(ScheduleData, newMachineList, tmpMachine, jobTmp, firstOperation);
                                                                            if (InlineMachineDic.ContainsKey(tmpMachine.Code) == false)
                                                                            {
                                                                                InlineMachineDic.Add(tmpMachine.Code, new List<Machine>());
                                                                            }
                                                                        }
                                                                        else if (wCenter.FlowShopStartMachineCode == 0)
                                                                        {
                                                                            // With no start machine code, the machine can be
                                                                            // scheduled on its own and is also listed under the
                                                                            // key "I##" plus the centre code. An earlier Machine
                                                                            // with the same code in that entry is replaced by
                                                                            // the one now in newMachineList.
                                                                            CreateOrFindMachineAndPrepareOprmiList(ScheduleData, newMachineList, tmpMachine, jobTmp, firstOperation);

                                                                            if (InlineMachineDic.ContainsKey("I##" + wCenter.Code))
                                                                            {
                                                                                List<Machine> addBaseMachine = newMachineList.Where(x => x.code == tmpMachine.Code).ToList();
                                                                                List<Machine> updateInlineMachineDicList = InlineMachineDic["I##" + wCenter.Code].Where(x => x.code != tmpMachine.Code).ToList();
                                                                                updateInlineMachineDicList.AddRange(addBaseMachine);
                                                                                InlineMachineDic["I##" + wCenter.Code] = updateInlineMachineDicList;
                                                                            }
                                                                            else
                                                                            {
                                                                                List<Machine> updateInlineMachineDicList = newMachineList.Where(x => x.code == tmpMachine.Code).ToList();
                                                                                InlineMachineDic.Add("I##" + wCenter.Code, updateInlineMachineDicList);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // Otherwise the machine follows the centre's start
                                                                            // machine. Its Machine and oprmis are built in the
                                                                            // InlineMachineDic list keyed by the start machine
                                                                            // code as a string, not in newMachineList, so it is
                                                                            // not returned as a machine to schedule on its own.
                                                                            int baseMachineCode = wCenter.FlowShopStartMachineCode;
                                                                            string baseMachineCodeStr = baseMachineCode.ToString();
                                                                            if (InlineMachineDic.ContainsKey(baseMachineCodeStr))
                                                                            {
                                                                                List<Machine> updateInlineMachineDicList = InlineMachineDic[baseMachineCodeStr];
                                                                                CreateOrFindMachineAndPrepareOprmiList(ScheduleData, updateInlineMachineDicList, tmpMachine, jobTmp, firstOperation);
                                                                            }
                                                                            else
                                                                            {
                                                                                List<Machine> updateInlineMachineDicList = new List<Machine>();
                                                                                CreateOrFindMachineAndPrepareOprmiList(ScheduleData, updateInlineMachineDicList, tmpMachine, jobTmp, firstOperation);
                                                                                InlineMachineDic.Add(baseMachineCodeStr, updateInlineMachineDicList);
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        CreateOrFindMachineAndPrepareOprmiList(ScheduleData, newMachineList, tmpMachine, jobTmp, firstOperation);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // A machine without a work centre fails here and is
                                                                    // handled by the machine-level catch below.
                                                                    throw new BaseAlgorithmException(tmpMachine.MachineInfo.Code + " makinesinin istasyon bilgisine erişimde hata", "PrepareMachineList");
                                                                }
                                                            }
                                                            
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // Machine-level failure: only this operation's
                                                            // oprmis on this machine are dropped and a warning
                                                            // is logged; the operation's other machines are
                                                            // still processed.
                                                            RemoveOprmiItemsFromMachine(newMachineList, tmpMachine.Code, firstOperation);
                                                            ErrorList.Add(new BaseAlgorithmWarnings(jobTmp.ProductionOrder.Number, firstOperation.OperationItem.Code, jobTmp.ProductionOrder.Number + " numaralı işemrinin " + firstOperation.OperationItem.Code + " kodlu operasyonuyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  yapılabileceği makinelerin çizelgeleyebileği işler listesine eklenmesi işleminde hata", "PrepareMachineList", ex));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A null machine entry aborts the whole operation
                                                        // through the operation-level catch.
                                                        throw new BaseAlgorithmException("macList.GetMachine(" + k.ToString() + ") nesnesine erişilemiyor", "PrepareMachineList");
                                                    }
                                                }

                                                // The first sibling's run time stands for the whole
                                                // operation, whichever machine that sibling belongs
                                                // to.
                                                tmpOprmi = firstOperation.siblingOprmiList.FirstOrDefault();
                                                if (tmpOprmi != null)
                                                    sumOccupationRunTimeOfOtherOperations = sumOccupationRunTimeOfOtherOperations + tmpOprmi.RunTimeAsMilliSecond;
                                            }
                                        }
                                        else
                                        {
                                            // Operations already scheduled contribute only their
                                            // completion time, through maxCompTime.
                                            DateTime completionTime = firstOperation.OperationItem.CompletionTime;
                                            if (DateTime.Compare(maxCompTime, completionTime) == -1)
                                            {
                                                maxCompTime = completionTime;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Operation-level failure: the operation's oprmis are
                                        // removed from every machine built so far.
                                        RemoveOprmiItemsFromOperationOnMachines(newMachineList, firstOperation);
                                        ErrorList.Add(new BaseAlgorithmWarnings(jobTmp.ProductionOrder.Number, firstOperation.OperationItem.Code, jobTmp.ProductionOrder.Number + " numaralı işemrinin " + firstOperation.OperationItem.Code + " kodlu operasyonuyla ilgili çizelgelenebileceği makinelerin testipi işleminde hata", "PrepareMachineList", ex));
                                    }
                                }
                            }

                            IOperation nextOpr;
                            IMachine nextOprMachine;
                            // Operations after the last list entry have no oprmis. Their run times
                            // are estimated on machine 0 of their machine list for their
                            // OperationQuantity and added to the occupied time.
                            if (firstOperation != null)
                            {
                                //ilk operasyon makine bilgisiyle tüm operasyonlar için çalışma süresini bul
                                for (nextOpr = firstOperation.OperationItem.GetNextOperation(); nextOpr != null; nextOpr = nextOpr.GetNextOperation())
                                {
                                    nextOprMachine = nextOpr.MachineList.GetMachine(0);
                                    if (nextOprMachine != null)
                                        occupationRunTimeOfFirstOperation += Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(jobTmp.JobItem, nextOpr, nextOprMachine, jobTmp.Product, nextOpr.OperationQuantity);
                                }
                                sumOccupationRunTimeOfOtherOperations = sumOccupationRunTimeOfOtherOperations + occupationRunTimeOfFirstOperation;
                            }
                            DateTime pDate = jobTmp.JobItem.ProductionOrder.Clc_DeliveryDate.Date;
                            // Slack in milliseconds between maxCompTime and the end of the
                            // delivery day, minus the occupied run time. For example, maxCompTime
                            // on day 0 at 00:00, delivery on day 9 (a 240 h window), and
                            // operations A of 10 h and B of 30 h with no tail give 200 h of slack.
                            double freePeriodToDistribute = (pDate.AddDays(1) - maxCompTime).TotalMilliseconds - sumOccupationRunTimeOfOtherOperations;

                            //Serbest zamanı olan işlere dağıtım yap
                            if (freePeriodToDistribute > 0)
                            {
                                // Positive slack is spread forward in proportion to run time: each
                                // operation's due date is the running total of its run time plus
                                // its share of the slack. In the example the ratio is 200/40 = 5,
                                // so A ends at 10+50 = 60 h (due day 2) and B at 60+30+150 = 240 h
                                // (due day 10).
                                DateTime tmpMaxCompTime = maxCompTime;
                                foreach (Operation opr in jobTmp.OperationList)
                                {
                                    tmpOprmi = opr.siblingOprmiList.FirstOrDefault();
                                    if (tmpOprmi != null)
                                    {
                                        // With no occupied time the date is not moved, and each
                                        // operation gets the date of maxCompTime.
                                        if (sumOccupationRunTimeOfOtherOperations > 0)
                                        {
                                            tmpMaxCompTime = tmpMaxCompTime.AddMilliseconds(tmpOprmi.RunTimeAsMilliSecond + ((freePeriodToDistribute / sumOccupationRunTimeOfOtherOperations) * tmpOprmi.RunTimeAsMilliSecond));
                                        }
                                        // The siblings all point to the same operation, so each of
                                        // them writes the same OperationalDueDate.
                                        foreach (OperationProdResourceMachineInfo oprmiItem in opr.siblingOprmiList)
                                        {
                                            oprmiItem.OperationItem.OperationalDueDate = tmpMaxCompTime.Date;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No slack: due dates are set backward from the end of the
                                // delivery day, after first subtracting the tail run time. Walking
                                // from the last operation, each gets the current date; then its
                                // run time is subtracted and the result is cut to a date. Example:
                                // delivery day 9, no tail, B of 30 h and A of 10 h: B is due day
                                // 10, and day 10 minus 30 h is day 8 18:00, cut to day 8, which A
                                // gets.
                                pDate = jobTmp.ProductionOrder.Clc_DeliveryDate.Date;

                                DateTime tmpMaxCompTime = pDate.AddDays(1);
                                tmpMaxCompTime = tmpMaxCompTime.AddMilliseconds(-1 * occupationRunTimeOfFirstOperation);

                                for (int l = jobTmp.OperationList.Count - 1; l >= 0; l--)
                                {
                                    Operation opr = jobTmp.OperationList.ElementAt(l);
                                    tmpOprmi = opr.siblingOprmiList.FirstOrDefault();
                                    if (tmpOprmi != null)
                                    {
                                        foreach (OperationProdResourceMachineInfo oprmiItem in opr.siblingOprmiList)
                                        {
                                            oprmiItem.OperationItem.OperationalDueDate = tmpMaxCompTime.Date;
                                        }
                                        tmpMaxCompTime = tmpMaxCompTime.AddMilliseconds(-1 * tmpOprmi.RunTimeAsMilliSecond);
                                        tmpMaxCompTime = tmpMaxCompTime.Date;
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            // Job-level failure: the job is queued for removal and its oprmis are
                            // taken off every machine built so far.
                            removedJobList.Add(jobTmp);
                            RemoveOprmiItemsFromJobOnMachines(newMachineList, jobTmp);
                            ErrorList.Add(new BaseAlgorithmWarnings(jobTmp.ProductionOrder.Number, jobTmp.ProductionOrder.Number + " numaralı işemri ve operasyonlarıyla ilgili operasyon-makine-kaynak kartezyenlerinin oluşturulması ve  yapılabileceği makinelerin çizelgeleyebileği işler listesine eklenmesi işleminde hata", "PrepareMachineList", ex));
                        }
                    }
                }

                foreach (Job jobTmp in removedJobList)
                {
                    JobList.Remove(jobTmp.GetListKey());
                }

                return newMachineList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine ve bu makineler üzerinde çizelgelenebilecek iş listelerinin oluşturulması işleminde hata", "PrepareMachineList", ex);
            }
            finally
            {
                ProfilerStop("PrepareMachineList");
            }
        }
        /// <summary>
        /// After an oprmi lands on a boiler, looks at the other oprmis that share its boiler
        /// start/end records returned by GetIt. Each one for which Utils.CompareValue of the active
        /// machine run time against its own returns 1 is unscheduled, checked again, rescheduled
        /// and then passed alone through AfterSchedule. Other machine types are left untouched.
        /// </summary>
        public static void CheckBoilerRunTimesAndReSchedule(Dictionary<string, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, List<EmployeeUsage> EmployeeUsages, bool isFixedJobScheduling)
        {
            if (firstAvailableMachine.SampleMachine.Type == TMachineType.mtBoiler)
            {
                List<BoilerStartEndDate> boilerStartEndList = firstAvailableMachine.GetIt(OperationProdResourceMachineInfoItem);

                // Collected into a separate list before any rescheduling starts.
                List<OperationProdResourceMachineInfo> oprmiList = new List<OperationProdResourceMachineInfo>();

                foreach (BoilerStartEndDate bfsItem in boilerStartEndList)
                {
                    if (bfsItem != null)
                    {
                        foreach (OperationProdResourceMachineInfo item in bfsItem.OprmiList.Where(x => x != OperationProdResourceMachineInfoItem).ToList())
                        {

                                oprmiList.Add(item);

                        }
                    }
                }

                foreach (OperationProdResourceMachineInfo item in oprmiList)
                {
                    double activeOprmiRunTime = Utils.ConvertTimeToMilliSecond(OperationProdResourceMachineInfoItem.MachineItem.Machine.RunTime, OperationProdResourceMachineInfoItem.MachineItem.Machine.RunTimeUnit);
                    double itemRunTime = Utils.ConvertTimeToMilliSecond(item.MachineItem.Machine.RunTime, item.MachineItem.Machine.RunTimeUnit);
                    if (Utils.CompareValue(activeOprmiRunTime, itemRunTime, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                    {
                        // The order matters: unschedule, AfterUnSchedule over the machine list, a
                        // fresh search for candidates and available times, and only then Schedule
                        // without reusing the old candidates.
                        item.UnSchedule(pRemoveCandidate: false);
                        item.AfterUnSchedule(MachineList);
                        item.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(pIsPreReqControl: false, pAfterUnschedule: true);
                        item.Schedule(pUseCandidate: false);

                        List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList = new List<OperationProdResourceMachineInfo>();
                        SimultaneouslyProductJobOperationList.Add(item);
                        AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, SimultaneouslyProductJobOperationList, false, EmployeeUsages, isFixedJobScheduling);
                    }
                }
            }
        }
        /// <summary>
        /// Puts the operation's oprmis on the Machine with the same code as machine, creating it
        /// with YeniMachineOlustur when MachineList has none, and appends those oprmis to
        /// operation.siblingOprmiList. For a new machine every oprmi it holds comes from this call;
        /// for an existing one, only those whose OperationItem is this operation are taken.
        /// </summary>
        private static void CreateOrFindMachineAndPrepareOprmiList(IScheduleData ScheduleData, List<Machine> MachineList, IMachine machine, Job job, Operation operation)
        {
            try
            {
                ProfilerStart("CreateOrFindMachineAndPrepareOprmiList");
                // Machines are matched by code, not by reference.
                Machine machn = MachineList.FirstOrDefault(p => p.code == machine.Code);
                if (machn == null)
                {
                    Machine newMachine = YeniMachineOlustur(ScheduleData, machine);
                    newMachine.AddOperationProdResourceMachineInfoList(job, operation, machine);
                    MachineList.Add(newMachine);
                    
                    operation.siblingOprmiList.AddRange(newMachine.OperationProdResourceMachineInfos.ToList());
                }
                else
                {
                    machn.AddOperationProdResourceMachineInfoList(job, operation, machine);
                    operation.siblingOprmiList.AddRange(machn.OperationProdResourceMachineInfos.Where(x=>x.OperationItem == operation).ToList());
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesine ilişkin operasyon-makine-kaynak kartezyenlerinin oluşturulması,  çizelgelenebilecek işler listesine eklenmesi ve operasyonun tüm kartezyenlerinin tek listeye eklenmesi işleminde hata", "CreateOrFindMachineAndPrepareOprmiList", ex);
            }
            finally
            {
                ProfilerStop("CreateOrFindMachineAndPrepareOprmiList");
            }
        }
        /// <summary>
        /// Calls RemoveOprmiItemsFromMachine for every pair of machine and job operation, so the
        /// job's oprmis leave the candidate, fixed and scheduled lists everywhere.
        /// </summary>
        public static void RemoveOprmiItemsFromJobOnMachines(List<Machine> MachineList, Job job)
        {
            foreach (Machine machine in MachineList)
            {
                foreach (Operation opr in job.OperationList)
                {
                    RemoveOprmiItemsFromMachine(MachineList, machine.code, opr);
                }
            }
        }
        public static void RemoveOprmiItemsFromOperationOnMachines(List<Machine> MachineList, Operation operation)
        {
            foreach (Machine machine in MachineList)
            {
                RemoveOprmiItemsFromMachine(MachineList, machine.code, operation);
            }
        }
        /// <summary>
        /// Finds the machine by code and removes its oprmis for operation from the candidate, fixed
        /// and scheduled lists; an unknown code does nothing.
        /// </summary>
        public static void RemoveOprmiItemsFromMachine(List<Machine> MachineList, string machineCode, Operation operation)
        {
            Machine machineTmp = MachineList.FirstOrDefault(p => p.code == machineCode);
            if (machineTmp != null)
            {
                foreach (OperationProdResourceMachineInfo oprmi in machineTmp.OperationProdResourceMachineInfos.Where(x => x.OperationItem == operation).ToList())
                {
                    machineTmp.FixOperationProdResourceMachineInfos.Remove(oprmi);
                    machineTmp.OperationProdResourceMachineInfos.Remove(oprmi);
                    machineTmp.ScheduledOperationProdResourceMachineInfos.Remove(oprmi);
                }
            }
        }
        #region "Mesh"
        /// <summary>
        /// Wraps the IMachine in a new Machine bound to ScheduleData.
        /// </summary>
        public static Machine YeniMachineOlustur(IScheduleData ScheduleData, IMachine machine)
        {
            Machine newMachine;

            newMachine = new Machine(ScheduleData, machine);

            return newMachine;
        }
        /// <summary>
        /// Picks the machine to schedule next and fills OperationProdResourceMachineInfoList with
        /// its schedulable oprmis. Each loop pass selects the active machines with the earliest
        /// availableTime and adds passive machines from PassiveMachineAndNewAvailabledatetimeDic
        /// whose reactivation time is not later. It then collects the oprmis whose prerequisites
        /// are met and whose MinStartTime has been reached, and machines that yield none become
        /// passive. Returns null with an empty list when no machine has a ready oprmi.
        /// </summary>
        public static Machine FindFirstAvailableMachine(List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, ref List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, bool selectMultiMachine = false)
        {
            try
            {
                ProfilerStart("FindFirstAvailableMachine");
                List<Machine> firstAvailableMachineList = null;
                bool flagFindNewOperations = false;

                // Repeats until some machine yields candidates; the breaks cover the cases where
                // nothing more can be scheduled.
                do
                {

                    OperationProdResourceMachineInfoList.Clear();

                    // False means no machine has any oprmi with met prerequisites, so the search
                    // ends.
                    if (!selectPreReqDoneAndNotInPassiveMachines(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref firstAvailableMachineList))
                        break;

                    // An empty selection together with a true result means every machine with
                    // ready oprmis is passive.
                    if (firstAvailableMachineList.Count == 0)
                    {                        
                        if (PassiveMachineAndNewAvailabledatetimeDic.Count > 0)
                        {
                            // Wakes the passive machines that have ready oprmis and the earliest
                            // reactivation time: their availableTime is set to that time and they
                            // leave the dictionary. The selection stays empty in this pass, so the
                            // next pass picks them up as active machines.
                            Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDicTmp = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.OperationProdResourceMachineInfos.Exists(y => y.isPreRequirementDone == true)).ToDictionary(x => x.Key, x => x.Value);
                            if (PassiveMachineAndNewAvailabledatetimeDicTmp.Values.Count > 0)
                            {

                                DateTime minAvtOfPassiveMachines = PassiveMachineAndNewAvailabledatetimeDicTmp.Values.Min(x => x);
                                PassiveMachineAndNewAvailabledatetimeDicTmp = PassiveMachineAndNewAvailabledatetimeDicTmp.Where(x => x.Value == minAvtOfPassiveMachines).ToDictionary(x => x.Key, x => x.Value);
                            }
                            if (PassiveMachineAndNewAvailabledatetimeDicTmp.Count > 0)
                            {
                                foreach (KeyValuePair<Machine, DateTime> item in PassiveMachineAndNewAvailabledatetimeDicTmp)
                                {
                                    item.Key.availableTime = item.Value;
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(item.Key);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            // No passive machines: each machine with ready oprmis moves its
                            // availableTime to the earliest MinStartTime among them, and the
                            // selection is tried once more.
                            foreach (Machine machine in MachineList)
                            {
                                if (machine.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone == true))
                                {
                                    machine.availableTime = machine.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone == true).Min(x => x.MinStartTime);
                                }
                            }
                            if (!selectPreReqDoneAndNotInPassiveMachines(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref firstAvailableMachineList))
                                break;
                            else if (firstAvailableMachineList.Count == 0)
                                break;
                        }
                    }
                    else
                    {
                        // Every selected machine shares this time, since the selection keeps only
                        // the minimum.
                        DateTime firstAvailableMachineAvailableTime = firstAvailableMachineList.First().availableTime;

                        Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDicTmp = null;
                        // Passive machines with ready oprmis that come back strictly earlier
                        // replace the selection, and all of them that are back by this time are
                        // woken with their own times. Example: with a selection at 10:00 and
                        // passive machines due at 09:00 and 10:00, both passive machines join, and
                        // the active 10:00 machines drop out of this pass.
                        if (PassiveMachineAndNewAvailabledatetimeDic.Any(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone == true) && m.Value < firstAvailableMachineAvailableTime) == true)
                        {
                            PassiveMachineAndNewAvailabledatetimeDicTmp = PassiveMachineAndNewAvailabledatetimeDic.Where(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone == true) && m.Value <= firstAvailableMachineAvailableTime).ToDictionary(x => x.Key, x => x.Value);
                            firstAvailableMachineList.Clear();
                            foreach (KeyValuePair<Machine, DateTime> item in PassiveMachineAndNewAvailabledatetimeDicTmp)
                            {
                                item.Key.availableTime = item.Value;
                                PassiveMachineAndNewAvailabledatetimeDic.Remove(item.Key);
                            }
                            firstAvailableMachineList.AddRange(PassiveMachineAndNewAvailabledatetimeDicTmp.Keys);
                        }
                        else
                        {//Üzerinde çalışılabilecek operasyonlar bekleyen makinelerin ilk operasyonun presureqs leri karşılanıyorsa başlangıç zamanlarının buraya eşit olanlarıda ekle
                            PassiveMachineAndNewAvailabledatetimeDicTmp = PassiveMachineAndNewAvailabledatetimeDic.Where(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone == true) && m.Value == firstAvailableMachineAvailableTime).ToDictionary(x => x.Key, x => x.Value);

                            if (PassiveMachineAndNewAvailabledatetimeDicTmp.Count > 0)
                            {
                                foreach (KeyValuePair<Machine, DateTime> item in PassiveMachineAndNewAvailabledatetimeDicTmp)
                                {
                                    item.Key.availableTime = item.Value;
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(item.Key);
                                }

                                firstAvailableMachineList.AddRange(PassiveMachineAndNewAvailabledatetimeDicTmp.Keys);
                            }
                        }
                    }

                    foreach (Machine firstAvailableMachine in firstAvailableMachineList)
                    {
                        try
                        {
                            // Candidates are the oprmis with met prerequisites that may start by
                            // the machine's availableTime.
                            List<OperationProdResourceMachineInfo> oprmiListTmp = firstAvailableMachine.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone == true && x.MinStartTime <= firstAvailableMachine.availableTime).ToList();
                            int oprmiListTmpCount = oprmiListTmp.Count;
                            if (oprmiListTmpCount > 0)
                            {
                                // Only candidates within RangeDayCount days of the earliest
                                // delivery date stay; for example, with 10 and an earliest date of
                                // 1 March, a 15 March order waits.
                                DateTime minDeliveryDate = oprmiListTmp.Min(x => x.Job.ProductionOrder.Clc_DeliveryDate);
                                oprmiListTmp = oprmiListTmp.Where(x => x.Job.ProductionOrder.Clc_DeliveryDate <= minDeliveryDate.AddDays(RangeDayCount)).ToList();

                                FindCandidateJobUsageAndAvailableTimesAndPrepareProperties(ref oprmiListTmp, firstAvailableMachine);

                                oprmiListTmpCount = oprmiListTmp.Count;
                                if (oprmiListTmpCount > 0)
                                {
                                    flagFindNewOperations = true;
                                    OperationProdResourceMachineInfoList.AddRange(oprmiListTmp);
                                }
                            }

                            if (oprmiListTmpCount == 0)//Çözümü bulunmayan boş dönen machineler için, machine availability tarihini en azdan bir sonrasına set et(Günlerdir yapılacak bir iş çözümü bulunamamış ve o zamandan önceki lotvalue makinede bekliyor davranışını önlemek için)
                            {
                                // Parks the machine, once per code, until the start of the next
                                // available window after its earliest ready MinStartTime, or until
                                // that MinStartTime itself when no window follows.
                                if (!PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == firstAvailableMachine.code))
                                {
                                    DateTime minMinStartTimeOfOprToBeSchedule = firstAvailableMachine.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone == true).Min(x => x.MinStartTime);
                                    IAvailableTime nextAvailableTime = firstAvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(minMinStartTimeOfOprToBeSchedule);
                                    if (nextAvailableTime != null)
                                    {
                                        minMinStartTimeOfOprToBeSchedule = nextAvailableTime.StartTime;
                                    }
                                    PassiveMachineAndNewAvailabledatetimeDic.Add(firstAvailableMachine, minMinStartTimeOfOprToBeSchedule);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new BaseAlgorithmException(firstAvailableMachine.SampleMachine.MachineInfo.Code + " makinesinin üzerindeki işlere en erken ne zaman başlayabileceğinin belirlenmesinde hata", "FindFirstAvailableMachine", ex);
                        }

                    }

                } while (!flagFindNewOperations);


                Machine selectedMachine = null;

                // Unless selectMultiMachine is set, the ref list is narrowed to the chosen
                // machine's oprmis; the chosen machine is taken from the last pass's selection.
                if (OperationProdResourceMachineInfoList.Count > 0)//find first available machine
                {
                    string firstAvailableMacCode = OrderListAndSelectFirstAvailableMachineCode(OperationProdResourceMachineInfoList);
                    selectedMachine = firstAvailableMachineList.FirstOrDefault(x => x.code == firstAvailableMacCode);

                    if (!selectMultiMachine)
                        OperationProdResourceMachineInfoList = OperationProdResourceMachineInfoList.Where(x => x.MachineItem.Machine.Code == firstAvailableMacCode).ToList();
                }

                return selectedMachine;

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Bir iş çizelgelemek için en erken uygun olacak makinenin bulunması işleminde hata", "FindFirstAvailableMachine", ex);
            }
            finally
            {
                ProfilerStop("FindFirstAvailableMachine");
            }

        }
        /// <summary>
        /// Fills firstAvailableMachineList with the non-passive machines, compared by code, that
        /// have oprmis with met prerequisites and the minimum availableTime. Returns false only
        /// when no machine at all has such an oprmi. True with an empty list means all such
        /// machines are passive; in that case the passive machines with ready oprmis and the
        /// earliest reactivation time get that time as their availableTime.
        /// </summary>
        private static bool selectPreReqDoneAndNotInPassiveMachines(List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, ref List<Machine> firstAvailableMachineList)
        {
            firstAvailableMachineList = new List<Machine>();

            List<Machine> filterMachineList =
                MachineList.Where(m => m.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone == true))
                .ToList();

            if (filterMachineList.Count > 0)
            //Bekletilenler hariç ön ihtiyaçtan(pre requirement) dolayı başlayabilecek operasyonlarda bulunanr makinaleri taradıktan sonra, üzerindeki operasyonların ön ihtiyaçlarının bekletilenler vede bekletilen makinelerden dolayı başlayabileceği zamanın tamamı dikkate alınamadığı için minimum availabletime sı olanları mavt değeri olarak al
            {

                filterMachineList = filterMachineList.Where(m => !PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == m.code)).ToList();

                if (filterMachineList.Count > 0)
                {
                    DateTime firstAvtOfMachines = filterMachineList.Min(x => x.availableTime);
                    firstAvailableMachineList = filterMachineList.Where(m => DateTime.Compare(m.availableTime, firstAvtOfMachines) == 0).ToList();
                }
                else//Bekletilen makineler, mavt ları sebebi ile upp ler için seçilebilirse boş dönmesini önle
                {
                    if (PassiveMachineAndNewAvailabledatetimeDic.Values.Count > 0)
                    {
                        DateTime firstAvtOfMachines = PassiveMachineAndNewAvailabledatetimeDic.Values.Min(x => x);
                        foreach (Machine m in PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.OperationProdResourceMachineInfos.Exists(o => o.isPreRequirementDone == true) && DateTime.Compare(x.Value, firstAvtOfMachines) == 0).Select(x => x.Key).ToList())
                        {//firstAvailableMachine availabletime ları eşit olan ilk operasyonu çalışılabilecek tüm machines lerin avt leri eşit olmayaabilir bu nedenle eşitlenir
                            m.availableTime = firstAvtOfMachines;
                        }
                    }
                }

                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Groups the candidates by Operation, orders each group by GetPriorityOrderValue with the
        /// group passed in, and returns the machine code of the best oprmi of the first group.
        /// GroupBy keeps groups in order of first appearance, so that is the operation listed
        /// first. An empty list gives an empty string.
        /// </summary>
        private static string OrderListAndSelectFirstAvailableMachineCode(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                ProfilerStart("OrderListAndSelectFirstAvailableMachineCode");

                OperationProdResourceMachineInfo firstAvailableOprmi = OperationProdResourceMachineInfoList
                .GroupBy(c => c.Operation).Select(grp => new { FirstOprmi = grp.OrderBy(x => x.GetPriorityOrderValue(grp)).FirstOrDefault() })
                .ToList()
                .Select(x => x.FirstOprmi).FirstOrDefault();

                if (firstAvailableOprmi != null)
                    return firstAvailableOprmi.MachineItem.Machine.Code;
                else
                    return "";
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Aynı anda uygun olacak makineler arasından verilen kriterlere göre sıralama yapılıp en uygun olanının seçilmesi işleminde hata", "OrderListAndSelectFirstAvailableMachineCode", ex);
            }
            finally
            {
                ProfilerStop("OrderListAndSelectFirstAvailableMachineCode");
            }
        }
        private static void FindCandidateJobUsageAndAvailableTimesAndPrepareProperties(ref List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, Machine firstAvailableMachine)
        {
        }
        /// <summary>
        /// For each machine of nextOperation, checks whether the first lot of prevOprmi, the first
        /// entry of its lot value list toward that machine, ends before the machine's reactivation
        /// time or current availableTime. If it does, availableTime moves to the start of the first
        /// free window after that lot's end, stepping past any later scheduled operations. Example:
        /// a machine available at 14:00, a first lot ready at 10:00, and a free window from 10:30
        /// with no operation after it give availableTime 10:30.
        /// </summary>
        public static void CheckPassivemachineToActive(OperationProdResourceMachineInfo prevOprmi, IOperation nextOperation, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("CheckPassivemachineToActive");

                if (nextOperation != null)
                {
                    IMachineList MachineList1 = nextOperation.MachineList;

                    for (int j = 0; j < MachineList1.MachineCount; j++)
                    {
                        IMachine mac = MachineList1.GetMachine(j);
                        if (mac != null)
                        {
                            // Passive machine: its entry is removed from the dictionary even when
                            // no earlier start is found, so it stops being passive either way.
                            if (PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == mac.Code) == true)
                            {
                                Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDicTmp = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.code == mac.Code).ToDictionary(x => x.Key, x => x.Value);
                                if (PassiveMachineAndNewAvailabledatetimeDicTmp.Count > 0)
                                {
                                    KeyValuePair<Machine, DateTime> item = PassiveMachineAndNewAvailabledatetimeDicTmp.First();
                                    // The lot list is requested with mac.Code as the next machine,
                                    // so the move times are taken toward this machine.
                                    List<CandidateUsageClass> jBestCandidateJobUsageList = GetLotValueList(prevOprmi.ScheduleData, prevOprmi.Job.JobItem, prevOprmi.Operation, prevOprmi.Job.Product, false, prevOprmi.Job.ProductionOrder.Number, mac.Code);

                                    if (jBestCandidateJobUsageList != null)
                                        if (jBestCandidateJobUsageList.Count > 0)
                                        {
                                            DateTime bestCandidateUsageEndDate = jBestCandidateJobUsageList.First().EndDate;
                                            // Acts only when the lot is ready before the
                                            // reactivation time.
                                            if (DateTime.Compare(item.Value, bestCandidateUsageEndDate) == 1)
                                            {
                                                IAvailableTime avt = null;
                                                try
                                                {
                                                    avt = item.Key.AvailableTimeList.GetNextAvailableTimeAfterTime(bestCandidateUsageEndDate);
                                                }
                                                catch (Exception ex)
                                                {
                                                    throw new BaseAlgorithmException(item.Key.SampleMachine.MachineInfo.Code + " makinesi için " + bestCandidateUsageEndDate.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "AfterSchedule", ex);
                                                }

                                                if (avt != null)
                                                {
                                                    IOperation opr = item.Key.SampleMachine.OperationAfterTime(avt.StartTime);
                                                    // Steps past each operation found after the window
                                                    // start, continuing after that operation's last
                                                    // schedule record on this machine, until no
                                                    // operation follows or a found operation has no
                                                    // record here.
                                                    while (opr != null && avt != null)
                                                    {
                                                        IJobScheduleInfo jsi = Utils.GetLastScheduleInfoOnMachine(opr.ScheduleInfoList, item.Key.code);
                                                        if (jsi == null)
                                                        {
                                                            break;
                                                        }
                                                        avt = item.Key.AvailableTimeList.GetNextAvailableTimeAfterTime(jsi.EndDate);
                                                        opr = avt != null ? item.Key.SampleMachine.OperationAfterTime(avt.StartTime) : null;
                                                    }
                                                    if (avt != null)
                                                        item.Key.availableTime = avt.StartTime;
                                                }
                                            }
                                        }
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(item.Key);
                                }
                            }
                            else
                            {
                                // Active machine: the same search, measured against its current
                                // availableTime.
                                Machine tmpMachine = MachineList.Where(x => x.code == mac.Code).Select(m => m).FirstOrDefault();

                                if (tmpMachine != null)
                                {
                                    List<CandidateUsageClass> jBestCandidateJobUsageList = GetLotValueList(prevOprmi.ScheduleData, prevOprmi.Job.JobItem, prevOprmi.Operation, prevOprmi.Job.Product, false, prevOprmi.Job.ProductionOrder.Number, tmpMachine.code);

                                    if (jBestCandidateJobUsageList != null)
                                        if (jBestCandidateJobUsageList.Count > 0)
                                        {
                                            DateTime bestCandidateUsageEndDate = jBestCandidateJobUsageList.First().EndDate;
                                            if (DateTime.Compare(tmpMachine.availableTime, bestCandidateUsageEndDate) == 1)
                                            {
                                                IAvailableTime avt = null;
                                                try
                                                {
                                                    avt = tmpMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(bestCandidateUsageEndDate);
                                                }
                                                catch (Exception ex)
                                                {
                                                    throw new BaseAlgorithmException(tmpMachine.SampleMachine.MachineInfo.Code + " makinesi için " + bestCandidateUsageEndDate.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "AfterSchedule", ex);
                                                }

                                                if (avt != null)
                                                {
                                                    IOperation opr = tmpMachine.SampleMachine.OperationAfterTime(avt.StartTime);
                                                    while (opr != null && avt != null)
                                                    {
                                                        IJobScheduleInfo jsi = Utils.GetLastScheduleInfoOnMachine(opr.ScheduleInfoList, tmpMachine.code);
                                                        if (jsi != null)
                                                        {
                                                            avt = tmpMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(jsi.EndDate);
                                                            opr = avt != null ? tmpMachine.SampleMachine.OperationAfterTime(avt.StartTime) : null;
                                                        }
                                                        else
                                                            break;
                                                    }
                                                    if (avt != null)
                                                        tmpMachine.availableTime = avt.StartTime;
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
                throw new BaseAlgorithmException("Uygun zamanı olmasına rağmen üzerinde yapılabilecek işlerin ön ihtiyaçları henüz karşılanmadığı için beklemede olan makinelerin tekrar kontrol edilmesi sırasında hata", "CheckPassivemachineToActive", ex);
            }
            finally
            {
                ProfilerStop("CheckPassivemachineToActive");
            }
        }

        /// <summary>
        /// Applies the effects of scheduling SimultaneouslyProductJobOperationList on
        /// firstAvailableMachine. First, AddBoilerStartEndDatesList runs for each oprmi and the
        /// machine's availability is updated. Then, for each oprmi, employee usage is recorded.
        /// When its operation is scheduled and forScheduledandNotFinished is false, its siblings
        /// leave every machine, passive machines left empty are dropped, resource bookkeeping runs,
        /// and prerequisites are checked again for parents, the next operation and orders that
        /// depend on the used items. The can-not-produced-together update runs for every oprmi.
        /// </summary>
        public static void AfterSchedule(Dictionary<string, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine, List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList, bool forScheduledandNotFinished, List<EmployeeUsage> EmployeeUsages, bool pIsFixedJobScheduling)
        {
            try
            {
                ProfilerStart("AfterSchedule");
                
                foreach (OperationProdResourceMachineInfo oprmi in SimultaneouslyProductJobOperationList)
                {
                    //machine usage
                    firstAvailableMachine.AddBoilerStartEndDatesList(oprmi);
                }

                DateTime availableTimeTmpNew = firstAvailableMachine.availableTime;
                firstAvailableMachine.UpdateMachineAvailableTimeAfterSchedule(availableTimeTmpNew);

                foreach (OperationProdResourceMachineInfo oprmi in SimultaneouslyProductJobOperationList)
                {
                    AddEmployeeUsage(oprmi, SimultaneouslyProductJobOperationList, firstAvailableMachine, EmployeeUsages);
                    if (oprmi.Operation.IsScheduled == true && forScheduledandNotFinished == false)
                    {
                        oprmi.CheckAddFixedJobDelayedInfo(pIsFixedJobScheduling, firstAvailableMachine);

                        // Removing every sibling stops the same operation from being picked again
                        // on any machine.
                        foreach (OperationProdResourceMachineInfo operationtobeRemoved in oprmi.OperationItem.siblingOprmiList)
                        {
                            operationtobeRemoved.AvailableMachine.OperationProdResourceMachineInfos.Remove(operationtobeRemoved);
                            operationtobeRemoved.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(operationtobeRemoved);
                        }

                        //bekletilenlerden çıkar
                        foreach (Machine mac in PassiveMachineAndNewAvailabledatetimeDic.Keys.Where(x => x.OperationProdResourceMachineInfos.Count == 0).ToList())
                        {
                            PassiveMachineAndNewAvailabledatetimeDic.Remove(mac);
                        }

                        AfterScheduleForProdResources(oprmi, MachineList, EmployeeUsages);

                        //İşin ön ihtiyaçlarından candidate olanlarının ön ihtiyaçlarını tekrar kontrol et
                        if (oprmi.isLastOprOnJobOperationList == true)
                        {
                            // The last operation of a job finishing can satisfy its parents'
                            // prerequisites; for other operations, the job's next operation is the
                            // one that may become ready.
                            FindParentsAndCheckPreRequriments(JobList, oprmi, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                        }
                        else
                        {
                            Operation operation = oprmi.Job.OperationList.FirstOrDefault(y => y.OperationItem == oprmi.Operation);
                            if (operation != null)
                            {
                                int operationIndex = oprmi.Job.OperationList.IndexOf(operation);
                                if (operationIndex > -1)
                                {
                                    if (operationIndex + 1 < oprmi.Job.OperationList.Count)
                                    {
                                        // The next operation's machines may get an earlier start,
                                        // and its siblings are checked again with the current
                                        // state.
                                        Operation nextOperation = oprmi.Job.OperationList[operationIndex + 1];
                                        CheckPassivemachineToActive(oprmi, nextOperation.OperationItem, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
                                        isPreRequirementDoneControl(nextOperation.siblingOprmiList);
                                    }
                                }
                            }
                        }

                        FindParentsOfSameChildsAndCheckPreRequriments(JobList, oprmi);

                        // For each item code the operation used, the oprmis on every machine whose
                        // production order appears under that item in itemProdOrderHash are
                        // checked again with controlAgain.
                        foreach (string ScheduledItemCode in oprmi.OperationItem.UsedItemCodeAndRefCount.Keys)
                        {
                            foreach (Machine machine in MachineList)
                            {
                                isPreRequirementDoneControl(machine.OperationProdResourceMachineInfos.Where(x => itemProdOrderHash.ContainsKey(ScheduledItemCode) && ((Hashtable)itemProdOrderHash[ScheduledItemCode]).ContainsKey(x.Job.ProductionOrder.Number)).ToList(), controlAgain: true);
                            }
                        }
                    }

                    UpdateCanNotProducedTogetherStartTime(MachineList, oprmi, firstAvailableMachine);
                }

            }
            catch (Exception ex)
            {
                if (SimultaneouslyProductJobOperationList.Count > 0)
                {
                    OperationProdResourceMachineInfo oprmi = SimultaneouslyProductJobOperationList.First();
                    throw new BaseAlgorithmException(firstAvailableMachine.SampleMachine.MachineInfo.Code + " makinesine çizelgelenen " + oprmi.Job.ProductionOrder.Number + " numaralı işemrinin " + oprmi.OperationItem.OperationItem.Code + " kodlu operasyonun çizelgeleme sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterSchedule", ex);
                }
                else
                {
                    throw new BaseAlgorithmException("İşin çizelgelenmesi sonucu etkilediği makine, kaynak, ön ihtiyaçlar ile ilgili güncelleme işlemleri sırasında hata", "AfterSchedule", ex);
                }
            }
            finally
            {
                ProfilerStop("AfterSchedule");
            }
        }
        /// <summary>
        /// Updates every production resource used by oprmi. A non-employee resource with a lifetime
        /// that is used up, or that no pending oprmi can use fully, gets a maintenance plan when
        /// PlanMaintenanceOfOutOfLifetimeOfProdResource is set, the resource is maintainable, and
        /// its plan count is below MaxMaintenanceCount (0 means no limit); for example, a maximum
        /// of 3 with 2 plans done gets a third. Otherwise its pending oprmis are removed. Remaining
        /// quantities, start times and expiration are updated afterwards.
        /// </summary>
        private static void AfterScheduleForProdResources(OperationProdResourceMachineInfo oprmi, List<Machine> MachineList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("AfterScheduleForProdResources");

                foreach (ProdResourceClass prodClass in oprmi.ProdResourceItems)
                {
                    //yetersiz ömrü olan kaynakların işlerinin opr listesinden çıkarılması
                    if (prodClass.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee)
                    {
                        if (prodClass.ProdResource.ProductionResourceInfo.HasLifetime == true)
                        {
                            double remainingLifetime = prodClass.ProdResource.RemainingLifetime();
                            // A resource that still has lifetime left but that no pending oprmi
                            // can use fully is treated like one whose lifetime is used up.
                            if (remainingLifetime == 0 || IsThereAnyOperationThatProdResourceCanSchedule(prodClass) == false)
                            {
                                if (PlanMaintenanceOfOutOfLifetimeOfProdResource == true && prodClass.ProdResource.ProductionResourceInfo.Maintainable == true)
                                {
                                    if (prodClass.ProdResource.ProductionResourceInfo.MaxMaintenanceCount == 0 ||
                                        prodClass.ProdResource.ProductionResourceInfo.MaxMaintenanceCount > prodClass.ProdResource.MaintenancePlanCount)
                                    {
                                        // Pending oprmis that use the resource have their
                                        // resource-lifetime start updated to the maintenance
                                        // return date.
                                        DateTime returnDate = prodClass.ProdResource.AddMaintenancePlan(oprmi.CompletionTime);
                                        UpdateOprmiMinStartTimeForProdResourcesLifetime(prodClass, returnDate);
                                    }
                                    else
                                    {
                                        RemoveOutOfLifetimeOprmis(prodClass.ProdResourceCode, MachineList);
                                    }
                                }
                                else
                                {
                                    RemoveOutOfLifetimeOprmis(prodClass.ProdResourceCode, MachineList);
                                }
                            }
                        }
                    }
                    // Runs for every resource, employees included.
                    FindProdResourceRemainingQuantityAndUpdateMinStartTime(prodClass, oprmi.StartTime, oprmi.CompletionTime, MachineList, EmployeeUsages);

                    if (prodClass.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee)
                    {
                        if (prodClass.ProdResource.ProductionResourceInfo.HasLifetime == true)
                        {
                            CheckProductionResourceExpirationDate(prodClass.ProdResourceCode, MachineList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kullanılan kaynaklarla ilgili kontrol ve güncellemelerin yapılması işleminde hata", "AfterScheduleForProdResources", ex);
            }
            finally
            {
                ProfilerStop("AfterScheduleForProdResources");
            }
        }
        /// <summary>
        /// Records employee time for one oprmi of a simultaneous batch. An employee who is still
        /// needed (WorkerNeeds above 0) gets a usage on this machine for the whole run, provided
        /// the oprmi has no Group. An employee whose need a Group covers shares time across robotic
        /// machines: the usage that covers this start on a group machine is split and chained
        /// through RelatedUsage. For example, M1 08:00-12:00 with this run on M2 10:00-11:00
        /// becomes M1 08:00-10:00, M2 10:00-11:00 and M1 11:00-12:00.
        /// </summary>
        private static void AddEmployeeUsage(OperationProdResourceMachineInfo oprmi, List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList, Machine firstAvailableMachine, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("AddEmployeeUsage");

                // Only the batch's first oprmi records employee time, so a simultaneous batch
                // counts the employee once.
                if (oprmi == SimultaneouslyProductJobOperationList.First())
                {//Personel Kullanımları
                    foreach (ProdResourceClass prdc in oprmi.EmployeeAsProdResourceItems)
                    {
                        if (oprmi.WorkerNeeds[prdc.ProdResourceCode] > 0)
                        {
                            if (oprmi.Group == null)
                            {
                                EmployeeUsage eu = new EmployeeUsage(prdc.ProdResourceCode, firstAvailableMachine, oprmi.StartTime, oprmi.CompletionTime);
                                EmployeeUsages.Add(eu);
                            }
                        }
                        else
                        {
                            // A need of 0 means a Group covers the employee; look for a usage of
                            // this employee on a group machine that is running at this start.
                            if (oprmi.Group != null)
                            {
                                foreach (RoboticMachineProdResource item in oprmi.Group.RoboticMachineProdResourceList)
                                {
                                    EmployeeUsage tmpEmpUsage = EmployeeUsages.Where(x => x.Machine == item.Machine && x.EmployeeId == prdc.ProdResourceCode && oprmi.StartTime >= x.StartTime && oprmi.StartTime < x.EndTime).FirstOrDefault();
                                    if (tmpEmpUsage != null)
                                    {
                                        // The found usage started earlier, so it is cut at this
                                        // start and the employee moves to this machine.
                                        if (tmpEmpUsage.StartTime < oprmi.StartTime)
                                        {
                                            // This run outlasts the found usage: the new usage
                                            // runs to the old end, and the chain is followed
                                            // further below.
                                            if (oprmi.CompletionTime >= tmpEmpUsage.EndTime)
                                            {
                                                EmployeeUsage eu = new EmployeeUsage(prdc.ProdResourceCode, firstAvailableMachine, oprmi.StartTime, tmpEmpUsage.EndTime);
                                                eu.RelatedUsage = tmpEmpUsage.RelatedUsage;
                                                tmpEmpUsage.RelatedUsage = eu;
                                                tmpEmpUsage.EndTime = oprmi.StartTime;
                                                EmployeeUsages.Add(eu);
                                                if (tmpEmpUsage.Group != null)
                                                {
                                                    // The new usage gets a copy of the old group's
                                                    // codes, holding this oprmi's group machines and
                                                    // only those of its windows that begin before the
                                                    // new usage ends.
                                                    Group tmpEGropu2 = new Group(tmpEmpUsage.Group.EmplyoyeeCode, tmpEmpUsage.Group.GroupCode);
                                                    foreach (RoboticMachineProdResource item3 in oprmi.Group.RoboticMachineProdResourceList)
                                                    {
                                                        tmpEGropu2.AddMachine(item3);
                                                    }
                                                    tmpEGropu2.AvailableTimeList.AddRange(oprmi.AvailableTimeItems.Where(x => x.StartTime < eu.EndTime).ToList());
                                                    eu.Group = tmpEGropu2;
                                                    oprmi.Group = tmpEGropu2;
                                                }
                                                tmpEmpUsage = eu;
                                            }
                                            else
                                            {
                                                // This run ends inside the found usage, so the usage
                                                // becomes three pieces: the part before, this run on
                                                // this machine, and the remainder back on the
                                                // original machine, linked in that order ahead of
                                                // the old next usage.
                                                DateTime tmpEndTime = tmpEmpUsage.EndTime;
                                                EmployeeUsage tmpEmpNextUsage = tmpEmpUsage.RelatedUsage;

                                                EmployeeUsage newEU = new EmployeeUsage(prdc.ProdResourceCode, firstAvailableMachine, oprmi.StartTime, oprmi.CompletionTime);
                                                tmpEmpUsage.RelatedUsage = newEU;
                                                tmpEmpUsage.EndTime = oprmi.StartTime;
                                                EmployeeUsages.Add(newEU);
                                                if (tmpEmpUsage.Group != null)
                                                {
                                                    Group newEUG = new Group(tmpEmpUsage.Group.EmplyoyeeCode, tmpEmpUsage.Group.GroupCode);
                                                    foreach (RoboticMachineProdResource item2 in oprmi.Group.RoboticMachineProdResourceList)
                                                    {
                                                        newEUG.AddMachine(item2);
                                                    }
                                                    newEUG.AvailableTimeList.AddRange(oprmi.AvailableTimeItems);
                                                    newEU.Group = newEUG;
                                                    oprmi.Group = newEUG;
                                                }

                                                // The remainder returns to the original usage's
                                                // machine and links to that usage's old next usage.
                                                EmployeeUsage tmpEmpUsage2 = new EmployeeUsage(prdc.ProdResourceCode, tmpEmpUsage.Machine, oprmi.CompletionTime, tmpEndTime);
                                                newEU.RelatedUsage = tmpEmpUsage2;
                                                tmpEmpUsage2.RelatedUsage = tmpEmpNextUsage;
                                                EmployeeUsages.Add(tmpEmpUsage2);

                                                if (tmpEmpUsage.Group != null)
                                                {
                                                    Group tmpEG = new Group(tmpEmpUsage.Group.EmplyoyeeCode, tmpEmpUsage.Group.GroupCode);
                                                    foreach (RoboticMachineProdResource item2 in oprmi.Group.RoboticMachineProdResourceList)
                                                    {
                                                        tmpEG.AddMachine(item2);
                                                    }
                                                    tmpEG.AvailableTimeList.AddRange(oprmi.Group.AvailableTimeList.Where(x => x.EndTime > oprmi.CompletionTime).ToList());
                                                    tmpEmpUsage2.Group = tmpEG;
                                                }
                                                tmpEmpUsage = newEU;
                                            }
                                        }

                                        // Makes sure this machine is a member of the group, with
                                        // the RoboticGroupValueList key whose working sets contain
                                        // the group's code.
                                        if (oprmi.Group.RoboticMachineProdResourceList.Any(x => x.Machine.code == firstAvailableMachine.code) == false)
                                        {
                                            oprmi.Group.AddMachine(new RoboticMachineProdResource(firstAvailableMachine, oprmi.RoboticGroupValueList[oprmi.Group.EmplyoyeeCode].FirstOrDefault(x => x.Value.Any(y => y.Code == oprmi.Group.GroupCode)).Key));
                                        }

                                        tmpEmpUsage.Group = oprmi.Group;

                                        // When the run continues past the current usage, the
                                        // RelatedUsage chain is walked. A later usage that ends
                                        // after completion is split at completion, and each
                                        // visited usage's group gains this machine or gets a new
                                        // group. If the chain ends first, a usage on this machine
                                        // is appended up to completion.
                                        if (oprmi.CompletionTime > tmpEmpUsage.EndTime)
                                        {
                                            while (oprmi.CompletionTime > tmpEmpUsage.EndTime)
                                            {
                                                if (tmpEmpUsage.RelatedUsage != null)
                                                {
                                                    EmployeeUsage tmpEmpUsage2 = tmpEmpUsage.RelatedUsage;
                                                    if (oprmi.CompletionTime < tmpEmpUsage2.EndTime)
                                                    {
                                                        EmployeeUsage tmpEmpUsage3 = new EmployeeUsage(prdc.ProdResourceCode, tmpEmpUsage2.Machine, oprmi.CompletionTime, tmpEmpUsage2.EndTime);
                                                        tmpEmpUsage3.RelatedUsage = tmpEmpUsage2.RelatedUsage;
                                                        tmpEmpUsage2.RelatedUsage = tmpEmpUsage3;
                                                        tmpEmpUsage2.EndTime = oprmi.CompletionTime;
                                                        EmployeeUsages.Add(tmpEmpUsage3);
                                                        if (tmpEmpUsage2.Group != null)
                                                        {
                                                            Group tmpEGropu = new Group(tmpEmpUsage2.Group.EmplyoyeeCode, tmpEmpUsage2.Group.GroupCode);
                                                            foreach (RoboticMachineProdResource machineItem in tmpEmpUsage2.Group.RoboticMachineProdResourceList)
                                                            {
                                                                tmpEGropu.AddMachine(machineItem);
                                                            }
                                                            tmpEGropu.AvailableTimeList.AddRange(tmpEmpUsage2.Group.AvailableTimeList.Where(x => x.EndTime > oprmi.CompletionTime));
                                                            tmpEmpUsage3.Group = tmpEGropu;
                                                        }
                                                    }

                                                    if (tmpEmpUsage2.Group != null)
                                                    {
                                                        if (tmpEmpUsage2.Group.ContainsMachine(firstAvailableMachine.code) == false)
                                                        {
                                                            tmpEmpUsage2.Group.AddMachine(oprmi.Group.RoboticMachineProdResourceList.FirstOrDefault(x => x.Machine == firstAvailableMachine));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A visited usage without a group gets a new one
                                                        // containing this machine and the usage's own
                                                        // machine, plus this oprmi's windows that end after
                                                        // the usage starts.
                                                        Group tmpEGropu = new Group(prdc.ProdResourceCode, tmpEmpUsage.Group.GroupCode);
                                                        tmpEGropu.AvailableTimeList.AddRange(oprmi.AvailableTimeItems.Where(x => x.EndTime > tmpEmpUsage2.StartTime));
                                                        tmpEGropu.AddMachine(oprmi.Group.RoboticMachineProdResourceList.FirstOrDefault(x => x.Machine == firstAvailableMachine));
                                                        tmpEGropu.AddMachine(oprmi.Group.RoboticMachineProdResourceList.FirstOrDefault(x => x.Machine == tmpEmpUsage2.Machine));
                                                        tmpEmpUsage2.Group = tmpEGropu;
                                                    }

                                                    tmpEmpUsage = tmpEmpUsage2;
                                                }
                                                else
                                                {
                                                    DateTime tmpEndTime = tmpEmpUsage.EndTime;
                                                    // The chain ended before completion: a usage on this
                                                    // machine fills the gap from its end up to
                                                    // completion.
                                                    EmployeeUsage tmpEmpUsage3 = new EmployeeUsage(prdc.ProdResourceCode, firstAvailableMachine, tmpEndTime, oprmi.CompletionTime);
                                                    tmpEmpUsage.RelatedUsage = tmpEmpUsage3;
                                                    EmployeeUsages.Add(tmpEmpUsage3);
                                                    tmpEmpUsage = tmpEmpUsage3;
                                                    break;
                                                }
                                            }
                                        }
                                        else if (oprmi.CompletionTime < tmpEmpUsage.EndTime)
                                        {
                                            // The run ends before the usage does: the tail after
                                            // completion is split off on the usage's machine. The
                                            // tail gets a copy of the group without this oprmi's
                                            // machine, but only if more than one machine stays in
                                            // that copy.
                                            EmployeeUsage tmpEmpUsage2 = new EmployeeUsage(prdc.ProdResourceCode, tmpEmpUsage.Machine, oprmi.CompletionTime, tmpEmpUsage.EndTime);
                                            tmpEmpUsage2.RelatedUsage = tmpEmpUsage.RelatedUsage;
                                            tmpEmpUsage.RelatedUsage = tmpEmpUsage2;
                                            tmpEmpUsage.EndTime = oprmi.CompletionTime;
                                            EmployeeUsages.Add(tmpEmpUsage2);

                                            if (tmpEmpUsage.Group != null)
                                            {
                                                Group tmpEGrp2 = new Group(tmpEmpUsage.Group.EmplyoyeeCode, tmpEmpUsage.Group.GroupCode);
                                                foreach (RoboticMachineProdResource item1 in tmpEmpUsage.Group.RoboticMachineProdResourceList)
                                                {
                                                    if (item1.Machine.code != oprmi.MachineItem.Machine.Code)
                                                        tmpEGrp2.AddMachine(item1);
                                                }
                                                if (tmpEGrp2.RoboticMachineProdResourceList.Count > 1)
                                                {
                                                    tmpEGrp2.AvailableTimeList.AddRange(tmpEmpUsage.Group.AvailableTimeList.Where(x => x.EndTime > oprmi.CompletionTime));
                                                    tmpEmpUsage2.Group = tmpEGrp2;
                                                }
                                            }
                                        }
                                        // Only the first group machine with a matching usage is
                                        // handled.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Personel kullanımlarının listeye eklenmesi işlemimde hata" + oprmi.GetExceptionDescription(), "AddEmployeeUsage", ex);
            }
            finally
            {
                ProfilerStop("AddEmployeeUsage");
            }
        }
        /// <summary>
        /// Removes every unscheduled oprmi that needs pProdResourceCode from the resource's own
        /// list and from the candidate and fixed lists of all machines, logging one warning per
        /// order and operation. The code must already be in prodResourceOprmiListHash.
        /// </summary>
        public static void RemoveOutOfLifetimeOprmis(string pProdResourceCode, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("RemoveOutOfLifetimeOprmis");

                ProdResource prodRes = (ProdResource)Utility.prodResourceOprmiListHash[pProdResourceCode];
                string prodResourceName = prodRes.ProductionResourceInfo.Name;

                // ToList takes a snapshot of the matches so the source list can be changed inside
                // the loop.
                foreach (OperationProdResourceMachineInfo oprmiTmp in prodRes.OperationProdResourceMachineInfos.Where(x => x.Operation.IsScheduled == false).ToList())
                {
                    prodRes.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                }

                foreach (Machine machineTmp in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo oprmiTmp in machineTmp.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode) && x.Operation.IsScheduled == false).ToList())
                    {
                        machineTmp.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                        machineTmp.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);
                        //kullanılan kaynağın ömrü yetersizlikten çıkarılan işler
                        if (ErrorList.Exists(x => x.ProdOrdeNumber == oprmiTmp.Job.ProductionOrder.Number && x.OperationCode == oprmiTmp.Operation.Code) == false)
                            ErrorList.Add(new BaseAlgorithmWarnings(oprmiTmp.Job.ProductionOrder.Number, oprmiTmp.Operation.Code, prodResourceName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm", new BaseAlgorithmException(prodResourceName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm")));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Ömrü tükenen kaynaklara ait işlerin iş listesinden çıkarılması işleminde hata", "RemoveOutOfLifetimeOprmis", ex);
            }
            finally
            {
                ProfilerStop("RemoveOutOfLifetimeOprmis");
            }
        }
        /// <summary>
        /// Single-oprmi variant: pOprmi leaves the resource list and every machine whether or not
        /// it is scheduled. The duplicate check keeps the warning to one, even though it sits
        /// inside the machine loop.
        /// </summary>
        public static void RemoveOutOfLifetimeOprmi(string pProdResourceCode, List<Machine> MachineList, OperationProdResourceMachineInfo pOprmi)
        {
            try
            {
                ProfilerStart("RemoveOutOfLifetimeOprmi");

                ProdResource prodRes = (ProdResource)Utility.prodResourceOprmiListHash[pProdResourceCode];
                string prodResourceName = prodRes.ProductionResourceInfo.Name;                
                prodRes.OperationProdResourceMachineInfos.Remove(pOprmi);

                foreach (Machine machineTmp in MachineList)
                {
                    machineTmp.OperationProdResourceMachineInfos.Remove(pOprmi);
                    machineTmp.FixOperationProdResourceMachineInfos.Remove(pOprmi);
                    //kullanılan kaynağın ömrü yetersizlikten çıkarılan işler
                    if (ErrorList.Exists(x => x.ProdOrdeNumber == pOprmi.Job.ProductionOrder.Number && x.OperationCode == pOprmi.Operation.Code) == false)
                        ErrorList.Add(new BaseAlgorithmWarnings(pOprmi.Job.ProductionOrder.Number, pOprmi.Operation.Code, prodResourceName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm", new BaseAlgorithmException(prodResourceName + " kaynağının ömrü yetersiz", "DoExecuteAlgorithm")));
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Ömrü tükenen kaynaklara ait işlerin iş listesinden çıkarılması işleminde hata", "RemoveOutOfLifetimeOprmi", ex);
            }
            finally
            {
                ProfilerStop("RemoveOutOfLifetimeOprmi");
            }
        }
        /// <summary>
        /// Removes unscheduled oprmis that use the resource and whose resource-based earliest start
        /// falls after the resource's ExpirationDate. For example, a resource expiring on 5 May
        /// drops an oprmi that cannot start before 6 May. Removal covers the resource's own list
        /// and every machine, with one warning per order and operation.
        /// </summary>
        public static void CheckProductionResourceExpirationDate(string pProdResourceCode, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("CheckProductionResourceExpirationDate");

                ProdResource prodRes = (ProdResource)Utility.prodResourceOprmiListHash[pProdResourceCode];

                foreach (OperationProdResourceMachineInfo oprmiTmp in prodRes.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode) && x.MinStartTimeForProdResourcesAvailablity.value > prodRes.ProductionResourceInfo.ExpirationDate && x.Operation.IsScheduled == false).ToList())
                {
                    prodRes.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                }

                foreach (Machine machineTmp in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo oprmiTmp in machineTmp.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(prx => prx.ProdResourceCode == pProdResourceCode) && x.MinStartTimeForProdResourcesAvailablity.value > prodRes.ProductionResourceInfo.ExpirationDate && x.Operation.IsScheduled == false).ToList())
                    {
                        // The name for the warning text comes from the oprmi's own resource item.
                        var prodResName = oprmiTmp.ProdResourceItems.Where(x => x.ProdResourceCode == pProdResourceCode).FirstOrDefault().ProdResource.ProductionResourceInfo.Name;
                        machineTmp.OperationProdResourceMachineInfos.Remove(oprmiTmp);
                        machineTmp.FixOperationProdResourceMachineInfos.Remove(oprmiTmp);
                        //kullanılan kaynağın tarih aşımından çıkarılan işler
                        if (ErrorList.Exists(x => x.ProdOrdeNumber == oprmiTmp.Job.ProductionOrder.Number && x.OperationCode == oprmiTmp.Operation.Code) == false)
                            ErrorList.Add(new BaseAlgorithmWarnings(oprmiTmp.Job.ProductionOrder.Number, oprmiTmp.Operation.Code, prodResName + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm", new BaseAlgorithmException(prodResName + " kaynağının son kullanma tarihi aşıldı", "DoExecuteAlgorithm")));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kaynağın son kullanma tarihinin geçip geçmediğinn kontrolu işleminde hata", "CheckProductionResourceExpirationDate", ex);
            }
            finally
            {
                ProfilerStop("CheckProductionResourceExpirationDate");
            }
        }
        /// <summary>
        /// Passes returnDate to UpdateValue with forceUpdate false for every unscheduled oprmi
        /// listed under the resource.
        /// </summary>
        public static void UpdateOprmiMinStartTimeForProdResourcesLifetime(ProdResourceClass prodRes, DateTime returnDate)
        {
            try
            {
                ProfilerStart("UpdateOprmiMinStartTimeForProdResourcesLifetime");

                foreach (OperationProdResourceMachineInfo tmpOprmi in ((ProdResource)Utility.prodResourceOprmiListHash[prodRes.ProdResourceCode]).OperationProdResourceMachineInfos)
                {
                    if (tmpOprmi.Operation.IsScheduled == false)
                    {
                        tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(returnDate, forceUpdate: false);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşlerin kaynaktan dolayı başlayabileceği en erken zamanın atanması işleminde hata", "UpdateOprmiMinStartTimeForProdResourcesLifetime", ex);
            }
            finally
            {
                ProfilerStop("UpdateOprmiMinStartTimeForProdResourcesLifetime");
            }
        }
        /// <summary>
        /// True when the resource has no unscheduled oprmis left, or when at least one of them
        /// passes CheckProdResourcesRemainingLifetimeEnoughToSchedule. False only when unscheduled
        /// ones exist and none fits; for example, two pending oprmis that both exceed the remaining
        /// lifetime give false, so AfterScheduleForProdResources treats the resource as used up.
        /// </summary>
        private static Boolean IsThereAnyOperationThatProdResourceCanSchedule(ProdResourceClass prodRes)
        {
            try
            {
                ProfilerStart("IsThereAnyOperationThatProdResourceCanSchedule");

                // Stays true only while no unscheduled oprmi has been seen.
                Boolean isThereAnyOperationToSchedule = true;
                foreach (OperationProdResourceMachineInfo tmpOprmi in ((ProdResource)Utility.prodResourceOprmiListHash[prodRes.ProdResourceCode]).OperationProdResourceMachineInfos)
                {
                    if (tmpOprmi.Operation.IsScheduled == false)
                    {
                        isThereAnyOperationToSchedule = false;
                        if (tmpOprmi.CheckProdResourcesRemainingLifetimeEnoughToSchedule(prodRes.ProdResourceCode))
                        {
                            return true;
                        }
                    }
                }
                if (isThereAnyOperationToSchedule == true) { return true; }
                return false;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kaynağın kalan ömruyle tamamı planlanabilecek bir işin olup olmadığının kontrolu aşamasında hata", "IsThereAnyOperationThatProdResourceCanSchedule", ex);
            }
            finally
            {
                ProfilerStop("IsThereAnyOperationThatProdResourceCanSchedule");
            }
        }
        /// <summary>
        /// After a run from pStartTime to pCompletionTime, counts how many units of the resource
        /// are still free in that interval. Each pending oprmi that needs more than that gets its
        /// resource-based earliest start set to the first window after pStartTime that offers the
        /// required count. For example, with 2 units free, an oprmi needing 3 gets the start of the
        /// first window with 3 units.
        /// </summary>
        private static void FindProdResourceRemainingQuantityAndUpdateMinStartTime(ProdResourceClass prodRes, DateTime pStartTime, DateTime pCompletionTime, List<Machine> MachineList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("FindProdReaourceRemainingQuantityAndUpdateMinStartTime");
                ProdResource productionResourcePriorityPlan = (ProdResource)Utility.prodResourceOprmiListHash[prodRes.ProdResourceCode];

                IProductionResourceInfo prodResInfo = productionResourcePriorityPlan.ProductionResourceInfo;
                double remainingQuantity = prodRes.ProdResource.HowManyAvailableBetween(pStartTime, pCompletionTime);

                foreach (OperationProdResourceMachineInfo tmpOprmi in productionResourcePriorityPlan.OperationProdResourceMachineInfos)
                {
                    if (tmpOprmi.Operation.IsScheduled == false)
                    {
                        bool isDone = false;
                        // For employees the loop can repeat. If the employee's next recorded usage
                        // starts before the found window, the start moves to that usage instead
                        // and isDone stays false, so worker needs are calculated again at the new
                        // start. The loop ends once the need drops to 0 or the window comes first.
                        while (!isDone)
                        {
                            isDone = true;
                            if (prodResInfo.ProdResourceType == TProdResourceType.prtEmployee)
                            {
                                CalculateWorkerNeed(tmpOprmi, MachineList, EmployeeUsages);
                            }

                            // Non-employee resources are always evaluated; employees only while a
                            // worker is still needed.
                            if (prodResInfo.ProdResourceType != TProdResourceType.prtEmployee || (prodResInfo.ProdResourceType == TProdResourceType.prtEmployee && tmpOprmi.WorkerNeeds[prodRes.ProdResourceCode] > 0))
                            {
                                EmployeeUsage nextUsage = null;

                                if (prodResInfo.ProdResourceType == TProdResourceType.prtEmployee)
                                {
                                    // The first usage, in list order, of this employee that starts
                                    // after the oprmi's current MinStartTime.
                                    nextUsage = EmployeeUsages.FirstOrDefault(x => x.EmployeeId == prodRes.ProdResourceCode && tmpOprmi.MinStartTime < x.StartTime);
                                }
                                foreach (ProdResourceClass tmpPr in tmpOprmi.ProdResourceItems)
                                {
                                    if (prodRes.ProdResourceCode == tmpPr.ProdResourceCode &&
                                    remainingQuantity < tmpPr.RequiredProdResourceCount)
                                    {
                                        isDone = false;

                                        ProfilerStart("prodRes.ProdResource.AvailableTimesForQuantity(tmpPr.RequiredProdResourceCount)");
                                        IAvailableTimeList atlFP = prodRes.ProdResource.AvailableTimesForQuantity(tmpPr.RequiredProdResourceCount);
                                        ProfilerStop("prodRes.ProdResource.AvailableTimesForQuantity(tmpPr.RequiredProdResourceCount)");
                                        if (atlFP != null)
                                        {
                                            IAvailableTime avtFP = null;
                                            try
                                            {
                                                ProfilerStart("atlFP.GetNextAvailableTimeAfterTime(pStartTime)");
                                                avtFP = atlFP.GetNextAvailableTimeAfterTime(pStartTime);
                                                ProfilerStop("atlFP.GetNextAvailableTimeAfterTime(pStartTime)");

                                                if (avtFP != null)
                                                {
                                                    if (nextUsage != null && nextUsage.StartTime < avtFP.StartTime)
                                                    {
                                                        ProfilerStart("tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime)");
                                                        tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(nextUsage.StartTime, forceUpdate: false);
                                                        ProfilerStop("tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime)");
                                                    }
                                                    else
                                                    {
                                                        ProfilerStart("tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime)");
                                                        tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime, forceUpdate: false);
                                                        ProfilerStop("tmpOprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(avtFP.StartTime)");

                                                        isDone = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // If no window with enough units follows pStartTime,
                                                    // the whole update fails.
                                                    throw new BaseAlgorithmException("Uygun zaman bulunumadı", "FindProdResourceRemainingQuantityAndUpdateMinStartTime");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                throw new BaseAlgorithmException(prodResInfo.Name + " kaynağı için " + pStartTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "FindProdResourceRemainingQuantityAndUpdateMinStartTime", ex);
                                            }
                                        }
                                        else
                                        {
                                            throw new BaseAlgorithmException("Uygun zaman listesi bulunumadı", "FindProdResourceRemainingQuantityAndUpdateMinStartTime");
                                        }
                                    }
                                }

                            }
                            else
                                isDone = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(prodRes.ProdResource.ProductionResourceInfo.Name + " kaynağı için kalan kaynak miktarının bulunması ve bu kaynakla yapılabilecek diğer işlerin başlayabileceği zamanın yeniden hesaplanması işleminde hata", "FindProdReaourceRemainingQuantityAndUpdateMinStartTime", ex);
            }
            finally
            {
                ProfilerStop("FindProdReaourceRemainingQuantityAndUpdateMinStartTime");
            }
        }
        /// <summary>
        /// For each production order and document the scheduled operation drew from, checks the
        /// prerequisites of their parents again through FindParentsOverParentsPreReq.
        /// </summary>
        public static void FindParentsOfSameChildsAndCheckPreRequriments(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo oprmi)
        {
            try
            {
                ProfilerStart("FindParentsOfSameChildsAndCheckPreRequriments");

                foreach (string ScheduledItemCode in oprmi.OperationItem.UsedProdOrderKeyAndRefCount.Keys)
                {
                    Job job = null;
                    // Keys are looked up in JobList directly; an order not found there is skipped.
                    JobList.TryGetValue(ScheduledItemCode, out job);
                    if (job != null)
                    {
                        IParentsPreRequirementList parentsPreRequirementList = job.JobItem.ParentsPreRequirementList;
                        FindParentsOverParentsPreReq(JobList, parentsPreRequirementList);
                    }

                }

                foreach (UsedDocumentRef ucInfo in oprmi.OperationItem.UsedDocumentKeyAndRefCount.Values)
                {
                    IParentsPreRequirementList parentsPreRequirementList = ucInfo.Document.ParentsPreRequirementList;
                    FindParentsOverParentsPreReq(JobList, parentsPreRequirementList);

                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenen işin kullandığı işemri ve dökümanlar başka işemirlerinin de candidate i durumundaysa onların ön ihtiyaçlarının karşılanıp karşılanmayacağının mevcut duruma göre tekrar hesaplanması  işlemeninde hata", "FindParentsOfSameChildsAndCheckPreRequriments", ex);
            }
            finally
            {
                ProfilerStop("FindParentsOfSameChildsAndCheckPreRequriments");
            }
        }
        /// <summary>
        /// For each parent prerequisite, finds the parent's Job; when its first operation is
        /// unscheduled and has oprmis, they are checked again with controlAgain.
        /// </summary>
        private static void FindParentsOverParentsPreReq(Dictionary<string, Job> JobList, IParentsPreRequirementList pprl)
        {
            try
            {
                ProfilerStart("FindParentsOverParentsPreReq");

                int prrListCount = pprl.ParentsPreRequirementCount;
                for (int k = 0; k < prrListCount; k++)
                {
                    IPreRequirement prItem = pprl.GetParentsPreRequirement(k);
                    if (prItem != null)
                    {
                        IJob eachParentJob = prItem.PreRequirementList.Job;
                        Job parentJob = null;
                        JobList.TryGetValue(Utils.GetListKey(eachParentJob), out parentJob);
                        if (parentJob != null)
                        {
                            if (parentJob.OperationList.Count > 0)
                            {
                                Operation firstOperation = parentJob.OperationList.ElementAt(0);
                                if (firstOperation.OperationItem.IsScheduled == false)
                                {
                                    if (firstOperation.siblingOprmiList.Count > 0)
                                    {
                                        isPreRequirementDoneControl(firstOperation.siblingOprmiList, controlAgain: true);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenen işin kullandığı işemri ve dökümanlar başka işemirlerinin de candidate i durumundaysa onların ön ihtiyaçlarının karşılanıp karşılanmayacağının mevcut duruma göre tekrar hesaplanması işleminde hata", "FindParentsOverParentsPreReq", ex);
            }
            finally
            {
                ProfilerStop("FindParentsOverParentsPreReq");
            }
        }
        /// <summary>
        /// Works like FindParentsOverParentsPreReq for the scheduled job's own parents. In
        /// addition, when the first sibling of a parent's first operation becomes ready, the
        /// parent's machines are offered an earlier start through CheckPassivemachineToActive.
        /// </summary>
        public static void FindParentsAndCheckPreRequriments(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo oprmi, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("FindParentsAndCheckPreRequriments");

                IParentsPreRequirementList parentsPreRequirementList = oprmi.Job.JobItem.ParentsPreRequirementList;
                int prrListCount = parentsPreRequirementList.ParentsPreRequirementCount;
                for (int k = 0; k < prrListCount; k++)
                {
                    IPreRequirement prItem = parentsPreRequirementList.GetParentsPreRequirement(k);
                    if (prItem != null)
                    {
                        IJob eachParentJob = prItem.PreRequirementList.Job;
                        Job parentJob = null;
                        JobList.TryGetValue(Utils.GetListKey(eachParentJob), out parentJob);
                        if (parentJob != null)
                        {
                            if (parentJob.OperationList.Count > 0)
                            {
                                Operation firstOperation = parentJob.OperationList.ElementAt(0);
                                if (firstOperation.OperationItem.IsScheduled == false)
                                {
                                    if (firstOperation.siblingOprmiList.Count > 0)
                                    {
                                        isPreRequirementDoneControl(firstOperation.siblingOprmiList, controlAgain: true);
                                        if (firstOperation.siblingOprmiList.ElementAt(0).isPreRequirementDone == true)
                                        {
                                            CheckPassivemachineToActive(oprmi, firstOperation.OperationItem, PassiveMachineAndNewAvailabledatetimeDic, MachineList);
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
                throw new BaseAlgorithmException("Çizelgelenen iş işemrinin candidate olarak bulunduğu ön ihityacı karşılayıp karşılmadığının mevcut duruma göre tekrar hesaplanması işleminde hata", "FindParentsAndCheckPreRequriments", ex);
            }
            finally
            {
                ProfilerStop("FindParentsAndCheckPreRequriments");
            }
        }
        /// <summary>
        /// When the rule is active, every unscheduled oprmi on any machine that could start before
        /// oprmi completes, and that may not run together with it, has its start for this rule
        /// pushed to oprmi's completion. Its previous value is stored first in oprmi's dictionary,
        /// which is cleared at the start.
        /// </summary>
        private static void UpdateCanNotProducedTogetherStartTime(List<Machine> MachineList, OperationProdResourceMachineInfo oprmi, Machine firstAvailableMachine)
        {
            try
            {
                ProfilerStart("UpdateCanNotProducedTogetherStartTime");

                if (Utility.AnyCanNotProducedTogetherRule)
                {
                    oprmi.ClearCanProducibleTogetherOprmiDic();
                    foreach (Machine mac in MachineList)
                    {
                        foreach (OperationProdResourceMachineInfo tmpOprmi in mac.OperationProdResourceMachineInfos)
                        {
                            // A result of 1 means oprmi completes after tmpOprmi's MinStartTime,
                            // so the two would overlap.
                            if (DateTime.Compare(oprmi.CompletionTime, tmpOprmi.MinStartTime) == 1 &&
                                tmpOprmi.Operation.IsScheduled == false)
                            {
                                if (!oprmi.CanProducedTogether(tmpOprmi))
                                {
                                    oprmi.AddToUpdatedCanProducibleTogetherOprmiDic(tmpOprmi, tmpOprmi.MinStartTimeForCanProducibleTogether.value);
                                    tmpOprmi.MinStartTimeForCanProducibleTogether.UpdateValue(oprmi.CompletionTime, forceUpdate: false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Aynı anda yapılamaz kuralı için işlerin başlayabileceği en erken zamanın bulunması işleminde hata", "UpdateCanNotProducedTogetherStartTime", ex);
            }
            finally
            {
                ProfilerStop("UpdateCanNotProducedTogetherStartTime");
            }
        }
        /// <summary>
        /// Runs CalculateWorkerNeed for each oprmi in turn; the first failure aborts the rest.
        /// </summary>
        public static void CalculateWorkerNeeds(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, List<Machine> MachineList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("CalculateWorkerNeeds");
                foreach (OperationProdResourceMachineInfo tmpOprmi in OperationProdResourceMachineInfoList)
                {
                    CalculateWorkerNeed(tmpOprmi, MachineList, EmployeeUsages);
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Planlanacak işlerin işçi ihtiyaçlarının bulunması işleminde hata", "CalculateWorkerNeeds", ex);
            }
            finally
            {
                ProfilerStop("CalculateWorkerNeeds");
            }
        }
        /// <summary>
        /// Resets the oprmi's Group and WorkerNeeds. Then, for each employee resource, starts from
        /// the required count and drops it to 0 when the oprmi is fully automatic or when the
        /// employee can share a robotic group. Joining a group the employee already works in at
        /// MinStartTime is tried first; otherwise a group is built with another machine that is
        /// running an oprmi of a shared working set at that time. Scheduled oprmis are left
        /// unchanged.
        /// </summary>
        public static void CalculateWorkerNeed(OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, List<Machine> MachineList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                ProfilerStart("CalculateWorkerNeed");
                if (OperationProdResourceMachineInfoItem.Operation.IsScheduled == false)
                {
                    OperationProdResourceMachineInfoItem.Group = null;
                    OperationProdResourceMachineInfoItem.WorkerNeeds.Clear();
                    int maxWorkerCountTobeTogether = -1;
                    Group maxWorkerCountTobeTogetherGroup = null;
                    foreach (ProdResourceClass prdc in OperationProdResourceMachineInfoItem.EmployeeAsProdResourceItems)
                    {
                        OperationProdResourceMachineInfoItem.WorkerNeeds.Add(prdc.ProdResourceCode, prdc.RequiredProdResourceCount);
                        if (OperationProdResourceMachineInfoItem.isFullOtomatic == false)
                        {
                            if (OperationProdResourceMachineInfoItem.RoboticGroupValueList.ContainsKey(prdc.ProdResourceCode))
                            {
                                // Every working set of every group value for this employee,
                                // flattened into one list; csewsList holds their codes.
                                List<CandidateEmployeesSimultaneouslyWorkingSet> ceswsList = OperationProdResourceMachineInfoItem.RoboticGroupValueList[prdc.ProdResourceCode].SelectMany(x => x.Value.Select(y => y)).ToList();
                                List<string> csewsList = OperationProdResourceMachineInfoItem.RoboticGroupValueList[prdc.ProdResourceCode].SelectMany(x => x.Value.Select(y => y.Code)).ToList();
                                if (csewsList.Count > 0)
                                {
                                    // The employee's usages that have a group and cover the
                                    // oprmi's MinStartTime.
                                    List<EmployeeUsage> tmpEmpUsage = EmployeeUsages.Where(x => x.Group != null && x.EmployeeId == prdc.ProdResourceCode && OperationProdResourceMachineInfoItem.MinStartTime >= x.StartTime && OperationProdResourceMachineInfoItem.MinStartTime < x.EndTime).ToList();
                                    List<string> matched2 = new List<string>();
                                    if (tmpEmpUsage.Count > 0)
                                    {
                                        // Codes of the working sets this oprmi shares with groups
                                        // the employee is already in at that time.
                                        matched2 = csewsList.Intersect(tmpEmpUsage.Select(s => s.Group.GroupCode).ToList()).ToList();
                                    }
                                    if (matched2.Count > 0)
                                    {

                                        // Picks the matched group with the most other member
                                        // machines busy at MinStartTime, within the set's
                                        // MachineCount limit (below 1 means no limit); on a tie
                                        // the earlier match wins. Starting from -1 lets a group
                                        // with no busy machine win. Example: with a limit of 3, 2
                                        // busy machines are accepted and
                                        // MachineCountOfRoboticMachineGroup becomes 3, counting
                                        // this machine; 3 busy machines are rejected.
                                        foreach (string item in matched2)
                                        {
                                            CandidateEmployeesSimultaneouslyWorkingSet ceswp = ceswsList.FirstOrDefault(x => x.Code == item);
                                            Group tmpGroup = tmpEmpUsage.Where(x => x.Group.GroupCode == item).Select(x => x.Group).FirstOrDefault();
                                            int tmpGroupCount = 0;
                                            foreach (RoboticMachineProdResource rmp in tmpGroup.RoboticMachineProdResourceList)
                                            {
                                                if (rmp.Machine.code != OperationProdResourceMachineInfoItem.MachineItem.Machine.Code)
                                                {
                                                    // A member machine counts when OperationOnTime finds
                                                    // an operation running there at MinStartTime.
                                                    if (rmp.Machine.SampleMachine.OperationOnTime(OperationProdResourceMachineInfoItem.MinStartTime) != null)
                                                    {
                                                        tmpGroupCount += 1;
                                                    }
                                                }
                                            }
                                            if (maxWorkerCountTobeTogether < tmpGroupCount)
                                            {
                                                if (ceswp.MachineCount < 1 || (ceswp.MachineCount > 0 && tmpGroupCount < ceswp.MachineCount))
                                                {
                                                    maxWorkerCountTobeTogether = tmpGroupCount;
                                                    maxWorkerCountTobeTogetherGroup = tmpGroup;
                                                }
                                            }
                                        }
                                        if (maxWorkerCountTobeTogetherGroup != null)
                                        {
                                            OperationProdResourceMachineInfoItem.Group = maxWorkerCountTobeTogetherGroup;
                                            OperationProdResourceMachineInfoItem.MachineCountOfRoboticMachineGroup = maxWorkerCountTobeTogether + 1;
                                            OperationProdResourceMachineInfoItem.WorkerNeeds[prdc.ProdResourceCode] = 0;
                                        }
                                    }
                                    else
                                    {
                                        // No current group matches, so other machines are scanned
                                        // for a non-automatic oprmi scheduled at MinStartTime that
                                        // shares a working set code. If any of the employee's
                                        // current group usages include that machine, the match is
                                        // limited to their groups.
                                        foreach (Machine tmpMachine in MachineList)
                                        {
                                            if (tmpMachine.code != OperationProdResourceMachineInfoItem.MachineItem.Machine.Code)
                                            {
                                                OperationProdResourceMachineInfo tmpOprmi = tmpMachine.GetScheduledOperationProdResourceMachineInfoAt(OperationProdResourceMachineInfoItem.MinStartTime);
                                                if (tmpOprmi != null && tmpOprmi.isFullOtomatic == false)
                                                {
                                                    if (tmpOprmi.RoboticGroupValueList.ContainsKey(prdc.ProdResourceCode))
                                                    {
                                                        List<string> MatchingTmpgroupvallist = tmpOprmi.RoboticGroupValueList[prdc.ProdResourceCode].SelectMany(x => x.Value.Select(y => y.Code)).ToList();
                                                        matched2 = csewsList.Intersect(MatchingTmpgroupvallist.Select(s => s).ToList()).ToList();

                                                        if (tmpEmpUsage.Exists(x => x.Group.RoboticMachineProdResourceList.Any(y => y.Machine == tmpMachine)))
                                                        {
                                                            matched2 = matched2.Intersect(tmpEmpUsage.Where(x => x.Group.RoboticMachineProdResourceList.Any(y => y.Machine == tmpMachine)).Select(s => s.Group.GroupCode).ToList()).ToList();
                                                        }
                                                        if (matched2.Count > 0)
                                                        {
                                                            // The new group uses the first matched code and the
                                                            // windows of the running oprmi; the first match ends
                                                            // the scan.
                                                            Group groupTmp = new Group(prdc.ProdResourceCode, matched2.First());
                                                            groupTmp.AvailableTimeList.AddRange(tmpOprmi.AvailableTimeItems);
                                                            groupTmp.AddMachine(new RoboticMachineProdResource(tmpMachine, tmpOprmi.RoboticGroupValueList[prdc.ProdResourceCode].FirstOrDefault(x => x.Value.Any(y => y.Code == matched2.First())).Key));
                                                            OperationProdResourceMachineInfoItem.Group = groupTmp;
                                                            OperationProdResourceMachineInfoItem.WorkerNeeds[prdc.ProdResourceCode] = 0;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Fully automatic oprmis need no worker.
                            OperationProdResourceMachineInfoItem.WorkerNeeds[prdc.ProdResourceCode] = 0;
                        }
                    }
                    OperationProdResourceMachineInfoItem.TotalWorkerNeeds = OperationProdResourceMachineInfoItem.WorkerNeeds.Values.Sum(x => x);
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Planlanacak işin işçi ihtiyaçlarının bulunması işleminde hata", "CalculateWorkerNeed", ex);
            }
            finally
            {
                ProfilerStop("CalculateWorkerNeed");
            }
        }
        /// <summary>
        /// For every oprmi on every machine, runs in this order: prepares its production resource
        /// items, checks prerequisites and candidate availability, checks full automation, finds
        /// its earliest start from resources, and assigns robotic groups through one groupValueList
        /// shared by all oprmis. Then lifetime resources that are not employees are checked for
        /// expiry; this loop finds nothing unless PrepareProdResourceList has filled
        /// prodResourceOprmiListHash. Any failure, warnings included, aborts the whole pass.
        /// </summary>
        public static void DoPreProcessOfOprmis(List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("DoPreProcessOfOprmis");

                Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> groupValueList = new Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>();
                foreach (Machine machine in MachineList)
                {
                    foreach (OperationProdResourceMachineInfo oprmi in machine.OperationProdResourceMachineInfos)
                    {
                        oprmi.PrepareProdResourceItems();
                        oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(pIsPreReqControl: true, pAfterUnschedule: false);
                        oprmi.CheckFullOtomatic();
                        oprmi.findFirstMinStartTimeOverProdResourceItems();
                        oprmi.FindRoboticGroup(groupValueList);
                    }
                }

                foreach (ProdResource prodRes in prodResourceOprmiListHash.Values)
                {
                    if (prodRes.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee)
                    {
                        if (prodRes.ProductionResourceInfo.HasLifetime == true)
                        {
                            CheckProductionResourceExpirationDate(prodRes.ProdResourceCode, MachineList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine listesinin tamamı dönülerek, makinelerdeki herbir kartezyen için ön hesaplamaların yapılması işleminde hata", "DoPreProcessOfOprmis", ex);
            }
            finally
            {
                ProfilerStop("DoPreProcessOfOprmis");
            }
        }
        /// <summary>
        /// For ovens and boilers, walks the oprmis by MinStartTime and adds up the capacity share
        /// of those with met prerequisites until the total reaches MinOccupancyRate or the last
        /// oprmi is reached. Every oprmi starting no later than that one gets its occupancy-based
        /// start updated to that oprmi's MinStartTime. Example: with capacity 100 and a rate of
        /// 0.8, ready loads of 30 at 08:00, 30 at 09:00 and 25 at 10:00 sum to 0.3, 0.6 and 0.85,
        /// so all three get 10:00.
        /// </summary>
        public static void findFirstMinStartTimesOverMinOccupancyRate(List<Machine> MachineList)
        {
            try
            {
                foreach (Machine machine in MachineList)
                {
                    if (machine.SampleMachine.Type == TMachineType.mtOven || machine.SampleMachine.Type == TMachineType.mtBoiler)
                    {
                        List<OperationProdResourceMachineInfo> oprmiList = machine.OperationProdResourceMachineInfos.OrderBy(x => x.MinStartTime).ToList();
                        double totalCapacityUsage = 0;
                        for (int i = 0; i < oprmiList.Count; i++)
                        {
                            OperationProdResourceMachineInfo oprmi = oprmiList.ElementAt(i);
                            if (oprmi.isPreRequirementDone == true)
                            {
                                totalCapacityUsage = totalCapacityUsage + GetCapacityUsageOnOvenOrBoiler(oprmi.ProductionOperationQuantity, machine.SampleMachine, oprmi.Job.Product);
                                // The last oprmi triggers the update even when the threshold has
                                // not been reached.
                                if (i == oprmiList.Count - 1 || totalCapacityUsage >= machine.SampleMachine.MinOccupancyRate)
                                {
                                    foreach (OperationProdResourceMachineInfo oprmiOnMaxOccupancyPeriod in oprmiList.Where(x => x.MinStartTime <= oprmi.MinStartTime).ToList())
                                    {
                                        oprmiOnMaxOccupancyPeriod.MinStartTimeForOvenOrBoilerMinOccupancyRate.UpdateValue(oprmi.MinStartTime, forceUpdate: false);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Bir işin kullanılacak kaynağından dolayı başlayabileceği en erken zamanı hesaplama işleminde hata", "findFirstMinStartTimesOverProdResourceItems", ex);
            }
        }
        /// <summary>
        /// Share of one load in the machine's capacity: the quantity divided by the machine's
        /// ProductionQuantity as converted by Utils.ConvertQuUnitToQuUnit1; for example, 30 out of
        /// 100 gives 0.3.
        /// </summary>
        private static double GetCapacityUsageOnOvenOrBoiler(double pProductionOperationQuantity, IMachine pMachine, IProduct pProduct)
        {
            return pProductionOperationQuantity / Utils.ConvertQuUnitToQuUnit1(pProduct, pMachine.ProductionQuantity, pMachine.ProductionQuantityUnit);
        }
        /// <summary>
        /// When ProdResourceControl is set, builds prodResourceOprmiListHash: one ProdResource per
        /// resource code, created from the first ProdResourceClass found for it, listing each oprmi
        /// of each job operation that uses the resource.
        /// </summary>
        public static void PrepareProdResourceList(Dictionary<string, Job> JobList)
        {
            try
            {
                ProfilerStart("PrepareProdResourceList", true);
                if (Utility.ProdResourceControl)
                {
                    foreach (Job jobItem in JobList.Values)
                    {
                        foreach (Operation operation in jobItem.OperationList)
                        {
                            foreach (OperationProdResourceMachineInfo oprmiItem in operation.siblingOprmiList)
                            {
                                foreach (ProdResourceClass prodRes in oprmiItem.ProdResourceItems)
                                {
                                    if (Utility.prodResourceOprmiListHash.Contains(prodRes.ProdResourceCode))
                                    {
                                        ((ProdResource)Utility.prodResourceOprmiListHash[prodRes.ProdResourceCode]).OperationProdResourceMachineInfos.Add(oprmiItem);
                                    }
                                    else
                                    {
                                        ProdResource prodResource = new ProdResource(prodRes.ProdResource);
                                        prodResource.OperationProdResourceMachineInfos.Add(oprmiItem);
                                        Utility.prodResourceOprmiListHash.Add(prodRes.ProdResourceCode, prodResource);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kaynaklar listesini oluşturma işleminde hata", "PrepareProdResourceList", ex);
            }
            finally
            {
                ProfilerStop("PrepareProdResourceList");
            }
        }

        /// <summary>
        /// Tells whether [startDate, endDate] on Machine collides with scheduled work or lacks a
        /// production resource, and sets BaseTime to the time to try again from. A collision is
        /// either a following operation whose first record on this machine starts by endDate, or a
        /// preceding one whose last record ends after startDate. Example: an operation at
        /// 10:00-12:00 and a query for 09:00-11:00 collide, and BaseTime becomes 12:00.
        /// </summary>
        public static bool IsItInScheduledJob(IMachine Machine, List<ProdResourceClass> ProdResourceItems, DateTime startDate, DateTime endDate, ref DateTime BaseTime)
        {
            try
            {
                bool isScheduled = false;
                
                //Önce makinanın tarih aralığını kapsayan operasyonlarını al
                IOperation opr = null;
                IOperation nextOpr = null;
                nextOpr = Machine.OperationAfterTime(startDate);
                if (nextOpr != null)
                {
                    // The record's availability start is tested; BaseTime comes from the last
                    // record's availability end, or from the operation's CompletionTime when there
                    // is none.
                    IJobScheduleInfo jsi = Utils.GetFirstScheduleInfoOnMachine(nextOpr.ScheduleInfoList, Machine.Code, true);
                    if (jsi != null && jsi.StartDateForAvailability <= endDate)
                    {
                        isScheduled = true;
                        jsi = Utils.GetLastScheduleInfoOnMachine(nextOpr.ScheduleInfoList, Machine.Code, true);
                        if (jsi != null)
                        {
                            BaseTime = jsi.EndDateForAvailability;
                        }
                        else
                        {
                            BaseTime = nextOpr.CompletionTime;
                        }
                        return isScheduled;
                    }
                }
                opr = Machine.OperationBeforeTime(endDate);
                if (opr != null)
                {
                    IJobScheduleInfo jsi = Utils.GetLastScheduleInfoOnMachine(opr.ScheduleInfoList, Machine.Code, true);
                    if (jsi != null && jsi.EndDateForAvailability > startDate)
                    {
                        isScheduled = true;
                        BaseTime = jsi.EndDateForAvailability;
                        return isScheduled;
                    }
                }

                //Önce makinanın tarih aralığını kapsayan operasyonlarını al,sonra kaynaklara bakılarak çizelgelenmiş işlerin arasında olup olmadığına bak
                if (ProdResourceItems != null)
                {
                    // A resource short in the interval moves BaseTime to the start of the first
                    // window that offers the required count and reaches endDate. With several
                    // short resources, the last one checked sets BaseTime; running out of windows
                    // throws.
                    foreach (ProdResourceClass tmpPr in ProdResourceItems)
                    {
                        if (tmpPr.ProdResource.HowManyAvailableBetween(startDate, endDate) < tmpPr.RequiredProdResourceCount)
                        {
                            IAvailableTimeList atlFP = tmpPr.ProdResource.AvailableTimesForQuantity(tmpPr.RequiredProdResourceCount);
                            if (atlFP != null)
                            {
                                IAvailableTime avtFP = atlFP.GetNextAvailableTimeAfterTime(startDate);
                                if (avtFP != null)
                                {
                                    while (DateTime.Compare(avtFP.EndTime, endDate) == -1)
                                    {
                                        DateTime prevEndTime = avtFP.EndTime;
                                        avtFP = atlFP.GetNextAvailableTimeAfterTime(avtFP.EndTime);
                                        if (avtFP == null)
                                            throw new BaseAlgorithmException(tmpPr.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + prevEndTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                                    }
                                    isScheduled = true;
                                    BaseTime = avtFP.StartTime;
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(tmpPr.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + startDate.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException(tmpPr.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "IsItInScheduledJob");
                            }
                        }
                    }
                }

                return isScheduled;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(startDate.ToString() + " ile " + endDate.ToString() + " zamanları mevcut çizelgelenmiş bir işin arasında olup olmadığı kontrolu sırasında hata", "AnyScheduledJobBeetwenDatetimes", ex);
            }
        }
        /// <summary>
        /// A looser check than IsItInScheduledJob. Only the operation after startDate is tested,
        /// and it counts as a hit when its last record on the machine ends, by availability, before
        /// endDate; that end then becomes BaseTime. Short resources set BaseTime to the first
        /// window after startDate with the required count, without requiring that window to reach
        /// endDate.
        /// </summary>
        public static bool AnyScheduledJobBeetwenDatetimes(IMachine Machine, List<ProdResourceClass> ProdResourceItems, DateTime startDate, DateTime endDate, ref DateTime BaseTime)
        {
            try
            {
                bool isScheduled = false;
                //Önce makinanın tarih aralığını kapsayan operasyonlarını al
                IOperation opr = null;
                opr = Machine.OperationAfterTime(startDate);
                if (opr != null)
                {
                    IJobScheduleInfo jsi = Utils.GetLastScheduleInfoOnMachine(opr.ScheduleInfoList, Machine.Code, true);
                    if (jsi != null && jsi.EndDateForAvailability < endDate)
                    {
                        isScheduled = true;
                        BaseTime = jsi.EndDateForAvailability;
                        return isScheduled;
                    }
                }

                //Önce makinanın tarih aralığını kapsayan operasyonlarını al,sonra kaynaklara bakılarak çizelgelenmiş işlerin arasında olup olmadığına bak
                if (ProdResourceItems != null)
                {
                    foreach (ProdResourceClass tmpPr in ProdResourceItems)
                    {
                        if (tmpPr.ProdResource.HowManyAvailableBetween(startDate, endDate) < tmpPr.RequiredProdResourceCount)
                        {
                            IAvailableTimeList atlFP = tmpPr.ProdResource.AvailableTimesForQuantity(tmpPr.RequiredProdResourceCount);
                            if (atlFP != null)
                            {
                                IAvailableTime avtFP = atlFP.GetNextAvailableTimeAfterTime(startDate);
                                if (avtFP != null)
                                {
                                    isScheduled = true;
                                    BaseTime = avtFP.StartTime;
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(tmpPr.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + startDate.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException(tmpPr.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
                            }
                        }
                    }
                }

                return isScheduled;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(startDate.ToString() + " ile " + endDate.ToString() + " zamanların arasında mevcut çizelgelenmiş bir işin olup olmadığı kontrolu sırasında hata", "AnyScheduledJobBeetwenDatetimes", ex);
            }
        }
        /// <summary>
        /// Next departure to the subcontractor after pDate: the next departure slot is turned into
        /// a date by GetNextDateOfSubContractor.
        /// </summary>
        public static DateTime GetNextDepartureDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetNextDateOfSubContractor(pMachine, pAvailableTimeList, pDate, NextDepartureSubContractorLogisticAfterTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonraki fasona gönderim tarihinin bulunması sırasında hata", "GetNextDepartureDateOfSubContractor", ex);
            }
        }
        /// <summary>
        /// Same path as the departure lookup, but using the arrival slots.
        /// </summary>
        public static DateTime GetNextArrivalDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetNextDateOfSubContractor(pMachine, pAvailableTimeList, pDate, NextArrivalSubContractorLogisticAfterTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonraki ürünlerin fasondan dönüş tarihinin bulunması sırasında hata", "GetNextArrivalDateOfSubContractor", ex);
            }
        }
        /// <summary>
        /// Previous departure slot before pDate, turned into a date by GetPrevDateOfSubContractor.
        /// </summary>
        public static DateTime GetPrevDepartureDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetPrevDateOfSubContractor(pMachine, pAvailableTimeList, pDate, PrevDepartureSubContractorLogisticBeforeTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından önceki fasona ürün gönderim tarihinin bulunması sırasında hata", "GetPrevDepartureDateOfSubContractor", ex);
            }
        }

        /// <summary>
        /// Previous arrival slot before pDate, through the same path.
        /// </summary>
        public static DateTime GetPrevArrivalDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate)
        {
            try
            {
                return GetPrevDateOfSubContractor(pMachine, pAvailableTimeList, pDate, PrevArrivalSubContractorLogisticBeforeTime(pMachine, pDate));
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından önceki ürünlerin fasondan dönüş tarihinin bulunması sırasında hata", "GetPrevArrivalDateOfSubContractor", ex);
            }
        }
        /// <summary>
        /// Turns the slot into a concrete date after pDate, then returns the start of the window
        /// GetNextAvailableTimeAfterTime gives for that date, or the date itself when no window is
        /// found.
        /// </summary>
        private static DateTime GetNextDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate, ISubcontractorLogistic nextSubContractorLogistic)
        {
            //Fason için bu metot çalışıyorsa bakılan operasyondaki makinenin subcontractormı olduğu argümanla bilindiğinden makineye subcontractor mı diye bakmıyorum
            DateTime nextDateofSubContractor = pDate;

            nextDateofSubContractor = GetDateFromSubContractorLogisticAfterTime(nextSubContractorLogistic, pDate);

            IAvailableTime avt = pAvailableTimeList.GetNextAvailableTimeAfterTime(nextDateofSubContractor);
            if (avt != null)
                return avt.StartTime;
            else
                return nextDateofSubContractor;
        }
        /// <summary>
        /// A null slot leaves pDate as the date; the result is then moved to the window that
        /// GetNextAvailableTimeAfterTime returns, exactly as in GetNextDateOfSubContractor.
        /// </summary>
        private static DateTime GetPrevDateOfSubContractor(IMachine pMachine, IAvailableTimeList pAvailableTimeList, DateTime pDate, ISubcontractorLogistic preSubContractorLogistic)
        {
            //Fason için bu metot çalışıyorsa bakılan operasyondaki makinenin subcontractormı olduğu argümanla bilindiğinden makineye subcontractor mı diye bakmıyorum
            DateTime nextDateofSubContractor = pDate;

            nextDateofSubContractor = preSubContractorLogistic != null ? GetDateFromSubContractorLogisticBeforeTime(preSubContractorLogistic, pDate) : pDate;

            IAvailableTime avt = pAvailableTimeList.GetNextAvailableTimeAfterTime(nextDateofSubContractor);
            if (avt != null)
                return avt.StartTime;
            else
                return nextDateofSubContractor;
        }
        /// <summary>
        /// Converts a weekly slot (DayOfWeek numbered like System.DayOfWeek with Sunday as 0, plus
        /// Time and WeekIndex) into its next occurrence after pDate, then adds WeekIndex weeks.
        /// Example: for pDate Wednesday 14:00, slot Friday 09:00 gives Friday 09:00 and slot Monday
        /// 09:00 gives next Monday 09:00; with WeekIndex 1 each lands a week later. A null slot
        /// returns pDate.
        /// </summary>
        public static DateTime GetDateFromSubContractorLogisticAfterTime(ISubcontractorLogistic nextDepartureSubContractorLogistic, DateTime pDate)
        {
            DateTime nextDateofSubContractor = pDate;

            if (nextDepartureSubContractorLogistic != null)
            {
                // The same weekday counts as this week when the slot time is not earlier than
                // pDate's, or whenever WeekIndex is above 0.
                if (nextDepartureSubContractorLogistic.DayOfWeek > (int)pDate.DayOfWeek ||
                        (nextDepartureSubContractorLogistic.DayOfWeek == (int)pDate.DayOfWeek &&
                         ((nextDepartureSubContractorLogistic.WeekIndex == 0 && TimeSpan.Compare(nextDepartureSubContractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) > -1)
                          || nextDepartureSubContractorLogistic.WeekIndex > 0)))//nextDepartureSubContractorLogistic.WeekIndex > 0 yazmadaki neden eğer weekindex ile çalışma varsa bu hafta periyodu kaatıldığından geliri planlanmayan ürünlerin planlama işlemi şaşabilirdi
                {
                    nextDateofSubContractor = pDate.AddDays(nextDepartureSubContractorLogistic.DayOfWeek - (int)pDate.DayOfWeek);
                    nextDateofSubContractor = nextDateofSubContractor.Date + nextDepartureSubContractorLogistic.Time.TimeOfDay;
                }
                else
                {
                    // Otherwise the slot falls in the following week, so 7 is added to the weekday
                    // difference.
                    nextDateofSubContractor = pDate.AddDays((nextDepartureSubContractorLogistic.DayOfWeek + 7) - (int)pDate.DayOfWeek);
                    nextDateofSubContractor = nextDateofSubContractor.Date + nextDepartureSubContractorLogistic.Time.TimeOfDay;
                }
            }
            else
                return nextDateofSubContractor;
            return nextDateofSubContractor.AddDays(nextDepartureSubContractorLogistic.WeekIndex * 7);
        }
        /// <summary>
        /// Finds the slot date at or before pDate. When the next occurrence is exactly pDate it is
        /// kept; otherwise it steps back one week, and WeekIndex weeks are then added again.
        /// Example with WeekIndex 0: for pDate Wednesday 14:00, slot Monday 09:00 gives Monday
        /// 09:00 of the same week. The slot must not be null, since WeekIndex is read at the end.
        /// </summary>
        public static DateTime GetDateFromSubContractorLogisticBeforeTime(ISubcontractorLogistic prevDepartureSubContractorLogistic, DateTime pDate)
        {
            DateTime prevDateofSubContractor = pDate;

            DateTime prevDate = GetDateFromSubContractorLogisticAfterTime(prevDepartureSubContractorLogistic, pDate);
            if (DateTime.Compare(prevDate, pDate) == 0)
                prevDateofSubContractor = prevDate;
            else
                prevDateofSubContractor = prevDate.AddDays(-7);
            return prevDateofSubContractor.AddDays(prevDepartureSubContractorLogistic.WeekIndex * 7);
        }
        /// <summary>
        /// Forward search over the machine's departure slots.
        /// </summary>
        public static ISubcontractorLogistic NextDepartureSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return NextSubContractorLogisticAfterTime(pMachine, pDate, pMachine.GetDepatureSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fasondan gidiş lojistik planının bulunması sırasında hata", "NextDepartureSubContractorLogisticAfterTime", ex);
            }
        }
        /// <summary>
        /// Backward search over the machine's arrival slots.
        /// </summary>
        public static ISubcontractorLogistic PrevArrivalSubContractorLogisticBeforeTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return PrevSubContractorLogistisBeforeTime(pMachine, pDate, pMachine.GetArrivalSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fasondan gidiş lojistik planının bulunması sırasında hata", "PrevArrivalSubContractorLogisticBeforeTime", ex);
            }
        }
        /// <summary>
        /// Forward search over the machine's arrival slots.
        /// </summary>
        public static ISubcontractorLogistic NextArrivalSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return NextSubContractorLogisticAfterTime(pMachine, pDate, pMachine.GetArrivalSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fasondan dönüş lojistik planının bulunması sırasında hata", "NextArrivalSubContractorLogisticAfterTime", ex);
            }
        }
        /// <summary>
        /// Backward search over the machine's departure slots.
        /// </summary>
        public static ISubcontractorLogistic PrevDepartureSubContractorLogisticBeforeTime(IMachine pMachine, DateTime pDate)
        {
            try
            {
                return PrevSubContractorLogistisBeforeTime(pMachine, pDate, pMachine.GetDepatureSubcontractorLogisticList());
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fasondan dönüş lojistik planının bulunması sırasında hata", "PrevDepartureSubContractorLogisticBeforeTime", ex);
            }
        }
        /// <summary>
        /// Returns the first slot, in list order, whose weekday and time are at or after pDate's,
        /// and wraps to the first slot when none is. Example with slots Mon 09:00 and Thu 09:00:
        /// pDate Wednesday gives Thu, and Friday gives Mon. A null list throws; an empty list
        /// returns null.
        /// </summary>
        private static ISubcontractorLogistic NextSubContractorLogisticAfterTime(IMachine pMachine, DateTime pDate, ISubcontractorLogisticList SubcontractorLogisticList)
        {
            try
            {
                if (SubcontractorLogisticList != null)
                {
                    for (int i = 0; i < SubcontractorLogisticList.SubcontractorLogisticCount; i++)
                    {
                        ISubcontractorLogistic subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(i);
                        if (subcontractorLogistic.DayOfWeek > (int)pDate.DayOfWeek ||
                            (subcontractorLogistic.DayOfWeek == (int)pDate.DayOfWeek &&
                             TimeSpan.Compare(subcontractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) > -1))
                        {
                            return subcontractorLogistic;
                        }
                        else if (i == SubcontractorLogisticList.SubcontractorLogisticCount - 1)
                        {
                            subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(0);
                            return subcontractorLogistic;
                        }
                    }
                }
                else
                {
                    throw new BaseAlgorithmException(pMachine.MachineInfo.Code + " makinesi fason lojistik planını bulunamadı", "NextSubContractorLogisticAfterTime");
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından sonrası için fason lojistik planının bulunması sırasında hata", "NextSubContractorLogisticAfterTime", ex);
            }
        }
        /// <summary>
        /// Returns the slot just before the first one that is strictly later than pDate. It wraps
        /// to the last slot when the first one is already later, and also returns the last slot
        /// when none is later. Example with Mon 09:00 and Thu 09:00: Wednesday gives Mon, Friday
        /// gives Thu, and Mon 08:00 gives Thu. A null list throws; an empty list returns null.
        /// </summary>
        private static ISubcontractorLogistic PrevSubContractorLogistisBeforeTime(IMachine pMachine, DateTime pDate, ISubcontractorLogisticList SubcontractorLogisticList)
        {
            try
            {
                if (SubcontractorLogisticList != null)
                {
                    for (int i = 0; i < SubcontractorLogisticList.SubcontractorLogisticCount; i++)
                    {
                        ISubcontractorLogistic subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(i);
                        if (subcontractorLogistic.DayOfWeek > (int)pDate.DayOfWeek ||
                            (subcontractorLogistic.DayOfWeek == (int)pDate.DayOfWeek && TimeSpan.Compare(subcontractorLogistic.Time.TimeOfDay, pDate.TimeOfDay) == 1))
                        {
                            if (i > 0)
                            {
                                subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(i - 1);
                                return subcontractorLogistic;
                            }
                            else
                            {
                                subcontractorLogistic = SubcontractorLogisticList.GetSubcontractorLogistic(SubcontractorLogisticList.SubcontractorLogisticCount - 1);
                                return subcontractorLogistic;
                            }
                        }
                        else if (i == SubcontractorLogisticList.SubcontractorLogisticCount - 1)
                        {
                            return subcontractorLogistic;
                        }
                    }
                }
                else
                {
                    throw new BaseAlgorithmException(pMachine.MachineInfo.Code + " makinesi fason lojistik planını bulunamadı", "PrevSubContractorLogistisBeforeTime");
                }

                return null;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(pDate.ToString() + " zamanından öncesi için fason lojistik planının bulunması sırasında hata", "PrevSubContractorLogistisBeforeTime", ex);
            }
        }
        /// <summary>
        /// Every window except the last computes its quantity with SetQuantity from runTimeAsSecond
        /// and ProducibleQuantity; the last gets the remainder, so the total equals
        /// ProducibleQuantity. Example: 100 over three windows, where the first two compute 40 and
        /// 35, leaves 25 for the last. A single window gets everything, and an empty list is left
        /// alone.
        /// </summary>
        public static void setAvailableTimesQuantities(List<AvailableTimeClass> AvailableTimeItems, double runTimeAsSecond, double ProducibleQuantity)
        {
            try
            {
                ProfilerStart("setAvailableTimesQuantities");

                if (AvailableTimeItems.Count > 0)
                {
                    double tmpQuantity = 0;
                    for (int j = 0; j < AvailableTimeItems.Count - 1; j++)
                    {
                        AvailableTimeClass tmpAvailableTimeClass = AvailableTimeItems[j];
                        tmpAvailableTimeClass.SetQuantity(runTimeAsSecond, ProducibleQuantity);
                        tmpQuantity = tmpQuantity + tmpAvailableTimeClass.Quantity;
                    }
                    AvailableTimeItems.Last().Quantity = ProducibleQuantity - tmpQuantity;
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Uygunluk zamanlarda çizelgelenecek miktarı hesaplama işleminde hata", "setAvailableTimesQuantities", ex);
            }
            finally
            {
                ProfilerStop("setAvailableTimesQuantities");
            }
        }
        /// <summary>
        /// Schedules the operations marked HasStartedAndNotFinishedUakRecord on the machine named
        /// in their UakInfoList. Each pass checks these oprmis again for each machine and keeps,
        /// per operation, the oprmi that covers most of that machine's listed resource usage codes.
        /// A ready one is scheduled when job splitting is disabled, with SetupTimePolicy forced to
        /// H; the operation then leaves the pending list, and its siblings leave every machine.
        /// Passes repeat until nothing is pending or a pass makes no progress.
        /// </summary>
        public static void ScheduleStartedAndNotFinishedUakRecordOperations(this IScheduleData ScheduleData, Dictionary<string, Job> JobList, List<Machine> MachineList)
        {
            try
            {
                ProfilerStart("ScheduleStartedAndNotFinishedUakRecordOperations", true);

                List<OperationProdResourceMachineInfo> startedAndNotFinishedList = new List<OperationProdResourceMachineInfo>();
                foreach (Machine mac in MachineList)
                {
                    // Only oprmis on the machine named in the UakInfoList count as pending; oprmis
                    // of the same operation on other machines do not.
                    List<OperationProdResourceMachineInfo> oprmiListTmp = mac.OperationProdResourceMachineInfos.Where(o => o.OperationItem.HasStartedAndNotFinishedUakRecord == true && o.OperationItem.UakInfoList.Any(x => x.UakMachineCode == mac.SampleMachine.Code)).ToList();
                    startedAndNotFinishedList.AddRange(oprmiListTmp);
                }

                while (startedAndNotFinishedList.Count > 0)
                {
                    bool anyScheduled = false;
                    foreach (Machine mac in MachineList)
                    {
                        List<OperationProdResourceMachineInfo> macOprmiList = mac.OperationProdResourceMachineInfos.Where(o => o.OperationItem.HasStartedAndNotFinishedUakRecord == true && o.OperationItem.UakInfoList.Any(x => x.UakMachineCode == mac.SampleMachine.Code)).ToList();

                        foreach (OperationProdResourceMachineInfo oprmi in macOprmiList)
                        {
                            try
                            {
                                oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(pIsPreReqControl: true, pAfterUnschedule: false);
                            }
                            catch (BaseAlgorithmWarnings baWarnings)
                            {
                                // A warning drops only this oprmi from its machine and is logged;
                                // the pass carries on with the rest.
                                oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(oprmi);
                                oprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(oprmi);
                                ErrorList.Add(baWarnings);
                            }
                        }

                        // OrderByDescending is a stable sort, so among oprmis with the same count
                        // the first in list order wins.
                        macOprmiList = macOprmiList
                            .GroupBy(x => x.OperationItem.OperationItem)
                            .Select(group => group.OrderByDescending(y => ProductionResourceControl(y, y.OperationItem.UakInfoList.Where(x => x.UakMachineCode == y.MachineItem.Machine.Code).Select(x => x.UakProdResourceUsageCodeList).First())).First())
                            .ToList();

                        foreach (OperationProdResourceMachineInfo oprmi in macOprmiList)
                        {
                            if (oprmi.isPreRequirementDone == true)
                            {
                                if (Utility.JobSplittingPolicy == EJobSplittingPolicy.jsDisable)
                                {
                                    // Setup time is turned off only around this call and restored
                                    // right after it.
                                    Utility.CacheSetuptimeControl();
                                    oprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(pIsPreReqControl: false, pAfterUnschedule: false);
                                    List<OperationProdResourceMachineInfo> SimultaneouslyProductJobOperationList = new List<OperationProdResourceMachineInfo>();
                                    SimultaneouslyProductJobOperationList.Add(oprmi);
                                    mac.ScheduleOperationProdResourceMachineInfoItem(SimultaneouslyProductJobOperationList);
                                    Utility.ResetSetuptimeControlFromCache();
                                }

                                // Every pending oprmi of this job operation is released, and every
                                // sibling is removed from its machine so the operation is not
                                // picked again.
                                foreach (OperationProdResourceMachineInfo item in startedAndNotFinishedList.Where(x => x.Job == oprmi.Job && x.OperationItem == oprmi.OperationItem).ToList())
                                {
                                    startedAndNotFinishedList.Remove(item);
                                    foreach (OperationProdResourceMachineInfo siblingOprmi in item.OperationItem.siblingOprmiList)
                                    {
                                        siblingOprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(siblingOprmi);
                                        siblingOprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(siblingOprmi);
                                    }
                                }
                                // Set even when job splitting is enabled and nothing was scheduled
                                // here, because the operation still left the pending list.
                                anyScheduled = true;
                            }
                        }
                    }

                    // A pass without progress ends the loop and leaves any remaining oprmis in
                    // their machine lists.
                    if (!anyScheduled)
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Devam ediyor tipinde uak kayıtlarının devamının çizelgelenmesi işleminde hata", "ScheduleStartedAndNotFinishedUakRecordOperations", ex);
            }
            finally
            {
                ProfilerStop("ScheduleStartedAndNotFinishedUakRecordOperations");
            }
        }

        private static void ArrangeAvailableTimeNewQuantityAndEndTime(AvailableTimeClass avtItem, double kalan, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem)
        {
            if (Utils.CompareValue(avtItem.Quantity, 0) == 1)
            {
                double oldQuantity = avtItem.Quantity;
                avtItem.Quantity = avtItem.Quantity - kalan;
                avtItem.EndTime = avtItem.StartTime.AddMilliseconds(avtItem.Quantity * avtItem.TotalMilliSeconds / oldQuantity);

            }
        }
        private static int UsedOpmiListHasAny(OperationProdResourceMachineInfo OperationProdResourceMachineInfo, List<OperationProdResourceMachineInfo> usedOprmiList)
        {
            if (usedOprmiList.Any(x => x.MachineItem == OperationProdResourceMachineInfo.MachineItem) == false)
                return 1;
            else
                return 0;
        }

        private static double SumAvailableMillisecondsUntil(DateTime pMaxStartDateofAlternativeMachines, IAvailableTimeList pAvailableTimeList, IAvailableTime pAvt)
        {
            double bm = 0;
            if (pAvt.EndTime >= pMaxStartDateofAlternativeMachines)
            {
                if (pAvt.StartTime < pMaxStartDateofAlternativeMachines)
                {
                    bm += (pMaxStartDateofAlternativeMachines - pAvt.StartTime).TotalMilliseconds;
                }
                return bm;
            }
            bm += (pAvt.EndTime - pAvt.StartTime).TotalMilliseconds;
            try
            {
                pAvt = pAvailableTimeList.GetNextAvailableTimeAfterTime(pAvt.EndTime);
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Makine için " + pAvt.EndTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "SumAvailableMillisecondsUntil", ex);
            }
            if (pAvt != null)
            {
                pAvt = pAvailableTimeList.GetNextAvailableTimeAfterTime(pAvt.EndTime);
                bm += SumAvailableMillisecondsUntil(pMaxStartDateofAlternativeMachines, pAvailableTimeList, pAvt);
            }
            return bm;
        }
        /// <summary>
        /// Counts how many of the listed resource usage codes appear among the oprmi's resource
        /// items; for example, codes R1, R2 and R3 against items R1 and R3 give 2. A null list
        /// gives 0.
        /// </summary>
        private static int ProductionResourceControl(OperationProdResourceMachineInfo oprmi, List<string> iProdResourceUsageCodeList)
        {
            int siraNo = 0;
            if (iProdResourceUsageCodeList != null)
                foreach (string pruCode in iProdResourceUsageCodeList)
                {
                    if (oprmi.ProdResourceItems.Exists(x => x.ProdResourceCode == pruCode))
                        siraNo += 1;
                }
            return siraNo;
        }
        #endregion "Mesh"
        /// <summary>
        /// Builds JobList from IScheduleData in three dependent steps: collect the edited
        /// operations, create the Jobs and apply those edits, then build prerequisite lists once
        /// every job exists. Jobs that fail a step are removed and logged instead of aborting the
        /// run.
        /// </summary>
        public static Dictionary<string, Job> PrepareJobItemList(this IScheduleData ScheduleData)
        {
            Dictionary<string, Job> JobList = new Dictionary<string, Job>();
            try
            {
                ProfilerStart("PrepareJobItemList", true);

                Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic = new Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>>();
                PrepareEditedJobDic(ScheduleData, editedJobDic);
                PrepareJobList(ScheduleData, JobList, editedJobDic);
                PrepareJobsPreRequirementList(JobList);

                return JobList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenecek iş ve operasyonlar ile işlerin ön ihtiyaç listelerinin hazırlanması işleminde hata", "PrepareJobItemList", ex);
            }
            finally
            {
                ProfilerStop("PrepareJobItemList");
            }
        }
        /// <summary>
        /// Jobs whose prerequisite lists cannot be built are removed after the loop, because a
        /// Dictionary cannot be changed while it is being enumerated.
        /// </summary>
        private static void PrepareJobsPreRequirementList(Dictionary<string, Job> JobList)
        {
            List<Job> removedJobList = new List<Job>();
            foreach (Job job in JobList.Values)
            {
                try
                {
                    job.PreparePreRequirementList();
                    job.ArrangePreReqHashTables();
                }
                catch (Exception ex)
                {
                    removedJobList.Add(job);
                    ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " işemri numralı iş ile ilgili ön ihtiyaç nesnelerinin oluşturulması işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobsPreRequirementList", ex));
                }
            }
            foreach (Job job in removedJobList)
            {
                JobList.Remove(job.GetListKey());
            }
        }
        /// <summary>
        /// Creates one Job per IJob, keyed by GetListKey. A null IJob is logged with its index
        /// only, and a missing ScheduleData.JobList aborts the method.
        /// </summary>
        private static void PrepareJobList(IScheduleData ScheduleData, Dictionary<string, Job> JobList, Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic)
        {
            try
            {
                IJobList ijList = ScheduleData.JobList;
                if (ijList != null)
                {
                    int jiListCount = ijList.JobCount;
                    Job job = null;
                    for (int k = 0; k < jiListCount; k++)
                    {
                        job = null;
                        try
                        {
                            IJob jItem = ijList.GetJob(k);
                            if (jItem != null)
                            {
                                job = new Job(jItem);
                                // Added before the edits are applied, so the catch below can
                                // remove a job left half prepared.
                                JobList.Add(job.GetListKey(), job);

                                job.FixEditedJobOperations(editedJobDic, ScheduleData.StartDate);

                            }
                            else
                            {
                                // Thrown inside the try block so that the catch logs it with the
                                // index and the loop continues.
                                throw new BaseAlgorithmException("JobListInterface.GetJob(" + k.ToString() + ") nesnesine erişilemiyor", "PrepareJobList", new System.NullReferenceException("IJob"));
                            }
                        }
                        catch (Exception ex)
                        {
                            if (job != null && JobList.ContainsKey(job.GetListKey()))
                            {
                                JobList.Remove(job.GetListKey());
                                ErrorList.Add(new BaseAlgorithmWarnings(job.ProductionOrder.Number, job.ProductionOrder.Number + " işemri numralı işe ait Job nesnesi oluşturma işleminde hata alındığından çizelgelenecek işler listesinden çıkarıldı", "PrepareJobList", ex));
                            }
                            else
                                ErrorList.Add(new BaseAlgorithmWarnings("Job nesnesi oluşturma işleminde hata ( JobListInterface.GetJob(" + k.ToString() + "))", "PrepareJobList", ex));
                        }
                    }
                }
                else
                {
                    throw new BaseAlgorithmException("ScheduleData.JobList nesnesine erişilemiyor", "PrepareJobList", new System.NullReferenceException("ScheduleData.JobList"));
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgelenecek iş ve operasyonların hazırlanması işleminde hata", "PrepareJobList", ex);
            }
        }
        /// <summary>
        /// When the schedule was edited, groups the unscheduled edited operations by production
        /// order number. Any failure is logged as one warning and leaves the dictionary as far as
        /// it was filled.
        /// </summary>
        private static void PrepareEditedJobDic(IScheduleData ScheduleData, Dictionary<IJob, List<KeyValuePair<IOperation, IEditedOperation>>> editedJobDic)
        {
            try
            {
                if (ScheduleData.IsEdited)
                {
                    IEditedOperationList editedOperationList = ScheduleData.EditedJobOperationList;
                    if (editedOperationList != null)
                    {
                        int editedOperationListCount = editedOperationList.EditedOperationCount;
                        for (int k = 0; k < editedOperationListCount; k++)
                        {
                            IEditedOperation editedOperation = editedOperationList.GetEditedOperation(k);
                            if (editedOperation != null)
                            {
                                if (editedOperation.Job != null && editedOperation.Operation != null)
                                {
                                    IJob activeJob = editedOperation.Job;
                                    IOperation operation = editedOperation.Operation;
                                    if (operation.IsScheduled == false)
                                    {
                                        // Matched by production order number rather than by IJob
                                        // reference, so the first IJob seen for an order becomes
                                        // the key for all its edits.
                                        IJob tmpJob = editedJobDic.Keys.FirstOrDefault(x => x.ProductionOrder.Number == activeJob.ProductionOrder.Number);
                                        if (tmpJob != null)
                                        {
                                            List<KeyValuePair<IOperation, IEditedOperation>> kvList = editedJobDic[tmpJob];
                                            KeyValuePair<IOperation, IEditedOperation> kv = new KeyValuePair<IOperation, IEditedOperation>(operation, editedOperation);
                                            kvList.Add(kv);
                                        }
                                        else
                                        {
                                            KeyValuePair<IOperation, IEditedOperation> kv = new KeyValuePair<IOperation, IEditedOperation>(operation, editedOperation);
                                            List<KeyValuePair<IOperation, IEditedOperation>> kvList = new List<KeyValuePair<IOperation, IEditedOperation>>();
                                            kvList.Add(kv);

                                            editedJobDic.Add(activeJob, kvList);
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
                ErrorList.Add(new BaseAlgorithmWarnings("Sabitlenmiş işlerin hazırlanması işleminde hata", "PrepareEditedJobDic", ex));
            }
        }

        /// <summary>
        /// Joins the employee, machine and resource codes with '#'; for example, E1, M2 and R3 give
        /// "E1#M2#R3".
        /// </summary>
        public static string GetTableParamDicKey(string pEmployeeCode, string pMachineCode, string pProdResourceCode)
        {
            return pEmployeeCode + "#" + pMachineCode + "#" + pProdResourceCode;
        }
        #endregion "Main Subs"
    }
    #endregion "Utility"
}
