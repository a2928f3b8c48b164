/*
 * Part of a scheduling record that pairs an operation with one machine and its production
 * resources. The lot methods work out how much the job can produce from the pre-requirement lots
 * ready at a base time; they move that time forward by ref when the lots are not ready, and they
 * fill dictionaries owned by the caller. AfterUnSchedule undoes what a placement did to the
 * machine, to other records and to resources, and it restores the times logged through
 * AddToUpdatedCanProducibleTogetherOprmiDic. The other members are checks used while placing:
 * resource lifetime, employee/mould working sets, full automation, a cached produce-together rule,
 * the cause of a fixed-job delay, and the machine priority value.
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
        /// <summary>
        /// Finds, for every pre-requirement, the unused lots that have ended by BaseTime and
        /// returns the smallest quantity producible from any one pre-requirement's summed lots.
        /// When a pre-requirement has no ready lot yet, BaseTime is pushed to the machine's next
        /// available time and the whole scan restarts, so the caller gets back a later BaseTime
        /// that all the pre-requirements can meet.
        /// </summary>
        private double GetProducibleQuantityOfLotValuesAndPrepareDic(IOperation activeJobOperation, IMachine activeJobOperationMachine, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, ref DateTime BaseTime, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqNearestCanjobUsageItemListDic)
        {
            try
            {
                // The output dictionary is rebuilt from scratch on every call and on every
                // restart, so entries from an earlier BaseTime never mix with the current one.
                preReqNearestCanjobUsageItemListDic.Clear();
                for (int i = 0; i < preReqCandidaJobUsageDic.Count; i++)
                {
                    // ElementAt walks the dictionary by index so that the outer loop can be
                    // restarted by resetting i. This relies on the key order staying fixed, which
                    // it does because the dictionary is not changed inside the loop.
                    PreRequirementInfo k = preReqCandidaJobUsageDic.Keys.ElementAt(i);
                    List<CandidateUsageClass> canJobUsageList = preReqCandidaJobUsageDic.Values.ElementAt(i);

                    for (int j = 0; j < canJobUsageList.Count; j++)
                    {
                        CandidateUsageClass candidateJobUsage = canJobUsageList[j];

                        // Only lots that have finished by BaseTime can be consumed. Used lots are
                        // skipped and never counted toward the sum.
                        if (candidateJobUsage.EndDate <= BaseTime)
                        {
                            if (!candidateJobUsage.Used)
                            {
                                if (preReqNearestCanjobUsageItemListDic.ContainsKey(k))
                                {
                                    preReqNearestCanjobUsageItemListDic[k].Add(candidateJobUsage);
                                }
                                else
                                {
                                    List<CandidateUsageClass> mlist = new List<CandidateUsageClass>();
                                    mlist.Add(candidateJobUsage);
                                    preReqNearestCanjobUsageItemListDic.Add(k, mlist);
                                }
                            }
                        }
                        else
                        {
                            // A lot that is not finished forces a time shift only if this
                            // pre-requirement has no ready lot yet. Once one is collected, later
                            // unfinished lots of the same key are ignored and scanning continues.
                            if (!preReqNearestCanjobUsageItemListDic.ContainsKey(k))
                            {
                                // The extra second makes GetNextAvailableTimeAfterTime look
                                // strictly past the current BaseTime, so each restart advances
                                // instead of returning the same window.
                                BaseTime = BaseTime.AddSeconds(1);
                                IAvailableTimeList availableTimes = activeJobOperationMachine.AvailableTimes;
                                if (availableTimes != null)
                                {
                                    IAvailableTime availableTime = null;
                                    try
                                    {
                                        availableTime = availableTimes.GetNextAvailableTimeAfterTime(BaseTime);
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code + " makinesi için " + BaseTime.ToString() + " zamanından sonraki uygun zamanın bulunması işleminde hata", "GetProducibleQuantityOfLotValuesAndPrepareDic", ex);
                                    }
                                    // If no later window exists, BaseTime keeps only the
                                    // one-second step and the scan repeats from that time.
                                    if (availableTime != null)
                                    {
                                        BaseTime = availableTime.StartTime;
                                    }
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(activeJobOperationMachine.MachineInfo.Code + " makinesinin uygun zamanlar listesinin bulunması işleminde hata", "GetProducibleQuantityOfLotValuesAndPrepareDic");
                                }
                                // Setting i to -1 and breaking lets the outer loop's i++ start
                                // again at key 0 under the new BaseTime, after the partial results
                                // are dropped.
                                preReqNearestCanjobUsageItemListDic.Clear();
                                i = -1;
                                break;
                            }
                        }
                    }
                }
                double producibleQuantity = 0;
                // When nothing was collected, for example with an empty input dictionary, the
                // result is 0. Example: key A has ready lots of 5 and 3, and is a job
                // pre-requirement with unit 2, which gives 16; key B has 10 of a non-job
                // pre-requirement. The minimum is 10.
                if (preReqNearestCanjobUsageItemListDic.Count > 0)
                {
                    producibleQuantity = preReqNearestCanjobUsageItemListDic.Min(x => HowManyCanProduced(activeJobOperation, x.Key, x.Value.Sum(y => y.RemainingQuantity)));
                }
                return producibleQuantity;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(BaseTime.ToString() + " tarihinde çizelgelenebilecek işlerin hangi ön ihtiyaçlardan karşılanacağının bulunması sırasında hata", "GetProducibleQuantityOfLotValuesAndPrepareDic", ex);
            }
        }
        /// <summary>
        /// Chooses one lot per pre-requirement and returns the smallest producible quantity among
        /// them. Lots already chosen in preReqNearestCanjobUsageItemDic are reused, so repeated
        /// calls keep their picks. New picks may move BaseTime by ref, which then affects the keys
        /// scanned after them.
        /// </summary>
        private double GetProducibleQuantityOfLotValues(IOperation activeJobOperation, Dictionary<PreRequirementInfo, List<CandidateUsageClass>> preReqCandidaJobUsageDic, ref DateTime BaseTime, Dictionary<PreRequirementInfo, CandidateUsageClass> preReqNearestCanjobUsageItemDic)
        {
            try
            {
                // A large starting value for the running minimum. If the input dictionary is
                // empty, this value itself is returned.
                double minOrderQuantity = 100000000;
                //Min üretim adedini prereq return ediyor
                foreach (var preReqJobUsageItem in preReqCandidaJobUsageDic)
                {
                    CandidateUsageClass candidateJobUsage;
                    if (preReqNearestCanjobUsageItemDic.ContainsKey(preReqJobUsageItem.Key))
                    {
                        candidateJobUsage = preReqNearestCanjobUsageItemDic[preReqJobUsageItem.Key];
                    }
                    else
                    {
                        if (preReqJobUsageItem.Value.Count > 0)
                        {
                            // GetNearestLotValue may set BaseTime to the end of a future lot when
                            // no lot is ready, and the picked lot is cached under its key.
                            candidateJobUsage = GetNearestLotValue(preReqJobUsageItem.Value, ref BaseTime);
                            if (candidateJobUsage != null)
                            {
                                preReqNearestCanjobUsageItemDic.Add(preReqJobUsageItem.Key, candidateJobUsage);
                            }
                            else
                            {
                                // Both throws here are caught by the outer handler and rewrapped
                                // with this method's general message.
                                throw new BaseAlgorithmException("İşin '" + preReqJobUsageItem.Key.PreReq.Product.Code + "' önihtiyacını karşılayabileceği bir iş parçacığı bulunamdı", "GetProducibleQuantityOfLotValues");
                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException("İşin '" + preReqJobUsageItem.Key.PreReq.Product.Code + "' önihtiyacını karşılayabileceği iş parçacıkları listesi boş olduğundan herhangi bir uygun parça bulunamdı", "GetProducibleQuantityOfLotValues");
                        }
                    }
                    // Unlike the Prepare variant, only the single chosen lot's RemainingQuantity
                    // counts, not the sum of all ready lots.
                    double producibleQuantity = HowManyCanProduced(activeJobOperation, preReqJobUsageItem.Key, candidateJobUsage.RemainingQuantity);

                    // The running minimum is replaced when CompareValue returns 1 for the pair
                    // (current minimum, new quantity).
                    if (Utils.CompareValue(minOrderQuantity, producibleQuantity) == 1)
                    {
                        minOrderQuantity = producibleQuantity;
                    }
                }
                return minOrderQuantity;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("İşin önihtiyaclarını karşılayabileceği en uygun iş parçacıklarının bulunması işleminde hata", "GetProducibleQuantityOfLotValues", ex);
            }
        }
        /// <summary>
        /// Turns a lot quantity into producible output. For job-type pre-requirements it multiplies
        /// by UnitPreRequirementQuantity, so 40 with unit 0.5 gives 20; every other type passes the
        /// quantity through unchanged.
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
        /// Picks a lot for BaseTime from a list expected to be sorted by EndDate ascending.
        /// Starting at the BinarySearch index and moving forward, it keeps the last unused lot that
        /// has ended by BaseTime. If none has ended, it takes the first unused future lot and moves
        /// BaseTime to that lot's EndDate.
        /// </summary>
        private static CandidateUsageClass GetNearestLotValue(List<CandidateUsageClass> list, ref DateTime BaseTime)
        {
            CandidateUsageClass result = null;
            // Marks that a ready lot was found, so the first later, unfinished lot ends the scan
            // without replacing it.
            bool returned = false;
            int binaries = 0;
            // The list must not be empty, because the backward pass below reads list[binaries].
            // The only caller checks Count > 0 first.
            binaries = BinarySearch(list, BaseTime);

            for (int i = binaries; i < list.Count; i++)
            {
                CandidateUsageClass candidateJobUsage = list[i];
                if (!candidateJobUsage.Used)
                {
                    if (candidateJobUsage.EndDate <= BaseTime)
                    {
                        result = candidateJobUsage;
                        returned = true;
                    }
                    else
                    {
                        if (returned)
                        {
                            break;
                        }
                        else
                        {
                            result = candidateJobUsage;
                            BaseTime = result.EndDate;
                            break;
                        }
                    }
                }
            }
            // If every lot from the start index onward is used, the scan runs backward. There it
            // keeps overwriting with each earlier ready lot, so it ends on the lowest-index unused
            // one. Example: EndDates 08:00, 09:00 and 10:00 (used) with BaseTime 10:00 give start
            // index 2; the backward pass lands on 08:00.
            if (result == null)
            {
                for (int i = binaries; i >= 0; i--)
                {
                    CandidateUsageClass candidateJobUsage = list[i];
                    if (!candidateJobUsage.Used)
                    {
                        if (candidateJobUsage.EndDate <= BaseTime)
                        {
                            result = candidateJobUsage;
                            returned = true;
                        }
                        else
                        {
                            if (returned)
                            {
                                break;
                            }
                            else
                            {
                                result = candidateJobUsage;
                                BaseTime = result.EndDate;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Binary search over EndDate with num as the exclusive low bound and num2 as the exclusive
        /// high bound. It returns the index of an exact EndDate match, or else the last index whose
        /// EndDate is before BaseTime, clamped to 0. Example: EndDates 08, 09 and 11 with BaseTime
        /// 10 probe index 1 (low becomes 1), then index 2 (high becomes 2), and return 1.
        /// </summary>
        private static int BinarySearch(List<CandidateUsageClass> list, DateTime BaseTime)
        {
            int num, num2, num3, result;
            DateTime endDate;
            CandidateUsageClass candidateUsage = null;
            result = 0;
            // An empty list returns 0.
            if (list.Count > 0)
            {
                num = -1;
                num2 = list.Count;
                while (num < num2 - 1)
                {
                    num3 = (num + num2) / 2;
                    if (num3 > -1 && num3 < list.Count)
                    {
                        candidateUsage = list[num3];
                        if (candidateUsage != null)
                        {
                            endDate = candidateUsage.EndDate;
                            if (BaseTime < endDate)
                            {
                                num2 = num3;
                            }
                            else
                            {
                                // On an exact match the search stops at once. With duplicate
                                // EndDates this may be any of the equal entries.
                                if (BaseTime == endDate) return num3;
                                num = num3;
                            }
                        }
                        else
                        {
                            // A null entry stops the search and the method falls back to scanning
                            // from index 0.
                            result = 0; break;
                        }
                        result = Math.Max(0, num);
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reverses the side effects of placing this record once its operation is taken off the
        /// machine. MachineList is used to reach every record on every machine that shares a
        /// released resource. The final CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes
        /// call recomputes this record's own pre-requirement and time data after the other updates.
        /// </summary>
        public void AfterUnSchedule(List<Machine> MachineList)
        {
            try
            {
                // The record goes back into the machine's candidate list only when the whole
                // operation is no longer scheduled.
                if (!this.Operation.IsScheduled)
                {
                    AvailableMachine.OperationProdResourceMachineInfos.Add(this);
                    if (OperationItem.isFixed)
                    {
                        //Kaldırılan oprmi fixli ve belki de erteleme bilgisi var.
                        RemoveFixedJobDelayedInfo();

                        // For a fixed operation, each sibling record whose machine is in the fix
                        // list is put back into that machine's fixed candidate list, so it can be
                        // placed again as fixed.
                        foreach (OperationProdResourceMachineInfo oprmi in OperationItem.siblingOprmiList)
                        {
                            if (OperationItem.FixMachineCodeList.Contains(oprmi.AvailableMachine.code))
                            {
                                oprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Add(oprmi);
                            }
                        }

                    }
                }
                // Removal from the scheduled list happens whether or not the operation is still
                // scheduled elsewhere.
                AvailableMachine.ScheduledOperationProdResourceMachineInfos.Remove(this);
                // Puts back the produce-together start times that this placement had raised on
                // other records, before those records are considered again.
                RestoreUpdatedminStartTimeForCanProducibleTogether();

                AvailableMachine.RemoveBoilerStartEndDatesList(this);
                // The machine's next free moment is reset to the start of the window after this
                // job's former start. A null window would throw here, and the handler below
                // rewraps it.
                AvailableMachine.availableTime = AvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(ScheduledStartTime).StartTime;

                //Kaldırılan işin tüketmiş olduğu kaynakları diğer makinaların operasyon prodResource machine info
                // class'ındaki minStartTimeForProdResourcesAvailablity değerlerini güncelle
                foreach (ProdResourceClass prc in ProdResourceItems)
                {
                    // A resource is released to others only if enough of it is free over the
                    // vacated interval to cover this job's required count.
                    if (prc.ProdResource.HowManyAvailableBetween(ScheduledStartTime, CompletionTime) >= prc.RequiredProdResourceCount)
                    {
                        IAvailableTime at = prc.ProdResource.AvailableTimesForQuantity(1).GetNextAvailableTimeAfterTime(ScheduledStartTime);

                        string prodResCode = prc.ProdResourceCode;
                        foreach (Machine m in MachineList)
                        {
                            // Every record on every machine that uses the same resource code gets
                            // the resource's next single-unit availability as its resource-based
                            // start time. ToList takes a copy, so the loop does not run over a
                            // live query.
                            foreach (OperationProdResourceMachineInfo oprmi in (m.OperationProdResourceMachineInfos.Where(x => x.ProdResourceItems.Exists(pr => pr.ProdResourceCode == prodResCode)).ToList()))
                            {
                                oprmi.MinStartTimeForProdResourcesAvailablity.UpdateValue(at.StartTime, true);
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
        /// Writes back to each affected record the old produce-together start time that was logged
        /// when this record was placed.
        /// </summary>
        private void RestoreUpdatedminStartTimeForCanProducibleTogether()
        {
            foreach (OperationProdResourceMachineInfo item in UpdatedCanProducibleTogetherOprmiDic.Keys)
            {
                item.MinStartTimeForCanProducibleTogether.UpdateValue(UpdatedCanProducibleTogetherOprmiDic[item], true);
            }
        }
        internal void AddToUpdatedCanProducibleTogetherOprmiDic(OperationProdResourceMachineInfo tmpOprmi, DateTime oldMinStarTimeForCanProducibleTogether)
        {
            // Only the first old value per record is kept. Later updates from the same placement
            // then cannot overwrite it, and the restore returns to the time from before that
            // placement.
            if (!this.UpdatedCanProducibleTogetherOprmiDic.ContainsKey(tmpOprmi))
            {
                this.UpdatedCanProducibleTogetherOprmiDic.Add(tmpOprmi, oldMinStarTimeForCanProducibleTogether);
            }
        }
        /// <summary>
        /// Empties the log of raised start times, so a later AfterUnSchedule restores nothing for
        /// earlier entries.
        /// </summary>
        internal void ClearCanProducibleTogetherOprmiDic()
        {
            this.UpdatedCanProducibleTogetherOprmiDic.Clear();
        }

        /// <summary>
        /// Checks whether the resources with a lifetime can last for this job's whole quantity.
        /// Needed life is LifetimeConsumption times ProductionOperationQuantity: for example, 0.5 ×
        /// 200 = 100 against a remaining 80 returns false. Employees and resources without a
        /// lifetime are never checked.
        /// </summary>
        public bool CheckProdResourcesRemainingLifetimeEnoughToSchedule(string specifiedPrcCode = "")
        {
            try
            {
                Utility.ProfilerStart("CheckProdResourcesRemainingLifetimeEnoughToSchedule", false);
                // An empty code checks all resources of this record. A code that matches none of
                // them returns true.
                if (specifiedPrcCode == "")
                {
                    foreach (ProdResourceClass prc in ProdResourceItems)
                    {
                        if (prc.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && prc.ProdResource.ProductionResourceInfo.HasLifetime)
                        {
                            double lifetimeConsumption = prc.LifetimeConsumption * ProductionOperationQuantity;

                            if (prc.ProdResource.RemainingLifetime() < lifetimeConsumption)
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    ProdResourceClass prc = ProdResourceItems.FirstOrDefault(x => x.ProdResourceCode == specifiedPrcCode);

                    if (prc != null && prc.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && prc.ProdResource.ProductionResourceInfo.HasLifetime)
                    {
                        double lifetimeConsumption = prc.LifetimeConsumption * ProductionOperationQuantity;

                        if (prc.ProdResource.RemainingLifetime() < lifetimeConsumption)
                        {
                            return false;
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
                // The profiler is stopped in finally, so it pairs with ProfilerStart even on early
                // returns and throws.
                Utility.ProfilerStop("CheckProdResourcesRemainingLifetimeEnoughToSchedule");
            }
        }

        /// <summary>
        /// Builds the candidate employee working sets for this machine, once for each mould
        /// resource. With no moulds it uses "-1" as the mould code and an empty group code, so the
        /// employee lookup still runs once.
        /// </summary>
        public void FindRoboticGroup(Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> pTableParamDic)
        {
            try
            {
                Utility.ProfilerStart("FindRoboticGroup", false);

                if (MouldAsProdResourceItems.Count > 0)
                {
                    foreach (ProdResourceClass prc in MouldAsProdResourceItems)
                    {
                        FindRoboticGroupOfProdResource(pTableParamDic, prc.ProdResourceCode, prc.ProdResource.ProductionResourceInfo.GroupCode);
                    }
                }
                else
                {
                    FindRoboticGroupOfProdResource(pTableParamDic, "-1", "");
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Personel-Makine eşleşmelerinin bulunması sırasında hata" + GetExceptionDescription(), "FindRoboticGroup", ex);
            }
            finally
            {
                Utility.ProfilerStop("FindRoboticGroup");
            }
        }
        /// <summary>
        /// For each employee resource, reads the candidate working sets for this machine and the
        /// given mould. The parsed lists are cached in the shared pTableParamDic under a key made
        /// of the employee code, machine code and mould code, so other records reuse them. The
        /// lists are then appended into this record's RoboticGroupValueList under [employee
        /// code][mould code].
        /// </summary>
        private void FindRoboticGroupOfProdResource(Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> pTableParamDic, string pProdResourceCode, string pProdResourceGroupCode)
        {
            foreach (ProdResourceClass prc in EmployeeAsProdResourceItems)
            {
                IProdResource prcASEmln = prc.ProdResource;
                if (prcASEmln != null)
                {
                    {
                        //key can be Unique regarding these values : pProdResourceCode, prc.ProdResourceCode, MachineItem.Machine.Code

                        string key = Utility.GetTableParamDicKey(prc.ProdResourceCode, MachineItem.Machine.Code, pProdResourceCode);
                        if (!pTableParamDic.ContainsKey(key))
                        {
                            // A null result caches nothing, so the same key will be queried again
                            // on a later call.
                            string getPersonelGroupValues = prcASEmln.GetCandidateEmployeesSimultaneouslyWorkingSets(MachineItem.Machine.Code, MachineItem.Machine.GroupCode, pProdResourceCode, pProdResourceGroupCode);

                            if (getPersonelGroupValues != null)
                            {
                                // The text is a comma-separated list of name=number pairs, for
                                // example "A=1,B=2", which becomes two sets. A pair without '=' or
                                // with a non-numeric number throws, and FindRoboticGroup rewraps
                                // the error.
                                List<string> returnedTableParamValues = getPersonelGroupValues.Split(',').ToList();

                                List<CandidateEmployeesSimultaneouslyWorkingSet> valueList = new List<CandidateEmployeesSimultaneouslyWorkingSet>();

                                foreach (string s in returnedTableParamValues)
                                {
                                    string[] values = s.Split('=');
                                    CandidateEmployeesSimultaneouslyWorkingSet v = new CandidateEmployeesSimultaneouslyWorkingSet(values[0], Int32.Parse(values[1]));
                                    valueList.Add(v);
                                }
                                List<CandidateEmployeesSimultaneouslyWorkingSet> setValues = valueList.ToList();

                                // The cache holds its own copy of the parsed list, separate from
                                // the lists merged below.
                                pTableParamDic.Add(key, setValues);

                                if (!this.RoboticGroupValueList.ContainsKey(prc.ProdResourceCode))
                                {
                                    Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> dicRoboticValue = new Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>();

                                    List<CandidateEmployeesSimultaneouslyWorkingSet> sValues = new List<CandidateEmployeesSimultaneouslyWorkingSet>();
                                    dicRoboticValue.Add(pProdResourceCode, sValues);
                                    // Values are appended, not replaced. Calling again for the
                                    // same employee and mould adds the sets a second time.
                                    sValues.AddRange(valueList);

                                    this.RoboticGroupValueList.Add(prc.ProdResourceCode, dicRoboticValue);
                                }
                                else
                                {
                                    Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> dicRoboticValue = this.RoboticGroupValueList[prc.ProdResourceCode];
                                    if (dicRoboticValue.ContainsKey(pProdResourceCode))
                                    {
                                        dicRoboticValue[pProdResourceCode].AddRange(valueList);
                                    }
                                    else
                                    {
                                        List<CandidateEmployeesSimultaneouslyWorkingSet> sValues = new List<CandidateEmployeesSimultaneouslyWorkingSet>();
                                        sValues.AddRange(valueList);
                                        dicRoboticValue.Add(pProdResourceCode, sValues);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // On a cache hit the cached list is copied before merging, so later
                            // appends to this record do not change the shared cache entry.
                            List<CandidateEmployeesSimultaneouslyWorkingSet> setValues = pTableParamDic[key].ToList();

                            if (!RoboticGroupValueList.ContainsKey(prc.ProdResourceCode))
                            {
                                Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> dicRoboticValue = new Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>();

                                List<CandidateEmployeesSimultaneouslyWorkingSet> sValues = new List<CandidateEmployeesSimultaneouslyWorkingSet>();
                                dicRoboticValue.Add(pProdResourceCode, sValues);
                                sValues.AddRange(setValues);

                                this.RoboticGroupValueList.Add(prc.ProdResourceCode, dicRoboticValue);
                            }
                            else
                            {
                                Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>> dicRoboticValue = this.RoboticGroupValueList[prc.ProdResourceCode];

                                if (dicRoboticValue.ContainsKey(pProdResourceCode))
                                {
                                    dicRoboticValue[pProdResourceCode].AddRange(setValues);
                                }
                                else
                                {
                                    List<CandidateEmployeesSimultaneouslyWorkingSet> sValues = new List<CandidateEmployeesSimultaneouslyWorkingSet>();
                                    sValues.AddRange(setValues);
                                    dicRoboticValue.Add(pProdResourceCode, sValues);
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets isFullOtomatic from the machine's check of each mould, stopping at the first mould
        /// that reports true. With no moulds the field keeps its previous value; otherwise it ends
        /// true only if some mould returned true.
        /// </summary>
        public void CheckFullOtomatic()
        {
            try
            {
                Utility.ProfilerStart("CheckFullOtomatic", false);
                foreach (ProdResourceClass prc in MouldAsProdResourceItems)
                {
                    isFullOtomatic = MachineItem.Machine.CheckOtomaticByProdResource(prc.ProdResourceCode);

                    if (isFullOtomatic == true)
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException(MachineItem.Machine.Description + " Makinesinin işçi kullanımı gerektirip gerektirmediğinin bulunması işleminde hata", "CheckFullOtomatic", ex);
            }
            finally
            {
                Utility.ProfilerStop("CheckFullOtomatic");
            }
        }

        /// <summary>
        /// Answers the produce-together rule for the other record's operation, machine, product and
        /// configuration, and caches the answer by those four values joined with "##".
        /// </summary>
        internal bool CanProducedTogether(OperationProdResourceMachineInfo tmpOprmi)
        {
            try
            {
                Utility.ProfilerStart("CanProducedTogether", false);
                bool status;

                string key = tmpOprmi.Operation.Code + "##" + tmpOprmi.MachineItem.Machine.Code + "##" + tmpOprmi.Job.Product.Code + "##" + tmpOprmi.Job.Product.ConfigCode;

                if (CanProducedTogetherDic.TryGetValue(key, out status))
                {
                    return status;
                }
                else
                {
                    // Machine codes are parsed as integers for the rule check. A non-numeric code
                    // throws FormatException, which is rewrapped below.
                    int machineCode = int.Parse(MachineItem.Machine.Code);
                    int otherMachineCode = int.Parse(tmpOprmi.MachineItem.Machine.Code);
                    status = Operation.CanProducedTogether(machineCode, tmpOprmi.Operation.Code, otherMachineCode, tmpOprmi.Job.Product.Code, tmpOprmi.Job.Product.ConfigCode);

                    // Interning the key lets equal keys built for many records share one string
                    // instance.
                    CanProducedTogetherDic.Add(string.Intern(key), status);
                    return status;
                }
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
        /// Sabit işin ertelenip ertelenmediği kontrol ediliyor ve erteleme nedeni kaydediliyor.
        /// </summary>
        public void CheckAddFixedJobDelayedInfo(bool pIsFixedJobScheduling, Machine firstAvailableMachine)
        {
            // Only runs during fixed-job scheduling. The fix dictionaries must hold the chosen
            // machine's code, or the indexer throws KeyNotFoundException.
            if (pIsFixedJobScheduling)
            {
                DateTime fixedStartTime = OperationItem.FixMachineStartTime[firstAvailableMachine.code];
                DateTime fixedOriginalStartTime = OperationItem.FixMachineOrginalStartTime[firstAvailableMachine.code];
                // A delay is recorded when the fixed start is earlier than the actual start, or
                // when the original fixed start is before the scheduling start date.
                if (fixedStartTime < this.StartTime || fixedOriginalStartTime < Utility.ScheduleData.StartDate)
                {
                    TFixedJobDelayReasonType cause = TFixedJobDelayReasonType.frtAlgorithmic;
                    // Causes are tried in order, and the first that explains the gap wins, with
                    // algorithmic as the fallback. Example: a fixed start of 08:00 with a
                    // pre-requirement minimum of 09:00 gives frtPreRequirement, provided the fixed
                    // start is later than the schedule start.
                    if (fixedStartTime <= Utility.ScheduleData.StartDate && fixedOriginalStartTime < Utility.ScheduleData.StartDate)
                    {
                        cause = TFixedJobDelayReasonType.frtSchedulingStartDate;
                        // For a start-date cause, the delay is reported from the original fixed
                        // time rather than the adjusted one.
                        fixedStartTime = OperationItem.FixMachineOrginalStartTime[firstAvailableMachine.code];
                    }
                    else if (fixedStartTime < MinStartTimeForPreRequirements.value)
                    {
                        cause = TFixedJobDelayReasonType.frtPreRequirement;
                    }
                    else if (Utility.AnyCanNotProducedTogetherRule && fixedStartTime < MinStartTimeForCanProducibleTogether.value)
                    {
                        cause = TFixedJobDelayReasonType.frtCanNotProducibleTogether;
                    }
                    else if (fixedStartTime < MinStartTimeForProdResourcesAvailablity.value)
                    {
                        cause = TFixedJobDelayReasonType.frtProdResourcesAvailablity;
                    }
                    else if (fixedStartTime < AvailableTimeItems.First().StartTime)
                    {
                        if (MachineItem.Machine.IsOnBreakAt(fixedStartTime))
                        {
                            cause = TFixedJobDelayReasonType.frtMachineShiftPlan;
                        }
                        else
                        {
                            cause = TFixedJobDelayReasonType.frtMachineSchedulePlan;
                        }
                    }

                    // The delay runs from the fixed start to the start of the first available time
                    // item. AvailableTimeItems must not be empty.
                    Operation.AddFixedJobDelayedInfo(fixedStartTime, AvailableTimeItems.First().StartTime, cause, "");
                }
            }
        }

        /// <summary>
        /// Ertelenmiş sabit işin erteleme bilgisi operasyondan kaldırılıyor
        /// </summary>
        public void RemoveFixedJobDelayedInfo()
        {
            Operation.RemoveFixedJobDelayedInfo();
        }

        /// <summary>
        /// Returns the sort value used to rank this machine within a group of records for one
        /// operation. The returned object holds values of different kinds depending on the mode.
        /// </summary>
        internal object GetPriorityOrderValue(IGrouping<IOperation, OperationProdResourceMachineInfo> grp)
        {
            IMachine machine = MachineItem.Machine;

            // If machines in the group use different selection modes, their values would not be
            // comparable. Every record then falls back to the machine's PriorityNumber.
            if (grp.Select(s => s.MachineItem.Machine.WorkCenter.MachineSelectionPriority).Distinct().Count() > 1)
            {
                return machine.PriorityNumber;
            }
            else
            {
                switch (machine.WorkCenter.MachineSelectionPriority)
                {
                    case TMachineSelectionPriority.mspPriorityDefOnMachine:
                        return machine.PriorityNumber;

                    case TMachineSelectionPriority.mspOldNew:
                        // Machine age in whole days since purchase, counted from today.
                        return (DateTime.Today - machine.MachineInfo.PurchasingDate).Days;

                    case TMachineSelectionPriority.mspShortLong:
                        return GetUnitRunTimeAsMilliSeconds();

                    case TMachineSelectionPriority.mspCost:
                        return machine.MachineInfo.UnitCost;

                    default:
                        return machine.PriorityNumber;
                }
            }
        }


        /// <summary>
        /// Run time per unit: for example, 60000 ms over 20 units gives 3000. A quantity that is
        /// not above zero within the epsilon returns 0, which avoids dividing by zero.
        /// </summary>
        private double GetUnitRunTimeAsMilliSeconds()
        {
            if (Utils.CompareValue(ProductionOperationQuantity, 0, Utils.cnsCompareEpsilonValue) == 1)
            {
                return RunTimeAsMilliSecond / ProductionOperationQuantity;
            }
            return 0;
        }
    }
}
