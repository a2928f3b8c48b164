/*
 * Splits one operation's quantity across the alternative machines listed as its siblings, so that
 * as much of it as possible is placed before the operation's due date. SplittingAutoScheduling
 * loops while quantity remains. In each pass it refreshes the current candidate's available time
 * slots, cuts them back at the due date and rounds the kept amount down to whole transfer lots. It
 * then schedules that part on the candidate's machine and moves to the sibling on the machine that
 * frees up earliest, reducing that sibling's quantity by the running total already placed. When no
 * sibling is left but quantity still is, the rest goes to SplittingToAllAlternativeScheduling, and
 * ArrangeAvailableTimeNewQuantityAndEndTime trims single slots along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace BaseAlgorithm
{
    public static partial class Utility
    {
        /// <summary>
        /// Returns true once the running total reaches the operation's QuantityToSchedule; any
        /// failure inside is rethrown as BaseAlgorithmException rather than returned as false. The
        /// item parameter and firstAvailableMachine are reassigned as the loop moves from sibling
        /// to sibling, and slots, quantities and candidate usages are changed in place.
        /// </summary>
        public static bool SplittingAutoScheduling(Dictionary<string, Job> JobList, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem, Machine firstAvailableMachine, List<Machine> MachineList, Dictionary<Machine, System.DateTime> PassiveMachineAndNewAvailabledatetimeDic, bool forScheduledandNotFinished)
        {
            try
            {
                // Two copies of the sibling list. The first shrinks as candidates are taken, and
                // the second stays whole so the fallback can group every sibling by machine code.
                var LeftOverListToSchedule = OperationProdResourceMachineInfoItem.OperationItem.siblingOprmiList.ToList();
                var LeftOverSiblingOprmiList = OperationProdResourceMachineInfoItem.OperationItem.siblingOprmiList.ToList();
                var AlreadyScheduledList = new List<OperationProdResourceMachineInfo>();
                var forFixedMachine = false;
                // Running total of quantity placed in this call, including what the fallback
                // reports. The loop stops once it is no longer below leftOver, compared through
                // Utils.CompareValue.
                double TotalDivitedQuantityByAutoScd = 0;
                double leftOver = OperationProdResourceMachineInfoItem.OperationItem.QuantityToSchedule;
                while (Utils.CompareValue(leftOver - TotalDivitedQuantityByAutoScd, 0.0) == 1)
                {
                    //ZERO SETUP TIME FEATURE >>>

                    bool zeroSetupTime = forScheduledandNotFinished && OperationProdResourceMachineInfoItem.OperationItem.UakInfoList.Any(x => x.UakMachineCode == OperationProdResourceMachineInfoItem.MachineItem.Machine.Code);

                    // When the operation is scheduled but unfinished and has an entry for this
                    // candidate's machine code, the setup time control is cached before the two
                    // recomputing calls and restored right after them. The cache and reset must
                    // stay paired around those calls.
                    if (zeroSetupTime)
                        CacheSetuptimeControl();

                    // Rebuilds the candidate's available time items and properties. The due-date
                    // cut below works on the list built here.
                    OperationProdResourceMachineInfoItem.CheckPreRequrimentsFindCandidateJobUsageAndAvailableTimes(false, false);
                    OperationProdResourceMachineInfoItem.PrepareProperties(false);

                    if (zeroSetupTime)
                        ResetSetuptimeControlFromCache();

                    //<<< ZERO SETUP TIME FEATURE
                    LeftOverListToSchedule.Remove(OperationProdResourceMachineInfoItem);

                    // A candidate that can start before the operational due date may take a share.
                    // Otherwise nothing is scheduled on it, and the else branch only moves to the
                    // next sibling.
                    if (OperationProdResourceMachineInfoItem.StartTimeWithOutSetupTime < OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                    {
                        // Positive tardiness means the slots run past the due date, so they are
                        // cut back. k ends as the index of the last slot kept, and dividedQuantity
                        // as the quantity in slots 0..k.
                        if (OperationProdResourceMachineInfoItem.TardinessAsHour > 0)
                        {
                            int k = 0;
                            double dividedQuantity = 0;
                            // Walks the slots in order, adding each slot's quantity at the bottom
                            // of the loop until the first scheduled slot that ends after the due
                            // date. If no slot does, k ends at Count and nothing is removed below.
                            for (k = 0; k < OperationProdResourceMachineInfoItem.AvailableTimeItems.Count; k++)
                            {
                                var avtItem = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(k);
                                if (avtItem.ScheduleInfoType == ScheduleDataModel.TScheduleInfoType.sitSchedule && avtItem.EndTime > OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                                {
                                    // The slot straddles the due date, so its end moves to the due
                                    // date and its quantity is scaled by the new duration over the
                                    // saved one. For example, a 100-unit slot of 8 hours cut to 6
                                    // hours keeps 75.
                                    if (avtItem.StartTime < OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate)
                                    {
                                        // Sum over all slots sharing this slot's mainAvtItem,
                                        // taken before any change, as the base for rescaling
                                        // usages below.
                                        double toplamQuantityBeforeChange = 0;
                                        if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItem.mainAvtItem))
                                            toplamQuantityBeforeChange = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItem.mainAvtItem).Sum(x => x.Quantity);

                                        double TotalMilliSeconds = avtItem.TotalMilliSeconds;
                                        avtItem.EndTime = OperationProdResourceMachineInfoItem.OperationItem.OperationalDueDate;

                                        if (TotalMilliSeconds > 0)
                                            avtItem.Quantity = avtItem.Quantity * (avtItem.TotalMilliSeconds / TotalMilliSeconds);

                                        dividedQuantity += avtItem.Quantity;

                                        double kalan = 0;

                                        // kalan is the part of dividedQuantity beyond a whole
                                        // multiple of the next operation's transfer lot. For
                                        // example, 300 with a lot of 120 gives kalan 60, so 240
                                        // stays here. With lot values disabled kalan stays 0 and no
                                        // rounding happens.
                                        if (LotValuePolicy != ELotValuePolicy.lvDisable)
                                            kalan = dividedQuantity % OperationProdResourceMachineInfoItem.QuantityToNextOperation;

                                        // Whole slots that fit inside the remainder are dropped
                                        // from the end. With a lot of 120, slots of 80, 100 and 30
                                        // give 210 and kalan 90. The 30 slot is dropped, leaving
                                        // kalan 60 and 180, and the 100 slot is then cut to 40,
                                        // leaving 120. The k > 0 guard stops at the first slot.
                                        while (Utils.CompareValue(kalan - avtItem.Quantity, 0.0) >= 0 && k > 0)
                                        {
                                            kalan -= avtItem.Quantity;
                                            dividedQuantity -= avtItem.Quantity;
                                            k--;
                                            avtItem = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(k);
                                        }

                                        // The remaining kalan is taken off the current slot. If
                                        // the slot still holds quantity, its new amount is added
                                        // back; otherwise k steps back so RemoveRange drops it as
                                        // well.
                                        if (Utils.CompareValue(kalan, 0.0) == 1)
                                        {
                                            dividedQuantity -= avtItem.Quantity;
                                            ArrangeAvailableTimeNewQuantityAndEndTime(avtItem, kalan, OperationProdResourceMachineInfoItem);
                                            if (Utils.CompareValue(avtItem.Quantity, 0.0) == 1)
                                            {
                                                dividedQuantity = dividedQuantity + avtItem.Quantity;
                                                //son zaman alanı bulunmus ve hala cozum mumkun degil ise yaprak kisma bolup cozemiyor onun icin buna ihtiyacımız oldu
                                                if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItem.mainAvtItem && x.EndTime <= avtItem.EndTime))
                                                {
                                                    // Each usage in mainAvtItem.usedCandidates is scaled
                                                    // by the group's quantity up to this slot over the
                                                    // group's quantity before the cut. For example, 200
                                                    // before and 150 after scales each usage by 0.75.
                                                    double toplamQuantityAfterChange = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItem.mainAvtItem && x.EndTime <= avtItem.EndTime).Sum(x => x.Quantity);

                                                    if (toplamQuantityAfterChange > 0 && avtItem.mainAvtItem != null)
                                                    {
                                                        foreach (var item in avtItem.mainAvtItem.usedCandidates)
                                                        {
                                                            if (toplamQuantityBeforeChange > 0)
                                                                item.Quantity = item.Quantity * (toplamQuantityAfterChange / toplamQuantityBeforeChange);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                                k = k - 1;

                                            // Leaves the slot walk with k final.
                                            break;
                                        }

                                        // With no remainder to trim, the cut slot is kept whole
                                        // and only the usages of its group are rescaled.
                                        if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItem.mainAvtItem && x.EndTime <= avtItem.EndTime))
                                        {
                                            double toplamQuantityAfterChange = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItem.mainAvtItem && x.EndTime <= avtItem.EndTime).Sum(x => x.Quantity);

                                            if (toplamQuantityAfterChange > 0 && avtItem.mainAvtItem != null)
                                            {
                                                foreach (var item in avtItem.mainAvtItem.usedCandidates)
                                                {
                                                    if (toplamQuantityBeforeChange > 0)
                                                        item.Quantity = item.Quantity * (toplamQuantityAfterChange / toplamQuantityBeforeChange);
                                                }
                                            }
                                        }
                                        break;
                                    }

                                    // Here the slot starts at or after the due date, so none of it
                                    // is used. The walk steps back to the previous slot and rounds
                                    // the total up to it down to whole lots in the same way.
                                    if (k > 0)
                                    {
                                        k--;
                                        avtItem = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(k);
                                        // dividedQuantity already holds slots 0..k, since each
                                        // earlier slot was added at the bottom of the loop.
                                        var kalan1 = dividedQuantity % OperationProdResourceMachineInfoItem.QuantityToNextOperation;

                                        while (Utils.CompareValue(kalan1 - avtItem.Quantity, 0.0) >= 0 && k > 0)
                                        {
                                            kalan1 -= avtItem.Quantity;
                                            dividedQuantity -= avtItem.Quantity;
                                            k--;
                                            avtItem = OperationProdResourceMachineInfoItem.AvailableTimeItems.ElementAt(k);
                                        }

                                        // Trims the slot reached by the walk even when the
                                        // remainder is 0. In that case Arrange keeps the slot's
                                        // quantity and recomputes its end from its own duration.
                                        if (Utils.CompareValue(kalan1, 0.0) >= 0)
                                        {
                                            // Group total before the trim, used as the base for
                                            // the usage rescale below.
                                            double toplamQuantityBeforeChange = 0;
                                            if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItem.mainAvtItem))
                                                toplamQuantityBeforeChange = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItem.mainAvtItem).Sum(x => x.Quantity);

                                            dividedQuantity -= avtItem.Quantity;
                                            ArrangeAvailableTimeNewQuantityAndEndTime(avtItem, kalan1, OperationProdResourceMachineInfoItem);
                                            // As in the straddling case, a slot that keeps
                                            // quantity is counted again and its group's usages are
                                            // rescaled. Otherwise k steps back so the slot is
                                            // removed.
                                            if (Utils.CompareValue(avtItem.Quantity, 0.0) == 1)
                                            {
                                                dividedQuantity = dividedQuantity + avtItem.Quantity;

                                                //son zaman alanı bulunmus ve hala cozum mumkun degil ise yaprak kisma bolup cozemiyor onun icin buna ihtiyacımız oldu
                                                if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Any(x => x.mainAvtItem == avtItem.mainAvtItem && x.EndTime <= avtItem.EndTime))
                                                {
                                                    double toplamQuantityAfterChange = OperationProdResourceMachineInfoItem.AvailableTimeItems.Where(x => x.mainAvtItem == avtItem.mainAvtItem && x.EndTime <= avtItem.EndTime).Sum(x => x.Quantity);

                                                    if (toplamQuantityAfterChange > 0 && avtItem.mainAvtItem != null)
                                                    {
                                                        foreach (var item in avtItem.mainAvtItem.usedCandidates)
                                                        {
                                                            if (toplamQuantityBeforeChange > 0)
                                                                item.Quantity = item.Quantity * (toplamQuantityAfterChange / toplamQuantityBeforeChange);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                                k = k - 1;

                                            break;
                                        }
                                        break;
                                    }
                                    // The first slot already starts after the due date, so k
                                    // becomes -1 and RemoveRange clears every slot, leaving
                                    // dividedQuantity at 0.
                                    k--;
                                    break;
                                }
                                // Slots before the crossing one, and unscheduled ones, count in
                                // full.
                                dividedQuantity += avtItem.Quantity;
                            }

                            // The kept amount becomes the candidate's quantity. Slots after k are
                            // removed, so only what fits before the due date is scheduled.
                            OperationProdResourceMachineInfoItem.ProductionOperationQuantity = dividedQuantity;
                            if (k < OperationProdResourceMachineInfoItem.AvailableTimeItems.Count)
                                OperationProdResourceMachineInfoItem.AvailableTimeItems.RemoveRange(k + 1, OperationProdResourceMachineInfoItem.AvailableTimeItems.Count - k - 1);
                        }

                        // Only a candidate left with at least one scheduled slot is placed on the
                        // machine and counted in the running total.
                        if (OperationProdResourceMachineInfoItem.AvailableTimeItems.Count(x => x.ScheduleInfoType == ScheduleDataModel.TScheduleInfoType.sitSchedule) > 0)
                        {
                            TotalDivitedQuantityByAutoScd += OperationProdResourceMachineInfoItem.ProductionOperationQuantity;

                            List<OperationProdResourceMachineInfo> tmpOperationProdResourceMachineInfoList;
                            if (forFixedMachine)
                            {
                                tmpOperationProdResourceMachineInfoList = new List<OperationProdResourceMachineInfo>();
                                tmpOperationProdResourceMachineInfoList.Add(OperationProdResourceMachineInfoItem);
                            }
                            else
                            {
                                // Builds the list scheduled together with this candidate from the
                                // machine's OperationProdResourceMachineInfos.
                                tmpOperationProdResourceMachineInfoList = OperationProdResourceMachineInfoItem.PrepareSimmultaneouslyProductJobOperationList(firstAvailableMachine.OperationProdResourceMachineInfos);
                            }

                            // Properties are prepared again after the slot list was cut, before
                            // ScheduleOperationProdResourceMachineInfoItem and AfterSchedule
                            // receive the list.
                            OperationProdResourceMachineInfoItem.PrepareProperties(false);

                            firstAvailableMachine.ScheduleOperationProdResourceMachineInfoItem(tmpOperationProdResourceMachineInfoList);

                            AfterSchedule(JobList, MachineList, PassiveMachineAndNewAvailabledatetimeDic, firstAvailableMachine, tmpOperationProdResourceMachineInfoList, forScheduledandNotFinished, false);

                            // Kept so the fallback knows which siblings already took a share.
                            AlreadyScheduledList.Add(OperationProdResourceMachineInfoItem);

                            if (forFixedMachine)
                            {
                                firstAvailableMachine.FixOperationProdResourceMachineInfos.Remove(OperationProdResourceMachineInfoItem);
                            }
                        }

                        // Picks the next candidate. Among machines with an unused sibling, it
                        // takes the one with the earliest availableTime, then that machine's
                        // sibling with the earliest MinStartTime. First throws when the join is
                        // empty, and the outer catch wraps that error.
                        if (LeftOverListToSchedule.Count > 0)
                        {
                            firstAvailableMachine = (from m in MachineList
                                                     join oprmi in LeftOverListToSchedule on m.code equals oprmi.MachineItem.Machine.Code
                                                     let m_oprmi = new { Machine = m, oprmi = oprmi }
                                                     orderby m_oprmi.Machine.availableTime
                                                     select m_oprmi.Machine).First();

                            OperationProdResourceMachineInfoItem = LeftOverListToSchedule.OrderBy(x => x.MinStartTime).First(x => x.MachineItem.Machine.Code == firstAvailableMachine.code);
                            // The next candidate's quantity is cut by everything placed so far.
                            // For example, 500 with 240 already placed becomes 260.
                            OperationProdResourceMachineInfoItem.ProductionOperationQuantity = OperationProdResourceMachineInfoItem.ProductionOperationQuantity - TotalDivitedQuantityByAutoScd;
                        }
                        else if (Utils.CompareValue(leftOver - TotalDivitedQuantityByAutoScd, 0.0) == 1)//kullanıcı otomatik dağıt tuşuna bastı hala bolecegi yer kalmıstı
                        {
                            // No sibling is left but quantity is, so the rest is handed to
                            // SplittingToAllAlternativeScheduling with siblings grouped by machine
                            // code. The quantity it reports is added so the loop condition can
                            // end.
                            try
                            {
                                var dataGroupedByMaschineCode = LeftOverSiblingOprmiList.GroupBy(x => x.MachineItem.Machine.Code).ToDictionary(x => x.Key, x => x.ToList());
                                TotalDivitedQuantityByAutoScd += SplittingToAllAlternativeScheduling(JobList, dataGroupedByMaschineCode, AlreadyScheduledList, leftOver - TotalDivitedQuantityByAutoScd, forFixedMachine, MachineList, PassiveMachineAndNewAvailabledatetimeDic, forScheduledandNotFinished);
                            }
                            catch (Exception ex)
                            {
                                // Errors are wrapped here and then wrapped again by the outer
                                // catch.
                                throw new Netsis.Schedule.BaseAlgorithmException("Otomatik dağıt politikası ile alternatif tüm makinelerine bölünmesine rağmen hala gecikmeden tamamlanamaması durumundaki geciken kısmın tamamına dağıtılması işleminde hata", "SplittingAutoScheduling", ex);
                            }
                        }
                    }
                    else
                    {
                        // The candidate starts too late to help, so the loop moves on without
                        // scheduling it. The join is checked first, so an empty result throws a
                        // named error instead of First failing.
                        if (LeftOverListToSchedule.Count > 0)
                        {
                            var tmpjoin = (from m in MachineList
                                           join oprmi in LeftOverListToSchedule on m.code equals oprmi.MachineItem.Machine.Code
                                           let m_oprmi = new { Machine = m, oprmi = oprmi }
                                           select m_oprmi).ToList();

                            if (tmpjoin.Count > 0)
                            {
                                firstAvailableMachine = (from m_oprmi in tmpjoin
                                                         orderby m_oprmi.Machine.availableTime
                                                         select m_oprmi.Machine).First();

                                OperationProdResourceMachineInfoItem = LeftOverListToSchedule.OrderBy(x => x.MinStartTime).First(x => x.MachineItem.Machine.Code == firstAvailableMachine.code);
                                // Same reduction by the running total as in the scheduling branch.
                                OperationProdResourceMachineInfoItem.ProductionOperationQuantity = OperationProdResourceMachineInfoItem.ProductionOperationQuantity - TotalDivitedQuantityByAutoScd;
                            }
                            else
                            {
                                throw new Netsis.Schedule.BaseAlgorithmException("Çizelgelenebileceği alternatif makine bulunamamıştır", "SplittingAutoScheduling");
                            }
                        }
                        else//kullanıcı otomatik dağıt tuşuna bastı hala bolecegi yer kalmıstı
                        {
                            try
                            {
                                // With no sibling left, the whole remaining quantity goes to
                                // SplittingToAllAlternativeScheduling.
                                var dataGroupedByMaschineCode = LeftOverSiblingOprmiList.GroupBy(x => x.MachineItem.Machine.Code).ToDictionary(x => x.Key, x => x.ToList());
                                TotalDivitedQuantityByAutoScd += SplittingToAllAlternativeScheduling(JobList, dataGroupedByMaschineCode, AlreadyScheduledList, leftOver - TotalDivitedQuantityByAutoScd, forFixedMachine, MachineList, PassiveMachineAndNewAvailabledatetimeDic, forScheduledandNotFinished);
                            }
                            catch (Exception ex)
                            {
                                throw new Netsis.Schedule.BaseAlgorithmException("Otomatik dağıt politikası ile alternatif tüm makinelerine bölünmesine rağmen hala gecikmeden tamamlanamaması durumundaki geciken kısmın tamamına dağıtılması işleminde hata", "SplittingAutoScheduling", ex);
                            }
                        }
                    }
                }
                // The only return; every other exit throws.
                return true;
            }
            catch (Exception exp)
            {
                // The message names the candidate current at the time of failure. After
                // reassignment in the loop, this may be a sibling rather than the item passed in.
                throw new Netsis.Schedule.BaseAlgorithmException(string.Format("Çizelgelenecek olarak seçilen {0} işemri numaralı işin {1} kodlu operasyonunun {2} makinesinden başlayarak otomatik dağıt opsiyonu ile çizelgelenmesi sırasında hata",
                    OperationProdResourceMachineInfoItem.Job.ProductionOrder.Number, OperationProdResourceMachineInfoItem.Operation.Code, OperationProdResourceMachineInfoItem.MachineItem.Machine.MachineInfo.Code), "SplittingAutoScheduling", exp);
            }
        }

        /// <summary>
        /// Takes kalan off one slot and pulls its end time in by the same share of its duration.
        /// For example, 100 units over 10 hours with kalan 40 leaves 60 units ending 6 hours after
        /// the start. A slot without positive quantity is left unchanged, and a non-positive result
        /// makes the caller drop the slot.
        /// </summary>
        static void ArrangeAvailableTimeNewQuantityAndEndTime(AvailableTimeClass avtItem, double kalan, OperationProdResourceMachineInfo OperationProdResourceMachineInfoItem)
        {
            if (Utils.CompareValue(avtItem.Quantity, 0.0) == 1)
            {
                double qty = avtItem.Quantity;
                avtItem.Quantity = avtItem.Quantity - kalan;
                avtItem.EndTime = avtItem.StartTime.AddMilliseconds(avtItem.Quantity * avtItem.TotalMilliSeconds / qty);
            }
        }
    }
}
