/*
 * Scheduling helpers for the selection-and-scheduling loop, plus the display titles for its policy
 * enums. InnerPrepareOrderSelectAndScheduleOperationProdResourceMachineInfo takes one candidate on
 * a chosen machine and makes sure its prerequisites and free time slots are computed. It then
 * schedules it together with any simultaneous operations and runs the follow-up passes. Those
 * passes are AfterSchedule, a boiler run-time re-check that can reschedule items sharing the same
 * run, and a flow-shop pass that picks the next item on the work center's inline machines and
 * recurses back into prepareOrderSelectAndScheduleOperationProdResourceMachineInfo.
 * CacheSetuptimeControl and ResetSetuptimeControlFromCache work as a pair around the shared
 * SetupTimePolicy field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Netsis.Schedule;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Tells the sort step whether a sort type ranks from largest to smallest. Descending kinds
        /// (LDD, MAXSETUP, LPT, the DESC variants) return true. Ascending kinds, alScript and any
        /// unlisted value return false.
        /// </summary>
        public static bool UseReverseCompare(TAlgorithmSortType pAst)
        {
            switch (pAst)
            {
                case TAlgorithmSortType.alEDD:
                    return false;
                case TAlgorithmSortType.alLDD:
                    return true;
                case TAlgorithmSortType.alMINSETUP:
                    return false;
                case TAlgorithmSortType.alMAXSETUP:
                    return true;
                case TAlgorithmSortType.alSPT:
                    return false;
                case TAlgorithmSortType.alLPT:
                    return true;
                case TAlgorithmSortType.alPRODORPRIASC:
                    return false;
                case TAlgorithmSortType.alPRODORPRIDESC:
                    return true;
                case TAlgorithmSortType.alREMOPASC:
                    return false;
                case TAlgorithmSortType.alREMOPDESC:
                    return true;

                // Script-driven sorting is treated as ascending; any ordering it needs has to come
                // from the script itself.
                case TAlgorithmSortType.alScript:
                    return false;

                case TAlgorithmSortType.alItemCode1ASC: return false;
                case TAlgorithmSortType.alItemCode1DESC: return true;
                case TAlgorithmSortType.alItemCode2ASC: return false;
                case TAlgorithmSortType.alItemCode2DESC: return true;
                case TAlgorithmSortType.alItemCode3ASC: return false;
                case TAlgorithmSortType.alItemCode3DESC: return true;
                case TAlgorithmSortType.alItemCode4ASC: return false;
                case TAlgorithmSortType.alItemCode4DESC: return true;
                case TAlgorithmSortType.alItemCode5ASC: return false;
                case TAlgorithmSortType.alItemCode5DESC: return true;
                case TAlgorithmSortType.alItemGroupCodeASC: return false;
                case TAlgorithmSortType.alItemGroupCodeDESC: return true;
                case TAlgorithmSortType.alItemProductGroupASC: return false;
                case TAlgorithmSortType.alItemProductGroupDESC: return true;
                case TAlgorithmSortType.alItemUserDefField1ASC: return false;
                case TAlgorithmSortType.alItemUserDefField1DESC: return true;

                case TAlgorithmSortType.alItemUserDefField2ASC: return false;
                case TAlgorithmSortType.alItemUserDefField2DESC: return true;
                case TAlgorithmSortType.alItemUserDefField3ASC: return false;
                case TAlgorithmSortType.alItemUserDefField3DESC: return true;
                case TAlgorithmSortType.alItemUserDefField4ASC: return false;
                case TAlgorithmSortType.alItemUserDefField4DESC: return true;
                case TAlgorithmSortType.alItemUserDefField5ASC: return false;
                case TAlgorithmSortType.alItemUserDefField5DESC: return true;
                case TAlgorithmSortType.alItemUserDefField6ASC: return false;
                case TAlgorithmSortType.alItemUserDefField6DESC: return true;
                case TAlgorithmSortType.alItemUserDefField7ASC: return false;
                case TAlgorithmSortType.alItemUserDefField7DESC: return true;
                case TAlgorithmSortType.alItemUserDefField8ASC: return false;
                case TAlgorithmSortType.alItemUserDefField8DESC: return true;
                case TAlgorithmSortType.alItemUserDefField9ASC: return false;
                case TAlgorithmSortType.alItemUserDefField9DESC: return true;
                case TAlgorithmSortType.alItemUserDefField10ASC: return false;
                case TAlgorithmSortType.alItemUserDefField10DESC: return true;
                case TAlgorithmSortType.alItemUserDefField11ASC: return false;
                case TAlgorithmSortType.alItemUserDefField11DESC: return true;
                case TAlgorithmSortType.alItemUserDefField12ASC: return false;
                case TAlgorithmSortType.alItemUserDefField12DESC: return true;
                case TAlgorithmSortType.alItemUserDefField13ASC: return false;
                case TAlgorithmSortType.alItemUserDefField13DESC: return true;
                case TAlgorithmSortType.alItemUserDefField14ASC: return false;
                case TAlgorithmSortType.alItemUserDefField14DESC: return true;
                case TAlgorithmSortType.alItemUserDefField15ASC: return false;
                case TAlgorithmSortType.alItemUserDefField15DESC: return true;
                case TAlgorithmSortType.alItemUserDefField16ASC: return false;
                case TAlgorithmSortType.alItemUserDefField16DESC: return true;

                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Tries to schedule one candidate on firstAvailableMachine. It returns true when the
        /// candidate was scheduled now or was already scheduled, and false when its prerequisites
        /// are not met or it has no available time slot. flag is set to true only when the
        /// operation was still unscheduled, so the caller can tell that an attempt was made even
        /// when the result is false.
        /// </summary>
        private static bool InnerPrepareOrderSelectAndScheduleOperationProdResourceMachineInfo(Dictionary<string, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, Machine firstAvailableMachine, List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, bool isFixedJobScheduling, Dictionary<string, List<Machine>> InlineMachineDic, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, ref bool flag, OperationProdResourceMachineInfo selectedOprmi = null)
        {
            // An already scheduled operation returns true without touching flag or the machine, so
            // the caller can move past it.
            if (!OperationProdResourceMachineInfoItem.Operation.IsScheduled)
            {
                flag = true;
                // The prerequisite and available-time check is expensive, so it is cached per item
                // through this flag. After a successful schedule the flags of the whole list are
                // cleared, which forces a fresh check on the next pass because earlier results may
                // now be stale.
                if (!OperationProdResourceMachineInfoItem.IsCheckedPreRequrimentsFoundCandidateJobUsageAndAvailableTimes)
                {
                    OperationProdResourceMachineInfoItem.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                    OperationProdResourceMachineInfoItem.PrepareProperties(false);
                }

                // Both conditions are needed: met prerequisites with no free slot, or a free slot
                // with unmet prerequisites, both leave the item unscheduled and return false.
                if (OperationProdResourceMachineInfoItem.isPreRequirementDone && OperationProdResourceMachineInfoItem.AvailableTimeItems.Count > 0)
                {
                    List<OperationProdResourceMachineInfo> operationList = null;
                    // Fixed-job scheduling places only this exact item. Otherwise the item also
                    // pulls in the operations from this machine's list that must run together with
                    // it.
                    if (isFixedJobScheduling)
                    {
                        operationList = new List<OperationProdResourceMachineInfo>();
                        operationList.Add(OperationProdResourceMachineInfoItem);
                    }
                    else
                        operationList = OperationProdResourceMachineInfoItem.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);

                    // The order after this line matters. AfterSchedule must see the newly placed
                    // operations before the boiler check and the flow-shop pass look at machine
                    // state.
                    firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(operationList);

                    AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, operationList, false, isFixedJobScheduling);

                    CheckBoilerRunTimesAndReSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OperationProdResourceMachineInfoItem, isFixedJobScheduling);

                    // The item is taken off the machine's fixed list so the fixed-job loop does
                    // not try to place it again.
                    if (isFixedJobScheduling)
                        firstAvailableMachine.FixOperationProdResourceMachineInfos.Remove(OperationProdResourceMachineInfoItem);

                    ScheduleFlowShopWorkCenterMachines(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, OperationProdResourceMachineInfoList, isFixedJobScheduling, OperationProdResourceMachineInfoItem,
                        selectedOprmi, 
                        InlineMachineDic);

                    // The reset applies to every item in the caller's list, not just the one on
                    // this machine.
                    SetIsCheckedPreRequrimentsFoundCandidateJobUsageAndAvailableTimesValue(OperationProdResourceMachineInfoList, false);

                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the prerequisite-checked cache flag on each item in the list to pValue. An empty
        /// list does nothing.
        /// </summary>
        private static void SetIsCheckedPreRequrimentsFoundCandidateJobUsageAndAvailableTimesValue(List<OperationProdResourceMachineInfo> pOperationProdResourceMachineInfoList, bool pValue)
        {
            foreach (OperationProdResourceMachineInfo opri in pOperationProdResourceMachineInfoList)
                opri.IsCheckedPreRequrimentsFoundCandidateJobUsageAndAvailableTimes = pValue;
        }
        
        /// <summary>
        /// Applies only to boiler-type machines. GetIt returns the run windows tied to the
        /// just-scheduled item. Every other item in those windows whose machine run time, converted
        /// to milliseconds, is smaller than the scheduled item's is taken out and scheduled again.
        /// Each one is unscheduled, its prerequisites and times are recomputed, and it is placed
        /// again, followed by its own AfterSchedule.
        /// </summary>
        private static void CheckBoilerRunTimesAndReSchedule(Dictionary<string, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic,
            Machine firstAvailableMachine, 
            OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, bool pIsFixedJobScheduling)
        {
            if (firstAvailableMachine.SampleMachine.Type == TMachineType.mtBoiler)
            {
                List<BoilerStartEndDate> RunTimes = firstAvailableMachine.GetIt(OperationProdResourceMachineInfoItem);
                List<OperationProdResourceMachineInfo> opriList = new List<OperationProdResourceMachineInfo>();
                // Null windows are skipped. The scheduled item itself is excluded so it is never
                // unscheduled by its own check.
                foreach (BoilerStartEndDate bsd in RunTimes)
                {
                    if (bsd != null)
                    {
                        foreach (OperationProdResourceMachineInfo opri in bsd.OprmiList.Where(x => x != OperationProdResourceMachineInfoItem).ToList())
                            opriList.Add(opri);
                    }
                }
                // The candidates are first copied into opriList. Rescheduling them while walking
                // the windows directly would change the very OprmiList collections being
                // enumerated.
                foreach (OperationProdResourceMachineInfo opri3 in opriList)
                {
                    double vacuumRunTime = Utils.ConvertTimeToMilliSecond(OperationProdResourceMachineInfoItem.MachineItem.Machine.RunTime, OperationProdResourceMachineInfoItem.MachineItem.Machine.RunTimeUnit);
                    double heaterRunTime = Utils.ConvertTimeToMilliSecond(opri3.MachineItem.Machine.RunTime, opri3.MachineItem.Machine.RunTimeUnit);
                    // The comparison uses an epsilon, so run times that differ by less than
                    // cnsCompareMillisecondsEpsilonValue do not trigger a reschedule. For example,
                    // with 2 hours on the scheduled item and 1 hour on another item, 7,200,000 ms
                    // against 3,600,000 ms gives 1 and the other item is rescheduled.
                    if (Utils.CompareValue(vacuumRunTime, heaterRunTime, Utils.cnsCompareMillisecondsEpsilonValue) == 1)
                    {
                        opri3.UnSchedule(false);
                        opri3.AfterUnSchedule(MachineList);
                        // The second argument here is true, unlike the false used in the main
                        // scheduling path.
                        opri3.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, true);
                        opri3.Schedule(false);
                        List<OperationProdResourceMachineInfo> operationList = new List<OperationProdResourceMachineInfo>();
                        operationList.Add(opri3);

                        // AfterSchedule is passed firstAvailableMachine (the boiler), not the
                        // rescheduled item's own machine.
                        AfterSchedule(
                            JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, operationList, false, pIsFixedJobScheduling);
                    }
                }
            }
        }

        /// <summary>
        /// On flow-shop work centers, schedules the next job on the center's other inline machines
        /// right after one is placed. The inline machines are looked up in InlineMachineDic, keyed
        /// by the start machine code as a string when FlowShopStartMachineCode is above 0, and
        /// otherwise by "I##" followed by the work center code. A missing key raises an exception
        /// that is wrapped into BaseAlgorithmException.
        /// </summary>
        private static void ScheduleFlowShopWorkCenterMachines(Dictionary<string, Job> JobList, List<Machine> MachineList, Dictionary<Machine, DateTime> PassiveMachineAndNewAvailabledatetimeDic, 
            Machine firstAvailableMachine, List<OperationProdResourceMachineInfo> OperationProdResourceMachineInfoList, bool isFixedJobScheduling, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, OperationProdResourceMachineInfo selectedOprmi, Dictionary<string, List<Machine>> InlineMachineDic)
        {
            try
            {
                // The matching ProfilerStop is in the finally block, so timing is closed even when
                // an exception is wrapped and rethrown.
                ProfilerStart("ScheduleFlowShopWorkCenterMachines", false);
                IWorkCenter wc = firstAvailableMachine.SampleMachine.WorkCenter;
                if (wc.FlowShopWorkCenter)
                {
                    // The pass runs when a selected item is passed in, when the work center has no
                    // start machine code, or when the machine is the first of its work center. So
                    // when no item is selected, a non-first machine on a center with a start code
                    // does not trigger the chain.
                    if ((selectedOprmi == null && Utils.IsFirstMachineOfWorkCenter(firstAvailableMachine.SampleMachine, wc)) || wc.FlowShopStartMachineCode == 0 || selectedOprmi != null)
                    {
                        string ScheduledPONumner = OperationProdResourceMachineInfoItem.Job.ProductionOrder.Number;
                        // The two branches pick the next candidate differently. After the last
                        // operation, they look for production orders that depend on this one.
                        // Otherwise, they look for the next operation of the same job.
                        if (OperationProdResourceMachineInfoItem.isLastOprOnJobOperationList)
                        {
                            //------------- eğer son operasyon ise ---------------
                            List<Machine> mL = null;
                            if (wc.FlowShopStartMachineCode > 0)
                                mL = InlineMachineDic[wc.FlowShopStartMachineCode.ToString()];
                            else
                                mL = InlineMachineDic["I##" + wc.Code];
                            List<OperationProdResourceMachineInfo> oprmiList = new List<OperationProdResourceMachineInfo>();
                            foreach (Machine m in mL)
                            {
                                if (m.code != firstAvailableMachine.code)
                                {
                                    // Candidates are items on the other inline machines whose
                                    // production order is listed in preqProdOrderHash under the
                                    // just-scheduled order number. An order number with no entry
                                    // in the hashtable yields no candidates.
                                    List<OperationProdResourceMachineInfo> oprmiList2 = m.OperationProdResourceMachineInfos
                                        .Where(x => preqProdOrderHash.ContainsKey(ScheduledPONumner) && ((System.Collections.Hashtable)preqProdOrderHash[ScheduledPONumner]).ContainsKey(x.Job.ProductionOrder.Number))
                                        .ToList();
                                    if (oprmiList2.Count > 0)
                                        oprmiList.AddRange(oprmiList2);
                                }
                            }
                            // The prerequisite flags are refreshed before filtering so the choice
                            // uses current state.
                            isPreRequirementDoneControl(oprmiList);
                            // The earliest MinStartTime among ready candidates wins; when none is
                            // ready the result is null and nothing more is scheduled.
                            OperationProdResourceMachineInfoItem = oprmiList.Where(x => x.isPreRequirementDone).OrderBy(x => x.MinStartTime).FirstOrDefault();
                            if (OperationProdResourceMachineInfoItem != null)
                            {
                                // The machine is looked up by code inside the inline list, so the
                                // recursive call receives the inline machine object and not one
                                // from MachineList.
                                Machine mm = mL.FirstOrDefault(x => x.code == OperationProdResourceMachineInfoItem.MachineItem.Machine.Code);
                                if (mm != null)
                                    prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, mm, OperationProdResourceMachineInfoList, isFixedJobScheduling, InlineMachineDic, OperationProdResourceMachineInfoItem);
                            }
                            //------------- eğer son (SON) ise ---------------
                        }
                        else
                        {
                            // The job's operation list is searched for the entry wrapping this
                            // item's operation, so that the operation right after it can be found.
                            Operation myOperation = OperationProdResourceMachineInfoItem.Job.OperationList.FirstOrDefault(y => y.OperationItem == OperationProdResourceMachineInfoItem.Operation);
                            if (myOperation != null)
                            {
                                int pos = OperationProdResourceMachineInfoItem.Job.OperationList.IndexOf(myOperation);
                                // Example: for a job list [A, B, C] with the item on A, pos is 0
                                // and 1 < 3, so B becomes nextOperation. For C, pos is 2 and 3 is
                                // not below 3, so nothing further is scheduled.
                                if (pos > -1 && pos + 1 < OperationProdResourceMachineInfoItem.Job.OperationList.Count())
                                {
                                    Operation nextOperation = OperationProdResourceMachineInfoItem.Job.OperationList[pos + 1];
                                    List<Machine> mL = null;
                                    if (wc.FlowShopStartMachineCode > 0)
                                        mL = InlineMachineDic[wc.FlowShopStartMachineCode.ToString()];
                                    else
                                        mL = InlineMachineDic["I##" + wc.Code];
                                    List<OperationProdResourceMachineInfo> oprmiList = new List<OperationProdResourceMachineInfo>();
                                    foreach (Machine m in mL)
                                    {
                                        if (m.code != firstAvailableMachine.code)
                                        {
                                            // Unlike the last-operation branch, only machines
                                            // whose work center code matches this center are
                                            // searched here.
                                            if (String.Compare(m.SampleMachine.WorkCenter.Code, wc.Code) == 0)
                                            {
                                                List<OperationProdResourceMachineInfo> oprmiList2 = m.OperationProdResourceMachineInfos.Where(x => x.OperationItem == nextOperation).ToList();
                                                if (oprmiList2.Count > 0)
                                                    oprmiList.AddRange(oprmiList2);
                                            }
                                        }
                                    }
                                    // No prerequisite filter is applied in this branch. The
                                    // earliest MinStartTime among the items for nextOperation is
                                    // taken as is.
                                    OperationProdResourceMachineInfoItem = oprmiList.OrderBy(x => x.MinStartTime).FirstOrDefault();
                                    if (OperationProdResourceMachineInfoItem != null)
                                    {
                                        Machine mm = mL.FirstOrDefault(x => x.code == OperationProdResourceMachineInfoItem.MachineItem.Machine.Code);
                                        if (mm != null)
                                            prepareOrderSelectAndScheduleOperationProdResourceMachineInfo(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, mm, OperationProdResourceMachineInfoList, isFixedJobScheduling, InlineMachineDic, OperationProdResourceMachineInfoItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new BaseAlgorithmException("Akış tipli istasyon olup olmadığının kontrolu ve akış tipli ise istasyonda yapılabilecek diğer işlerin çizelgelenmesi sırasında hata", "ScheduleFlowShopWorkCenterMachines",ex);
            }
            finally
            {
                ProfilerStop("ScheduleFlowShopWorkCenterMachines");
            }
        }

        /// <summary>
        /// Builds the display title of a sort type: a label plus an ascending (s) or descending (b)
        /// suffix. The user-defined field N cases use field N-1 of pSampleProduct. For example,
        /// alItemUserDefField3DESC returns the name of field 2 followed by b. Those cases need a
        /// non-null pSampleProduct, otherwise a NullReferenceException is thrown.
        /// </summary>
        private static string prepareAlgorithmSortTypeEnumTitle(TAlgorithmSortType enumVal, IProduct pSampleProduct)
        {
            string s = " (Küçükten büyüğe)";
            string b = " (Büyükten küçüğe)";
            switch (enumVal)
            {
                case TAlgorithmSortType.alEDD:
                    return "Teslim tarihi" + s;
                case TAlgorithmSortType.alLDD:
                    return "Teslim tarihi" + b;
                case TAlgorithmSortType.alMINSETUP:
                    return "Hazırlık süresi" + s;
                case TAlgorithmSortType.alMAXSETUP:
                    return "Hazırlık süresi" + b;
                case TAlgorithmSortType.alSPT:
                    return "İşlem süresi" + s;
                case TAlgorithmSortType.alLPT:
                    return "İşlem süresi" + b;
                case TAlgorithmSortType.alPRODORPRIASC:
                    return "İşemri önceliği" + s;
                case TAlgorithmSortType.alPRODORPRIDESC:
                    return "İşemri önceliği" + b;

                // The script sort type has no direction suffix, matching UseReverseCompare
                // treating it as ascending.
                case TAlgorithmSortType.alScript:
                    return "Script";

                case TAlgorithmSortType.alREMOPASC:
                    return "Kalan operasyon sayısı" + s;
                case TAlgorithmSortType.alREMOPDESC:
                    return "Kalan operasyon sayısı" + b;

                case TAlgorithmSortType.alItemCode1ASC:
                    return "Stok Kartı Kod 1" + s;
                case TAlgorithmSortType.alItemCode1DESC: return "Stok Kartı Kod 1" + b;
                case TAlgorithmSortType.alItemCode2ASC: return "Stok Kartı Kod 2" + s;
                case TAlgorithmSortType.alItemCode2DESC: return "Stok Kartı Kod 2" + b;
                case TAlgorithmSortType.alItemCode3ASC: return "Stok Kartı Kod 3" + s;
                case TAlgorithmSortType.alItemCode3DESC: return "Stok Kartı Kod 3" + b;
                case TAlgorithmSortType.alItemCode4ASC: return "Stok Kartı Kod 4" + s;
                case TAlgorithmSortType.alItemCode4DESC: return "Stok Kartı Kod 4" + b;
                case TAlgorithmSortType.alItemCode5ASC: return "Stok Kartı Kod 5" + s;
                case TAlgorithmSortType.alItemCode5DESC: return "Stok Kartı Kod 5" + b;
                case TAlgorithmSortType.alItemGroupCodeASC: return "Stok Kartı Grup Kodu" + s;
                case TAlgorithmSortType.alItemGroupCodeDESC: return "Stok Kartı Grup Kodu" + b;
                case TAlgorithmSortType.alItemProductGroupASC: return "Ürün Grubu" + s;
                case TAlgorithmSortType.alItemProductGroupDESC: return "Ürün Grubu" + b;
                case TAlgorithmSortType.alItemUserDefField1ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(0).Name + s;
                case TAlgorithmSortType.alItemUserDefField1DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(0).Name + b;

                case TAlgorithmSortType.alItemUserDefField2ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(1).Name + s;
                case TAlgorithmSortType.alItemUserDefField2DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(1).Name + b;
                case TAlgorithmSortType.alItemUserDefField3ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(2).Name + s;
                case TAlgorithmSortType.alItemUserDefField3DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(2).Name + b;
                case TAlgorithmSortType.alItemUserDefField4ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(3).Name + s;
                case TAlgorithmSortType.alItemUserDefField4DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(3).Name + b;
                case TAlgorithmSortType.alItemUserDefField5ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(4).Name + s;
                case TAlgorithmSortType.alItemUserDefField5DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(4).Name + b;
                case TAlgorithmSortType.alItemUserDefField6ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(5).Name + s;
                case TAlgorithmSortType.alItemUserDefField6DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(5).Name + b;
                case TAlgorithmSortType.alItemUserDefField7ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(6).Name + s;
                case TAlgorithmSortType.alItemUserDefField7DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(6).Name + b;
                case TAlgorithmSortType.alItemUserDefField8ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(7).Name + s;
                case TAlgorithmSortType.alItemUserDefField8DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(7).Name + b;
                case TAlgorithmSortType.alItemUserDefField9ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(8).Name + s;
                case TAlgorithmSortType.alItemUserDefField9DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(8).Name + b;
                case TAlgorithmSortType.alItemUserDefField10ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(9).Name + s;
                case TAlgorithmSortType.alItemUserDefField10DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(9).Name + b;
                case TAlgorithmSortType.alItemUserDefField11ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(10).Name + s;
                case TAlgorithmSortType.alItemUserDefField11DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(10).Name + b;
                case TAlgorithmSortType.alItemUserDefField12ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(11).Name + s;
                case TAlgorithmSortType.alItemUserDefField12DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(11).Name + b;
                case TAlgorithmSortType.alItemUserDefField13ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(12).Name + s;
                case TAlgorithmSortType.alItemUserDefField13DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(12).Name + b;
                case TAlgorithmSortType.alItemUserDefField14ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(13).Name + s;
                case TAlgorithmSortType.alItemUserDefField14DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(13).Name + b;
                case TAlgorithmSortType.alItemUserDefField15ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(14).Name + s;
                case TAlgorithmSortType.alItemUserDefField15DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(14).Name + b;
                case TAlgorithmSortType.alItemUserDefField16ASC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(15).Name + s;
                case TAlgorithmSortType.alItemUserDefField16DESC: return pSampleProduct.UserDefinedFields.GetUserDefinedField(15).Name + b;                
                // Unmapped sort types get an empty title rather than the enum name.
                default: return "";
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the boxed enum to the matching title builder. Types
        /// not handled here fall back to ToString, so an unknown enum shows its member name. A null
        /// enumVal fails at that ToString call. pSampleProduct is only used for sort types.
        /// </summary>
        public static string prepareEnumTitle(object enumVal, IProduct pSampleProduct = null)
        {
            if (enumVal is TAlgorithmSortType)
            {
                return prepareAlgorithmSortTypeEnumTitle((TAlgorithmSortType)enumVal, pSampleProduct);
            }
            else if (enumVal is ELotValuePolicy)
            {
                return prepareLotValuePolicyTypeEnumTitle((ELotValuePolicy)enumVal);
            }
            else if (enumVal is EJobSplittingPolicy)
            {
                return prepareJobSplittingPolicyTypeEnumTitle((EJobSplittingPolicy)enumVal);
            }
            else if (enumVal is EProdResourcePolicy)
            {
                return prepareProdResourcePolicyTypeEnumTitle((EProdResourcePolicy)enumVal);
            }
            else if (enumVal is ESetupTimePolicy)
            {
                return prepareSetupTimePolicyTypeEnumTitle((ESetupTimePolicy)enumVal);
            }
            return enumVal.ToString();
        }

        /// <summary>
        /// Unmapped lot value policies return an empty string.
        /// </summary>
        public static string prepareLotValuePolicyTypeEnumTitle(ELotValuePolicy enumVal)
        {
            switch (enumVal)
            {
                case ELotValuePolicy.lvDisable: return "Dikkate alınmasın";
                case ELotValuePolicy.lvEnable: return "Dikkate alınsın";
                case ELotValuePolicy.lvAuto: return "Dikkate alınsın ve miktar otomatik hesaplansın";
                default: return "";
            }
        }
        /// <summary>
        /// Unmapped job splitting policies return an empty string.
        /// </summary>
        public static string prepareJobSplittingPolicyTypeEnumTitle(EJobSplittingPolicy enumVal)
        {
            switch (enumVal)
            {
                case EJobSplittingPolicy.jsDisable: return "İşemirlerini bölme";
                case EJobSplittingPolicy.jsSplittingAuto: return "Otomatik dağıt";
                case EJobSplittingPolicy.jsSplittingToAllAlternative: return "Tamamına dağıt";
                default: return "";
            }
        }
        /// <summary>
        /// Unmapped production resource policies return an empty string.
        /// </summary>
        public static string prepareProdResourcePolicyTypeEnumTitle(EProdResourcePolicy enumVal)
        {
            switch (enumVal)
            {
                case EProdResourcePolicy.H: return "Kaynaklar dikkate alınmasın";
                case EProdResourcePolicy.E: return "Operasyon-Kaynak eşleşmesi";
                case EProdResourcePolicy.prpMachineProdResourcePairs: return "Makine-Kaynak eşleşmesi";
                case EProdResourcePolicy.prpMergedPairs: return "Tüm eşleşmeler dikkate alınsın";
                default: return "";
            }
        }
        /// <summary>
        /// Unmapped setup time policies return an empty string.
        /// </summary>
        public static string prepareSetupTimePolicyTypeEnumTitle(ESetupTimePolicy enumVal)
        {
            switch (enumVal)
            {
                case ESetupTimePolicy.H: return "Hazırlık süreleri dikkate alınmasın";
                case ESetupTimePolicy.E: return "Hazırlık sürelerinin toplamı";
                case ESetupTimePolicy.stpMin: return "Hazırlık sürelerinin en küçüğü";
                case ESetupTimePolicy.stpMax: return "Hazırlık sürelerinin en büyüğü";

                case ESetupTimePolicy.stpOnlyOwn: return "Kendisine ait hazırlık süresi";
                case ESetupTimePolicy.stpOnlyProductChange: return "Ürün değişimi hazırlık süresi";
                case ESetupTimePolicy.stpOnlyProdResourceChange: return "Kaynak değişimi hazırlık süresi";
                case ESetupTimePolicy.stpOnlyOperationChange: return "Operasyon değişimi hazırlık süresi";
                case ESetupTimePolicy.sptOnlyScript: return "Script hazırlık süresi";
                default: return "";
            }
        }
        /// <summary>
        /// Saves the current SetupTimePolicy in tmpSetupTimePolicy and switches to H, the
        /// setup-times-ignored policy, until ResetSetuptimeControlFromCache is called. Calls must
        /// be paired. Calling this twice before a reset overwrites the cache with H, so the reset
        /// would then keep setup times ignored.
        /// </summary>
        public static void CacheSetuptimeControl()
        {
            tmpSetupTimePolicy = SetupTimePolicy;
            SetupTimePolicy = ESetupTimePolicy.H;
        }

        /// <summary>
        /// Restores the policy saved by CacheSetuptimeControl. Calling it without a prior cache
        /// call assigns whatever tmpSetupTimePolicy currently holds.
        /// </summary>
        public static void ResetSetuptimeControlFromCache()
        {
            SetupTimePolicy = tmpSetupTimePolicy;
        }

        /// <summary>
        /// Returns true as soon as any job's JobItem is still unscheduled. An empty dictionary
        /// returns false. ElementAt is evaluated on the Values collection each iteration, so the
        /// scan gets slower as the job count grows.
        /// </summary>
        public static bool ContainsUnScheduledJob(Dictionary<string, Job> JobList)
        {
            for (int i = 0; i < JobList.Values.Count; i++)
            {
                if (!JobList.Values.ElementAt(i).JobItem.IsScheduled)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Refreshes prerequisite flags for every item on every given machine by passing each
        /// machine's item list, with controlAgain, to the list overload.
        /// </summary>
        public static void isPreRequirementDoneControl(List<Machine> MachineList, bool controlAgain = false)
        {
            foreach (Machine m in MachineList)
                isPreRequirementDoneControl(m.OperationProdResourceMachineInfos, controlAgain);
        }
    }
}
