/*
 * Keeps process-wide scheduling settings and lazily created caches in static fields, and supplies
 * helpers that the scheduling passes call. It builds candidate usage entries. It caches lot value
 * lists per order and operation and then applies move times to them. It merges neighbouring or
 * parallel available-time slots according to machine type. Robot machines get product groups from
 * k-combinations of matching candidates, and the selection step later schedules such a group one
 * unit per member per pass. Selection sorts candidates with a comparer built from
 * AlgorithmSortTypeList, so that list must be filled before it runs, and ScheduleData must be set
 * before script sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ScheduleDataModel;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Shared data source for the script-based sort.
        /// SortOperationProdResourceMachineInfoListAndGetFirst reads its sort script and its script
        /// object list, so it must be assigned before a sort that uses alScript.
        /// </summary>
        public static IScheduleData ScheduleData;

        /// <summary>
        /// The settings below are static, so one assignment applies to every later caller in the
        /// process. The booleans start false and the numbers start at zero until they are set.
        /// </summary>
        public static bool IsemrindenOncelikOkunsun = false;
        public static bool SiparistenOncelikOkunsun = false;
        public static bool PlanKayitlarindanOncelikOkunsun = false;
        public static bool CheckMetarialRequirementPlan = false;
        public static int EarliestPlaningDayCount;
        public static bool PlanMaintenanceOfOutOfLifetimeOfProdResource = false;
        public static bool ProdResourceControl = false;
        /// <summary>
        /// Passed to Utils.GetLotValueList only when GetLotValueList finds no cached list for the
        /// order and operation. The cache key does not include this policy.
        /// </summary>
        public static ELotValuePolicy LotValuePolicy;
        public static ESetupTimePolicy SetupTimePolicy;
        public static EProdResourcePolicy ProdResourcePolicy;
        public static EJobSplittingPolicy JobSplittingPolicy;
        public static bool InventoryOnhandControl = false;
        public static bool CheckPreReqQuantiy = false;
        public static double TimeToleranceAsMilliSeconds = 0;

        /// <summary>
        /// Backing field for ErrorList; it stays null until the getter first runs.
        /// </summary>
        private static List<Netsis.Schedule.BaseAlgorithmWarnings> fErrorList = null;
        public static List<Netsis.Schedule.BaseAlgorithmWarnings> ErrorList
        {
            // Creates the list on first read and returns the same instance afterwards, so callers
            // can add warnings without a null check.
            get
            {
                if (fErrorList != null)
                {
                    return fErrorList;
                }
                else
                {
                    fErrorList = new List<Netsis.Schedule.BaseAlgorithmWarnings>();
                    return fErrorList;
                }
            }
        }
        /// <summary>
        /// Cache used by GetLotValueList. Keys come from GetOprLotValueHashKey and values are
        /// List&lt;CandidateUsageClass&gt;, so reads must cast. The getter creates the table on
        /// first use and never returns null.
        /// </summary>
        private static Hashtable _oprLotValueHash = null;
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
        /// <summary>
        /// Sort criteria in the order AddToAlgorithmSortTypeList added them. The whole list is
        /// handed to BaseCustomComparer, and HasSameSortValues walks every entry, so an empty list
        /// makes every candidate count as tied.
        /// </summary>
        private static List<TAlgorithmSortType> _AlgorithmSortTypeList = null;
        public static List<TAlgorithmSortType> AlgorithmSortTypeList
        {
            get
            {
                if (_AlgorithmSortTypeList == null)
                {
                    _AlgorithmSortTypeList = new List<TAlgorithmSortType>();
                }
                return _AlgorithmSortTypeList;
            }
        }

        /// <summary>
        /// Lazily created like the tables above: the getter builds an empty Hashtable on first
        /// access and returns that same table afterwards.
        /// </summary>
        private static Hashtable _prodResourceOprmiListHash = null;
        public static Hashtable prodResourceOprmiListHash
        {
            get
            {
                if (_prodResourceOprmiListHash == null)
                    _prodResourceOprmiListHash = new Hashtable();
                return _prodResourceOprmiListHash;
            }
        }

        private static Hashtable _preqProdOrderHash = null;
        public static Hashtable preqProdOrderHash
        {
            get
            {
                if (_preqProdOrderHash == null)
                    _preqProdOrderHash = new Hashtable();
                return _preqProdOrderHash;
            }
        }

        private static Hashtable _itemProdOrderHash = null;
        public static Hashtable itemProdOrderHash
        {
            get
            {
                if (_itemProdOrderHash == null)
                    _itemProdOrderHash = new Hashtable();
                return _itemProdOrderHash;
            }
        }


        /// <summary>
        /// Builds a usage entry from a product and appends it to the caller's list, which must not
        /// be null. Only this overload sets ReservedInventoryUsage. Start, end and quantity are
        /// copied as given, with no check that end follows start.
        /// </summary>
        public static void AddCandidateJobUsageToList(IProduct prod, DateTime startTimeOfPreq, DateTime endTimeOfPreq, double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList, bool pReservedInventoryUsage)
        {
            CandidateUsageClass candidateJobUsage = new CandidateUsageClass(prod);
            candidateJobUsage.StartDate = startTimeOfPreq;
            candidateJobUsage.EndDate = endTimeOfPreq;
            candidateJobUsage.Quantity = RequirementQuantity;
            candidateJobUsage.ReservedInventoryUsage = pReservedInventoryUsage;
            candidateJobUsageList.Add(candidateJobUsage);
        }

        /// <summary>
        /// Usage entry for a job operation on a named machine. Only this overload records
        /// StartDateOrg and EndDateOrg, which are kept beside the working StartDate and EndDate.
        /// </summary>
        public static void AddCandidateJobUsageToList(IJob pCandidateJob, IOperation JobOperation, string MachineCode, double pUsingProcessorCount, DateTime startTimeOfPreq, DateTime endTimeOfPreq,
            double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList, DateTime startTimeOfPreqOrg, DateTime endTimeOfPreqOrg)
        {
            CandidateUsageClass candidateJobUsage = new CandidateUsageClass(pCandidateJob, JobOperation, MachineCode, pUsingProcessorCount);
            candidateJobUsage.StartDate = startTimeOfPreq;
            candidateJobUsage.EndDate = endTimeOfPreq;
            candidateJobUsage.StartDateOrg = startTimeOfPreqOrg;
            candidateJobUsage.EndDateOrg = endTimeOfPreqOrg;
            candidateJobUsage.Quantity = RequirementQuantity;
            candidateJobUsageList.Add(candidateJobUsage);
        }

        /// <summary>
        /// Usage entry for a candidate document. Unlike the other overloads, it sets neither the
        /// original dates nor the reserved inventory flag, so both keep whatever
        /// CandidateUsageClass gives them.
        /// </summary>
        public static void AddCandidateJobUsageToList(ICandidateDocument iCandidateDocument, DateTime startTimeOfPreq, DateTime endTimeOfPreq,
            double RequirementQuantity, List<CandidateUsageClass> candidateJobUsageList)
        {
            CandidateUsageClass candidateJobUsage = new CandidateUsageClass(iCandidateDocument);
            candidateJobUsage.StartDate = startTimeOfPreq;
            candidateJobUsage.EndDate = endTimeOfPreq;
            candidateJobUsage.Quantity = RequirementQuantity;
            candidateJobUsageList.Add(candidateJobUsage);
        }

        /// <summary>
        /// Converts each usage's move time toward pNextMachineCode into milliseconds and hands it
        /// to UpdateMovingTime. Entries whose Machine is null are skipped and keep their times. The
        /// list is changed in place.
        /// </summary>
        private static void AddMoveTimeToCandidateUsages(List<CandidateUsageClass> pCandidateUsageList, string pNextMachineCode)
        {
            foreach (CandidateUsageClass candUsage in pCandidateUsageList)
            {
                if (candUsage.Machine != null)
                {
                    double moveTime = candUsage.Machine.GetMoveTimeForNextMachine(pNextMachineCode);
                    TTimeUnit moveTimeUnit = candUsage.Machine.GetMoveTimeUnitForNextMachine(pNextMachineCode);
                    double moveTimeAsMiliSecond = Utils.ConvertTimeToMilliSecond(moveTime, moveTimeUnit);
                    candUsage.UpdateMovingTime(moveTimeAsMiliSecond);
                }
            }
        }

        /// <summary>
        /// Returns the lot value list for an order's operation. It computes the list with
        /// Utils.GetLotValueList on the first request and serves it from oprLotValueHash
        /// afterwards. The key uses only productionOrderNumber and the operation's JobIndex and
        /// Code, so activeProduct and forPrevOpr affect only the first computation for that key.
        /// Any failure is rethrown as BaseAlgorithmException with the original as the inner
        /// exception, and the profiler entry is closed in finally.
        /// </summary>
        public static List<CandidateUsageClass> GetLotValueList(IScheduleData scheduleData, IJob activeJob, IOperation activeJobOperation, IProduct activeProduct, bool forPrevOpr, string productionOrderNumber, string pNextMachineCode)
        {
            try
            {
                Utility.ProfilerStart("GetLotValueList", false);
                List<CandidateUsageClass> lotValueList = null;
                string oprLotValueHashKey = GetOprLotValueHashKey(productionOrderNumber, activeJobOperation);
                if (oprLotValueHash.ContainsKey(oprLotValueHashKey))
                {
                    lotValueList = (List<CandidateUsageClass>)oprLotValueHash[oprLotValueHashKey];
                }
                else
                {
                    lotValueList = Utils.GetLotValueList(activeJob, activeJobOperation, activeProduct, forPrevOpr, LotValuePolicy);
                    oprLotValueHash.Add(oprLotValueHashKey, lotValueList);
                }

                // Runs on every call, cached or not, and changes the cached entries themselves,
                // because the list returned is the same object stored in the table. A later call
                // with another next machine code acts on those same entries.
                AddMoveTimeToCandidateUsages(lotValueList, pNextMachineCode);


                return lotValueList;
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException(activeJob.ProductionOrder.Number + " numaralı işemrinin " + activeJobOperation.Code + " kodlu operasyonunun birsonraki operasyona geçiş anlarının bulunması işleminde hata", "GetLotValueList", ex);
            }
            finally
            {
                Utility.ProfilerStop("GetLotValueList");
            }
        }

        /// <summary>
        /// Builds the key as order#JobIndex#Code in upper case, so keys that differ only in letter
        /// case share an entry. For order "po-7", JobIndex 2 and code "op10" it gives
        /// "PO-7#2#OP10".
        /// </summary>
        public static string GetOprLotValueHashKey(string productionOrderNumber, IOperation activeJobOperation)
        {
            return (productionOrderNumber + "#" + activeJobOperation.JobIndex + "#" + activeJobOperation.Code).ToUpper();
        }

        /// <summary>
        /// Merges slots in bestAvailableTimeItems in place, choosing the merge rule by machine
        /// type. Finite-capacity subcontractors and the default case join neighbouring list items
        /// whose times touch. Ovens and boilers join items anywhere in the list that share their
        /// exact window. Infinite-capacity subcontractors leave the list unchanged. Any exception
        /// is wrapped in BaseAlgorithmException.
        /// </summary>
        public static void ReArrangeAvailableTimes(IMachine machine, List<AvailableTimeClass> bestAvailableTimeItems)
        {
            try
            {
                Utility.ProfilerStart("ReArrangeAvailableTimes", false);
                TMachineType machineType = machine.Type;
                switch (machineType)
                {
                    case TMachineType.mtSubcontractor:
                        if (!machine.InfinityCapacity)
                        {
                            // Compares only neighbours in list order, so touching slots with
                            // another item between them stay apart. Besides equal type and
                            // touching times, each slot's availability bound must be flush with
                            // its own end or start at the joining point.
                            for (int i = 1; i < bestAvailableTimeItems.Count; i++)
                            {
                                AvailableTimeClass prev = bestAvailableTimeItems.ElementAt(i - 1);
                                AvailableTimeClass curr = bestAvailableTimeItems.ElementAt(i);
                                if ((prev.ScheduleInfoType == curr.ScheduleInfoType) &&
                                    (DateTime.Compare(prev.EndTime, curr.StartTime) == 0) &&
                                    (DateTime.Compare(prev.EndDateForAvailability, prev.EndTime) == 0) && //availableendtime == endtime
                                    (DateTime.Compare(curr.StartDateForAvailability, curr.StartTime) == 0))//availablestarttime == starttime
                                {

                                    // These four branches decide the merged availability window.
                                    // When both slots are usable, it runs to curr's end. When only
                                    // prev is usable, prev's availability end is kept. When only
                                    // curr is usable, prev takes curr's whole window and becomes
                                    // usable. When neither is usable, both ends simply extend.
                                    if (prev.UseForAvailability)
                                    {
                                        if (curr.UseForAvailability)
                                        {
                                            prev.EndTime = curr.EndTime; //available ve start-end times
                                            prev.EndDateForAvailability = curr.EndDateForAvailability;

                                        }
                                        else
                                        {
                                            // Saved and written back after EndTime changes, so
                                            // prev's availability end keeps its value whatever the
                                            // EndTime setter does.
                                            DateTime os = prev.EndDateForAvailability;
                                            prev.EndTime = curr.EndTime; //available ve start-end times
                                            prev.EndDateForAvailability = os;
                                        }
                                    }
                                    else
                                    {
                                        if (curr.UseForAvailability)
                                        {
                                            prev.StartDateForAvailability = curr.StartDateForAvailability;
                                            prev.UseForAvailability = true;
                                            prev.EndTime = curr.EndTime; //available ve start-end times
                                            prev.EndDateForAvailability = curr.EndDateForAvailability;
                                        }
                                        else
                                        {
                                            prev.EndTime = curr.EndTime;
                                            prev.EndDateForAvailability = curr.EndDateForAvailability;
                                        }
                                    }

                                    // After merging, curr is removed and i steps back, so the
                                    // widened prev is tested against the item that slid into
                                    // position i. This lets a run of three touching slots collapse
                                    // into one.
                                    prev.Quantity = prev.Quantity + curr.Quantity;
                                    bestAvailableTimeItems.RemoveAt(i);
                                    i--;
                                    prev.usedCandidates.AddRange(curr.usedCandidates);
                                }
                            }
                        }
                        break;
                    case TMachineType.mtOven:
                        for (int i = 0; i < bestAvailableTimeItems.Count; i++)
                        {
                            AvailableTimeClass avtTmp = bestAvailableTimeItems.ElementAt(i);
                            // For ovens, slots are merged by batch rather than by adjacency: slots
                            // of the same type with the same start and end are parallel loads, so
                            // each slot absorbs the quantity of the others. Items ahead of i can
                            // be removed, and the loop re-reads Count each time, so index i stays
                            // valid.
                            foreach (AvailableTimeClass tmpAvt in bestAvailableTimeItems.Where(x => x != avtTmp && x.ContinuedJobScheduleInfo == avtTmp.ContinuedJobScheduleInfo && x.ScheduleInfoType == avtTmp.ScheduleInfoType && x.StartTime == avtTmp.StartTime && x.EndTime == avtTmp.EndTime).ToList())
                            {
                                avtTmp.Quantity = avtTmp.Quantity + tmpAvt.Quantity;
                                // EndTime already matches here, since only slots with the same
                                // EndTime are picked, so the quantity sum is the effective change.
                                avtTmp.EndTime = tmpAvt.EndTime;
                                bestAvailableTimeItems.Remove(tmpAvt);
                            }
                        }
                        break;
                    // Boilers use the same batch rule as ovens. Slots sharing
                    // ContinuedJobScheduleInfo, type, start and end fold their quantities into the
                    // first of them in list order.
                    case TMachineType.mtBoiler:
                        for (int i = 0; i < bestAvailableTimeItems.Count; i++)
                        {
                            AvailableTimeClass avtTmp = bestAvailableTimeItems.ElementAt(i);
                            foreach (AvailableTimeClass tmpAvt in bestAvailableTimeItems.Where(x => x != avtTmp && x.ContinuedJobScheduleInfo == avtTmp.ContinuedJobScheduleInfo && x.ScheduleInfoType == avtTmp.ScheduleInfoType && x.StartTime == avtTmp.StartTime && x.EndTime == avtTmp.EndTime).ToList())
                            {
                                avtTmp.Quantity = avtTmp.Quantity + tmpAvt.Quantity;
                                avtTmp.EndTime = tmpAvt.EndTime;
                                bestAvailableTimeItems.Remove(tmpAvt);
                            }
                        }
                        break;
                    default:
                        // Default rule: neighbours of the same type where prev ends exactly when
                        // curr starts are joined. For example, 08:00-10:00 qty 5 and 10:00-12:00
                        // qty 3 become 08:00-12:00 qty 8, and curr's usedCandidates are added to
                        // prev's. Stepping i back keeps checking the grown slot against its new
                        // neighbour.
                        for (int i = 1; i < bestAvailableTimeItems.Count; i++)
                        {
                            AvailableTimeClass prev = bestAvailableTimeItems.ElementAt(i - 1);
                            AvailableTimeClass curr = bestAvailableTimeItems.ElementAt(i);
                            if ((prev.ScheduleInfoType == curr.ScheduleInfoType) &&
                                (DateTime.Compare(prev.EndTime, curr.StartTime) == 0))
                            {
                                prev.Quantity = prev.Quantity + curr.Quantity;
                                prev.EndTime = curr.EndTime;
                                bestAvailableTimeItems.RemoveAt(i);
                                i--;
                                prev.usedCandidates.AddRange(curr.usedCandidates);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("Yanyana planlanan iş parçacıklarının birleştirilmesi işleminde hata", "ReArrangeAvailableTimes", ex);
            }
            finally
            {
                Utility.ProfilerStop("ReArrangeAvailableTimes");
            }
        }

        /// <summary>
        /// For each robot machine, builds every group of candidates that can run together under one
        /// of its product sets. Each group is linked both ways: the group lists its candidates and
        /// each candidate lists the group. Within a set, every detail contributes all ways to pick
        /// ProductionQuantity matching candidates, and the groups are the cross product across
        /// details. Non-robot machines, null sets and null detail lists are skipped.
        /// </summary>
        internal static void PrepareRobotProductGroup(List<Machine> machineList, Dictionary<string, Job> jobList)
        {
            try
            {
                Utility.ProfilerStart("PrepareRobotProductGroup", false);
                foreach (Machine mac in machineList)
                {
                    if (mac.SampleMachine.Type == TMachineType.mtRobot)
                    {
                        IRobotProductSetList robotProductSetList = mac.SampleMachine.RobotProductSetList;

                        if (robotProductSetList != null)
                        {
                            int robotProdSetCount = robotProductSetList.RobotProductSetCount;
                            for (int i = 0; i < robotProdSetCount; i++)
                            {
                                IRobotProductSet tmpRs = robotProductSetList.GetRobotProductSet(i);
                                if (tmpRs != null)
                                {
                                    IRobotProductSetDetailList tmpRsdList = tmpRs.RobotProductSetDetailList;
                                    if (tmpRsdList != null)
                                    {
                                        int rsCount = tmpRsdList.RobotProductSetCount;
                                        // Partial groups built from the details handled so far;
                                        // each detail replaces them with the extended
                                        // combinations.
                                        var rpgListList = new List<List<OperationProdResourceMachineInfo>>();
                                        for (int k = 0; k < rsCount; k++)
                                        {
                                            IRobotProductSetDetail tmpRsd = tmpRsdList.GetRobotProductSetDetail(k);
                                            if (tmpRsd != null)
                                            {
                                                var newLoD = new List<List<OperationProdResourceMachineInfo>>();
                                                // Takes all k-subsets of this machine's candidates
                                                // whose active product matches the detail, with k
                                                // from the detail's ProductionQuantity. Fewer
                                                // matches than k, or a k of zero, give no subsets.
                                                var tmpLoT = Combinations2(mac.OperationProdResourceMachineInfos.Where(x => CheckMacthed(tmpRs, tmpRsd, x.Operation.ActiveProduct)).ToList(), Convert.ToInt32(tmpRsd.ProductionQuantity));
                                                foreach (object item in tmpLoT)
                                                {
                                                    var tmpLo = ((IEnumerable)item).Cast<OperationProdResourceMachineInfo>().ToList();
                                                    // Cross product with the earlier details. For
                                                    // example, one detail with {a1,a2,a3} and k=2 and a
                                                    // next detail with {b1,b2} and k=1 give three pairs
                                                    // times two singles, which is six groups of three.
                                                    // The first detail seeds the list directly.
                                                    if (rpgListList.Count > 0)
                                                    {
                                                        foreach (var ooo in rpgListList)
                                                        {
                                                            var tmpLo2 = new List<OperationProdResourceMachineInfo>();
                                                            tmpLo2.AddRange(ooo);
                                                            tmpLo2.AddRange(tmpLo);
                                                            newLoD.Add(tmpLo2);
                                                        }
                                                    }
                                                    else
                                                        newLoD.Add(tmpLo);
                                                }
                                                rpgListList.Clear();
                                                rpgListList.AddRange(newLoD);
                                                // A detail with no subsets empties the list, so the
                                                // set yields no group at all and the remaining
                                                // details are not tried. A null detail is passed
                                                // over without changing the list.
                                                if (rpgListList.Count == 0)
                                                    break;
                                            }
                                        }
                                        // Each finished combination becomes a RobotProductGroup
                                        // tied to the set. A candidate that appears in several
                                        // combinations ends up in several groups.
                                        foreach (var tmpRpgList in rpgListList)
                                        {
                                            RobotProductGroup rpg = new RobotProductGroup(tmpRs);
                                            foreach (OperationProdResourceMachineInfo oprm in tmpRpgList)
                                            {
                                                rpg.OprmiList.Add(oprm);
                                                oprm.RobotProductGroupList.Add(rpg);
                                            }
                                            mac.RobotProductGroupList.Add(rpg);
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
                throw new Netsis.Schedule.BaseAlgorithmException("Robot tipli makinelerin eş zamanlı iş setlerinin bulunması işleminde hata", "PrepareRobotProductGroup", ex);
            }
            finally
            {
                Utility.ProfilerStop("PrepareRobotProductGroup");
            }
        }

        /// <summary>
        /// The set's GroupingOption picks which product attribute is compared with the detail's
        /// ProductValue. Grouping by product also requires the config code to match, while any
        /// unlisted option compares the product code alone.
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

        #region Combination
        /// <summary>
        /// Advances num to the next k-subset of 0..n-1 in lexicographic order and returns true. It
        /// returns false, leaving num unchanged, when num is already the last subset or k is not
        /// positive. Slot r can hold at most n-k+r. The rightmost slot below its limit is raised,
        /// and every slot to its right is reset to follow it by one. For n=4 and k=2, [0,3] becomes
        /// [1,2], and [2,3] returns false.
        /// </summary>
        private static bool NextCombination(IList<int> num, int n, int k)
        {
            bool finished, done;
            finished = done = false;
            if (k > 0)
            {
                int r = k - 1;
                while (!finished && !done)
                {
                    if (num[r] < n - 1 - (k - 1) + r)
                    {
                        num[r]++;
                        if (r < k - 1)
                        {
                            for (int s = r + 1; s < k; s++)
                            {
                                num[s] = num[s - 1] + 1;
                            }
                        }
                        done = true;
                    }
                    finished = (r == 0);
                    r--;
                }
            }
            else
            {
                return false;
            }
            return done;
        }
        /// <summary>
        /// Wraps one item as a one-element sequence so Combinations2 can chain the chosen elements
        /// with Concat.
        /// </summary>
        private static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }
        /// <summary>
        /// Lazily yields each k-element combination of elements, in lexicographic order of
        /// positions, as a non-generic IEnumerable whose items are IEnumerable&lt;T&gt;. Three
        /// elements with k=2 give positions (0,1), (0,2) and (1,2). A k of zero, or a k larger than
        /// the element count, yields nothing.
        /// </summary>
        private static IEnumerable Combinations2<T>(IEnumerable<T> elements, int k)
        {
            int elementsCount = elements.Count();
            // The indices start at 0..k-1 with the last slot one lower, so that NextCombination's
            // first call bumps it and the first subset is (0,1,...,k-1).
            int[] k_combIndices = new int[k];
            for (int i = 0; i < k; i++)
                k_combIndices[i] = i < k - 1 ? i : i - 1;
            while (NextCombination(k_combIndices, elementsCount, k))
            {
                IEnumerable<T> combinations = null;
                foreach (var index in k_combIndices)
                {
                    // ElementAt runs while the combination is built, so each yielded sequence
                    // holds its own elements. It is not affected when NextCombination later
                    // changes k_combIndices.
                    combinations = combinations == null ? elements.ElementAt(index).Yield() : combinations.Concat(elements.ElementAt(index).Yield());
                }
                yield return combinations;
            }
        }




        #endregion


        /// <summary>
        /// While Profiler is null, profiling is off and both wrappers do nothing. Each profiling
        /// method in this file calls Start inside try and Stop in finally with the same
        /// description. This keeps entries balanced even when an exception is wrapped and rethrown.
        /// </summary>
        public static void ProfilerStart(string pDesc, bool pCalcMemo = false)
        {
            if (Profiler != null)
            {
                Profiler.Start(pDesc, pCalcMemo);
            }
        }
        public static void ProfilerStop(string pDesc)
        {
            if (Profiler != null)
            {
                Profiler.Stop(pDesc);
            }
        }


        public static Netsis.Schedule.NetProfiler Profiler;
        public static Machine FirstAvailableMachine;
        /// <summary>
        /// Parses by name ignoring case, so "alscript" matches alScript. An unknown name makes
        /// Enum.Parse throw ArgumentException. Enum.Parse also accepts a numeric string even when
        /// no member has that value.
        /// </summary>
        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        /// <summary>
        /// Appends one parsed sort type, and the call order becomes the list order. Only the exact
        /// text "NONE" is skipped; other casings go on to ParseEnum. No duplicate check is made,
        /// and a parse failure surfaces as ScheduleOptionAddGetException.
        /// </summary>
        public static void AddToAlgorithmSortTypeList(string psortTypeAsString)
        {
            try
            {
                if (psortTypeAsString != "NONE")
                {
                    AlgorithmSortTypeList.Add(Utility.ParseEnum<TAlgorithmSortType>(psortTypeAsString));
                }
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.ScheduleOptionAddGetException("AddToAlgorithmSortTypeList", ex);
            }
        }

        /// <summary>
        /// Takes selectedOprmi, or the first candidate after sorting, and schedules it on
        /// firstAvailableMachine through
        /// InnerPrepareOrderSelectAndScheduleOperationProdResourceMachineInfo, returning whether
        /// that succeeded. On robot machines it instead tries to schedule a whole RobotProductGroup
        /// of the chosen candidate. If no group qualifies, it falls back to the single candidate.
        /// Exceptions are wrapped with the machine code in the message.
        /// </summary>
        public static bool prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(Dictionary<string, Job> JobList, List<Machine> MachineList
                , Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine
                , List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, bool isFixedJobScheduling, Dictionary<string, List<Machine>> InlineMachineDic, OperationProdResourceMachineInfo selectedOprmi = null)
        {
            bool isok = false;
            try
            {
                Utility.ProfilerStart("prepareOrderSelectAndScheduleOperationProdResourceMachineInfo", false);
                OperationProdResourceMachineInfo oprmi_selected_ = null; ;
                if (selectedOprmi == null)
                {
                    // With no candidate given, the caller's list is sorted in place as a side
                    // effect of choosing.
                    oprmi_selected_ = SortOperationProdResourceMachineInfoListAndGetFirst(OperationProdResourceMachineInfoList);
                }
                else
                {
                    oprmi_selected_ = selectedOprmi;
                }


                bool okPartial = false;
                // Only the SampleMachine type decides between the single-candidate path and the
                // group path.
                if (firstAvailableMachine.SampleMachine.Type != TMachineType.mtRobot)
                {
                    isok = InnerPrepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList
                        , PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OperationProdResourceMachineInfoList, isFixedJobScheduling, InlineMachineDic, oprmi_selected_, ref okPartial, null);
                }
                else
                {
                    bool ok = true;
                    // A group qualifies only if none of its members is scheduled, each member has
                    // its prerequisites done, and none has a MinStartTime later than the machine's
                    // available time. The second OrderByDescending re-sorts the whole sequence,
                    // and LINQ ordering is stable, so member count only breaks ties. Group A (3
                    // members, total 10) loses to B (2 members, total 12). With equal totals, the
                    // larger group wins.
                    var group = oprmi_selected_.RobotProductGroupList.Where(x => x.OprmiList.Any(y => y.Operation.IsScheduled) == false)
                       .Where(x => x.OprmiList.Any(y => y.isPreRequirementDone == false) == false)
                       .Where(o => o.OprmiList.Any(m => m.MinStartTime > firstAvailableMachine.availableTime) == false)
                       .OrderByDescending(p => p.OprmiList.Count).OrderByDescending(p => p.OprmiList.Sum(o => o.OperationItem.QuantityToSchedule))
                       .FirstOrDefault();

                    if (group != null)
                    {
                        int i = 0;
                        bool fisrtTime = true;
                        while (true)
                        {
                            OperationProdResourceMachineInfo oprmi = group.OprmiList[i];
                            // Each pass schedules at most one unit per member: a remaining 5 gives
                            // 1, and a remaining 0.4 gives 0.4.
                            oprmi.ProductionOperationQuantity = Math.Min(1, oprmi.OperationItem.QuantityToSchedule - oprmi.ScheduledQuantity);
                            ok = InnerPrepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList
                               , PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OperationProdResourceMachineInfoList, isFixedJobScheduling, InlineMachineDic, oprmi, ref okPartial, null);
                            // A failing member stops the whole group and the method returns false.
                            // Members already scheduled earlier in the pass are not undone here.
                            if (!ok)
                            {
                                isok = false;
                                break;
                            }
                            else
                            {
                                if (i + 1 < group.OprmiList.Count)
                                {
                                    i++;
                                    continue;
                                }
                                else
                                {
                                    // After the last member, okPartial decides whether another
                                    // round starts from the first member. It is not cleared
                                    // between members, so a true set by any member's inner call
                                    // triggers the repeat. CacheSetuptimeControl runs once, before
                                    // the first repeat only.
                                    if (okPartial)
                                    {
                                        okPartial = false;
                                        i = 0;

                                        if (fisrtTime)
                                        {
                                            fisrtTime = false;
                                            CacheSetuptimeControl();
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        break;
                                    }

                                }
                            }
                        }
                        // Runs after every successful group, including one that finished in a
                        // single pass where CacheSetuptimeControl was not called.
                        if (ok)
                        {
                            ResetSetuptimeControlFromCache();
                        }
                        isok = ok;
                    }
                    else
                    {
                        isok = InnerPrepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList
                       , PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OperationProdResourceMachineInfoList, isFixedJobScheduling, InlineMachineDic, oprmi_selected_, ref okPartial, null);
                    }

                }
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("En uygun makine olarak seçilen " + firstAvailableMachine.SampleMachine.MachineInfo.Code +
                    " makinesi üzerinde yapılabilecek işlerin sıralanıp, bir işin seçilip, çizelgelenmesi ve gerekli güncelleme işlemlerinin yapılması sırasında hata", "prepareOrderSelectAndScheduleOperationProdResourceMachineInfo", ex);
            }
            finally
            {
                Utility.ProfilerStop("prepareOrderSelectAndScheduleOperationProdResourceMachineInfo");
            }
            return isok;
        }

        /// <summary>
        /// Sorts the caller's list in place with BaseCustomComparer over AlgorithmSortTypeList and
        /// returns the first item, or null for an empty list. When alScript is among the sort
        /// types, the items tied with the first on every other criterion are passed to the sort
        /// script, which picks the winner. List.Sort is not stable, so items the comparer rates
        /// equal may come out in any order.
        /// </summary>
        public static OperationProdResourceMachineInfo SortOperationProdResourceMachineInfoListAndGetFirst(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                Utility.ProfilerStart("SortOperationProdResourceMachineInfoListAndGetFirst", false);
                OperationProdResourceMachineInfo _oprmi_ = null;
                OperationProdResourceMachineInfoList.Sort(new BaseCustomComparer(AlgorithmSortTypeList));
                if (AlgorithmSortTypeList.Contains(TAlgorithmSortType.alScript))
                {
                    // An empty list reaches First() inside GetSameOrdersOnTop and throws, and that
                    // is rethrown as BaseAlgorithmException. A single tied item is returned
                    // without running the script.
                    List<OperationProdResourceMachineInfo> tmpScriptCandidates = GetSameOrdersOnTop(OperationProdResourceMachineInfoList);
                    if (tmpScriptCandidates.Count > 1)
                    {
                        ISortScriptObjectList ssol = ScheduleData.SortScriptObjectList;
                        ssol.ClearList();
                        foreach (OperationProdResourceMachineInfo item in tmpScriptCandidates)
                        {
                            // These script fields need the candidate's prerequisites, usages and
                            // properties computed first, so that work is done whenever the script
                            // text names any of them. The flag records that the work has been
                            // done.
                            if (ScheduleData.SortScript.Contains(".SetupTime") || ScheduleData.SortScript.Contains(".RemainingTime") || ScheduleData.SortScript.Contains(".Tardiness"))
                            {
                                item.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                item.PrepareProperties(false);
                                item.IsCheckedPreRequrimentsFoundCandidateJobUsageAndAvailableTimes = true;

                            }
                            // The current ssol.SortScriptCount is passed as the item's position.
                            // The winner is later mapped back into tmpScriptCandidates by
                            // OrginalListIndex, so the two have to line up.
                            ScheduleData.AddSortScriptObject(item.Job.JobItem.ProductionOrder.Number, item.Operation.Code, item.Operation.OperationNo, item.MachineItem.Machine.Code,
                                ssol.SortScriptCount, item.SetupTimeAsMilliSecond, item.RemainingHours, item.TardinessAsHour, item.Job.ProductionOrder.Priority, item.RunTimeAsMilliSecond, item.Operation.RemainingUnScheduledOperationCount);
                        }
                        ScheduleData.RunAlgorithmSortScript(ssol);
                        // After the script runs, the first object in the script object list names
                        // the winner through its OrginalListIndex.
                        ISortScriptObject ssO = ScheduleData.SortScriptObjectList.GetSortScriptObject(0);
                        _oprmi_ = tmpScriptCandidates.ElementAt(ssO.OrginalListIndex);


                    }
                    else
                    {
                        _oprmi_ = tmpScriptCandidates.FirstOrDefault();
                    }
                }
                else
                {
                    _oprmi_ = OperationProdResourceMachineInfoList.FirstOrDefault();
                }
                return _oprmi_;
            }
            catch (Exception ex)
            {
                throw new Netsis.Schedule.BaseAlgorithmException("Alternatif işlerin sıralanması ve ilk işin seçilmesi sırasında hata", "SortOperationProdResourceMachineInfoListAndGetFirst", ex);
            }
            finally
            {
                Utility.ProfilerStop("SortOperationProdResourceMachineInfoListAndGetFirst");
            }
        }


        /// <summary>
        /// Returns every item whose values match the first item's on each non-script criterion,
        /// scanning the whole list rather than stopping at the first difference. First() throws on
        /// an empty list, and a null first item returns the list unchanged.
        /// </summary>
        private static List<OperationProdResourceMachineInfo> GetSameOrdersOnTop(List<OperationProdResourceMachineInfo> pOperationProdResourceMachineInfoList)
        {
            List<OperationProdResourceMachineInfo> _oprmiList = new List<OperationProdResourceMachineInfo>();
            OperationProdResourceMachineInfo tmpFirst = pOperationProdResourceMachineInfoList.First();
            if (tmpFirst != null)
            {
                return pOperationProdResourceMachineInfoList.Where(x => HasSameSortValues(x, tmpFirst)).ToList();
            }
            return pOperationProdResourceMachineInfoList;
        }

        /// <summary>
        /// Returns true when x and tmpFirst compare equal on each sort type except alScript, which
        /// always counts as equal. Value lists are compared element by element through IComparable
        /// until a difference appears or the shorter list ends, so [5, "A"] against [5] counts as
        /// equal. A value that does not implement IComparable raises InvalidCastException.
        /// </summary>
        private static bool HasSameSortValues(OperationProdResourceMachineInfo x, OperationProdResourceMachineInfo tmpFirst)
        {
            var tmpLnk = true;
            foreach (TAlgorithmSortType item in Utility.AlgorithmSortTypeList)
            {
                // Reset for each sort type, so an equal result on one type never hides a
                // difference found on another. tmpLnk stays false once any type differs.
                var tmpLng = 0;
                if (item != TAlgorithmSortType.alScript)
                {
                    var cnt = 0;
                    var xVal = x.GetAlgorithmSortValueList(item);
                    var tmpVal = tmpFirst.GetAlgorithmSortValueList(item);
                    while (tmpLng == 0 && xVal.Count > cnt && tmpVal.Count > cnt)
                    {
                        tmpLng = ((IComparable)xVal[cnt]).CompareTo(((IComparable)tmpVal[cnt]));
                        cnt++;
                    }
                }

                tmpLnk = tmpLnk && tmpLng == 0;
            }
            return tmpLnk;
        }

    }
}
