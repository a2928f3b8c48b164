/*
 * Registers the user-facing scheduling options, reads them back before a run, builds the job and
 * machine model, and then schedules operations one machine at a time until nothing is left or
 * nothing more can be placed. GetScheduleOptions builds the option list through the combo-box and
 * check-box helpers, and DoBeforeExecuteAlgorithm later reads the same option names back into
 * settings on Utility. DoBeforeExecuteAlgorithm must run before DoExecuteAlgorithm, because it
 * creates JobList, MachineList, InlineMachineDic and the passive-machine dictionary that the loop
 * works on. DoAfterExecuteAlgorithm clears those collections and the Utility caches. It is also
 * called from the catch blocks of the other two phases before they rethrow, so a failed run does
 * not leave partial state behind.
 */
using System;
using System.Collections.Generic;
using Netsis.Schedule;
using System.Linq;
using ScheduleDataModel;
using System.Data;

namespace BaseAlgorithm
{
    public partial class AlgorithmImplementation : BaseScheduleAlgorithm
    {
        #region METHODS

        #region Interface Implementation

        /// <summary>
        /// The option names registered here must match the names read in DoBeforeExecuteAlgorithm,
        /// or the reader silently falls back to its own defaults; any failure is wrapped in a
        /// BaseAlgorithmException.
        /// </summary>
        protected override void GetScheduleOptions()
        {
            try
            {
                // The first sort criterion gets no empty entry, so a primary criterion is always
                // selected, with alEDD as the reading default; criteria 2 to 5 get a leading NONE
                // entry so they can be left unset.
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri", "İşleri Sıralama Kriteri", false);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri2", "İşleri Sıralama Kriteri-2", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri3", "İşleri Sıralama Kriteri-3", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri4", "İşleri Sıralama Kriteri-4", true);
                AddComboBoxToScheduleOptionList<TAlgorithmSortType>("SiralamaKriteri5", "İşleri Sıralama Kriteri-5", true);
                AddCheckBoxToScheduleOptionList("HazirlikSuresi", "Hazırlık Süresi Dikkate Alınsın", "E");
                AddComboBoxToScheduleOptionList<EProdResourcePolicy>("Kaynaklar", "Kaynak Kullanım Politikası");
                AddComboBoxToScheduleOptionList<ELotValuePolicy>("GecisMiktariPolitikasi", "Geciş Miktari Politikası");
                AddComboBoxToScheduleOptionList<EJobSplittingPolicy>("IsBolmePolitikasi", "İşemri Bölme Politikası");
                AddCheckBoxToScheduleOptionList("StokBakiyeleriDikkateAlinsin", "Stok Bakiyeleri Dikkate Alınsın", "E");

                AddCheckBoxToScheduleOptionList("IsemrindenOncelikOkunsun", "Öncelik İşemrinden Okunsun", "E");
                AddCheckBoxToScheduleOptionList("SiparistenOncelikOkunsun", "Öncelik Siparişten Okunsun", "E");
                AddCheckBoxToScheduleOptionList("PlanKayitlarindanOncelikOkunsun", "Öncelik Plan Kayıtlarından Okunsun", "E");
                AddCheckBoxToScheduleOptionList("MRPTedarikPlaniDikkateAlinsin", "MRP Tedarik Planı Dikkate Alınsın", "E");
                AddCheckBoxToScheduleOptionList("DontCheckPreReqQuantiy", "Ön İhtiyaç Miktar Kontrolü Yapılmasın", "H");
                AddCheckBoxToScheduleOptionList("OmruBitenKaynaginBakimPlaniYapilsin", "Ömrü Biten Kaynakların Bakımı Planlansın", "E");
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Algoritma opsiyonlarını hazırlama işleminde hata", "GetScheduleOptions", ex);
            }
        }

