/*
 * Picks the machine whose ready work can start earliest and collects the
 * operation-resource-machine entries it can run next. The main method loops. Each pass first
 * chooses the earliest non-parked machines that have prerequisite-done work, or brings parked
 * machines back in. It then gathers each chosen machine's startable entries within a delivery-date
 * window. A machine with nothing startable is parked in the caller's dictionary with a later time.
 * When entries are found, a priority and robot-aware ranking decides which machine wins. Machine
 * availableTime values and the parked dictionary are changed in place, so callers see those
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Returns null when no machine has prerequisite-done work, or when parking leaves nothing
        /// to choose; the ref list then ends empty. When selectMultiMachine is true, the list keeps
        /// entries for every machine tied in the last pass, not only the chosen one.
        /// </summary>
        public static Machine FindFirstAvailableMachine(List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, ref List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, bool selectMultiMachine = false)
        {
            try
            {

                // Every start is matched by the stop in the finally block, so timing is recorded
                // even when an exception is thrown.
                ProfilerStart("FindFirstAvailableMachine");
                List<Machine> firstAvailableMachineList = null;
                bool FoundOperationProdResourceMachineInfo = false;
                // Each pass either finds entries or moves machines into or out of the parked
                // dictionary, so a later pass sees a different set of machines.
                do
                {
                    // Cleared on every pass so entries gathered for machines in an earlier pass do
                    // not stay in the result.
                    OperationProdResourceMachineInfoList.Clear();
                    // False means no machine in MachineList has any prerequisite-done entry, so
                    // nothing can be scheduled and the loop ends.
                    if (SelectPreReqDoneAndNotInPassiveMachines(MachineList, PassiveMachineAndNewAvailabledatetimeDic, out firstAvailableMachineList) == false)
                        break;
                    // An empty list with a true result means every machine with ready work is
                    // parked.
                    if (firstAvailableMachineList.Count == 0)
                    {
                        if (PassiveMachineAndNewAvailabledatetimeDic.Count > 0)
                        {
                            // Only parked machines that still hold prerequisite-done work are
                            // worth bringing back.
                            Dictionary<Machine, DateTime> prereqDonePassiveMachinesDic = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Key.OperationProdResourceMachineInfos.Exists(y => y.isPreRequirementDone)).ToDictionary(x => x.Key, x => x.Value);
                            if (prereqDonePassiveMachinesDic.Values.Count > 0)
                            {
                                // Keeps only the parked machines with the earliest new time. With
                                // parked times of 09:00, 09:00 and 11:00, the two 09:00 machines
                                // come back first.
                                DateTime minAvtOfPassiveMachines = prereqDonePassiveMachinesDic.Values.Select(x => x).Min();
                                prereqDonePassiveMachinesDic = prereqDonePassiveMachinesDic.Where(x => x.Value == minAvtOfPassiveMachines).ToDictionary(x => x.Key, x => x.Value);
                            }
                            if (prereqDonePassiveMachinesDic.Count <= 0)
                                break;
                            else
                                foreach (var item in prereqDonePassiveMachinesDic)
                                {
                                    // Restoring the time and unparking makes these machines
                                    // selectable on the next pass. The current list stays empty,
                                    // so this pass finds nothing and the loop repeats.
                                    item.Key.availableTime = item.Value;
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(item.Key);
                                }
                        }
                        else  //!! makinalarının hiçbirinde preqDone iş kalmadı
                        {
                            // With nothing parked, each machine's time is moved forward to the
                            // earliest MinStartTime among its ready entries, so the selection can
                            // be run again against those times.
                            foreach (var item in MachineList)
                                if (item.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone))
                                    item.availableTime = item.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone == true).Min(x => x.MinStartTime);

                            //tekrar kontrol et
                            if (SelectPreReqDoneAndNotInPassiveMachines(MachineList, PassiveMachineAndNewAvailabledatetimeDic, out firstAvailableMachineList) == false)
                                break;
                            if (firstAvailableMachineList.Count == 0)
                                break;
                        }
                    }
                    else  //normal olmalı
                    {
                        // Every machine in the list shares this time, because the selection keeps
                        // only ties on the minimum availableTime.
                        DateTime firstAvailableMachineAvailableTime = firstAvailableMachineList.First().availableTime;

                        Dictionary<Machine, DateTime> PassiveMachinesGTAvt = null;
                        #region passive machine kontrol
                        // A parked machine that becomes free strictly before the current earliest
                        // time takes priority over the machines just selected.
                        if (PassiveMachineAndNewAvailabledatetimeDic.Any(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value < firstAvailableMachineAvailableTime))
                        {
                            #region O an uygun olan makinalarda maliyeti düşük olan varsa ondan baslayalım   




                            // Uses <= T rather than < T, so parked machines that become free
                            // exactly at T are also brought back. The replaced list can then hold
                            // machines with different times.
                            PassiveMachinesGTAvt = PassiveMachineAndNewAvailabledatetimeDic.Where(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value <= firstAvailableMachineAvailableTime).ToDictionary(x => x.Key, x => x.Value);
                            // Clearing drops the non-parked machines chosen at T; they stay
                            // selectable on a later pass.
                            firstAvailableMachineList.Clear();
                            foreach (var item in PassiveMachinesGTAvt)
                            {
                                item.Key.availableTime = item.Value;
                                PassiveMachineAndNewAvailabledatetimeDic.Remove(item.Key);
                            }
                            firstAvailableMachineList.AddRange(PassiveMachinesGTAvt.Keys);
                            #endregion
                        }
                        else
                        {
                            // With no earlier parked machine, parked machines that become free
                            // exactly at T join the current tie instead of replacing it.
                            PassiveMachinesGTAvt = PassiveMachineAndNewAvailabledatetimeDic.Where(m => m.Key.OperationProdResourceMachineInfos.Exists(x => x.isPreRequirementDone) && m.Value == firstAvailableMachineAvailableTime).ToDictionary(x => x.Key, x => x.Value);
                            if (PassiveMachinesGTAvt.Count > 0)
                            {
                                foreach (var item in PassiveMachinesGTAvt)
                                {
                                    item.Key.availableTime = item.Value;
                                    PassiveMachineAndNewAvailabledatetimeDic.Remove(item.Key);
                                }
                                firstAvailableMachineList.AddRange(PassiveMachinesGTAvt.Keys);
                            }
                        }
                        #endregion
                    }

                    // Each machine is checked only for entries that can start at or before its own
                    // availableTime.
                    foreach (Machine firstAvailableMachine in firstAvailableMachineList)
                    {
                        try
                        {
                            // An entry qualifies only if its prerequisites are done and its
                            // MinStartTime is at or before the machine's availableTime.
                            List<OperationProdResourceMachineInfo> FirstAvailableMachineOprmiList = firstAvailableMachine.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone == true && x.MinStartTime <= firstAvailableMachine.availableTime).ToList();
                            int oprmiCount = FirstAvailableMachineOprmiList.Count;
                            if (oprmiCount > 0)
                            {
                                //bu makinenin müsait olduğu, aynı anda başlayabilecek, prereq done ve job delivery time arası RangeDayCount gün ile active olan operasyonları bulalım
                                DateTime minDeliveryDate = FirstAvailableMachineOprmiList.Min(x => x.Job.ProductionOrder.Clc_DeliveryDate);
                                // Keeps entries whose delivery date is within RangeDayCount days
                                // of the earliest one. With the earliest due on day 10 and
                                // RangeDayCount 3, entries due up to day 13 stay.
                                FirstAvailableMachineOprmiList = FirstAvailableMachineOprmiList.Where(x => x.Job.ProductionOrder.Clc_DeliveryDate <= minDeliveryDate.AddDays(RangeDayCount)).ToList();
                                //şimdi üzerindeki kaynakların izinli zamanlarını çekelim ve makine ile ortak zaman bulalım  
                                #region Find machine target job's resources availableTimeList
                                FindCandidateJobUsageAndAvailableTimesAndPrepareProperties(ref FirstAvailableMachineOprmiList, firstAvailableMachine);
                                #endregion
                                // Recounted after the setup preparation, which may throw but does
                                // not visibly remove entries.
                                oprmiCount = FirstAvailableMachineOprmiList.Count;
                                if (oprmiCount > 0)
                                {
                                    //daha sonra sıralama işlemi yapılacak
                                    FoundOperationProdResourceMachineInfo = true;
                                    OperationProdResourceMachineInfoList.AddRange(FirstAvailableMachineOprmiList);
                                }
                            }
                            // The code match stops a machine from being parked twice. The
                            // dictionary's Add would throw on a duplicate key.
                            if (oprmiCount == 0 && !PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(x => x.code == firstAvailableMachine.code))
                            {
                                // A machine selected here always holds prerequisite-done work, so
                                // this Min has at least one entry to work on. For example, if the
                                // machine is free at 08:00 and its earliest ready entry starts at
                                // 10:00, it is parked at 10:00.
                                DateTime temp = firstAvailableMachine.OperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone == true).Min(x => x.MinStartTime);
                                // Moves the parked time to the start of the machine's next
                                // available slot after that point, when such a slot exists.
                                var ara = firstAvailableMachine.AvailableTimeList.GetNextAvailableTimeAfterTime(temp);
                                if (ara != null)
                                    temp = ara.StartTime;

                                PassiveMachineAndNewAvailabledatetimeDic.Add(firstAvailableMachine, temp);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Adds the machine code to errors for one machine; the outer catch
                            // wraps the error again.
                            throw new BaseAlgorithmException(firstAvailableMachine.SampleMachine.MachineInfo.Code + " makinesinin üzerindeki işlere en erken ne zaman başlayabileceğinin belirlenmesinde hata", "FindFirstAvailableMachine", ex);
                        }

                    }
                } while (FoundOperationProdResourceMachineInfo == false);

                //burada paraller olanlar seçilmiş olup, bunların aralarından sıralama yapacağız
                Machine machine = null;
                // Entries can only be present here if the loop ended with Found set; other break
                // paths leave the list empty.
                if (OperationProdResourceMachineInfoList.Count > 0)
                {
                    //paralel olanlar sıralanıyor, en üstte utility algorithm sırasına göre bulunanı makineye ekliyoruz.
                    string firstAvailableMacCode = OrderListAndSelectFirstAvailableMachineCode(OperationProdResourceMachineInfoList);
                    // Looks up the winner among the machines of the final pass. If the ranking
                    // returned "0", this finds nothing unless a machine has that code.
                    machine = firstAvailableMachineList.FirstOrDefault(x => x.code == firstAvailableMacCode);

                    // paralellerden sadece birini bulabilmek için daha sonra tekrar hesaplama yapmamak için (performans)
                    if (!selectMultiMachine)
                    {
                        // Narrows the ref list to the winner's entries, so the caller gets only
                        // what applies to the returned machine.
                        OperationProdResourceMachineInfoList = OperationProdResourceMachineInfoList.Where(x => x.MachineItem.Machine.Code == firstAvailableMacCode).ToList();
                    }
                }

                return machine;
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
        /// Always sets the out list, to empty when nothing qualifies. Parked machines are matched
        /// by code, not by reference.
        /// </summary>
        private static bool SelectPreReqDoneAndNotInPassiveMachines(List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, out List<Machine> firstAvailableMachineList)
        {
            firstAvailableMachineList = new List<Machine>();

            //pasife gönderilmeyenler arasından
            List<Machine> filteredMachinesNotPassive = MachineList.Where(x => !PassiveMachineAndNewAvailabledatetimeDic.Keys.Any(pssv => pssv.code == x.code)).ToList();
            // This test covers the whole MachineList, parked machines included, so true can still
            // come with an empty list.
            if (MachineList.Exists(x => x.OperationProdResourceMachineInfos.Exists(ozz => ozz.isPreRequirementDone)))
            {
                //pasife gönderilmemiş işi olan linelerin daki preReqDone olan işlerinden
                filteredMachinesNotPassive = filteredMachinesNotPassive.Where(x => x.OperationProdResourceMachineInfos.Exists(ozz => ozz.isPreRequirementDone)).ToList();
                if (filteredMachinesNotPassive.Count > 0)
                {
                    //en erken availableTime olan machinelerin linelerindeki hazırlık zamanı done olan işlerin, hazırlık zamanı done olan işlerin en erken availableTime olanlarlarının listesini getirelim.
                    DateTime firstAvtOfMachines = filteredMachinesNotPassive.Min(x => x.availableTime);
                    firstAvailableMachineList = filteredMachinesNotPassive.Where(x => x.availableTime == firstAvtOfMachines).ToList();
                }
                else
                {
                    // Sets availableTime on the parked machines with the earliest new time, but
                    // leaves them parked. The caller's empty-list branch decides when to unpark
                    // them.
                    if (PassiveMachineAndNewAvailabledatetimeDic.Values.Count > 0)
                    {
                        DateTime firstAvtPassiveMachine = PassiveMachineAndNewAvailabledatetimeDic.Values.Min(x => x);//pasifteki en erken new availabledatetime

                        //bütün passifteki makinaları bu si en erken  yapıyoruz ki ilk girenler çizelgelensin en erken devam etsin.
                        List<Machine> allPassiveMachineList = PassiveMachineAndNewAvailabledatetimeDic.Where(x => x.Value == firstAvtPassiveMachine).Select(x => x.Key).ToList();
                        foreach (var item in allPassiveMachineList)
                            item.availableTime = firstAvtPassiveMachine;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ranks the entries in two stages and passes the survivors to
        /// SortOperationProdResourceMachineInfoListAndGetFirst.
        /// </summary>
        private static string OrderListAndSelectFirstAvailableMachineCode(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                ProfilerStart("OrderListAndSelectFirstAvailableMachineCode");
                // Keeps one entry per operation, the one with the lowest GetPriorityOrderValue
                // within its group. Those are then split into non-robot and robot groups, and one
                // entry is kept from each. So at most two candidates reach the final sort.
                OperationProdResourceMachineInfo firstAvailableMachineAndOpResourceInfo = SortOperationProdResourceMachineInfoListAndGetFirst(OperationProdResourceMachineInfoList
                    .GroupBy(c => c.Operation).ToList().Select(grp => new { FirstOprmi = grp.OrderBy(x => x.GetPriorityOrderValue(grp)).FirstOrDefault() }).ToList().Select(x => x.FirstOprmi).ToList()
                    .GroupBy(c => GetGroupByForRobotOrNot(c)).ToList().Select(grp => new { FirstOprmi = GetRobotWithLargestProductGroupOrFirst(grp) }).ToList().Select(x => x.FirstOprmi).ToList());                        //findingFirstMachinePriority kısmındaki bütün kriterlere göre sıradaki operasyon-kaynak Oprmi nesnesi.

                // Returns "0" when the sort yields no entry.
                return firstAvailableMachineAndOpResourceInfo == null ? "0" : firstAvailableMachineAndOpResourceInfo.MachineItem.Machine.Code;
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

        /// <summary>
        /// Returns 0 for non-robot machines and 1 for robots. These are the keys used to split
        /// candidates.
        /// </summary>
        private static int GetGroupByForRobotOrNot(OperationProdResourceMachineInfo c)
        {
            if (c.MachineItem.Machine.Type != TMachineType.mtRobot)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// For a robot group, picks the robot whose largest product group holds the most entries.
        /// If robot A has groups of 2 and 5 and robot B has one group of 4, A wins with 5. A
        /// non-robot group, or a group where no robot has product groups, falls back to its first
        /// entry.
        /// </summary>
        private static OperationProdResourceMachineInfo GetRobotWithLargestProductGroupOrFirst(IGrouping<int, OperationProdResourceMachineInfo> grp)
        {
            var firstIt = grp.Where(x => x.MachineItem.Machine.Type == TMachineType.mtRobot && x.RobotProductGroupList.Count > 0).OrderByDescending(x => x.RobotProductGroupList.Max(y => y.OprmiList.Count())).FirstOrDefault();
            if (firstIt == null)
                firstIt = grp.FirstOrDefault();

            return firstIt;
        }

        /// <summary>
        /// Works only when a setup-based sort is configured; otherwise the list and its entries are
        /// left unchanged.
        /// </summary>
        private static void FindCandidateJobUsageAndAvailableTimesAndPrepareProperties(ref List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, Machine firstAvailableMachine)
        {
            try
            {
                if (AlgorithmSortTypeList.Contains(TAlgorithmSortType.alMINSETUP) || AlgorithmSortTypeList.Contains(TAlgorithmSortType.alMAXSETUP))
                {
                    foreach (OperationProdResourceMachineInfo oprmi in OperationProdResourceMachineInfoList)
                    {
                        // Finds the first time at or after MinStartTime when the machine and all
                        // its production resources are free for setup.
                        AvailableTimeClass newMinStartTime = oprmi.IntersectAvailableTimeOfMachineAndProdResources(oprmi.MinStartTime, TScheduleInfoType.sitSetupTime);
                        if (newMinStartTime != null)
                        {
                            oprmi.MinStartTimeForMachineAvailablity.UpdateValue(newMinStartTime.StartTime);
                            // The total setup is the attached time plus the detached time, and the
                            // detached time is added only when it is positive.
                            double setUpAsMiliSecond = oprmi.CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttAttached, oprmi.MinStartTime);
                            double t2 = oprmi.CalculateSetupTimeAsMilliSeconds(false, TSetupTimeType.sttDetached, oprmi.MinStartTime);
                            if (t2 > 0)
                                setUpAsMiliSecond += t2;
                            oprmi.SetupTimeAsMilliSecond = setUpAsMiliSecond;
                        }
                        else
                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");
                    }
                }
            }
            catch (Exception ex)
            {
                // This also wraps the exception thrown just above when no common free time exists.
                // In that case the caller sees both messages.
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenebilecek olan işlerin makine ve kaynaklarının uygunluk zamanına göre nasıl yerleşeceği ve yerleştikten sonraki tamamlanma zamanı,  gecikme gibi özelliklerinin bulunması işleminde hata", "FindCandidateJobUsageAndAvailableTimesAndPrepareProperties", ex);
            }
        }
    }
}
