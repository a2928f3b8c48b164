using System;
using System.Collections.Generic;
using System.Linq;
using Netsis.Schedule;
using BaseAlgorithm;
using ScheduleDataModel;
using System.IO;

namespace Algorithm
{
    public partial class AlgorithmImplementation : BaseScheduleAlgorithm
    {
        /// <summary>
        /// Registers the options shown to the user; every key given here must match the name
        /// PrepareScheduleOptions reads back, because that method looks options up by these exact
        /// strings and falls back to its own defaults.
        /// </summary>
        protected override void GetScheduleOptions()
        {
            try
            {
                // Offers every EProdResourcePolicy member with prpMergedPairs preselected;
                // PrepareScheduleOptions later sets ProdResourceControl to true for any chosen
                // policy other than H.
                Utils.AddComboBoxToScheduleOptionList(ScheduleOptionList, "Kaynaklar", "Kaynak Kullanım Politikası", EProdResourcePolicy.prpMergedPairs.ToString(), Utils.GetValueAndTitlesOfEnums<EProdResourcePolicy>(), false);
                // Built by the private helper at the end of this class, because which
                // ESetupTimePolicy members are listed depends on a check of the option list
                // itself; E is preselected.
                AddSetuptimeCalculationPoliciesToScheduleOptionList(ScheduleOptionList, "HazirlikSuresi", "Hazırlık Süresi Hesaplama Politikası", ESetupTimePolicy.E.ToString());
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "StokBakiyeleriDikkateAlinsin", "Stok Bakiyeleri Dikkate Alınsın", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "IsemrindenOncelikOkunsun", "Öncelik İşemrinden Okunsun", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "SiparistenOncelikOkunsun", "Öncelik Siparişten Okunsun", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "PlanKayitlarindanOncelikOkunsun", "Öncelik Plan Kayıtlarından Okunsun", true);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "MRPTedarikPlaniDikkateAlinsin", "MRP Tedarik Planı Dikkate Alınsın", true);
                // Integer day count, default 0, stored as Utility.EarliestPlaningDayCount.
                Utils.AddTextEditToScheduleOptionList(ScheduleOptionList, TValueType.vtInteger, "EnErkenTeslimTarihi", "En Erken Planlama Tarihi İle Teslim Tarihi Farkı(Gün)", "0");
                // Stored inverted: ticking this box makes Utility.CheckPreReqQuantiy false.
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "DontCheckPreReqQuantiy", "Ön İhtiyaç Miktar Kontrolü Yapılmasın", false);
                Utils.AddCheckBoxToScheduleOptionList(ScheduleOptionList, "OmruBitenKaynaginBakimPlaniYapilsin", "Ömrü Biten Kaynakların Bakımı Planlansın", true);
                // Default of 7 days here matches the fallback of 7 used when the value is read
                // into Utility.RangeDayCount.
                Utils.AddTextEditToScheduleOptionList(ScheduleOptionList, TValueType.vtInteger, "DayRange", "Yürüyen Planlama Aralığı(Gün)", "7");
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the method name and the original exception as the
                // inner one, so the option list is either fully built or the run stops.
                throw new BaseAlgorithmException("Algoritma opsiyonlarını hazırlama işleminde hata", "GetScheduleOptions", ex);
            }
        }

        /// <summary>
        /// Order matters here: Utility must be linked first, options must be read before the lists
        /// are built, and the fuzzy tables are filled last because the priority table needs the
        /// finished machine list.
        /// </summary>
        protected override void DoBeforeExecuteAlgorithm()
        {
            try
            {
                // Every later Utility call, including the ProfilerStart just below, relies on
                // these two assignments, so they must stay first.
                Utility.ScheduleData = ScheduleData;
                Utility.Profiler = this.Profiler;
                Utility.Profiler.ItemDescriptionPrefix = "Enjeksiyon_";
                Utility.ProfilerStart("DoBeforeExecuteAlgorithm", true);
                bool FuzzyParametersEnabled = true;
                // Only the presence of the GENEL / DISABLE_DYNAMIC_FUZZY special parameter is
                // checked; its value is never read.
                if (ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("GENEL", "DISABLE_DYNAMIC_FUZZY") != null)
                {
                    FuzzyParametersEnabled = false;
                }
                if (FuzzyParametersEnabled)
                {
                    Utility.ProfilerStart("GenelAlgoritma", false);
                    // The general algorithm gets the same option list and the same ScheduleData
                    // object, so anything it writes into ScheduleData is seen by this algorithm;
                    // the data's standard deviations are then calculated and reset before this run
                    // builds its own lists.
                    BaseAlgorithm.AlgorithmImplementation genelAlgoritma = new BaseAlgorithm.AlgorithmImplementation();
                    (genelAlgoritma as BaseScheduleAlgorithm).ScheduleOptionList = this.ScheduleOptionList;
                    (genelAlgoritma as BaseScheduleAlgorithm).ScheduleData = this.ScheduleData;
                    (genelAlgoritma as BaseScheduleAlgorithm).ExecuteAlgorithm();
                    ScheduleData.CalculateStandartDeviationsAndReset();
                    Utility.ProfilerStop("GenelAlgoritma");
                }
                // Fresh collections for each run; DoAfterExecuteAlgorithm clears them again.
                JobList = new Dictionary<string, Job>();
                MachineList = new List<Machine>();
                InlineMachineDic = new Dictionary<string, List<Machine>>();
                PassiveMachineAndNewAvailabledatetimeDic = new Dictionary<Machine, DateTime>();

                // Runs before the lists are built so that the Utility policy flags are already set
                // when PrepareJobItemList and PrepareMachineList run.
                PrepareScheduleOptions();

                JobList = Utility.PrepareJobItemList(ScheduleData);
                // The machine list is built from the finished job list, and InlineMachineDic is
                // passed in for that call to use.
                MachineList = Utility.PrepareMachineList(ScheduleData, JobList, InlineMachineDic);
                // Started but unfinished records, robot product groups and production resources
                // are processed in this order, each step working on the job and machine lists
                // built above.
                Utility.ScheduleStartedAndNotFinishedUakRecordOperations(ScheduleData, JobList, MachineList);
                Utility.PrepareRobotProductGroup(MachineList, JobList);
                Utility.PrepareProdResourceList(JobList);

                int MaxPriorityFuzzyValue = 1;
                if (MachineList.Count > 0)
                {
                    // One above the highest candidate priority on any machine; for example, if the
                    // largest Priority found is 4, the value is 5, and the priority table below
                    // gets the ranges 0–1, 1–5 and 5 upward.
                    MaxPriorityFuzzyValue = MachineList.Max(x => x.OperationProdResourceMachineInfos.Max(y => y.Priority)) + 1;
                }
                // The four lists are registered in the dictionary before they are filled, so the
                // filling below reaches the dictionary through the same list objects.
                FuzzyParametersDic = new Dictionary<TFuzzyValueFor, List<FuzzyParameter>>();
                List<FuzzyParameter> FuzzyParametersForLessThanForSetupTime = new List<FuzzyParameter>();
                List<FuzzyParameter> FuzzyParametersForGreaterThanForTardiness = new List<FuzzyParameter>();
                List<FuzzyParameter> FuzzyParametersForLessThanForRemainingHours = new List<FuzzyParameter>();
                List<FuzzyParameter> FuzzyParametersForLessThanForPriority = new List<FuzzyParameter>();

                FuzzyParametersDic.Add(TFuzzyValueFor.fvfLessThanPriority, FuzzyParametersForLessThanForPriority);
                FuzzyParametersDic.Add(TFuzzyValueFor.fvfLessThanSetupTime, FuzzyParametersForLessThanForSetupTime);
                FuzzyParametersDic.Add(TFuzzyValueFor.fvfGreaterThanTardiness, FuzzyParametersForGreaterThanForTardiness);
                FuzzyParametersDic.Add(TFuzzyValueFor.fvfLessThanForRemainingHours, FuzzyParametersForLessThanForRemainingHours);


                if (FuzzyParametersEnabled)
                {
                    // Dynamic mode converts the ScheduleData point lists into range entries: setup
                    // time and remaining hours use the less-than shape, tardiness the greater-than
                    // shape; a null source list leaves its table empty.
                    PrepareFuzzyParameter(FuzzyParametersForLessThanForSetupTime, this.ScheduleData.SetupTimeFuzzyParameterList, false);
                    PrepareFuzzyParameter(FuzzyParametersForGreaterThanForTardiness, this.ScheduleData.TardinessFuzzyParameterList, true);
                    PrepareFuzzyParameter(FuzzyParametersForLessThanForRemainingHours, this.ScheduleData.RemainingHourFuzzyParameterList, false);
                }
                else
                {
                    // Fixed tables used when dynamic fuzzy is off; they have the same shape
                    // PrepareFuzzyParameter produces, so both modes feed CalculateFuzzyValues the
                    // same kind of entries.
                    FuzzyParameter fpItem;

                    // Setup-time ranges are chained: each entry's third argument equals the
                    // previous entry's first, and its fourth equals the previous entry's fifth
                    // (0–0, 0–120, 120–360, 360–600, 600 upward).
                    fpItem = new FuzzyParameter(1, 1, 1, 0, 0);
                    FuzzyParametersForLessThanForSetupTime.Add(fpItem);

                    fpItem = new FuzzyParameter(0.4, 0.4, 1, 0, 120);
                    FuzzyParametersForLessThanForSetupTime.Add(fpItem);

                    fpItem = new FuzzyParameter(0.1, 0.1, 0.4, 120, 360);
                    FuzzyParametersForLessThanForSetupTime.Add(fpItem);

                    fpItem = new FuzzyParameter(0, 0, 0.1, 360, 600);
                    FuzzyParametersForLessThanForSetupTime.Add(fpItem);

                    fpItem = new FuzzyParameter(0, 0, 0, 600, 1000000);
                    FuzzyParametersForLessThanForSetupTime.Add(fpItem);

                    // Tardiness runs in the greater-than order from the top range down: each
                    // entry's fifth argument equals the previous entry's fourth (80 upward, then
                    // 48–80, 24–48, 12–24, 0–12).
                    fpItem = new FuzzyParameter(1, 1, 1, 80, 1000000);
                    FuzzyParametersForGreaterThanForTardiness.Add(fpItem);

                    fpItem = new FuzzyParameter(0.8, 0.8, 1, 48, 80);
                    FuzzyParametersForGreaterThanForTardiness.Add(fpItem);

                    fpItem = new FuzzyParameter(0.5, 0.5, 0.8, 24, 48);
                    FuzzyParametersForGreaterThanForTardiness.Add(fpItem);

                    fpItem = new FuzzyParameter(0, 0, 0.5, 12, 24);
                    FuzzyParametersForGreaterThanForTardiness.Add(fpItem);

                    fpItem = new FuzzyParameter(0, 0, 0, 0, 12);
                    FuzzyParametersForGreaterThanForTardiness.Add(fpItem);

                    // Remaining hours use the same ascending chained layout as setup time, with
                    // ranges 0–0, 0–24, 24–72, 72–180 and 180 upward.
                    fpItem = new FuzzyParameter(1, 1, 1, 0, 0);
                    FuzzyParametersForLessThanForRemainingHours.Add(fpItem);

                    fpItem = new FuzzyParameter(0.7, 0.7, 1, 0, 24);
                    FuzzyParametersForLessThanForRemainingHours.Add(fpItem);

                    fpItem = new FuzzyParameter(0.5, 0.5, 0.7, 24, 72);
                    FuzzyParametersForLessThanForRemainingHours.Add(fpItem);

                    fpItem = new FuzzyParameter(0, 0, 0.5, 72, 180);
                    FuzzyParametersForLessThanForRemainingHours.Add(fpItem);

                    fpItem = new FuzzyParameter(0, 0, 0, 180, 1000000);
                    FuzzyParametersForLessThanForRemainingHours.Add(fpItem);
                }

                // The priority table is built in both modes, from MaxPriorityFuzzyValue computed
                // above.
                FuzzyParameter fpItem1;

                fpItem1 = new FuzzyParameter(1, 1, 1, 0, 1);
                FuzzyParametersForLessThanForPriority.Add(fpItem1);

                fpItem1 = new FuzzyParameter(0, 0, 1, 1, MaxPriorityFuzzyValue);
                FuzzyParametersForLessThanForPriority.Add(fpItem1);

                fpItem1 = new FuzzyParameter(0, 0, 0, MaxPriorityFuzzyValue, 1000000);
                FuzzyParametersForLessThanForPriority.Add(fpItem1);
            }
            catch (Exception ex)
            {
                // Failures are wrapped with the method name; the finally block still stops the
                // profiler entry.
                throw new BaseAlgorithmException("Algoritma çalışması öncesi işlemlerde hata", "DoBeforeExecuteAlgorithm", ex);
            }
            finally
            {
                Utility.ProfilerStop("DoBeforeExecuteAlgorithm");
            }
        }

        /// <summary>
        /// Main loop: each pass picks the earliest available machine, first tries pinned work,
        /// otherwise filters and ranks free candidates, and either schedules one or moves all
        /// machine clocks forward.
        /// </summary>
        protected override void DoExecuteAlgorithm()
        {
            Utility.ProfilerStart("DoExecuteAlgorithm", true);
            try
            {
                Machine firstAvailableMachine;
                List<OperationProdResourceMachineInfo> AvailableOprmiList = new List<OperationProdResourceMachineInfo>();
                List<OperationProdResourceMachineInfo> newList = null;
                List<EmployeeUsage> EmployeeUsages = new List<EmployeeUsage>();
                OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem = null;
                List<TablePrm> TabloPrmList = new List<TablePrm>();
                // Candidate preprocessing runs once for all machines before the first pass.
                Utility.DoPreProcessOfOprmis(MachineList);


                // The loop ends when every job is scheduled, or earlier through the break below
                // when no machine can be found.
                while (Utility.ContainsUnScheduledJob(JobList))
                {
                    OperationProdResourceMachineInfoItem = null;
                    // AvailableOprmiList is passed by ref so the call can supply the candidate
                    // list that both the pinned and the free selection below work from; the
                    // machine is also published on Utility for later Utility calls.
                    firstAvailableMachine = Utility.FindFirstAvailableMachine(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref AvailableOprmiList, true);
                    Utility.FirstAvailableMachine = firstAvailableMachine;
                    if (firstAvailableMachine == null)
                    {
                        break;
                    }
                    // Pinned candidates are tried first; if any is scheduled, the free candidates
                    // are not considered in this pass and the loop starts again.
                    newList = AvailableOprmiList.Where(x => x.OperationItem.isFixed).ToList();
                    bool SchedulePinned = SchedulePinnedOperationProdResourceMachineInfo(JobList, newList, firstAvailableMachine, PassiveMachineAndNewAvailabledatetimeDic, EmployeeUsages);
                    if (!SchedulePinned)
                    {
                        newList = AvailableOprmiList.Where(x => !x.OperationItem.isFixed).ToList();
                        // When no non-fixed candidate is available, machine clocks are advanced
                        // to the next moment with a free worker and the loop starts again.
                        if (newList.Count == 0)
                        {
                            DateTime nextAvailableTime = CalculateNewAvailableTimeForWorkerNeeds(MachineList, firstAvailableMachine.availableTime, EmployeeUsages);
                            foreach (Machine m in MachineList)
                            {
                                if (m.availableTime < nextAvailableTime)
                                {
                                    m.availableTime = nextAvailableTime;
                                }
                            }
                            continue;
                        }
                        // Only machines holding at least one candidate with the earliest delivery
                        // date stay in play, but all candidates of those machines are kept; for
                        // example, if machine A has due dates 3rd and 5th and machine B only the
                        // 6th, both of A's candidates remain and B's are dropped.
                        DateTime minDueDateTime = newList.Min(x => x.Job.ProductionOrder.Clc_DeliveryDate);
                        Dictionary<string, List<OperationProdResourceMachineInfo>> nl = newList
                            .GroupBy(x => x.MachineItem.Machine.Code)
                            .ToDictionary(g => g.Key, g => g.ToList())
                            .Where(group => group.Value.Exists(x => x.Job.ProductionOrder.Clc_DeliveryDate == minDueDateTime))
                            .ToDictionary(g => g.Key, g => g.Value);

                        // newList is reused to collect the survivors of the per-machine filters.
                        newList.Clear();
                        foreach (List<OperationProdResourceMachineInfo> machineGroupList in nl.Values)
                        {
                            List<OperationProdResourceMachineInfo> frstOprPrmcList = machineGroupList;
                            foreach (OperationProdResourceMachineInfo oprmi in frstOprPrmcList)
                            {
                                // Both flags are evaluated at the first available machine's time,
                                // before the filters below read them.
                                oprmi.CheckProdResourceChangeAt(firstAvailableMachine.availableTime);
                                oprmi.CheckRuleViolationOfMaterialRotationAt(firstAvailableMachine.availableTime);
                            }
                            // Soft filters: a group is narrowed only when at least one candidate
                            // passes, so a machine whose candidates all need a resource change or
                            // all break the rotation rule keeps them all; resource change is
                            // filtered before rotation.
                            if (frstOprPrmcList.Exists(x => !x.prodResourceChange))
                            {
                                frstOprPrmcList = frstOprPrmcList.Where(x => !x.prodResourceChange).ToList();
                            }

                            if (frstOprPrmcList.Exists(x => !x.ruleViolationOfMaterialRotation))
                            {
                                frstOprPrmcList = frstOprPrmcList.Where(x => !x.ruleViolationOfMaterialRotation).ToList();
                            }
                            newList.AddRange(frstOprPrmcList);
                        }

                        // Available workers are counted at the machine's time for the filtered
                        // candidates; CalculateWorkerNeeds then sets each candidate's
                        // TotalWorkerNeeds, which the comparisons below rely on.
                        int AvailableWorkerCount = CalculateNumberOfAvailableWorkersOfOprimList(newList, firstAvailableMachine.availableTime, EmployeeUsages);
                        Utility.CalculateWorkerNeeds(newList, MachineList, EmployeeUsages);

                        // Candidates sharing a group key are evaluated as one sequence, which sets
                        // firstOfGroup, tardiness, remaining hours and fuzzy values for each
                        // group.
                        Dictionary<String, List<OperationProdResourceMachineInfo>> foundSeqVal = newList.GroupBy(p => p.GetProdOprProdResMakGroupKey()).ToDictionary(g => g.Key, g => g.ToList());
                        FindGroupsAvailableTimesAndFuzzyValues(foundSeqVal, FuzzyParametersDic);

                        // One representative per group, the first entry flagged firstOfGroup, is
                        // kept; the representatives are then regrouped by production order number.
                        Dictionary<String, List<OperationProdResourceMachineInfo>> seqList = foundSeqVal.Select(x => x.Value.Where(y => y.firstOfGroup).First())
                            .GroupBy(p => p.Job.ProductionOrder.Number)
                            .ToDictionary(g => g.Key, g => g.ToList());
                        newList.Clear();

                        foreach (KeyValuePair<string, List<OperationProdResourceMachineInfo>> keyPair in seqList)
                        {
                            // Within each production order: keep the least tardiness, prefer no
                            // rotation violation, keep the fewest worker needs, then prefer no
                            // resource change; only the worker-needs step always narrows.
                            List<OperationProdResourceMachineInfo> GreastTardiList = keyPair.Value;
                            double minTardi = GreastTardiList.Min(x => x.TardinessAsHour);
                            List<OperationProdResourceMachineInfo> minTardiList = GreastTardiList.Where(x => x.TardinessAsHour == minTardi).ToList();
                            if (minTardiList.Exists(x => !x.ruleViolationOfMaterialRotation))
                            {
                                minTardiList = minTardiList.Where(x => !x.ruleViolationOfMaterialRotation).ToList();
                            }

                            double minWorkerNeedsCountOfminTardList = minTardiList.Min(x => x.TotalWorkerNeeds);
                            minTardiList = minTardiList.Where(x => x.TotalWorkerNeeds == minWorkerNeedsCountOfminTardList).ToList();
                            
                            if (minTardiList.Exists(x => !x.prodResourceChange))
                            {
                                minTardiList = minTardiList.Where(x => !x.prodResourceChange).ToList();
                            }

                            newList.AddRange(minTardiList);
                        }

                        // A candidate is committed only when the smallest worker need fits the
                        // available count; otherwise the else branch advances time.
                        if (newList.Min(x => x.TotalWorkerNeeds) <= AvailableWorkerCount)
                        {
                            CalculateIndexValue(newList);
                            // Ranking among candidates that fit: highest IndexValue, then the
                            // larger robotic machine group, then the earlier delivery date, then
                            // the higher production order priority.
                            OperationProdResourceMachineInfoItem = newList.Where(p => p.TotalWorkerNeeds <= AvailableWorkerCount)
                                .OrderByDescending(p => p.IndexValue)
                                .ThenByDescending(p => p.MachineCountOfRoboticMachineGroup)
                                .ThenBy(p => p.Job.ProductionOrder.Clc_DeliveryDate)
                                .ThenByDescending(p => p.Job.JobItem.ProductionOrder.Priority).First();



                            // The chosen candidate may belong to a machine other than the one
                            // found earlier, so the machine is looked up again by code and
                            // republished on Utility.
                            firstAvailableMachine = MachineList.Where(m => m.SampleMachine.Code == OperationProdResourceMachineInfoItem.MachineItem.Machine.Code).FirstOrDefault();
                            Utility.FirstAvailableMachine = firstAvailableMachine;
                            // Expands the choice into the list of operations produced together
                            // with it, drawn from the chosen machine's candidates.
                            List<OperationProdResourceMachineInfo> OprList = OperationProdResourceMachineInfoItem.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);
                            firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(OprList);
                            // The final false argument marks this as a free, not pinned,
                            // scheduling; the pinned path passes true to both calls.
                            Utility.AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OprList, false, EmployeeUsages,false);
                            Utility.CheckBoilerRunTimesAndReSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OperationProdResourceMachineInfoItem, EmployeeUsages, false);
                        }
                        else
                        {
                            // No candidate fits the free workers, so every machine clock is moved
                            // forward to the next time workers become free; clocks already later
                            // are left as they are.
                            DateTime newAvailableTime = CalculateNewAvailableTimeForWorkerNeeds(MachineList, firstAvailableMachine.availableTime, EmployeeUsages);
                            foreach (Machine m in MachineList)
                            {
                                if (m.availableTime < newAvailableTime)
                                {
                                    m.availableTime = newAvailableTime;
                                }
                            }
                        }
                    }

                }
                // Reached only when the loop ends normally; group usages are gathered first and
                // then written as table parameters.
                AddGroupToTableParamList(TabloPrmList, EmployeeUsages);
                PrepareTableParams(TabloPrmList);
            }
            catch (Exception ex)
            {
                // On failure the run's shared state is cleared before the wrapped exception is
                // rethrown.
                DoAfterExecuteAlgorithm();
                throw new BaseAlgorithmException("Çizelgelme algoritmasının çalışması sırasında hata", "DoExecuteAlgorithm", ex);
            }
            finally
            {
                Utility.ProfilerStop("DoExecuteAlgorithm");
            }
        }

        /// <summary>
        /// Releases the per-run lists and the shared Utility hashes, and publishes Utility's errors
        /// as this algorithm's ErrorList.
        /// </summary>
        protected override void DoAfterExecuteAlgorithm()
        {
            try
            {
                Utility.ProfilerStart("DoAfterExecuteAlgorithm", false);
                JobList.Clear();
                MachineList.Clear();
                PassiveMachineAndNewAvailabledatetimeDic.Clear();
                // These Utility hashes persist between calls, so they must be cleared here or the
                // next run would see stale entries.
                Utility.oprLotValueHash.Clear();
                Utility.itemProdOrderHash.Clear();
                Utility.prodResourceOprmiListHash.Clear();
                // ErrorList is copied before ScheduleData is released from Utility.
                this.ErrorList = Utility.ErrorList;
                Utility.ScheduleData = null;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Algoritma çalışması sonrası işlemlerde hata", "DoAfterExecuteAlgorithm", ex);
            }
            finally
            {
                Utility.ProfilerStop("DoAfterExecuteAlgorithm");
            }
        }

        #region Ozel Metodlar

        /// <summary>
        /// Copies option values into Utility fields; the third argument of each GetOptionValue call
        /// is the value used as the default.
        /// </summary>
        private void PrepareScheduleOptions()
        {
            Utility.ProfilerStart("PrepareScheduleOptions", true);
            try
            {
                // The string "H" is the default here for both policy options, which differs from
                // the defaults offered in GetScheduleOptions.
                Utility.ProdResourcePolicy = Utility.ParseEnum<EProdResourcePolicy>(Utils.GetOptionValue(ScheduleOptionList, "Kaynaklar", "H"));
                Utility.SetupTimePolicy = Utility.ParseEnum<ESetupTimePolicy>(Utils.GetOptionValue(ScheduleOptionList, "HazirlikSuresi", "H"));
                Utility.InventoryOnhandControl = Utils.GetOptionValue(ScheduleOptionList, "StokBakiyeleriDikkateAlinsin", true);
                Utility.IsemrindenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "IsemrindenOncelikOkunsun", true);
                Utility.SiparistenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "SiparistenOncelikOkunsun", true);
                Utility.PlanKayitlarindanOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "PlanKayitlarindanOncelikOkunsun", true);
                ISpecialParameter spMRPDikkateAlinsin = ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("MRP", "TEDARIK_PLANI_DIKKATE_ALINSIN");
                // For production orders that come from MRP, the supply plan is ignored unless the
                // MRP / TEDARIK_PLANI_DIKKATE_ALINSIN special parameter exists; in every other
                // case the user option decides, defaulting to true.
                if (ScheduleData.ProdOrderSourceType == TProdOrderSourceType.prstMRP && spMRPDikkateAlinsin == null)
                    Utility.CheckMetarialRequirementPlan = false;
                else
                    Utility.CheckMetarialRequirementPlan = Utils.GetOptionValue(ScheduleOptionList, "MRPTedarikPlaniDikkateAlinsin", true);
                Utility.EarliestPlaningDayCount = Utils.GetOptionValue(ScheduleOptionList, "EnErkenTeslimTarihi", 0);
                // Inverts the user option, whose name says the check is turned off when it is
                // ticked.
                Utility.CheckPreReqQuantiy = !Utils.GetOptionValue(ScheduleOptionList, "DontCheckPreReqQuantiy", false);
                Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource = Utils.GetOptionValue(ScheduleOptionList, "OmruBitenKaynaginBakimPlaniYapilsin", true);

                // Production resources are checked for every policy except H.
                Utility.ProdResourceControl = (Utility.ProdResourcePolicy != EProdResourcePolicy.H);
                Utility.RangeDayCount = Utils.GetOptionValue(ScheduleOptionList, "DayRange", 7);
                // These values come from ScheduleData itself rather than from the option list; the
                // two rule flags record whether any rule of each type exists.
                Utility.EndlessLoopDayRange = Utility.GetEndLessLoopDayRange(ScheduleData);
                Utility.CountOfConsideredJobInGroup = Utility.GetCountOfConsideredJobInGroup(ScheduleData);
                Utility.AnyCanNotProducedTogetherRule = ScheduleData.AnyRule(TRuleType.rtCanNotProducedTogether);
                Utility.AnyCanNotProducedConsecutiveRule = ScheduleData.AnyRule(TRuleType.rtCanNotProducedConsecutive);
            }
            catch (Exception ex)
            {
                // Wrapped in ScheduleOptionAddGetException, so option problems are reported
                // separately from algorithm errors.
                throw new ScheduleOptionAddGetException("Algoritma opsiyonlarının hazırlanması sırasında hata", ex);
            }
            finally
            {
                Utility.ProfilerStop("PrepareScheduleOptions");
            }
        }

        /// <summary>
        /// Tries every machine that has a fixed candidate and schedules at most one pinned
        /// operation on each; returns true if at least one was scheduled.
        /// </summary>
        private bool SchedulePinnedOperationProdResourceMachineInfo(Dictionary<String, Job> JobList, List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, Machine firstAvailableMachine, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                bool _schedulePinned = false;
                OperationProdResourceMachineInfo oprmi;
                // One Machine per distinct machine code among the fixed candidates, matched by
                // code against MachineList.
                List<Machine> machineList = OperationProdResourceMachineInfoList.GroupBy(x => x.MachineItem.Machine.Code).Select(g => MachineList.Where(y => y.code == g.First().MachineItem.Machine.Code).First()).ToList();
                foreach (Machine frstMac in machineList)
                {
                    Utility.FirstAvailableMachine = frstMac;
                    // A pinned entry is due when its prerequisites are done and both its fixed
                    // start time on this machine and its MinStartTime are at or before the
                    // machine's available time, since Compare below 1 means earlier or equal.
                    List<OperationProdResourceMachineInfo> pinnedList = frstMac.FixOperationProdResourceMachineInfos.Where(x => x.isPreRequirementDone == true && DateTime.Compare(x.OperationItem.FixMachineStartTime[frstMac.code], frstMac.availableTime) < 1 && DateTime.Compare(x.MinStartTime, frstMac.availableTime) < 1).ToList();

                    if (pinnedList.Count == 0)
                    {
                        // A machine that has only fixed candidates takes its earliest pinned entry
                        // even if it is not yet due, so it is not left waiting on entries that
                        // will never become due.
                        if (!frstMac.OperationProdResourceMachineInfos.Exists(x => !x.OperationItem.isFixed))
                        {
                            OperationProdResourceMachineInfo pOprmi = frstMac.OperationProdResourceMachineInfos.Where(x => x.OperationItem.isFixed).OrderBy(x => x.OperationItem.FixMachineStartTime[frstMac.code]).FirstOrDefault();
                            if (pOprmi != null) pinnedList.Add(pOprmi);
                        }
                    }
                    if (pinnedList.Count > 0)
                    {

                        // Worker availability is measured at the first available machine's time
                        // passed in, not at frstMac's time.
                        int AvailableWorkerCount = CalculateNumberOfAvailableWorkersOfOprimList(pinnedList, firstAvailableMachine.availableTime, EmployeeUsages);
                        Utility.CalculateWorkerNeeds(pinnedList, MachineList, EmployeeUsages);
                        foreach (OperationProdResourceMachineInfo op in pinnedList)
                        {
                            // Candidates for which no available time item is found are dropped
                            // after this check.
                            op.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                        }
                        if (pinnedList.Exists(x => x.AvailableTimeItems.Count == 0))
                        {
                            pinnedList = pinnedList.Where(x => x.AvailableTimeItems.Count > 0).ToList();
                        }
                        if (pinnedList.Count > 0)
                        {
                            foreach (OperationProdResourceMachineInfo op in pinnedList)
                            {
                                op.PrepareProperties(false);
                            }

                            if (pinnedList.Min(x => x.TotalWorkerNeeds) <= AvailableWorkerCount)
                            {
                                // The first remaining entry is scheduled on its own, and it is
                                // removed from the fixed list so that a later pass cannot pick it
                                // again.
                                oprmi = pinnedList.First();
                                List<OperationProdResourceMachineInfo> list = new List<OperationProdResourceMachineInfo>();
                                list.Add(oprmi);
                                frstMac.ScheduleOperationProdResourceMachineInfoItem(list);
                                Utility.AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, frstMac, list, false, EmployeeUsages,true);
                                Utility.CheckBoilerRunTimesAndReSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, frstMac, oprmi, EmployeeUsages, true);
                                _schedulePinned = true;
                                frstMac.FixOperationProdResourceMachineInfos.Remove(oprmi);
                            }
                        }
                    }
                }
                return _schedulePinned;
            }
            catch (Exception ex)
            {
                // The message carries the first available machine's time to locate the failure.
                throw new BaseAlgorithmException(firstAvailableMachine.availableTime.ToString() + " Tarihi için sabitlenmiş işlerin kontrolu ve seçilip çizelgelenmesi işleminde hata", "SchedulePinnedOperationProdResourceMachineInfo", ex);
            }
        }
        /// <summary>
        /// Returns the sum, over distinct employee resource codes, of capacity minus the usages
        /// covering pBaseDateTime, and stores each code's value on the matching ProdResourceClass
        /// items.
        /// </summary>
        private int CalculateNumberOfAvailableWorkersOfOprimList(List<OperationProdResourceMachineInfo> OprmiList, DateTime pBaseDateTime, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                Utility.ProfilerStart("CalculateNumberOfAvailableWorkersOfOprimList", false);
                // Caches each code's availability so it is computed only once; later items with
                // the same code just receive the cached value.
                Dictionary<String, int> employeeAvailability = new Dictionary<String, int>();
                foreach (OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem in OprmiList)
                {
                    foreach (ProdResourceClass prdc in OperationProdResourceMachineInfoItem.EmployeeAsProdResourceItems)
                    {
                        if (employeeAvailability.ContainsKey(prdc.ProdResourceCode))
                        {
                            prdc.AvailableQuatityOnLive = employeeAvailability[prdc.ProdResourceCode];
                        }
                        else
                        {
                            IProdResource prd = prdc.ProdResource;
                            if (prd != null)
                            {
                                int capacity = (int)prd.ProductionResourceInfo.AvailableProductionResourceCount;
                                // A usage counts when pBaseDateTime >= StartTime and pBaseDateTime
                                // < EndTime; for example, capacity 3 with two usages covering the
                                // time gives 1. The result is not limited at zero.
                                int UsedCount = EmployeeUsages.Where(x => x.EmployeeId == prdc.ProdResourceCode && pBaseDateTime >= x.StartTime && pBaseDateTime < x.EndTime).Count();
                                prdc.AvailableQuatityOnLive = capacity - UsedCount;
                                employeeAvailability.Add(prdc.ProdResourceCode, prdc.AvailableQuatityOnLive);
                            }
                        }
                    }
                }
                // Employee resources not used by the given candidates are also counted through
                // their scheduled operations, so an empty candidate list still yields the overall
                // free employee count.
                foreach (ProdResource prod in Utility.prodResourceOprmiListHash.Values)
                {
                    if (prod.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee)
                        if (!employeeAvailability.ContainsKey(prod.ProdResourceCode))
                        {
                            foreach (OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem in prod.OperationProdResourceMachineInfos)
                            {
                                if (OperationProdResourceMachineInfoItem.Operation.IsScheduled)
                                {
                                    foreach (ProdResourceClass prdc in OperationProdResourceMachineInfoItem.EmployeeAsProdResourceItems)
                                    {
                                        if (employeeAvailability.ContainsKey(prdc.ProdResourceCode))
                                        {
                                            prdc.AvailableQuatityOnLive = employeeAvailability[prdc.ProdResourceCode];
                                        }
                                        else
                                        {
                                            IProdResource prd = prdc.ProdResource;
                                            if (prd != null)
                                            {
                                                int capacity = (int)prd.ProductionResourceInfo.AvailableProductionResourceCount;
                                                int UsedCount = EmployeeUsages.Where(x => x.EmployeeId == prdc.ProdResourceCode && pBaseDateTime >= x.StartTime && pBaseDateTime < x.EndTime).Count();
                                                prdc.AvailableQuatityOnLive = capacity - UsedCount;
                                                employeeAvailability.Add(prdc.ProdResourceCode, prdc.AvailableQuatityOnLive);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                }
                // Example: W1 has 1 free and W2 has 2 free, which gives 3.
                return employeeAvailability.Sum(x => x.Value);
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Planlanacak işlerin işçi ihtiyaçlarının bulunması işleminde hata", "CalculateNumberOfAvailableWorkersOfOprimList", ex);
            }
            finally
            {
                Utility.ProfilerStop("CalculateNumberOfAvailableWorkersOfOprimList");
            }
        }
        /// <summary>
        /// Evaluates each group as a sequence ordered by delivery date; the ordering is done on a
        /// copy, but the items are shared, so the flags and values set land on the original
        /// candidates.
        /// </summary>
        private void FindGroupsAvailableTimesAndFuzzyValues(Dictionary<String, List<OperationProdResourceMachineInfo>> keyOpPrMacList, Dictionary<TFuzzyValueFor, List<FuzzyParameter>> FuzzyParametersDic)
        {
            try
            {
                Utility.ProfilerStart("FindGroupsAvailableTimesAndFuzzyValues", false);
                for (int k = 0; k < keyOpPrMacList.Count; k++)
                {
                    List<OperationProdResourceMachineInfo> newList = keyOpPrMacList.Values.ElementAt(k).OrderBy(x => x.Job.ProductionOrder.Clc_DeliveryDate).ToList();
                    FindAvailableTimesAndFuzzyValuesOfGroup(newList, FuzzyParametersDic);
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Planlanacak işin seçilmesi için gruplanan işlerin grup grup değerlendirilmesi ve planlanacak işin seçilmesi işleminde hata", "FindGroupsAvailableTimesAndFuzzyValues", ex);
            }
            finally
            {
                Utility.ProfilerStop("FindGroupsAvailableTimesAndFuzzyValues");
            }
        }
        /// <summary>
        /// Chains the first candidates of a group one after another and then gives each of them the
        /// group's worst tardiness and least remaining hours before the fuzzy values are
        /// calculated.
        /// </summary>
        private void FindAvailableTimesAndFuzzyValuesOfGroup(List<OperationProdResourceMachineInfo> newList, Dictionary<TFuzzyValueFor, List<FuzzyParameter>> FuzzyParametersDic)
        {
            try
            {
                Utility.ProfilerStart("FindAvailableTimesAndFuzzyValuesOfGroup", false);
                // The earliest-due entry heads the sequence and is the one the caller later picks
                // as the group's representative.
                OperationProdResourceMachineInfo oprRsrMacInfoTemp = newList.ElementAt(0);
                oprRsrMacInfoTemp.firstOfGroup = true;


                // At most CountOfConsideredJobInGroup entries are evaluated; entries beyond that
                // keep their earlier values.
                int counter = (newList.Count < Utility.CountOfConsideredJobInGroup) ? newList.Count : Utility.CountOfConsideredJobInGroup;


                // Only the head gets the full prerequisite check; the followers are placed after
                // their predecessor's completion time without setup time.
                oprRsrMacInfoTemp.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                oprRsrMacInfoTemp.PrepareProperties(false);

                // Tardiness starts at 0, so negative values never lower the maximum, and remaining
                // hours start at 100000 as the upper limit for the minimum.
                double maxTardiness = 0;
                double minRemainingHour = 100000;
                if (maxTardiness < oprRsrMacInfoTemp.TardinessAsHour) maxTardiness = oprRsrMacInfoTemp.TardinessAsHour;
                if (minRemainingHour > oprRsrMacInfoTemp.RemainingHours) minRemainingHour = oprRsrMacInfoTemp.RemainingHours;

                for (int i = 1; i < counter; i++)
                {
                    OperationProdResourceMachineInfo oprRsrMacInfo = newList.ElementAt(i);
                    oprRsrMacInfo.firstOfGroup = false;
                    oprRsrMacInfo.FindAvailableTimeItemsAfterTimeWithoutSetupTime(oprRsrMacInfoTemp.CompletionTime);
                    oprRsrMacInfo.PrepareProperties(false);
                    // Each follower inherits the resource-change flag from its predecessor, so the
                    // whole chain carries the head's flag.
                    oprRsrMacInfo.prodResourceChange = oprRsrMacInfoTemp.prodResourceChange;
                    oprRsrMacInfoTemp = oprRsrMacInfo;

                    if (maxTardiness < oprRsrMacInfo.TardinessAsHour) maxTardiness = oprRsrMacInfo.TardinessAsHour;
                    if (minRemainingHour > oprRsrMacInfo.RemainingHours) minRemainingHour = oprRsrMacInfo.RemainingHours;
                }

                // Every evaluated entry is scored with the group values; for example, tardiness of
                // 0, 5 and 12 hours gives all three 12, and remaining hours of 40, 30 and 20 give
                // all three 20.
                for (int i = 0; i < counter; i++)
                {
                    OperationProdResourceMachineInfo oprRsrMacInfo = newList[i];
                    oprRsrMacInfo.TardinessAsHour = maxTardiness;
                    oprRsrMacInfo.RemainingHours = minRemainingHour;
                    oprRsrMacInfo.CalculateFuzzyValues(FuzzyParametersDic);
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Grup içersindeki işlerin geçikmelerinin ve sıralamada kullanılacak fuzzy değerlerinin hesaplanmasında hata", "FindAvailableTimesAndFuzzyValuesOfGroup", ex);
            }
            finally
            {
                Utility.ProfilerStop("FindAvailableTimesAndFuzzyValuesOfGroup");
            }
        }
        /// <summary>
        /// Each candidate calculates its own IndexValue, which DoExecuteAlgorithm then sorts on.
        /// </summary>
        private void CalculateIndexValue(List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList)
        {
            try
            {
                Utility.ProfilerStart("CalculateIndexValue", false);
                for (int k = 0; k < OperationProdResourceMachineInfoList.Count; k++)
                    OperationProdResourceMachineInfoList.ElementAt(k).CalculateIndexValue();
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Planlanacak işlerin sıralanmasında kullanılacak indexValue değerinin hesaplamasında hata", "CalculateIndexValue", ex);
            }
            finally
            {
                Utility.ProfilerStop("CalculateIndexValue");
            }
        }

        /// <summary>
        /// Turns each employee usage by a robotic group of more than one machine into a TablePrm at
        /// the usage's start time.
        /// </summary>
        private void AddGroupToTableParamList(List<TablePrm> TabloPrmList, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                Utility.ProfilerStart("AddGroupToTableParamList", false);
                foreach (EmployeeUsage eu in EmployeeUsages)
                {
                    if (eu.Group != null && eu.Group.RoboticMachineProdResourceList.Count > 1)
                    {
                        TablePrm tablo = new TablePrm(eu.StartTime, eu.Group);
                        TabloPrmList.Add(tablo);
                        foreach (RoboticMachineProdResource item in eu.Group.RoboticMachineProdResourceList)
                        {
                            // Machines are added by distinct code, so a machine already in the
                            // table is not added twice.
                            if (!tablo.RoboticMachineProdResourceList.Any(x => x.Machine.code == item.Machine.code))
                            {
                                tablo.Addmachine(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Oluşan Yari otomatik kaynak-makine gruplarındaki ek işçi kullanımının rapor alınmak üzere tablo parametrelerine eklenmesi işleminde sırasında hata", "AddGroupToTableParamList", ex);
            }
            finally
            {
                Utility.ProfilerStop("AddGroupToTableParamList");
            }
        }
        /// <summary>
        /// Walks forward from BaseTime to the next time at which the summed employee availability
        /// is not zero, jumping from one operation completion time to the next.
        /// </summary>
        private DateTime CalculateNewAvailableTimeForWorkerNeeds(List<Machine> MachineList, DateTime BaseTime, List<EmployeeUsage> EmployeeUsages)
        {
            try
            {
                Utility.ProfilerStart("CalculateNewAvailableTimeForWorkerNeeds", false);
                DateTime minOperationCompletionTime;
                DateTime prvMinOperationCompletionTime = DateTime.MinValue;
                DateTime tmpTime = BaseTime;
                int loopCount = 0;
                // At least one step is always taken before availability is checked; each step
                // moves to the earliest scheduled completion time that is later than the previous
                // step, or one hour ahead when no such operation exists.
                do
                {
                    minOperationCompletionTime = DateTime.MaxValue;
                    foreach (Machine machine in MachineList)
                    {
                        IOperation tmpOP = machine.SampleMachine.OperationOnTime(tmpTime);
                        if (tmpOP != null)
                        {
                            // Compare returning 1 means the current minimum is later than this
                            // completion time; the second test keeps only times after the previous
                            // step, so the walk cannot stand still.
                            if (tmpOP.IsScheduled && DateTime.Compare(minOperationCompletionTime, tmpOP.CompletionTime) == 1)
                            {
                                if (DateTime.Compare(prvMinOperationCompletionTime, tmpOP.CompletionTime) == -1)
                                {
                                    minOperationCompletionTime = tmpOP.CompletionTime;
                                }
                            }
                        }

                    }
                    if (minOperationCompletionTime != DateTime.MaxValue)
                    {
                        tmpTime = minOperationCompletionTime;
                    }
                    else
                    {
                        // Example: from 08:00 with operations ending at 09:30 and 11:00, the first
                        // step goes to 09:30; if no worker is free, the next step goes to 11:00,
                        // or to 10:30 if no later completion is found.
                        tmpTime = tmpTime.AddHours(1);
                    }
                    prvMinOperationCompletionTime = tmpTime;
                    loopCount++;
                    // After 250 steps without a free worker the search gives up; this exception is
                    // itself wrapped by the catch block below.
                    if (loopCount > 250)
                    {
                        throw new BaseAlgorithmException("Uygun personel kaynağı bulunamadı", "CalculateNewAvailableTimeForWorkerNeeds");
                    }
                }
                while (CalculateNumberOfAvailableWorkersOfOprimList(new List<OperationProdResourceMachineInfo>(), tmpTime, EmployeeUsages) == 0);
                return tmpTime;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Uygun işci sayısı 0 olduğunda ve çizelgelenebilecek iş bulunamadığında uygun işçi bulmaya yönelik, tüm makineler dolaşılarak verilen zamandan sonra ilk bitecek işin tamamlanma zamanının bulunması işleminde sırasında hata", "CalculateNewAvailableTimeForWorkerNeeds", ex);
            }
            finally
            {
                Utility.ProfilerStop("CalculateNewAvailableTimeForWorkerNeeds");
            }
        }
        /// <summary>
        /// For each table, finds what every machine of the group runs at the table's time and, when
        /// two or more machines are busy, records a shared-work entry per machine that ends at the
        /// earliest completion time.
        /// </summary>
        private void PrepareTableParams(List<TablePrm> TabloPrmList)
        {
            Utility.ProfilerStart("PrepareTableParams", false);
            try
            {
                int loopCounter = 0;
                foreach (TablePrm prmTable in TabloPrmList)
                {
                    // loopCounter is the 1-based number of the table and is passed as the set
                    // number, so all entries from one table share it.
                    loopCounter++;
                    DateTime minDate = DateTime.MaxValue;
                    bool Found = false;
                    Dictionary<RoboticMachineProdResource, IOperation> opDic = new Dictionary<RoboticMachineProdResource, IOperation>();
                    foreach (RoboticMachineProdResource rmpr in prmTable.RoboticMachineProdResourceList)
                    {
                        IOperation opTmp = rmpr.Machine.SampleMachine.OperationOnTime(prmTable.Time);
                        if (opTmp != null)
                        {
                            opDic.Add(rmpr, opTmp);
                            DateTime tmpDate = opTmp.CompletionTime;
                            // Compare returning 1 means the current minimum is later, so minDate
                            // ends as the earliest completion among the busy machines.
                            if (DateTime.Compare(minDate, tmpDate) == 1)
                            {
                                minDate = tmpDate;
                                Found = true;
                            }
                        }
                    }
                    if (Found)
                    {
                        // A single busy machine is not simultaneous work, so nothing is recorded
                        // for it.
                        if (opDic.Count > 1)
                        {
                            // The group's employee resource is looked up by the group's employee
                            // code and cast to ProdResource to reach
                            // AddEmployeesSimultaneouslyWorkSet.
                            ProdResource rscT = (ProdResource)Utility.prodResourceOprmiListHash[prmTable.Group.EmplyoyeeCode];

                            foreach (RoboticMachineProdResource rmpr in opDic.Keys)
                            {
                                IOperation op = opDic[rmpr];
                                rscT.ProductionResource.AddEmployeesSimultaneouslyWorkSet(loopCounter, rmpr.Machine.code, rmpr.ProdResourceCode, op.Code, op.GetJob().ProductionOrder.Number, prmTable.Time, minDate);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Personel kullanımlarının tablo özel parametrelerine eklenmesi işleminde sırasında hata", "PrepareTableParams", ex);
            }
            finally
            {
                Utility.ProfilerStop("PrepareTableParams");
            }
        }
        /// <summary>
        /// Turns an ordered list of Alpha/Value points into chained range entries, in the same
        /// layout as the fixed tables in DoBeforeExecuteAlgorithm; a null or empty source adds
        /// nothing.
        /// </summary>
        private void PrepareFuzzyParameter(List<FuzzyParameter> pFuzzyParameters, IFuzzyParameterList pFpl, bool pForGreaterThan)
        {
            try
            {
                Utility.ProfilerStart("PrepareFuzzyParameter", false);

                FuzzyParameter fpForLess;
                IFuzzyParameter prvFps = null;
                if (pFpl != null)
                {
                    for (int i = 0; i < pFpl.FuzzyParameterCount; i++)
                    {
                        IFuzzyParameter tmpfps = pFpl.GetFuzzyParameter(i);
                        // The first point opens the chain: from 0 to its Value for less-than, or
                        // from its Value to 10000000 for greater-than.
                        if (i == 0)
                        {
                            if (pForGreaterThan)
                                fpForLess = new FuzzyParameter(tmpfps.Alpha, tmpfps.Alpha, tmpfps.Alpha, tmpfps.Value, 10000000);
                            else
                                fpForLess = new FuzzyParameter(tmpfps.Alpha, tmpfps.Alpha, tmpfps.Alpha, 0, tmpfps.Value);
                        }
                        else
                        {
                            // Later points carry their own Alpha twice and the previous Alpha
                            // third, spanning the previous Value to this Value; the greater-than
                            // order reverses the two bounds.
                            if (pForGreaterThan)
                                fpForLess = new FuzzyParameter(tmpfps.Alpha, tmpfps.Alpha, prvFps.Alpha, tmpfps.Value, prvFps.Value);
                            else
                                fpForLess = new FuzzyParameter(tmpfps.Alpha, tmpfps.Alpha, prvFps.Alpha, prvFps.Value, tmpfps.Value);
                        }
                        prvFps = tmpfps;
                        pFuzzyParameters.Add(fpForLess);
                    }
                    // A closing entry extends the last point: up to 10000000 for less-than, and
                    // down to 0 for greater-than only when the last Value is above 0.
                    if (prvFps != null)
                    {
                       // Example for less-than with points (1, 0), (0.4, 120): this gives
                       // (1,1,1,0,0), (0.4,0.4,1,0,120) and then (0.4,0.4,0.4,120,10000000); for
                       // greater-than with (1, 80), (0.8, 48): (1,1,1,80,10000000),
                       // (0.8,0.8,1,48,80) and (0.8,0.8,0.8,0,48).
                       if (pForGreaterThan)
                           {
                           if (prvFps.Value > 0)
                                {
                                fpForLess = new FuzzyParameter(prvFps.Alpha, prvFps.Alpha, prvFps.Alpha, 0, prvFps.Value);
                                pFuzzyParameters.Add(fpForLess);
                                }
                           }
                        else
                            {
                            fpForLess = new FuzzyParameter(prvFps.Alpha, prvFps.Alpha, prvFps.Alpha, prvFps.Value, 10000000);
                            pFuzzyParameters.Add(fpForLess);
                            }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Fuzzy parametrelerinin oluşturulması sırasında hata", "PrepareFuzzyParameter", ex);
            }
            finally
            {
                Utility.ProfilerStop("PrepareFuzzyParameter");
            }
        }
        /// <summary>
        /// Writes the three fuzzy tables to FuzzyparametersAlg.txt on the desktop, one line per
        /// entry, with a table label and the five values separated by four spaces.
        /// </summary>
        private void ExportFuzzyValuesToText(List<FuzzyParameter> FuzzyParametersForLessThanForSetupTime, List<FuzzyParameter> FuzzyParametersForGreaterThanForTardiness, List<FuzzyParameter> FuzzyParametersForLessThanForRemainingHours)
        {
            // StreamWriter with a path creates the file or overwrites an existing one; if opening
            // fails the exception leaves before the try.
            StreamWriter writer = new StreamWriter(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "FuzzyparametersAlg.txt"));
            try
            {
                foreach (FuzzyParameter fp in FuzzyParametersForLessThanForSetupTime)
                {
                    writer.WriteLine("SetupTime    " + fp.Alfa.ToString() + "    " + fp.AlfaLower.ToString() + "    " + fp.AlfaUpper.ToString() + "    " + fp.Lower.ToString() + "    " + fp.Upper.ToString());
                }
                foreach (FuzzyParameter fp in FuzzyParametersForGreaterThanForTardiness)
                {
                    writer.WriteLine("Tardiness    " + fp.Alfa.ToString() + "    " + fp.AlfaLower.ToString() + "    " + fp.AlfaUpper.ToString() + "    " + fp.Lower.ToString() + "    " + fp.Upper.ToString());
                }
                foreach (FuzzyParameter fp in FuzzyParametersForLessThanForRemainingHours)
                {
                    writer.WriteLine("RemainingHours    " + fp.Alfa.ToString() + "    " + fp.AlfaLower.ToString() + "    " + fp.AlfaUpper.ToString() + "    " + fp.Lower.ToString() + "    " + fp.Upper.ToString());
                }
            }
            finally
            {
                // Closing in finally releases the file even if a write fails.
                writer.Close();
            }
        }

        /// <summary>
        /// Adds the setup-time combo box with default pDefault and fills its value list from
        /// ESetupTimePolicy; a null option list raises BaseAlgorithmException with a
        /// NullReferenceException as the inner exception.
        /// </summary>
        private void AddSetuptimeCalculationPoliciesToScheduleOptionList(IScheduleOptionList ScheduleOptionList, string name, string title, string pDefault)
        {
            if (ScheduleOptionList != null)
            {
                try
                {
                    ScheduleOptionList.AddScheduleOption(name, title, pDefault, TValueType.vtComboBox);
                    IScheduleOption so = ScheduleOptionList.GetScheduleOptionByName(name);
                    if (so != null)
                    {
                        // When ScheduleOptionList.NetVersiyonNoBuyukIkili(9, 0, 16) returns true,
                        // every enum member is offered; otherwise only the default member and E
                        // are offered.
                        bool AllEnumElementsAreAddable = ScheduleOptionList.NetVersiyonNoBuyukIkili(9, 0, 16);
                        List<ESetupTimePolicy> listValueAndTitles = Enum.GetValues(typeof(ESetupTimePolicy)).Cast<ESetupTimePolicy>().ToList();
                        for (int i = 0; i < listValueAndTitles.Count; i++)
                        {
                            ESetupTimePolicy etp = listValueAndTitles[i];
                            if (AllEnumElementsAreAddable)
                            {
                                so.ScheduleOptionValueList.AddScheduleOptionValue(etp.ToString(), Utils.PrepareEnumTitle(etp), etp.ToString());
                            }
                            else
                            {
                                if (etp == default(ESetupTimePolicy) || etp == ESetupTimePolicy.E)
                                    so.ScheduleOptionValueList.AddScheduleOptionValue(etp.ToString(), Utils.PrepareEnumTitle(etp), etp.ToString());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Add or lookup failures are wrapped with the option name in the message.
                    throw new ScheduleOptionAddGetException("'" + name + "' değeri için AddComboBoxToScheduleOptionList işleminde hata bulunmuştur", ex);
                }
            }
            else
            {
                throw new BaseAlgorithmException("ScheduleOptionList nesnesine erişilemiyor", "AddSetuptimeCalculationPoliciesToScheduleOptionList", new NullReferenceException("ScheduleOptionList"));
            }
        }
        #endregion

    }

}
