/*
 * Implements a scheduling algorithm through the four hooks of BaseScheduleAlgorithm.
 * GetScheduleOptions registers combo-box, check-box and text options. DoBeforeExecuteAlgorithm
 * reads those options back by the same names into Utility's settings and builds the job and
 * machine collections from ScheduleData. DoExecuteAlgorithm repeatedly takes the first available
 * machine and schedules fixed, then non-fixed, candidate operations on it until no job is left
 * unscheduled or a pass schedules nothing. DoAfterExecuteAlgorithm clears the shared collections
 * and Utility's lookup tables and hands Utility.ErrorList to the base class; both failure paths
 * call it before rethrowing.
 */
namespace BaseAlgorithm
{
    using Netsis.Schedule;
    using ScheduleDataModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class AlgorithmImplementation : BaseScheduleAlgorithm
    {
        /// <summary>
        /// Algoritmanın çalışması için gerekli parametrelerin tanımlanması gerekmektedir.Burada gerekli tanımlamalar yapılmak zorundadır...
        /// </summary>
        protected override void GetScheduleOptions()
        {
            // Any failure while registering options is rethrown as one BaseAlgorithmException that
            // names this method, with the original exception kept as the inner exception.
            try
            {
                // The first sort criterion gets no empty entry, so a real enum value must be
                // chosen. Criteria 2 to 5 get a leading "NONE" entry, which is also the default
                // DoBeforeExecuteAlgorithm uses when reading them.
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri", "İşleri Sıralama Kriteri", false);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri2", "İşleri Sıralama Kriteri-2", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri3", "İşleri Sıralama Kriteri-3", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri4", "İşleri Sıralama Kriteri-4", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri5", "İşleri Sıralama Kriteri-5", true);

                // The setup time policy uses its own helper, because the set of values it offers
                // depends on a version check. Its default is the string form of
                // ESetupTimePolicy.H, which matches the "H" default used when the option is read
                // back.
                AddSetuptimeCalculationPoliciesToScheduleOptionList("HazirlikSuresi", "Hazırlık Süresi Hesaplama Politikası",
                    ESetupTimePolicy.H.ToString());
                // These three enum combos have no empty entry. They are read back with the
                // defaults "H", "lvDisable" and "jsDisable", and then parsed with
                // Utility.ParseEnum.
                AddComboBoxToScheduleOptionList<EProdResourcePolicy>("Kaynaklar", "Kaynak Kullanım Politikası", false);
                AddComboBoxToScheduleOptionList<ELotValuePolicy>("GecisMiktariPolitikasi", "Geciş Miktari Politikası", false);
                AddComboBoxToScheduleOptionList<EJobSplittingPolicy>("IsBolmePolitikasi", "İşemri Bölme Politikası", false);

                // Option names are the keys DoBeforeExecuteAlgorithm passes to
                // Utils.GetOptionValue, so renaming one here without renaming it there makes the
                // read fall back to its default.
                AddCheckBoxToScheduleOptionList("StokBakiyeleriDikkateAlinsin", "Stok Bakiyeleri Dikkate Alınsın", "E");
                AddCheckBoxToScheduleOptionList("IsemrindenOncelikOkunsun", "Öncelik İşemrinden Okunsun", "E");
                AddCheckBoxToScheduleOptionList("SiparistenOncelikOkunsun", "Öncelik Siparişten Okunsun", "E");
                AddCheckBoxToScheduleOptionList("PlanKayitlarindanOncelikOkunsun", "Öncelik Plan Kayıtlarından Okunsun", "E");
                AddCheckBoxToScheduleOptionList("MRPTedarikPlaniDikkateAlinsin", "MRP Tedarik Planı Dikkate Alınsın", "E");

                // Integer option with default "0". It is read into Utility.EarliestPlaningDayCount
                // with 0 as the fallback.
                Utils.AddTextEditToScheduleOptionList(ScheduleOptionList, TValueType.vtInteger, "EnErkenTeslimTarihi",
                    "En Erken Planlama Tarihi İle Teslim Tarihi Farkı(Gün)", "0");

                // The default here is "H". Utility.CheckPreReqQuantiy becomes true only when the
                // stored value equals "H", so ticking this box turns the flag off.
                AddCheckBoxToScheduleOptionList("DontCheckPreReqQuantiy",
                    "Ön İhtiyaç Miktar Kontrolü Yapılmasın", "H");

                // Read into Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource. That flag
                // decides whether DoExecuteAlgorithm adds a maintenance plan for a resource whose
                // lifetime is exhausted, rather than dropping its operations at once.
                AddCheckBoxToScheduleOptionList("OmruBitenKaynaginBakimPlaniYapilsin", "Ömrü Biten Kaynakların Bakımı Planlansın", "E");
            }
            catch (Exception e)
            {
                // Wraps the inner ScheduleOptionAddGetException or BaseAlgorithmException thrown
                // by the helpers below.
                throw new BaseAlgorithmException("Algoritma opsiyonlarını hazırlama işleminde hata", "GetScheduleOptions", e);
            }
        }

        /// <summary>
        /// Adds a combo-box option with an empty default, then looks it up by name and fills its
        /// value list from the members of enum T. An optional "NONE" entry is placed first. A null
        /// ScheduleOptionList is reported as a BaseAlgorithmException instead of a bare null
        /// dereference.
        /// </summary>
        private void AddComboBoxToScheduleOptionList<T>(string name, string title, bool AddEmpty = false)
        {
            if (ScheduleOptionList != null)
            {
                try
                {
                    // The option has to be added before it is looked up, because its value list
                    // can only be reached through the object GetScheduleOptionByName returns.
                    ScheduleOptionList.AddScheduleOption(name, title, "", TValueType.vtComboBox);
                    IScheduleOption scheduleOption = ScheduleOptionList.GetScheduleOptionByName(name);
                    // If the lookup returns null, the option stays registered with no values and
                    // no error is raised.
                    if (scheduleOption != null)
                    {
                        this.AddEnumsToValelist<T>(scheduleOption.ScheduleOptionValueList, AddEmpty);
                    }
                }
                catch (Exception e)
                {
                    // Failures from adding, from the lookup and from AddEnumsToValelist, including
                    // Enum.GetValues rejecting a non-enum T, all end up here wrapped with the
                    // option name.
                    throw new ScheduleOptionAddGetException("'" + name + "' değeri için AddComboBoxToScheduleOptionList" +
                                                            " işleminde hata bulunmuştur",
                                                            e);
                }
            }
            else
            {
                // The missing list is reported with a NullReferenceException as the inner
                // exception, so callers see a single exception type for this case.
                throw new BaseAlgorithmException("ScheduleOptionList nesnesine erişilemiyor", "AddComboBoxToScheduleOptionList",
                    new NullReferenceException("ScheduleOptionList"));
            }
        }


        /// <summary>
        /// Registers the setup time policy combo with a caller-given default. It fills the combo
        /// from ESetupTimePolicy, and how many values it adds depends on the result of
        /// ScheduleOptionList.NetVersiyonNoBuyukIkili.
        /// </summary>
        private void AddSetuptimeCalculationPoliciesToScheduleOptionList(string name, string title, string pDefault)
        {
            if (ScheduleOptionList != null)
            {
                try
                {
                    // Unlike AddComboBoxToScheduleOptionList, this passes a real default
                    // (pDefault) instead of an empty string.
                    ScheduleOptionList.AddScheduleOption(name, title, pDefault, TValueType.vtComboBox);
                    IScheduleOption scheduleOption = ScheduleOptionList.GetScheduleOptionByName(name);
                    if (scheduleOption != null)
                    {
                        // The check is made once, before the loop, and the result decides for
                        // every enum member whether it is offered.
                        bool NetVersiyonNoBuyukIkili = ScheduleOptionList.NetVersiyonNoBuyukIkili(9, 0, 16);
                        // Enum.GetValues returns the members sorted by their underlying values, so
                        // the combo lists them in that order, not in declaration order.
                        List<ESetupTimePolicy> enumList = ((ESetupTimePolicy[])Enum.GetValues(typeof(ESetupTimePolicy))).Cast<ESetupTimePolicy>().ToList();
                        for (int i = 0; i < enumList.Count; i++)
                        {
                            ESetupTimePolicy e = enumList[i];
                            // When the check returns true, every ESetupTimePolicy member is added
                            // with its name as both key and value.
                            if (NetVersiyonNoBuyukIkili)
                            {
                                scheduleOption.ScheduleOptionValueList.AddScheduleOptionValue(e.ToString(), Utility.prepareEnumTitle(e, SampleItem), e.ToString());
                            }
                            else
                            {
                                // Otherwise only H and E are offered. Because of this, the default
                                // H passed from GetScheduleOptions exists in the value list in
                                // both branches.
                                if (e == ESetupTimePolicy.H || e == ESetupTimePolicy.E)
                                {
                                    scheduleOption.ScheduleOptionValueList.AddScheduleOptionValue(e.ToString(), Utility.prepareEnumTitle(e, SampleItem), e.ToString());
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new ScheduleOptionAddGetException("'" + name + "' değeri için AddComboBoxToScheduleOptionList" +
                                                            " işleminde hata bulunmuştur",
                                                            e);
                }
            }
            else
            {
                throw new BaseAlgorithmException("ScheduleOptionList nesnesine erişilemiyor", "AddSetuptimeCalculationPoliciesToScheduleOptionList",
                    new NullReferenceException("ScheduleOptionList"));
            }
        }

        /// <summary>
        /// Adds a check-box option with the given default string. There is no separate null check
        /// here: a null ScheduleOptionList raises an exception that the catch wraps as
        /// ScheduleOptionAddGetException carrying the option name.
        /// </summary>
        private void AddCheckBoxToScheduleOptionList(string name, string title, string defaultValue)
        {
            try
            {
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue, TValueType.vtCheckBox);
            }
            catch (Exception e)
            {
                throw new ScheduleOptionAddGetException(name, e);
            }
        }

        /// <summary>
        /// Appends one value per member of enum E, using the member name as both key and value and
        /// Utility.prepareEnumTitle for the display title. When AddEmpty is set, a "NONE" entry
        /// with an empty title goes first.
        /// </summary>
        private void AddEnumsToValelist<E>(IScheduleOptionValueList ScheduleOptionValueList, bool AddEmpty = false)
        {
            if (AddEmpty)
            {
                // Its key "NONE" matches the fallback passed to Utils.GetOptionValue for sort
                // criteria 2 to 5. A criterion left unset and a criterion set to this entry
                // therefore read the same way.
                ScheduleOptionValueList.AddScheduleOptionValue("NONE", "", "NONE");
            }

            // The array is cast to E[]. If E is not an enum, Enum.GetValues throws before this
            // cast.
            List<E> enumList = ((E[])Enum.GetValues(typeof(E))).Cast<E>().ToList();
            for (int i = 0; i < enumList.Count; i++)
            {
                E e = enumList[i];
                ScheduleOptionValueList.AddScheduleOptionValue(e.ToString(),
                                                               Utility.prepareEnumTitle(e, SampleItem),
                                                               e.ToString());
            }
        }

        /// <summary>
        /// Prepares one run. It publishes ScheduleData and Profiler to Utility, reads every option
        /// into Utility's settings, then builds jobs, machines, resources and robot groups from
        /// ScheduleData. Any failure runs DoAfterExecuteAlgorithm before it is rethrown.
        /// </summary>
        protected override void DoBeforeExecuteAlgorithm()
        {
            try
            {
                // Utility's helpers called below receive ScheduleData through this property as
                // well as through arguments. DoAfterExecuteAlgorithm sets it back to null.
                Utility.ScheduleData = this.ScheduleData;
                Utility.Profiler = this.Profiler;
                // Every profiler item recorded during the run carries this prefix.
                Utility.Profiler.ItemDescriptionPrefix = "GenelAlg_";
                // Paired with ProfilerStop in the finally block, so the timing is closed whether
                // preparation succeeds or throws.
                Utility.ProfilerStart("DoBeforeExecuteAlgorithm", true);

                // Fresh collections are assigned before the option reading that can fail, so the
                // failure path's DoAfterExecuteAlgorithm finds them assigned and can clear them.
                JobList = new Dictionary<string, Job>();
                MachineList = new List<Machine>();
                InlineMachineDic = new Dictionary<string, List<Machine>>();
                PassiveMachineAndNewAvailabledatetimeDic = new Dictionary<Machine, DateTime>();

                try
                {
                    //Parameters Prepare start

                    //Siralama Kriterlerinin okunması
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri", "alEDD"));
                    // Criteria are appended in order 1 to 5, and each later one defaults to
                    // "NONE". DoAfterExecuteAlgorithm clears AlgorithmSortTypeList, which stops a
                    // second run from appending to the first run's criteria.
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri2", "NONE"));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri3", "NONE"));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri4", "NONE"));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri5", "NONE"));



                    // All three priority sources default to true when the option cannot be read.
                    Utility.IsemrindenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "IsemrindenOncelikOkunsun", true);
                    Utility.SiparistenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "SiparistenOncelikOkunsun", true);
                    Utility.PlanKayitlarindanOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "PlanKayitlarindanOncelikOkunsun", true);
                    ISpecialParameter specialParameter = ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("MRP", "TEDARIK_PLANI_DIKKATE_ALINSIN");
                    // When production orders come from the MRP source and the
                    // MRP/TEDARIK_PLANI_DIKKATE_ALINSIN special parameter is missing, the
                    // supply-plan check is forced off whatever the check box says. For example,
                    // source prstMRP with no parameter gives false even when the option is "E".
                    // Any other combination uses the check box, with true as the default.
                    if (ScheduleData.ProdOrderSourceType == TProdOrderSourceType.prstMRP && specialParameter == null)
                    {
                        Utility.CheckMetarialRequirementPlan = false;
                    }
                    else
                    {
                        Utility.CheckMetarialRequirementPlan = Utils.GetOptionValue(ScheduleOptionList, "MRPTedarikPlaniDikkateAlinsin", true);
                    }