        /// <summary>
        /// Adds a combo-box option with an empty default, then fills its value list from the
        /// members of enum T. A null ScheduleOptionList raises BaseAlgorithmException; any other
        /// failure is rewrapped with the option name quoted in the message.
        /// </summary>
        private void AddComboBoxToScheduleOptionList<T>(string name, string title, bool AddEmpty = false)
        {
            if (ScheduleOptionList != null)
            {
                try
                {
                    // The default is left empty here; the real defaults are supplied by the
                    // GetOptionValue calls in DoBeforeExecuteAlgorithm.
                    ScheduleOptionList.AddScheduleOption(name, title, "", TValueType.vtComboBox);
                    // The option is fetched back by name because the value list is reached only
                    // through the stored option; if the lookup returns null, the option stays
                    // registered without values.
                    IScheduleOption ScheduleOption = ScheduleOptionList.GetScheduleOptionByName(name);
                    if (ScheduleOption != null)
                    {
                        AddEnumsToValelist<T>(ScheduleOption.ScheduleOptionValueList, AddEmpty);
                    }
                }
                catch (Exception ex)
                {
                    throw new ScheduleOptionAddGetException("'" + name + "' değeri için AddComboBoxToScheduleOptionList işleminde hata bulunmuştur", ex);
                }
            }
            else
                throw new BaseAlgorithmException("ScheduleOptionList nesnesine erişilemiyor", "AddComboBoxToScheduleOptionList", new NullReferenceException("ScheduleOptionList"));
        }

