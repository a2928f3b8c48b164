/*
 * Schedules the remaining part of operations whose preceding operation has production records in
 * Continued status and no last scheduled entry yet, taking such candidate entries from every
 * machine's list. Candidates are collected once into a flat list and into a lookup keyed by
 * operation and then by machine code; the flat list drives the loop, and the lookup tells whether
 * an operation has candidates on one machine or several. Each pass over the machines checks
 * prerequisites, schedules at most one ready entry per operation on each machine according to the
 * splitting policy, then drops every sibling entry of that operation from all machines. Passes
 * repeat until the list is empty or a pass schedules nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public static partial class Utility
    {
        public static void ScheduleStartedAndNotFinishedUakRecordOperations(this IScheduleData ScheduleData, Dictionary<string, Job> JobList, List<Machine> MachineList)
        {
            try
            {
                BaseAlgorithm.Utility.ProfilerStart("ScheduleStartedAndNotFinishedUakRecordOperations", true);
                // Filled once before the loop; entries leave it only when their whole operation
                // has been handled, so its size is the loop's remaining work.
                List<OperationProdResourceMachineInfo> allNotFinismedStartedUAKOperationList = new List<OperationProdResourceMachineInfo>();
                foreach (Machine mac in MachineList)
                {
                    // A candidate is a top-level operation (not a sub-operation) whose preceding
                    // operation has no last scheduled entry but has at least one production record
                    // in Continued status.
                    List<OperationProdResourceMachineInfo> notFinishOperationProdResourceMachineInfoOnCurrentMachine = mac.OperationProdResourceMachineInfos.Where(m => m.OperationItem.OperationItem.SubOperationOf == null && m.PrevOP_LastScheduledJOPRMI == null && m.PrevOP_UakInfoList.Exists(u => u.ProductionStatus == EProductionStates.Continued)).ToList();
                    allNotFinismedStartedUAKOperationList.AddRange(notFinishOperationProdResourceMachineInfoOnCurrentMachine);
                }
                // Example: operation A with entries e1 and e2 on machine M1 and e3 on M2 gives
                // lookup[A] = {"M1": [e1, e2], "M2": [e3]}, so its Count is 2. The lookup is never
                // updated afterwards, so later counts reflect the initial collection.
                Dictionary<Operation, Dictionary<string, List<OperationProdResourceMachineInfo>>> allNotFinismedStartedUAKOperationDictionary = allNotFinismedStartedUAKOperationList.GroupBy(op => op.OperationItem).Select(gr => gr).ToDictionary(gr => gr.Key, gr => gr.AsEnumerable().GroupBy(kk => kk.AvailableMachine.code).Select(di => di).ToDictionary(dse => dse.Key, dse => dse.ToList()));

                while (allNotFinismedStartedUAKOperationList.Count > 0)
                {
                    // Set when any operation is scheduled during this pass over the machines; it
                    // is what stops the outer loop from spinning.
                    bool isFitTying = false;
                    foreach (Machine mac in MachineList)
                    {
                        // Recomputed on every pass because entries removed from machine lists by
                        // warnings or by finished operations must no longer be offered.
                        List<OperationProdResourceMachineInfo> notFinishOperationProdResourceMachineInfoOnCurrentMachine = mac.OperationProdResourceMachineInfos.Where(m => m.OperationItem.OperationItem.SubOperationOf == null && m.PrevOP_LastScheduledJOPRMI == null && m.PrevOP_UakInfoList.Exists(u => u.ProductionStatus == EProductionStates.Continued)).ToList();
                        foreach (OperationProdResourceMachineInfo item in notFinishOperationProdResourceMachineInfoOnCurrentMachine)
                        {
                            try
                            {
                                // Only entries that come out of this check with
                                // isPreRequirementDone set go on to be scheduled below.
                                item.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(true);
                            }
                            catch (BaseAlgorithmWarnings ex)
                            {
                                // The failing entry is taken off both lists of its machine so
                                // later passes do not retry it; the warning is recorded and the
                                // other entries carry on.
                                item.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(item);
                                item.AvailableMachine.OperationProdResourceMachineInfos.Remove(item);
                                ErrorList.Add(ex);
                            }
                        }
                        // performans için burada remove ediomiyorum dictionary den çünkü gruplayıp remove edicem
                        notFinishOperationProdResourceMachineInfoOnCurrentMachine = notFinishOperationProdResourceMachineInfoOnCurrentMachine.GroupBy(opp => opp.OperationItem.OperationItem).Select(gr => gr).Select(gr => gr.FirstOrDefault(pr => pr.isPreRequirementDone)).ToList();
                        // Each group yields its first ready entry or null. For example, three
                        // entries of one operation on this machine with none ready yield a single
                        // null, which the check below skips.
                        foreach (OperationProdResourceMachineInfo item in notFinishOperationProdResourceMachineInfoOnCurrentMachine)
                        {
                            if (item != null && item.isPreRequirementDone)
                            {
                                // A single machine code means the operation is placed according to
                                // the splitting policy; several machine codes go to the
                                // auto-splitting branch below.
                                if (allNotFinismedStartedUAKOperationDictionary[item.OperationItem].Count == 1)
                                {
                                    switch (JobSplittingPolicy)
                                    {
                                        case EJobSplittingPolicy.jsDisable:
                                            // Setup-time control is cached before and restored
                                            // after the non-initial check and scheduling of this
                                            // single entry.
                                            CacheSetuptimeControl();
                                            item.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false);
                                            List<OperationProdResourceMachineInfo> localList = new List<OperationProdResourceMachineInfo>();
                                            localList.Add(item);
                                            mac.ScheduleOperationProdResourceMachineInfoItem(localList);
                                            ResetSetuptimeControlFromCache();
                                            break;
                                        case EJobSplittingPolicy.jsSplittingAuto:
                                            SplittingAutoScheduling(JobList, item, mac, MachineList, null, true);
                                            break;
                                        case EJobSplittingPolicy.jsSplittingToAllAlternative:
                                            //FixOp uakları tamamlanmamış ise burada çizelgelemede bu uakların normalde çizelgelenmemiş olan süreleri de zaman denetiminde olmalı
                                            bool isUakControlOperation = item.OperationItem.UakInfoList.Any(s => s.ProductionStatus == EProductionStates.Finished);
                                            // The setup-time cache is used only when some
                                            // production record of this operation is already
                                            // Finished.
                                            if (isUakControlOperation)
                                            {
                                                CacheSetuptimeControl();
                                            }
                                            item.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false);
                                            item.PrepareProperties(false);
                                            if (isUakControlOperation)
                                            {
                                                ResetSetuptimeControlFromCache();
                                            }
                                            // Positive tardiness after PrepareProperties causes
                                            // the quantity to be split over all sibling entries
                                            // grouped by machine code; otherwise the entry is
                                            // scheduled on this machine together with its
                                            // simultaneously produced related entries.
                                            if (item.TardinessAsHour > 0)
                                            {
                                                Dictionary<string, List<OperationProdResourceMachineInfo>> splittingOprmiDict = item.OperationItem.siblingOprmiList.GroupBy(s => s.AvailableMachine.code).Select(g => g).ToDictionary(_ => _.Key, m => m.ToList());
                                                SplittingToAllAlternativeScheduling(JobList, splittingOprmiDict, new List<OperationProdResourceMachineInfo>(), item.OperationItem.QuantityToSchedule, false, MachineList, null, true);
                                            }
                                            else
                                            {
                                                List<OperationProdResourceMachineInfo> simmultaneouslyProductJobRelatedOprmiList = item.PrepareSimmultaneouslyProductJobOperationList(mac.OperationProdResourceMachineInfos);
                                                mac.ScheduleOperationProdResourceMachineInfoItem(simmultaneouslyProductJobRelatedOprmiList);
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    // With candidates on several machines, auto splitting runs
                                    // first. If it placed any of this operation's candidates,
                                    // every scheduled sibling is unscheduled and the quantity is
                                    // re-split over the candidate machines from the lookup.
                                    SplittingAutoScheduling(JobList, item, mac, MachineList, null, true);
                                    if (allNotFinismedStartedUAKOperationDictionary[item.OperationItem].Any(o => o.Value.Any(g => g.AvailableMachine.ScheduledOperationProdResourceMachineInfos.Contains(g))))
                                    {
                                        foreach (var insert in item.OperationItem.siblingOprmiList)
                                        {
                                            if(insert.AvailableMachine.ScheduledOperationProdResourceMachineInfos.Contains(insert))
                                            {
                                                insert.UnSchedule(true);
                                                insert.AfterUnSchedule(MachineList);
                                            }
                                        }
                                        SplittingToAllAlternativeScheduling(JobList, allNotFinismedStartedUAKOperationDictionary[item.OperationItem], new List<OperationProdResourceMachineInfo>(), item.OperationItem.QuantityToSchedule, false, MachineList, null, true);
                                    }
                                }
                                // Iterates over a copy because the flat list shrinks inside the
                                // loop. Removing all siblings from their machines keeps the
                                // operation out of the filter on later passes.
                                foreach (OperationProdResourceMachineInfo operationProdResourceMachineInfo in allNotFinismedStartedUAKOperationList.Where(s => s.OperationItem == item.OperationItem).ToList())
                                {
                                    allNotFinismedStartedUAKOperationList.Remove(operationProdResourceMachineInfo);
                                    foreach (OperationProdResourceMachineInfo innerOprmi in operationProdResourceMachineInfo.OperationItem.siblingOprmiList)
                                    {
                                        innerOprmi.AvailableMachine.OperationProdResourceMachineInfos.Remove(innerOprmi);
                                        innerOprmi.AvailableMachine.FixOperationProdResourceMachineInfos.Remove(innerOprmi);
                                    }
                                }
                                // Set even when the chosen branch schedules nothing, because the
                                // operation has still been removed from the work list.
                                isFitTying = true;
                            }
                        }
                    }
                    // If a whole pass found no ready entry, the remaining candidates stay
                    // unscheduled and the loop ends.
                    if (!isFitTying) { break; }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including warnings not caught above, is rethrown wrapped with
                // this method's name and the original exception as inner.
                throw new BaseAlgorithmException("Devam ediyor tipinde uak kayıtlarının devamının çizelgelenmesi işleminde hata", "ScheduleStartedAndNotFinishedUakRecordOperations", ex);
            }
            finally
            {
                // Runs on success and on failure, so every ProfilerStart here has a matching stop.
                BaseAlgorithm.Utility.ProfilerStop("ScheduleStartedAndNotFinishedUakRecordOperations");
            }
        }
    }
}