                    Utility.EarliestPlaningDayCount = Utils.GetOptionValue(ScheduleOptionList, "EnErkenTeslimTarihi", 0);

                    Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource = Utils.GetOptionValue(ScheduleOptionList, "OmruBitenKaynaginBakimPlaniYapilsin", true);
                    // The stored string is parsed back into the enum. The "H" fallback matches the
                    // default given at registration.
                    Utility.SetupTimePolicy = Utility.ParseEnum<ESetupTimePolicy>(Utils.GetOptionValue(ScheduleOptionList, "HazirlikSuresi", "H"));
                    Utility.ProdResourcePolicy = Utility.ParseEnum<EProdResourcePolicy>(Utils.GetOptionValue(ScheduleOptionList, "Kaynaklar", "H"));
                    // Any resource policy other than H turns on resource control, and
                    // SelectJustProdResourcesRemainingLifetimeEnoughToSchedule depends on this
                    // flag.
                    Utility.ProdResourceControl = Utility.ProdResourcePolicy != EProdResourcePolicy.H;
                    // The fallbacks "lvDisable" and "jsDisable" are used as-is when these options
                    // are absent.
                    Utility.LotValuePolicy = Utility.ParseEnum<ELotValuePolicy>(Utils.GetOptionValue(ScheduleOptionList, "GecisMiktariPolitikasi", "lvDisable"));
                    Utility.JobSplittingPolicy = Utility.ParseEnum<EJobSplittingPolicy>(Utils.GetOptionValue(ScheduleOptionList, "IsBolmePolitikasi", "jsDisable"));
                    Utility.InventoryOnhandControl = Utils.GetOptionValue(ScheduleOptionList, "StokBakiyeleriDikkateAlinsin", true);
                    // The flag is true only for an exact "H"; any other stored value turns it off.
                    Utility.CheckPreReqQuantiy = Utils.GetOptionValue(ScheduleOptionList, "DontCheckPreReqQuantiy", "H") == "H";
                    // Fixed at 365 here; no option sets it.
                    Utility.RangeDayCount = 365;
                    Utility.EndlessLoopDayRange = Utils.GetEndLessLoopDayRange(ScheduleData);
                    // Whether any can-not-produced-together or consecutive rule exists is worked
                    // out once per run and cached in Utility.
                    Utility.AnyCanNotProducedTogetherRule = ScheduleData.AnyRule(TRuleType.rtCanNotProducedTogether);
                    Utility.AnyCanNotProducedConsecutiveRule = ScheduleData.AnyRule(TRuleType.rtCanNotProducedConsecutive);
                }
                catch (Exception ex)
                {
                    // This inner wrap is caught again by the outer catch, which runs cleanup and
                    // wraps it once more as BaseAlgorithmException.
                    throw new ScheduleOptionAddGetException("Algoritma opsiyonlarının hazırlanması sırasında hata", ex);
                }

                if (ScheduleData != null)
                {
                    // Each call consumes what the earlier calls built: machines need JobList and
                    // fill InlineMachineDic, resources and robot groups use both lists, minimum
                    // start times are computed over the finished machine list, and
                    // started-but-unfinished records are applied last. Moving a call earlier hands
                    // it empty collections.
                    JobList = Utility.PrepareJobItemList(ScheduleData);
                    MachineList = Utility.PrepareMachineList(ScheduleData, JobList, InlineMachineDic);
                    Utility.PrepareProdResourceList(JobList);
                    Utility.PrepareRobotProductGroup(MachineList, JobList);
                    Utility.findFirstMinStartTimesOverProdResourceItems(MachineList);
                    Utility.ScheduleStartedAndNotFinishedUakRecordOperations(ScheduleData, JobList, MachineList);
                }
                else
                {
                    throw new BaseAlgorithmException("ScheduleData nesnesine erişilemiyor", "DoBeforeExecuteAlgorithm",
                                                           new NullReferenceException("ScheduleData"));
                }
            }
            catch (Exception e)
            {
                // Cleanup runs before the rethrow. If DoAfterExecuteAlgorithm itself throws, its
                // exception replaces the one being wrapped here.
                DoAfterExecuteAlgorithm();
                throw new BaseAlgorithmException("Çizelgeleme algoritması öncesi yapılan işlemlerde hata",
                                              "DoBeforeExecuteAlgorithm", e);
            }
            finally
            {
                Utility.ProfilerStop("DoBeforeExecuteAlgorithm");
            }

        }

        /// <summary>
        /// Clears the run's collections and Utility's hash tables, copies Utility.ErrorList to the
        /// base class, and drops Utility's ScheduleData reference. It runs both after a normal
        /// execution and from the failure paths of the other two hooks.
        /// </summary>
        protected override void DoAfterExecuteAlgorithm()
        {
            try
            {
                Utility.ProfilerStart("DoAfterExecuteAlgorithm", false);

                // These are cleared, not replaced, so references held elsewhere to the same
                // instances also become empty. InlineMachineDic is not cleared here;
                // DoBeforeExecuteAlgorithm assigns a new one on the next run.
                JobList.Clear();
                MachineList.Clear();
                PassiveMachineAndNewAvailabledatetimeDic.Clear();
                Utility.oprLotValueHash.Clear();
                // Clearing this matters because DoBeforeExecuteAlgorithm only appends to it.
                // Without the clear, a second run would sort by ten criteria instead of five.
                Utility.AlgorithmSortTypeList.Clear();
                Utility.prodResourceOprmiListHash.Clear();
                Utility.preqProdOrderHash.Clear();
                Utility.itemProdOrderHash.Clear();
                // The error list is handed over before ScheduleData is released, so errors
                // collected during the run reach the base class even on the failure path.
                base.ErrorList = Utility.ErrorList;

                Utility.ScheduleData = null;
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Çizelgeleme algoritması çalışması sonrası yapılan işlemlerde hata",
                                              "DoAfterExecuteAlgorithm", e);
            }
            finally
            {
                Utility.ProfilerStop("DoAfterExecuteAlgorithm");
            }
        }

        /// <summary>
        /// Main scheduling loop. Each pass picks the first available machine, first tries fixed
        /// operations that are due on it, then non-fixed candidates under the machine's job
        /// splitting policy, and otherwise handles resources whose remaining lifetime is too short.
        /// The loop stops when no job is left unscheduled or a pass schedules nothing.
        /// </summary>
        protected override void DoExecuteAlgorithm()
        {

            try
            {
                Utility.ProfilerStart("DoExecuteAlgorithm", true);
                //dönen işlemler var mı kontrol edilmesi
                Utility.isPreRequirementDoneControl(MachineList, true);
                // The break at the end of the loop body keeps this loop from repeating forever
                // when jobs remain but nothing can be placed.
                while (Utility.ContainsUnScheduledJob(JobList))
                {

                    // A fresh list is created each pass. FindFirstAvailableMachine fills it
                    // through the ref parameter with the candidates for the machine it returns.
                    List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList = new List<OperationProdResourceMachineInfo>();
                    bool scheduled = false;
                    Machine firstAvailableMachine = Utility.FindFirstAvailableMachine(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref OperationProdResourceMachineInfoList);
                    // Stored in Utility so the scheduling helpers can read the current machine.
                    Utility.FirstAvailableMachine = firstAvailableMachine;
                    // A null machine leaves scheduled false, which ends the loop.
                    if (firstAvailableMachine != null)
                    {
                        // Fixed candidates qualify when their pre-requirements are done and both
                        // the fixed start on this machine and MinStartTime are at or before the
                        // machine's available time, since Compare < 1 means earlier or equal.
                        // Example: available time 08:00, fixed start 07:30, MinStartTime 08:00
                        // qualifies; a fixed start of 08:15 does not.
                        List<OperationProdResourceMachineInfo> oprmiList = (from x in firstAvailableMachine.FixOperationProdResourceMachineInfos
                                                                            where x.isPreRequirementDone
                                                                            && DateTime.Compare(x.OperationItem.FixMachineStartTime[firstAvailableMachine.code], firstAvailableMachine.availableTime) < 1
                                                                             && DateTime.Compare(x.MinStartTime, firstAvailableMachine.availableTime) < 1
                                                                            select x).ToList();
                        if (oprmiList.Count > 0)
                        {
                            // The true argument marks this as the fixed-operation pass; the
                            // non-fixed calls below pass false.
                            scheduled = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList,
                                                                                                          MachineList,
                                                                                                          PassiveMachineAndNewAvailabledatetimeDic,
                                                                                                          firstAvailableMachine,
                                                                                                          oprmiList,
                                                                                                          true,
                                                                                                          InlineMachineDic);
                        }

                        // Reached both when no fixed candidate qualified and when scheduling the
                        // fixed candidates did not succeed.
                        if (!scheduled)
                        {


                            //Machine and operations that running time according to ProdResource Lifetime are lower than OperationTime will be cleared.
                            OperationProdResourceMachineInfoList = (from x in OperationProdResourceMachineInfoList
                                                                    where !x.OperationItem.isFixed
                                                                    select x).ToList();
                            OperationProdResourceMachineInfo sortedOprmi = null;
                            List<OperationProdResourceMachineInfo> fullLifetimeControlNotSatisfied = new List<OperationProdResourceMachineInfo>();
                            // Candidates that fail the lifetime check are moved to
                            // fullLifetimeControlNotSatisfied. With resource control off, the list
                            // comes back unchanged and the failure list stays empty.
                            OperationProdResourceMachineInfoList = SelectJustProdResourcesRemainingLifetimeEnoughToSchedule(OperationProdResourceMachineInfoList, fullLifetimeControlNotSatisfied);
                            if (OperationProdResourceMachineInfoList.Count > 0)
                            {
                                // The policy is decided by the machine from the filtered
                                // candidates, not read straight from Utility.JobSplittingPolicy.
                                switch (firstAvailableMachine.GetJobSplittingPolicy(OperationProdResourceMachineInfoList))
                                {
                                    case EJobSplittingPolicy.jsDisable:
                                        scheduled = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList,
                                                                                                                    MachineList,
                                                                                                                    PassiveMachineAndNewAvailabledatetimeDic,
                                                                                                                    firstAvailableMachine,
                                                                                                                    OperationProdResourceMachineInfoList,
                                                                                                                    false,
                                                                                                                    InlineMachineDic);
                                        break;
                                    case EJobSplittingPolicy.jsSplittingAuto:
                                        // Only the top candidate after sorting is considered for
                                        // splitting. It is split only when its operation has more
                                        // than one sibling option; otherwise the whole list goes
                                        // through normal selection.
                                        sortedOprmi = Utility.SortOperationProdResourceMachineInfoListAndGetFirst(OperationProdResourceMachineInfoList);
                                        if (sortedOprmi.OperationItem.siblingOprmiList.Count > 1)
                                        {
                                            scheduled = Utility.SplittingAutoScheduling(JobList,
                                                                                     sortedOprmi,
                                                                                     firstAvailableMachine,
                                                                                     MachineList,
                                                                                     PassiveMachineAndNewAvailabledatetimeDic,
                                                                                     false);
                                        }
                                        else
                                        {
                                            scheduled = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList,
                                                                                                                          MachineList,
                                                                                                                          PassiveMachineAndNewAvailabledatetimeDic,
                                                                                                                          firstAvailableMachine,
                                                                                                                          OperationProdResourceMachineInfoList,
                                                                                                                          false,
                                                                                                                          InlineMachineDic);
                                        }
                                        break;
                                    case EJobSplittingPolicy.jsSplittingToAllAlternative:
                                        // The all-alternative policy also works only on the top
                                        // sorted candidate, and only when its operation has more
                                        // than one sibling.
                                        sortedOprmi = Utility.SortOperationProdResourceMachineInfoListAndGetFirst(OperationProdResourceMachineInfoList);
                                        if (sortedOprmi.OperationItem.siblingOprmiList.Count > 1)
                                        {
                                            // Pre-requirements and properties are prepared first,
                                            // because TardinessAsHour is read right after and
                                            // depends on them.
                                            sortedOprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);

                                            sortedOprmi.PrepareProperties(false);
                                            // A late candidate (tardiness above zero) has its full
                                            // QuantityToSchedule split over all alternatives, with
                                            // siblings grouped by machine code. For example,
                                            // siblings on M1, M1 and M2 give the keys M1 (two
                                            // items) and M2 (one item).
                                            if (sortedOprmi.TardinessAsHour > 0)
                                            {
                                                Dictionary<string, List<OperationProdResourceMachineInfo>> dicSameJob = sortedOprmi.OperationItem.siblingOprmiList.GroupBy(x => x.MachineItem.Machine.Code).ToDictionary(x => x.Key, x => x.ToList());
                                                Utility.SplittingToAllAlternativeScheduling(JobList,
                                                                                         dicSameJob,
                                                                                         new List<OperationProdResourceMachineInfo>(),
                                                                                         sortedOprmi.OperationItem.QuantityToSchedule,
                                                                                         false,
                                                                                         MachineList,
                                                                                         PassiveMachineAndNewAvailabledatetimeDic,
                                                                                         false);
                                            }
                                            else
                                            {
                                                // A candidate that is not late is scheduled directly
                                                // on this machine, together with the operations that
                                                // PrepareSimmultaneouslyProductJobOperationList
                                                // picks from the machine's own candidates.
                                                // AfterSchedule then updates the shared state.
                                                List<OperationProdResourceMachineInfo> oprmlList = sortedOprmi.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);
                                                firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(oprmlList);
                                                Utility.AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, oprmlList, false, false);
                                            }

                                            // Set in both branches, even though the result of
                                            // SplittingToAllAlternativeScheduling is not checked,
                                            // so the loop goes on after this pass.
                                            scheduled = true;
                                        }
                                        else
                                        {
                                            scheduled = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList,
                                                                                                                          MachineList,
                                                                                                                          PassiveMachineAndNewAvailabledatetimeDic,
                                                                                                                          firstAvailableMachine,
                                                                                                                          OperationProdResourceMachineInfoList,
                                                                                                                          false,
                                                                                                                          InlineMachineDic);
                                        }

                                        // There is no default case. A policy value not listed
                                        // above leaves scheduled false, which ends the loop.
                                        break;
                                }

                            }
                            else
                            {
                                //Planlama Opsiyonlarından OmruBitenKaynaginBakimPlaniYapilsin seçenegi E (Evet) ise, Operasyonda kullanılan kaynagın 
                                //Operasyon süresi kaynagın ömrünün kalan süresinden büyük olduğunda bakım yapılabilen kaynak için
                                //bakım planı eklenir; kaynak yine yetmiyorsa ilgili operasyonlar listeden çıkarılır.
                                foreach (OperationProdResourceMachineInfo item in fullLifetimeControlNotSatisfied)
                                {
                                    // Each resource of a candidate that failed the lifetime check
                                    // is examined on its own.
                                    foreach (ProdResourceClass prodResourceItem in item.ProdResourceItems)
                                    {
                                        if (prodResourceItem.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee)
                                        {
                                            //Çalışan kaynak ise ömrüne bakılmayacaktır.
                                            if (prodResourceItem.ProdResource.ProductionResourceInfo.HasLifetime)
                                            {
                                                //ömrü dolmuş olan bir kaynak varsa
                                                if (prodResourceItem.ProdResource.RemainingLifetime() == 0 || !item.CheckProdResourcesRemainingLifetimeEnoughToSchedule(prodResourceItem.ProdResourceCode))
                                                {
                                                    // Maintenance is planned only when the option is on
                                                    // and the resource is maintainable. Otherwise
                                                    // control falls through to removing every operation
                                                    // that uses the resource.
                                                    if (Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource && prodResourceItem.ProdResource.ProductionResourceInfo.Maintainable)
                                                    {
                                                        // A MaxMaintenanceCount of 0 places no cap on plans.
                                                        // Example: with a maximum of 3 and 3 plans already
                                                        // made, no new plan is added and the resource's
                                                        // operations are removed.
                                                        if (prodResourceItem.ProdResource.ProductionResourceInfo.MaxMaintenanceCount == 0 || prodResourceItem.ProdResource.ProductionResourceInfo.MaxMaintenanceCount > prodResourceItem.ProdResource.MaintenancePlanCount)
                                                        {
                                                            //yeni bakım planını başlatmak
                                                            DateTime maintenanceTime = prodResourceItem.ProdResource.AddMaintenancePlan(firstAvailableMachine.availableTime);
                                                            //resource yaşı sıfırlandıysa minStartTime güncellenmeli
                                                            Utility.UpdateOprmiMinStartTimeForProdResourcesLifetime(prodResourceItem, maintenanceTime);
                                                            // After maintenance is planned and start times are
                                                            // updated, the resource is checked again. If it is
                                                            // still short, only this candidate's entries for the
                                                            // resource are removed. Both continue statements
                                                            // skip the removal across all machines below.
                                                            if (!item.CheckProdResourcesRemainingLifetimeEnoughToSchedule(prodResourceItem.ProdResourceCode))
                                                            {

                                                                Utility.RemoveOutOfLifetimeOprmi(prodResourceItem.ProdResourceCode, MachineList, item);
                                                                continue;
                                                            }
                                                            continue;
                                                        }
                                                    }
                                                    // Removes, across all machines, every candidate that
                                                    // uses this resource code.
                                                    Utility.RemoveOutOfLifetimeOprmis(prodResourceItem.ProdResourceCode, MachineList);
                                                }
                                            }
                                        }
                                    }
                                    // Marks progress for each failing candidate. When both the
                                    // filtered list and the failure list are empty, scheduled
                                    // stays false and the loop ends.
                                    scheduled = true;
                                }
                            }
                        }
                    }


                    // A pass that placed, split, maintained or removed nothing ends the loop, even
                    // if unscheduled jobs remain.
                    if (!scheduled)
                        break;
                }
            }
            catch (Exception e)
            {
                // Same cleanup-then-wrap pattern as in DoBeforeExecuteAlgorithm.
                DoAfterExecuteAlgorithm();
                throw new BaseAlgorithmException("Çizelgelme algoritmasının çalışması sırasında hata",
                                              "DoExecuteAlgorithm", e);
            }
            finally
            {
                Utility.ProfilerStop("DoExecuteAlgorithm");
            }

        }

        /// <summary>
        /// Splits candidates by the lifetime check. Those that pass are returned in a new list and
        /// those that fail are appended to the caller's list. When Utility.ProdResourceControl is
        /// off, no check is made and the input list itself is returned.
        /// </summary>
        private List<OperationProdResourceMachineInfo> SelectJustProdResourcesRemainingLifetimeEnoughToSchedule(List<OperationProdResourceMachineInfo> operationProdResourceMachineInfoList, List<OperationProdResourceMachineInfo> RemainingLifetimeNotEnoughScheduleList)
        {
            List<OperationProdResourceMachineInfo> newList = new List<OperationProdResourceMachineInfo>();
            if (Utility.ProdResourceControl)
            {
                foreach (OperationProdResourceMachineInfo item in operationProdResourceMachineInfoList)
                {
                    if (item.CheckProdResourcesRemainingLifetimeEnoughToSchedule(""))
                    {
                        newList.Add(item);
                    }
                    else
                    {
                        RemainingLifetimeNotEnoughScheduleList.Add(item);
                    }
                }
                // The input list is not modified; only the caller's failure list grows.
                return newList;
            }
            else
            {
                // The same instance is returned, so the caller's reassignment leaves its list
                // unchanged.
                return operationProdResourceMachineInfoList;
            }
        }
    }
}