        /// <summary>
        /// Has no null check of its own, so any failure, including a missing option list, is
        /// wrapped with just the option name.
        /// </summary>
        private void AddCheckBoxToScheduleOptionList(string name, string title, string defaultValue)
        {
            try
            {
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue, TValueType.vtCheckBox);
            }
            catch (Exception ex)
            {
                throw new ScheduleOptionAddGetException(name, ex);
            }
        }

        /// <summary>
        /// Writes an optional leading "NONE" entry, then one entry per member of enum E, using the
        /// member name as both key and value and Utility.prepareEnumTitle for the displayed title.
        /// </summary>
        private void AddEnumsToValelist<E>(IScheduleOptionValueList ScheduleOptionValueList, bool AddEmpty = false)
        {
            if (AddEmpty)
            {
                ScheduleOptionValueList.AddScheduleOptionValue("NONE", "", "NONE");
            }

            // Enum.GetValues yields the members in order of their underlying values, which fixes
            // the order in which the choices are listed.
            List<E> ActionTypeList = Enum.GetValues(typeof(E)).Cast<E>().ToList();
            for (int i = 0; i < ActionTypeList.Count; i++)
            {
                E actionType = ActionTypeList[i];
                ScheduleOptionValueList.AddScheduleOptionValue(actionType.ToString(), Utility.prepareEnumTitle(actionType), actionType.ToString());
            }
        }

        /// <summary>
        /// Resets the run collections, copies the option values into Utility settings, and builds
        /// the job, machine and resource structures from ScheduleData. Any failure triggers cleanup
        /// and is rethrown as BaseAlgorithmException.
        /// </summary>
        protected override void DoBeforeExecuteAlgorithm()
        {
            try
            {
                // The profiler must be assigned before ProfilerStart is called, because the later
                // Start and Stop calls go through Utility.Profiler.
                Utility.Profiler = Profiler;
                Utility.Profiler.ItemDescriptionPrefix = "GenelAlg_";
                Utility.ProfilerStart("DoBeforeExecuteAlgorithm");
                // The collections are created fresh before anything else can throw, so the catch
                // block's call to DoAfterExecuteAlgorithm always has non-null lists to clear.
                JobList = new Dictionary<string, Job>();
                MachineList = new List<Machine>();
                InlineMachineDic = new Dictionary<string, List<Machine>>();
                PassiveMachineAndNewAvailabledatetimeDic = new Dictionary<Machine, DateTime>();

                #region OPTIONLARIN JOB & MAKINA LISTESINE ALINMASI

                try
                {
                    // Criteria are appended in order 1 to 5, so AlgorithmSortTypeList holds them
                    // in priority order; BaseCustomComparer later receives the list in that order
                    // when it sorts candidates.
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri", TAlgorithmSortType.alEDD.ToString()));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri2", TAlgorithmSortType.NONE.ToString()));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri3", TAlgorithmSortType.NONE.ToString()));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri4", TAlgorithmSortType.NONE.ToString()));
                    Utility.AddToAlgorithmSortTypeList(Utils.GetOptionValue(ScheduleOptionList, "SiralamaKriteri5", TAlgorithmSortType.NONE.ToString()));
                    Utility.IsemrindenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "IsemrindenOncelikOkunsun", true);
                    Utility.SiparistenOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "SiparistenOncelikOkunsun", true);
                    Utility.PlanKayitlarindanOncelikOkunsun = Utils.GetOptionValue(ScheduleOptionList, "PlanKayitlarindanOncelikOkunsun", true);
                    Utility.CheckMetarialRequirementPlan = Utils.GetOptionValue(ScheduleOptionList, "MRPTedarikPlaniDikkateAlinsin", true);
                    Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource = Utils.GetOptionValue(ScheduleOptionList, "OmruBitenKaynaginBakimPlaniYapilsin", true);
                    Utility.SetuptimeControl = Utils.GetOptionValue(ScheduleOptionList, "HazirlikSuresi", true);
                    // The resource policy defaults to H when the option is missing.
                    Utility.ProdResourcePolicy = Utility.ParseEnum<EProdResourcePolicy>(Utils.GetOptionValue(ScheduleOptionList, "Kaynaklar", EProdResourcePolicy.H.ToString()));
                    // Every policy other than H turns on resource control, which in turn enables
                    // the lifetime filtering in
                    // SelectJustProdResourcesRemainingLifetimeEnoughToSchedule.
                    Utility.ProdResourceControl = Utility.ProdResourcePolicy != EProdResourcePolicy.H;
                    Utility.LotValuePolicy = Utility.ParseEnum<ELotValuePolicy>(Utils.GetOptionValue(ScheduleOptionList, "GecisMiktariPolitikasi", ELotValuePolicy.lvDisable.ToString()));
                    Utility.JobSplittingPolicy = Utility.ParseEnum<EJobSplittingPolicy>(Utils.GetOptionValue(ScheduleOptionList, "IsBolmePolitikasi", EJobSplittingPolicy.jsDisable.ToString()));
                    Utility.InventoryOnhandControl = Utils.GetOptionValue(ScheduleOptionList, "StokBakiyeleriDikkateAlinsin", true);
                    // The option is read as a string and inverted: the default or an explicit "H"
                    // gives CheckPreReqQuantiy = true, and any other value such as "E" gives
                    // false.
                    Utility.CheckPreReqQuantiy = Utils.GetOptionValue(ScheduleOptionList, "DontCheckPreReqQuantiy", "H") == "H";
                    // The day range is fixed at 365 rather than taken from an option.
                    Utility.RangeDayCount = 365;
                    Utility.EndlessLoopDayRange = Utils.GetEndLessLoopDayRange(ScheduleData);

                }
                catch (Exception ex)
                {
                    // Option-reading errors are wrapped here and then wrapped again by the outer
                    // catch as a BaseAlgorithmException.
                    throw new ScheduleOptionAddGetException("Algoritma opsiyonlarının hazırlanması sırasında hata", ex);
                }

                #endregion OPTIONLARIN JOB & MAKINA LISTESINE ALINMASI

                if (ScheduleData != null)
                {
                    // The steps run in dependency order. Jobs come first, because
                    // PrepareMachineList takes JobList and fills InlineMachineDic; resources are
                    // then derived from the jobs, minimum start times from the machines, and
                    // started-but-unfinished records are applied to the finished lists.
                    JobList = Utility.PrepareJobItemList(ScheduleData);
                    MachineList = Utility.PrepareMachineList(ScheduleData, JobList, InlineMachineDic);
                    Utility.PrepareProdResourceList(JobList);

                    Utility.findFirstMinStartTimesOverProdResourceItems(MachineList);
                    Utility.ScheduleStartedAndNotFinishedUakRecordOperations(ScheduleData, JobList, MachineList);
                }
                else
                    throw new BaseAlgorithmException("ScheduleData nesnesine erişilemiyor", "DoBeforeExecuteAlgorithm", new NullReferenceException("ScheduleData"));
            }
            catch (Exception ex)
            {
                // Clears whatever was partially built before rethrowing, so the next run starts
                // from empty collections.
                DoAfterExecuteAlgorithm();
                throw new BaseAlgorithmException("Çizelgeleme algoritması öncesi yapılan işlemlerde hata", "DoBeforeExecuteAlgorithm", ex);
            }
            finally
            {
                // Runs on success and on failure, so every ProfilerStart in this method is matched
                // by a stop.
                Utility.ProfilerStop("DoBeforeExecuteAlgorithm");
            }
        }

        /// <summary>
        /// Releases the run's job, machine and passive-machine collections and the Utility lookup
        /// caches, including the sort criteria list. It then publishes Utility.ErrorList through
        /// ErrorList so that errors gathered during the run are visible to the caller.
        /// </summary>
        protected override void DoAfterExecuteAlgorithm()
        {
            try
            {
                Utility.ProfilerStart("DoAfterExecuteAlgorithm", false);
                JobList.Clear();
                MachineList.Clear();
                PassiveMachineAndNewAvailabledatetimeDic.Clear();
                Utility.oprLotValueHash.Clear();
                // Clearing the sort list matters because DoBeforeExecuteAlgorithm appends to it;
                // without this, criteria from an earlier run would pile up ahead of the new ones.
                Utility.AlgorithmSortTypeList.Clear();
                Utility.prodResourceOprmiListHash.Clear();
                Utility.preqProdOrderHash.Clear();
                Utility.itemProdOrderHash.Clear();
                this.ErrorList = Utility.ErrorList;
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Çizelgeleme algoritması çalışması sonrası yapılan işlemlerde hata", "DoAfterExecuteAlgorithm", ex);
            }
            finally
            {
                Utility.ProfilerStop("DoAfterExecuteAlgorithm");
            }
        }

        /// <summary>
        /// Main loop. Each pass takes the first available machine and the candidate operations that
        /// Utility reports for it. Fixed operations that are due get the first chance; otherwise
        /// non-fixed candidates are filtered by resource lifetime and scheduled according to the
        /// machine's job splitting policy. The loop stops when no job is unscheduled or when a pass
        /// makes no progress.
        /// </summary>
        protected override void DoExecuteAlgorithm()
        {
            try
            {
                Utility.ProfilerStart("DoExecuteAlgorithm");
                // Runs the prerequisite check once over all machines before the first pass.
                Utility.isPreRequirementDoneControl(MachineList, true);
                while (Utility.ContainsUnScheduledJob(JobList))
                {
                    // A fresh candidate list is made each pass; FindFirstAvailableMachine fills it
                    // by reference.
                    List<OperationProdResourceMachineInfo> oprList = new List<OperationProdResourceMachineInfo>();
                    bool hasScheduled = false;
                    Machine firstAvailableMachine = Utility.FindFirstAvailableMachine(MachineList, PassiveMachineAndNewAvailabledatetimeDic, ref oprList);
                    if (firstAvailableMachine != null)
                    {
                        // Picks fixed operations whose fixed start on this machine is not after
                        // the machine's available time, since Compare < 1 means earlier or equal.
                        // For example, with the machine available at 09:00, a fixed start of 08:00
                        // gives -1 and is taken, while 10:00 gives 1 and waits.
                        List<OperationProdResourceMachineInfo> FixedOprList = firstAvailableMachine.FixOperationProdResourceMachineInfos.Where(x => DateTime.Compare(x.OperationItem.fixMachineStartTime[firstAvailableMachine.code], firstAvailableMachine.availableTime) < 1).ToList();

                        if (FixedOprList.Count > 0)
                            hasScheduled = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, FixedOprList, inlinemachineList: InlineMachineDic);
                        // Normal scheduling runs when no fixed operation was due or the fixed
                        // attempt scheduled nothing.
                        if (!hasScheduled)
                        {
                            // Fixed operations are removed, so they are only ever placed through
                            // the fixed branch above.
                            oprList = oprList.Where(x => !x.OperationItem.isFixed).ToList();
                            OperationProdResourceMachineInfo machinePossessingOprmi = null;
                            List<OperationProdResourceMachineInfo> RemainingLifetimeNotEnoughScheduleList = new List<OperationProdResourceMachineInfo>();
                            // Splits the candidates: those whose resources have enough lifetime
                            // stay in oprList, and the rest are collected into
                            // RemainingLifetimeNotEnoughScheduleList by side effect.
                            oprList = SelectJustProdResourcesRemainingLifetimeEnoughToSchedule(oprList, RemainingLifetimeNotEnoughScheduleList);

                            // An empty list here means either no candidates at all or that all
                            // were blocked by lifetime. In the first case the blocked list is also
                            // empty, hasScheduled stays false, and the loop ends.
                            if (oprList.Count > 0)
                            {
                                // The machine decides the splitting policy from the current
                                // candidates.
                                switch (firstAvailableMachine.GetJobSplittingPolicy(oprList))
                                {
                                    case EJobSplittingPolicy.jsDisable:
                                        //JobSplitting Olmayacak
                                        hasScheduled = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, oprList, false, inlinemachineList: InlineMachineDic);
                                        break;
                                    case EJobSplittingPolicy.jsSplittingAuto:
                                        // After the sort, the first element is the
                                        // highest-priority candidate under the configured
                                        // criteria.
                                        oprList.Sort(new BaseCustomComparer(Utility.AlgorithmSortTypeList));
                                        machinePossessingOprmi = oprList.First();
                                        // Automatic splitting applies only when the operation has
                                        // more than one sibling entry to split across; a single
                                        // entry goes through the normal selection path.
                                        if (machinePossessingOprmi.OperationItem.siblingOprmiList.Count > 1 )
                                            hasScheduled = Utility.SplittingAutoScheduling(JobList, machinePossessingOprmi, firstAvailableMachine, MachineList, PassiveMachineAndNewAvailabledatetimeDic, false);
                                        else
                                            hasScheduled = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, oprList, false, inlinemachineList: InlineMachineDic);

                                        break;
                                    case EJobSplittingPolicy.jsSplittingToAllAlternative:
                                        oprList.Sort(new BaseCustomComparer(Utility.AlgorithmSortTypeList));
                                        machinePossessingOprmi = oprList.First();
                                        if (machinePossessingOprmi.OperationItem.siblingOprmiList.Count > 1)
                                        {
                                            // Availability and derived properties are computed for
                                            // the chosen candidate first, because the tardiness
                                            // test below reads them.
                                            machinePossessingOprmi.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                                            machinePossessingOprmi.PrepareProperties(false);

                                            // A late operation (positive tardiness in hours) has
                                            // its full QuantityToSchedule spread over all
                                            // alternatives, and the pass counts as progress
                                            // whatever that call achieves.
                                            if (machinePossessingOprmi.TardinessAsHour > 0)
                                            {
                                                // Groups the sibling entries by machine code, so
                                                // each alternative machine receives its own list.
                                                var dic = machinePossessingOprmi.OperationItem.siblingOprmiList.GroupBy(x => x.MachineItem.Machine.Code).
                                                           ToDictionary(x => x.Key, x => x.ToList());
                                                Utility.SplittingToAllAlternativeScheduling(JobList, dic, new List<OperationProdResourceMachineInfo>(), machinePossessingOprmi.OperationItem.QuantityToSchedule, false, MachineList, PassiveMachineAndNewAvailabledatetimeDic, false);
                                                hasScheduled = true;
                                            }
                                            else
                                            {

                                                // An operation that is on time is scheduled on this
                                                // machine as a prepared clone built with the
                                                // machine's own entries. AfterSchedule then updates
                                                // the shared job, machine and passive-machine state.
                                                var prepareClone = machinePossessingOprmi.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);
                                                firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(prepareClone);

                                                Utility.AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, prepareClone, false);
                                                hasScheduled = true;
                                            }
                                        }
                                        else
                                            hasScheduled = Utility.prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, oprList, false, inlinemachineList: InlineMachineDic);
                                        break;
                                    // Any other policy value leaves hasScheduled false, which ends
                                    // the loop after this pass.
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // Handles candidates blocked by lifetime. Only non-employee
                                // resources that have a lifetime are examined, and for each one a
                                // maintenance plan is either added or the affected entries are
                                // removed.
                                foreach (OperationProdResourceMachineInfo oprmi in RemainingLifetimeNotEnoughScheduleList)
                                {
                                    foreach (ProdResourceClass ProdResourceItem in oprmi.ProdResourceItems)
                                    {
                                        if (ProdResourceItem.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee && ProdResourceItem.ProdResource.ProductionResourceInfo.HasLifetime)
                                        {
                                            // A resource counts as blocking when its remaining
                                            // lifetime is zero or is too short for this particular
                                            // entry.
                                            if (ProdResourceItem.ProdResource.RemainingLifetime() == 0 || !oprmi.CheckProdResourcesRemainingLifetimeEnoughToSchedule(ProdResourceItem.ProdResourceCode))
                                            {
                                                // Maintenance is planned only if the option is on,
                                                // the resource is maintainable, and the cap allows
                                                // another plan; a MaxMaintenanceCount of 0 sets no
                                                // cap. For example, with a max of 3 and 2 plans, a
                                                // third is added, while with 3 plans the resource's
                                                // entries are removed instead.
                                                if (Utility.PlanMaintenanceOfOutOfLifetimeOfProdResource && ProdResourceItem.ProdResource.ProductionResourceInfo.Maintainable && (ProdResourceItem.ProdResource.ProductionResourceInfo.MaxMaintenanceCount == 0 || ProdResourceItem.ProdResource.ProductionResourceInfo.MaxMaintenanceCount > ProdResourceItem.ProdResource.MaintenancePlanCount))
                                                {
                                                    // Maintenance starts at the machine's available
                                                    // time, and operations using the resource are pushed
                                                    // to start no earlier than its end.
                                                    DateTime MaintenanceEndTime = ProdResourceItem.ProdResource.AddMaintenancePlan(firstAvailableMachine.availableTime);
                                                    Utility.UpdateOprmiMinStartTimeForProdResourcesLifetime(ProdResourceItem, MaintenanceEndTime);

                                                    // If the restored lifetime is still too short for
                                                    // this entry, only this entry is dropped rather than
                                                    // every entry using the resource.
                                                    if (!oprmi.CheckProdResourcesRemainingLifetimeEnoughToSchedule(ProdResourceItem.ProdResourceCode))
                                                    {
                                                        Utility.RemoveOutOfLifetimeOprmi(ProdResourceItem.ProdResourceCode, MachineList, oprmi);
                                                    }
                                                }
                                                else
                                                    Utility.RemoveOutOfLifetimeOprmis(ProdResourceItem.ProdResourceCode, MachineList);
                                            }
                                        }
                                    }
                                    // Each blocked entry marks the pass as progress, because
                                    // maintenance or removal has changed the candidate sets, so
                                    // the loop tries again rather than stopping.
                                    hasScheduled = true;
                                }
                            }
                        }
                    }
                    // Stops the loop when a pass placed nothing and changed nothing, even if
                    // unscheduled jobs remain.
                    if (!hasScheduled)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Clears the run state before rethrowing, as in the preparation phase.
                DoAfterExecuteAlgorithm();
                throw new BaseAlgorithmException("Çizelgelme algoritmasının çalışması sırasında hata", "DoExecuteAlgorithm", ex);
            }
            finally
            {
                Utility.ProfilerStop("DoExecuteAlgorithm");
            }
        }

        #endregion Interface Implementation

        #region PROTECTED METHODS
        /// <summary>
        /// When resource control is off (policy H), the input list itself is returned and the
        /// blocked list stays empty. Otherwise each entry goes to the result or to the blocked list
        /// depending on the lifetime check.
        /// </summary>
        List<OperationProdResourceMachineInfo> SelectJustProdResourcesRemainingLifetimeEnoughToSchedule(List<OperationProdResourceMachineInfo> operationProdResourceMachineInfoList, List<OperationProdResourceMachineInfo> RemainingLifetimeNotEnoughScheduleList)
        {
            List<OperationProdResourceMachineInfo> resultOprmiList = new List<OperationProdResourceMachineInfo>();
            if (Utility.ProdResourceControl)
            {
                foreach (var oprmi in operationProdResourceMachineInfoList)
                {
                    // Passes an empty resource code, unlike the per-resource checks in
                    // DoExecuteAlgorithm, which pass a specific ProdResourceCode.
                    if (oprmi.CheckProdResourcesRemainingLifetimeEnoughToSchedule(""))
                        resultOprmiList.Add(oprmi);
                    else
                        RemainingLifetimeNotEnoughScheduleList.Add(oprmi);
                }
                return resultOprmiList;
            }
            else
                return operationProdResourceMachineInfoList;
        }
        #endregion PROTECTED METHODS

        #endregion METHODS
    }
}
