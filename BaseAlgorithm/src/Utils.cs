/*
 * Helpers for a production scheduling model. They convert quantities and times between units,
 * compute an operation's run time per machine type, query and sum schedule pieces, and place an
 * operation's setup and run time into a machine's free windows. SimpleSchedule gets the run time
 * from GetJobOperationRunTimeForQuantityAsMilliSeconds and writes pieces through
 * AddNewScheduleInfo. It then calls GetLotValueList to build the portions it links to prerequisite
 * jobs or to the previous operation. GetLotValueList picks a lot-building routine per machine
 * type, adds UAK portions, sorts by start and only then runs ReduceConsuming, which depends on
 * that order. The public static epsilon fields are shared by every CompareValue call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    /// <summary>
    /// Internal, so these extension methods are visible only inside this assembly. Many helpers
    /// catch any exception and rethrow it as BaseAlgorithmException, with a message, the method
    /// name and the original exception as inner exception, so callers deal with one exception type.
    /// </summary>
    internal static class Utils
    {
        #region CNSFunctions
        /// <summary>
        /// Sorts in place through the list's own Sort, passing the delivery-date criterion.
        /// Direction and tie order are decided by that Sort. The two methods below differ only in
        /// the criterion they pass.
        /// </summary>
        public static void SortJobsByDeliveryDate(this IJobList JobList)
        {
            JobList.Sort(TJobSortCriteria.jscDeliveryDate);
        }
        public static void SortJobsByRunTime(this IJobList JobList)
        {
            JobList.Sort(TJobSortCriteria.jscRuntime);
        }
        public static void SortJobsByWeightedRunTime(this IJobList JobList)
        {
            JobList.Sort(TJobSortCriteria.jscWeightedRunTime);
        }
        /// <summary>
        /// True if any non-null job is not yet scheduled. Null entries are skipped, and an empty
        /// list gives false.
        /// </summary>
        public static bool ContainsUnScheduledJob(this IJobList JobList)
        {
            // A null JobList throws NullReferenceException here, because extension methods can be
            // called on a null receiver. JobCount is read on each pass, and the loop returns at
            // the first unscheduled job without visiting the rest.
            for (int i = 0; i < JobList.JobCount; i++)
            {
                IJob lJob = JobList.GetJob(i);
                if (lJob != null)
                {
                    if (lJob.IsScheduled == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Conversion Functions
        /// <summary>
        /// Converts to unit 1 using unit 1 = quantity * Denominator / Numerator. A zero Numerator
        /// throws. Unknown units pass through unchanged.
        /// </summary>
        public static Double ConvertQuUnitToQuUnit1(IProduct ep, Double Quantity, TQuantityUnit QuantityUnit)
        {
            // The catch below also takes the BaseAlgorithmException thrown for a non-positive
            // numerator, so a caller gets that error nested inside a second one carrying the
            // general conversion message.
            try
            {
                // Example for unit 2 with Numerator_1 4 and Denominator_1 1: 20 in unit 2 becomes
                // 20 * 1 / 4 = 5 in unit 1.
                switch (QuantityUnit)
                {
                    case TQuantityUnit.quQuantityUnit1:
                        return Quantity;
                    case TQuantityUnit.quQuantityUnit2:
                        if (ep.Numerator_1 > 0)
                        {
                            return Quantity * ep.Denominator_1 / ep.Numerator_1;
                        }
                        else
                        {
                            throw new BaseAlgorithmException("ep.Numerator_1 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1");
                        }
                    // Unit 3 uses the second ratio pair the same way. Example: Numerator_2 5 and
                    // Denominator_2 2 turn 10 into 10 * 2 / 5 = 4.
                    case TQuantityUnit.quQuantityUnit3:
                        if (ep.Numerator_2 > 0)
                        {
                            return Quantity * ep.Denominator_2 / ep.Numerator_2;
                        }
                        else
                        {
                            throw new BaseAlgorithmException("ep.Numerator_2 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1");
                        }

                    // Any other enum value is returned as it came, and the ratios are not checked.
                    default:
                        return Quantity;
                }

            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("1. Ölçü birimine dönüştürme işleminde hata", "ConvertQuUnitToQuUnit1", err);
            }
        }

        /// <summary>
        /// Converts a quantity in the given unit to unit 2. Unit 1 is divided by the first pair's
        /// ratio, and unit 3 is first taken to unit 1 with the second pair and then converted by a
        /// recursive call. Unit 2 and unknown units pass through unchanged. An error in the
        /// recursive call arrives wrapped once more by this method's catch.
        /// </summary>
        public static Double ConvertQuUnitToQuUnit2(IProduct ep, Double Quantity, TQuantityUnit QuantityUnit)
        {
            try
            {
                switch (QuantityUnit)
                {
                    case TQuantityUnit.quQuantityUnit1:
                        if ((ep.Numerator_1 > 0) && (ep.Denominator_1 > 0))
                        {
                            // Inverse of the unit-2 to unit-1 rule. Example: Numerator 2,
                            // Denominator 1 gives 10 / 0.5 = 20. Denominator must also be positive
                            // here, or this division would be by zero.
                            return Quantity / (ep.Denominator_1 / ep.Numerator_1);
                        }
                        else
                        {
                            throw new BaseAlgorithmException("ep.Numerator_1 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1");
                        }
                    case TQuantityUnit.quQuantityUnit2:
                        return Quantity;
                    case TQuantityUnit.quQuantityUnit3:
                        if (ep.Numerator_2 > 0)
                        {
                            // Goes through unit 1: unit 3 to unit 1, then unit 1 to unit 2.
                            return ConvertQuUnitToQuUnit2(ep, Quantity * (ep.Denominator_2 / ep.Numerator_2), TQuantityUnit.quQuantityUnit1);
                        }
                        else
                        {
                            throw new BaseAlgorithmException("ep.Numerator_2 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1");
                        }

                    default:
                        return Quantity;
                }

            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("2. Ölçü birimine dönüştürme işleminde hata", "ConvertQuUnitToQuUnit2", err);
            }
        }

        /// <summary>
        /// Converts to unit 3 with the second ratio pair, mirroring ConvertQuUnitToQuUnit2. Unit 1
        /// is divided by Denominator_2 / Numerator_2, and unit 2 is taken to unit 1 first and then
        /// converted by a recursive call. Example: Numerator_2 5 and Denominator_2 2 turn 4 in unit
        /// 1 into 4 / 0.4 = 10.
        /// </summary>
        public static Double ConvertQuUnitToQuUnit3(IProduct ep, Double Quantity, TQuantityUnit QuantityUnit)
        {
            try
            {
                switch (QuantityUnit)
                {
                    case TQuantityUnit.quQuantityUnit1:
                        if ((ep.Numerator_2 > 0) && (ep.Denominator_2 > 0))
                        {
                            return Quantity / (ep.Denominator_2 / ep.Numerator_2);
                        }
                        else
                        {
                            throw new BaseAlgorithmException("ep.Numerator_1 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1");
                        }
                    case TQuantityUnit.quQuantityUnit2:
                        if (ep.Numerator_2 > 0)
                        {
                            // The guard tests Numerator_2, but the division uses Numerator_1.
                            return ConvertQuUnitToQuUnit3(ep, Quantity * (ep.Denominator_1 / ep.Numerator_1), TQuantityUnit.quQuantityUnit1);
                        }
                        else
                        {
                            throw new BaseAlgorithmException("ep.Numerator_2 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1");
                        }
                    // Unit 3 and any unknown value share this return, so both give Quantity
                    // unchanged.
                    case TQuantityUnit.quQuantityUnit3:
                    default:
                        return Quantity;
                }

            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("3. Ölçü birimine dönüştürme işleminde hata", "ConvertQuUnitToQuUnit3", err);
            }
        }

        /// <summary>
        /// Time is given in TimeUnit and the result is in hours. Example: 90 minutes gives 1.5, and
        /// 5400 seconds gives 5400 / 60 / 60 = 1.5. An unknown unit returns Time unchanged, which
        /// means it is read as hours.
        /// </summary>
        public static Double ConvertTimeToHour(Double Time, TTimeUnit TimeUnit)
        {
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time;
                case TTimeUnit.tuMinute:
                    return Time / 60;
                case TTimeUnit.tuSecond:
                    return Time / 60 / 60;
                default:
                    return Time;
            }
        }
        /// <summary>
        /// Example: 2 hours gives 120, and 30 seconds gives 0.5. An unknown unit passes through and
        /// is read as minutes.
        /// </summary>
        public static Double ConvertTimeToMinute(Double Time, TTimeUnit TimeUnit)
        {
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time * 60;
                case TTimeUnit.tuMinute:
                    return Time;
                case TTimeUnit.tuSecond:
                    return Time / 60;
                default:
                    return Time;
            }
        }
        /// <summary>
        /// Example: 1.5 hours gives 1.5 * 60 * 60 = 5400 seconds. An unknown unit passes through as
        /// seconds. ConvertTimeToMilliSecond builds on this method, so every millisecond value here
        /// goes through seconds first.
        /// </summary>
        public static Double ConvertTimeToSecond(Double Time, TTimeUnit TimeUnit)
        {
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time * 60 * 60;
                case TTimeUnit.tuMinute:
                    return Time * 60;
                case TTimeUnit.tuSecond:
                    return Time;
                default:
                    return Time;
            }

        }
        /// <summary>
        /// Rounded to whole milliseconds. All run and setup times in this file are compared in
        /// these units.
        /// </summary>
        public static Double ConvertTimeToMilliSecond(Double Time, TTimeUnit TimeUnit)
        {
            // A minute value of 0.5 first becomes 30 seconds and is then scaled by
            // Utility.MSecsPerSec. Math.Round without a mode uses banker's rounding, so an exact
            // half goes to the even whole number.
            return Math.Round((ConvertTimeToSecond(Time, TimeUnit) * Utility.MSecsPerSec));
        }
        /// <summary>
        /// The target unit picks the converter, and that converter reads fromTimeUnit. Example: 120
        /// from minutes to hours goes to ConvertTimeToHour and gives 2. A target other than hour,
        /// minute or second returns Time unchanged; milliseconds have their own method above.
        /// </summary>
        public static Double ConvertTimeTo(Double Time, TTimeUnit fromTimeUnit, TTimeUnit toTimeUnit)
        {
            switch (toTimeUnit)
            {
                case TTimeUnit.tuHour:
                    return ConvertTimeToHour(Time, fromTimeUnit);
                case TTimeUnit.tuMinute:
                    return ConvertTimeToMinute(Time, fromTimeUnit);
                case TTimeUnit.tuSecond:
                    return ConvertTimeToSecond(Time, fromTimeUnit);
                default:
                    return Time;
            }
        }
        #endregion

        #region Makine ile ilgili cnsfunctions
        /// <summary>
        /// Multiplies the quantity in the machine's production unit by the machine's cycle time in
        /// ms. Example: 5 machine units at a 60000 ms cycle give 300000 ms, or 240000 ms with
        /// reduceQuantity. The job's product drives the unit conversion, and the quantity is taken
        /// to be in unit 1.
        /// </summary>
        public static Double GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(IJob Job, IOperation jobOperation, IMachine machine, Double quantity, Boolean reduceQuantity = false)
        {
            // GetProduct runs with no try block around it, so a null Job surfaces as a plain
            // NullReferenceException.
            var qFinalQuanityAsMachineProductionQuantityUnit = GetQuantityAsMachineProductionQuantityUnit(GetProduct(Job), machine, quantity);
            if (reduceQuantity)
            {
                qFinalQuanityAsMachineProductionQuantityUnit = qFinalQuanityAsMachineProductionQuantityUnit - 1;
            }
            // With reduceQuantity the first unit is left out, which matches the (q - 1) cycles of
            // the continuous model.
            return qFinalQuanityAsMachineProductionQuantityUnit * ConvertTimeToMilliSecond(machine.CycleTime, machine.CycleTimeUnit);
        }

        /// <summary>
        /// Converts a unit-1 quantity to the machine's production unit. Rounding to 8 decimals
        /// stops float noise from shifting the later whole-unit comparisons.
        /// </summary>
        public static Double GetQuantityAsMachineProductionQuantityUnit(IProduct product, IMachine machine, Double quantity)
        {
            var qFinalQuanityAsMachineProductionQuantityUnit = 0D;
            // Machine unit 1 needs no conversion. Units 2 and 3 use the product's ratio pairs
            // through the converters above, which throw when the ratio pair they need is not
            // positive.
            switch (machine.ProductionQuantityUnit)
            {
                case TQuantityUnit.quQuantityUnit1:
                    qFinalQuanityAsMachineProductionQuantityUnit = quantity;
                    break;
                case TQuantityUnit.quQuantityUnit2:
                    qFinalQuanityAsMachineProductionQuantityUnit = ConvertQuUnitToQuUnit2(product, quantity, TQuantityUnit.quQuantityUnit1);
                    break;
                case TQuantityUnit.quQuantityUnit3:
                    qFinalQuanityAsMachineProductionQuantityUnit = ConvertQuUnitToQuUnit3(product, quantity, TQuantityUnit.quQuantityUnit1);
                    break;
                default:
                    qFinalQuanityAsMachineProductionQuantityUnit = quantity;
                    break;
            }
            // Example: 2.0000000001 becomes 2, so a later ceiling, comparison or subtract-one step
            // works on the whole value.
            qFinalQuanityAsMachineProductionQuantityUnit = Math.Round(qFinalQuanityAsMachineProductionQuantityUnit, 8, MidpointRounding.AwayFromZero);
            return qFinalQuanityAsMachineProductionQuantityUnit;
        }

        /// <summary>
        /// Takes the product from the job and forwards the call. A job whose Product is null then
        /// gets the product error raised by the main overload, wrapped by its catch.
        /// </summary>
        public static Double GetJobOperationRunTimeForQuantityAsMilliSeconds(IJob Job, IOperation jobOperation, IMachine machine, double quantity)
        {
            var product = GetProduct(Job);
            return GetJobOperationRunTimeForQuantityAsMilliSeconds(Job, jobOperation, machine, product, quantity);
        }

        /// <summary>
        /// Run time in ms for a quantity, given in unit 1, on the machine. Each machine type has
        /// its own model. Any failure is rewrapped, so callers see BaseAlgorithmException.
        /// </summary>
        public static Double GetJobOperationRunTimeForQuantityAsMilliSeconds(IJob Job, IOperation jobOperation, IMachine machine, IProduct product, double quantity)
        {
            try
            {
                if (product != null)
                {
                    Double lProductionQuantityOfCycle = 0;
                    Double lUnitRunTime = 0;
                    // Every case either returns or throws, so no path leaves the switch. Where a
                    // quantity per cycle is used, it is machine.ProductionQuantity converted to
                    // unit 1, so it is in the same unit as quantity.
                    switch (machine.Type)
                    {
                        case TMachineType.mtSubcontractor:
                            // With infinite capacity, quantity plays no part. A RunTime of exactly
                            // 0 asks for the transit time between the first departure logistic
                            // entry and the first entry of its reverse list instead.
                            if (machine.InfinityCapacity)
                            {
                                if (machine.RunTime == 0)
                                {
                                    var departureSubcontractorLogisticList = machine.GetDepatureSubcontractorLogisticList();
                                    // Only index 0 of each list is read, so with several
                                    // departures the result depends on their order in the list.
                                    if (departureSubcontractorLogisticList != null && departureSubcontractorLogisticList.SubcontractorLogisticCount > 0)
                                    {
                                        var departureSubcontractorLogistic = departureSubcontractorLogisticList.GetSubcontractorLogistic(0);
                                        var reverseSubcontractorLogisticList = departureSubcontractorLogistic.ReverseSubcontractorLogisticList;
                                        if (reverseSubcontractorLogisticList.SubcontractorLogisticCount > 0)
                                        {
                                            var arrivalSubcontractorLogistic = reverseSubcontractorLogisticList.GetSubcontractorLogistic(0);
                                            // Transit time from the first departure to its first
                                            // return slot, in whole days of the week. An arrival
                                            // earlier in the week, or the same day but earlier in
                                            // the day, wraps to the next week. Example: depart day
                                            // 5, arrive day 1 gives (7 + 1 - 5) * 24 = 72 h, plus
                                            // the difference in time of day.
                                            var rtAsHour = (arrivalSubcontractorLogistic.DayOfWeek < departureSubcontractorLogistic.DayOfWeek || (arrivalSubcontractorLogistic.DayOfWeek == departureSubcontractorLogistic.DayOfWeek && arrivalSubcontractorLogistic.Time < departureSubcontractorLogistic.Time)) ? (7 + (arrivalSubcontractorLogistic.DayOfWeek - departureSubcontractorLogistic.DayOfWeek)) * 24 : (arrivalSubcontractorLogistic.DayOfWeek - departureSubcontractorLogistic.DayOfWeek) * 24;
                                            // The time-of-day difference is added as signed
                                            // milliseconds, so it can shorten the whole days.
                                            // Example: depart on day 1 at 10:00 and arrive on day
                                            // 2 at 08:00 gives 24 h plus (08:00 - 10:00), that is
                                            // 22 h.
                                            return ConvertTimeToMilliSecond((double)rtAsHour, TTimeUnit.tuHour) + (arrivalSubcontractorLogistic.Time - departureSubcontractorLogistic.Time).TotalMilliseconds;
                                        }
                                    }
                                }
                                // Reached for infinite-capacity subcontractors with a non-zero run
                                // time, or when no logistic pair exists. The result is the same
                                // for any quantity.
                                return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit);
                            }
                            else
                            {
                                // The production quantity is kept in the machine's unit and is
                                // converted to unit 1 here so that it matches quantity before the
                                // per-day split.
                                lProductionQuantityOfCycle = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                                if (lProductionQuantityOfCycle > 0)
                                {
                                    // Finite subcontractor: the production quantity is taken per
                                    // day (86400 s). Example: 200 per day gives 432 s per unit.
                                    lUnitRunTime = (86400 / lProductionQuantityOfCycle);
                                    // The per-unit time is rounded to whole ms before it is
                                    // multiplied, so that rounding is scaled by the quantity.
                                    // Example: 7 per day gives 12342.857... s per unit, which is
                                    // rounded at ms level and then multiplied.
                                    return Math.Round(ConvertTimeToMilliSecond(lUnitRunTime, TTimeUnit.tuSecond) * quantity);
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }
                            }
                        case TMachineType.mtContinuousOven:
                        case TMachineType.mtAssemblyLine:
                            // The quantity is converted to the machine's production unit, so
                            // cycles are counted in that unit. With qQ1 below 1 the cycle term is
                            // negative and the result falls below the run time.
                            var qQ1 = GetQuantityAsMachineProductionQuantityUnit(product, machine, quantity);
                            // Continuous line: the first unit takes the full run time and each
                            // further unit adds one cycle. Example: run 10 min, cycle 1 min and 5
                            // units gives 14 min.
                            return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit) + (qQ1 - 1) * ConvertTimeToMilliSecond(machine.CycleTime, machine.CycleTimeUnit);
                        case TMachineType.mtOven:
                            lProductionQuantityOfCycle = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (lProductionQuantityOfCycle > 0)
                            {
                                // Batch machine: only whole batches are run, so the count is
                                // rounded up. Example: 25 units at 10 per batch gives 3 batch run
                                // times.
                                Double q = Math.Ceiling(quantity / lProductionQuantityOfCycle);
                                // This result is not rounded again. It is the whole-ms batch run
                                // time times a whole batch count.
                                return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit) * q;
                            }
                            else
                            {
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                            }
                        case TMachineType.mtMultipleProcessor:
                            lProductionQuantityOfCycle = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (lProductionQuantityOfCycle > 0)
                            {
                                // RunTime is divided by the quantity per cycle and stays in
                                // RunTimeUnit until ConvertTimeToMilliSecond. Example: RunTime 60
                                // min for 30 units gives 2 min per unit, and 10 units on 2
                                // processors give 2 * 10 / 2 = 10 min, returned in ms.
                                lUnitRunTime = machine.RunTime / lProductionQuantityOfCycle;
                                if (machine.ProcessorCount > 0)
                                    return Math.Round((ConvertTimeToMilliSecond(lUnitRunTime, machine.RunTimeUnit) * quantity) / machine.ProcessorCount);
                                else
                                {
                                    throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin işlemci sayısı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                            }
                        // Manual assembly uses the same formula as the multiple-processor case,
                        // dividing by ProcessorCount. Only the text of the zero-count error
                        // differs.
                        case TMachineType.mtManuelAssembly:
                            lProductionQuantityOfCycle = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (lProductionQuantityOfCycle > 0)
                            {
                                lUnitRunTime = machine.RunTime / lProductionQuantityOfCycle;
                                if (machine.ProcessorCount > 0)
                                    return Math.Round((ConvertTimeToMilliSecond(lUnitRunTime, machine.RunTimeUnit) * quantity) / machine.ProcessorCount);
                                else
                                {
                                    throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin kullanılan kaynak sayısı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                            }
                        // This gives the same value as the oven branch, because
                        // RunTimeAsMilliSeconds converts RunTime with RunTimeUnit exactly as that
                        // case does.
                        case TMachineType.mtBoiler:
                            lProductionQuantityOfCycle = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                            if (lProductionQuantityOfCycle > 0)
                            {
                                Double q = Math.Ceiling(quantity / lProductionQuantityOfCycle);
                                return machine.RunTimeAsMilliSeconds() * q;
                            }
                            else
                            {
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                            }
                        default:
                            // Any other type, including the single-processor type, gets a linear
                            // model: the per-unit time is RunTime over the quantity per cycle,
                            // times quantity, rounded to whole ms. Example: RunTime 10 s for 4
                            // units gives 2.5 s per unit, so 6 units give 15000 ms.
                            Double res = 0;
                            lProductionQuantityOfCycle = Utils.ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);


                            if (lProductionQuantityOfCycle > 0)
                            {
                                lUnitRunTime = machine.RunTime / lProductionQuantityOfCycle;

                                res = Math.Round(ConvertTimeToMilliSecond(lUnitRunTime, machine.RunTimeUnit) * quantity);
                                return res;
                            }
                            else
                            {
                                throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                            }
                    }
                }
                else
                {
                    throw new BaseAlgorithmException("GetProduct(Job) nesnesine erişilemiyor", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("İşlem süresinin hesaplanmasında hata", "GetJobOperationRunTimeForQuantityAsMilliSeconds", err);
            }
        }

        /// <summary>
        /// Used by the overloads that take a job instead of a product. It reads Product straight
        /// from the job and is called outside their try blocks.
        /// </summary>
        private static IProduct GetProduct(IJob Job)
        {
            return Job.Product;
        }

        /// <summary>
        /// Average ms per unit over the scheduled pieces, truncated. With no scheduled quantity the
        /// result is not a number or infinity, which the caller's greater-than-zero check rejects.
        /// </summary>
        public static Double GetUnitRunTimeWithOutMachine(IOperation Operation)
        {
            Double result = 0;
            Double res = 0;
            Double qtotal = 0;
            for (int i = 0; i < Operation.ScheduleInfoList.JobScheduleInfoCount; i++)
            {
                IJobScheduleInfo lJSI = Operation.ScheduleInfoList.GetScheduleInfo(i);
                // Only run pieces count, so setup pieces and their durations are left out.
                // Example: run pieces of 60000 ms and 30000 ms with quantities 20 and 10 give
                // 90000 / 30 = 3000 ms per unit.
                if (lJSI.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                {
                    res += (lJSI.EndDate - lJSI.StartDate).TotalMilliseconds;
                    qtotal += lJSI.OperationQuantity;
                }
            }
            // Truncation drops a fraction of a millisecond, so sums of unit times can fall
            // slightly short of the real total.
            result = Math.Truncate(res / qtotal);
            return result;
        }

        /// <summary>
        /// Extension form of the millisecond conversion, used by the boiler run-time branch. The
        /// result is RunTime in RunTimeUnit, rounded to whole ms.
        /// </summary>
        public static Double RunTimeAsMilliSeconds(this IMachine pMachine)
        {
            return ConvertTimeToMilliSecond(pMachine.RunTime, pMachine.RunTimeUnit);
        }
        #endregion


        #region Zaman ile ilgili CNSFunctions

        /// <summary>
        /// Piece with the earliest availability start, or null for an empty list or when no piece
        /// qualifies. A strict less-than keeps the first of equal starts.
        /// </summary>
        public static IJobScheduleInfo GetFirstScheduleInfo(this IJobScheduleInfoList list, Boolean pJustUsedForAvailability = false)
        {
            // A null entry throws inside the loop and is wrapped a second time by the catch, so
            // the caller gets two nested BaseAlgorithmExceptions. A piece whose
            // StartDateForAvailability equals DateTime.MaxValue can never be picked, because the
            // comparison is strict.
            IJobScheduleInfo lSelectedJSI = null;
            try
            {
                DateTime lStartDate = DateTime.MaxValue;
                for (int i = 0; i < list.JobScheduleInfoCount; i++)
                {
                    var jsi = list.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        // The flag test comes after the date test, so a piece that fails the flag
                        // does not move lStartDate, and a later qualifying piece with a later date
                        // can still be chosen.
                        if (DateTime.Compare(jsi.StartDateForAvailability, lStartDate) == -1)
                        {
                            // With the flag set, only pieces used for availability are candidates.
                            if ((!pJustUsedForAvailability) || (pJustUsedForAvailability && jsi.UseForAvailability))
                            {
                                lStartDate = jsi.StartDateForAvailability;
                                lSelectedJSI = jsi;
                            }
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetFirstScheduleInfo");
                    }
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetFirstScheduleInfo", err);
            }
            return lSelectedJSI;
        }

        /// <summary>
        /// Piece with the latest availability end. The scan runs backward with a strict
        /// greater-than, so on ties the highest index wins.
        /// </summary>
        public static IJobScheduleInfo GetLastScheduleInfo(this IJobScheduleInfoList list, Boolean pJustUsedForAvailability = false)
        {
            IJobScheduleInfo lSelectedJSI = null;
            try
            {
                DateTime lEndDate = DateTime.MinValue;
                // A piece whose EndDateForAvailability equals DateTime.MinValue is never picked.
                // As in GetFirstScheduleInfo, a piece that fails the flag test does not move
                // lEndDate.
                for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    var jsi = list.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        if (DateTime.Compare(jsi.EndDateForAvailability, lEndDate) == 1)
                        {
                            if ((!pJustUsedForAvailability) || (pJustUsedForAvailability && jsi.UseForAvailability))
                            {
                                lEndDate = jsi.EndDateForAvailability;
                                lSelectedJSI = jsi;
                            }
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetLastScheduleInfo");
                    }
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetLastScheduleInfo", err);
            }
            return lSelectedJSI;
        }

        /// <summary>
        /// Same search as GetFirstScheduleInfo, limited to pieces whose MachineCode equals
        /// machineCode under C# string equality, which is ordinal and case-sensitive. A code that
        /// matches no piece gives null.
        /// </summary>
        public static IJobScheduleInfo GetFirstScheduleInfoOnMachine(this IJobScheduleInfoList list, String machineCode, Boolean pJustUsedForAvailability = false)
        {
            IJobScheduleInfo lSelectedJSI = null;
            try
            {
                DateTime lStartDate = DateTime.MaxValue;
                for (int i = 0; i < list.JobScheduleInfoCount; i++)
                {
                    var jsi = list.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        if ((jsi.MachineCode == machineCode) && (DateTime.Compare(jsi.StartDateForAvailability, lStartDate) == -1))
                        {
                            if ((!pJustUsedForAvailability) || (pJustUsedForAvailability && jsi.UseForAvailability))
                            {
                                lStartDate = jsi.StartDateForAvailability;
                                lSelectedJSI = jsi;
                            }
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetFirstScheduleInfoOnMachine");
                    }
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetFirstScheduleInfoOnMachine", err);
            }
            return lSelectedJSI;
        }

        /// <summary>
        /// Backward scan as in GetLastScheduleInfo, limited to one machine code. On equal ends, the
        /// highest index among that machine's pieces wins.
        /// </summary>
        public static IJobScheduleInfo GetLastScheduleInfoOnMachine(this IJobScheduleInfoList list, String machineCode, Boolean pJustUsedForAvailability = false)
        {
            IJobScheduleInfo lSelectedJSI = null;
            try
            {
                DateTime lEndDate = DateTime.MinValue;
                for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    var jsi = list.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        if ((jsi.MachineCode == machineCode) && (DateTime.Compare(jsi.EndDateForAvailability, lEndDate) == 1))
                        {
                            if ((!pJustUsedForAvailability) || (pJustUsedForAvailability && jsi.UseForAvailability))
                            {
                                lEndDate = jsi.EndDateForAvailability;
                                lSelectedJSI = jsi;
                            }
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetLastScheduleInfoOnMachine");
                    }
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetLastScheduleInfoOnMachine", err);
            }
            return lSelectedJSI;
        }

        /// <summary>
        /// Sum of non-UAK quantities on one machine. For oven and boiler machines, continued pieces
        /// are left out so a batch split over breaks is counted once. A null machine counts every
        /// piece.
        /// </summary>
        public static Double GetScheduledQuantityOnMachine(this IJobScheduleInfoList list, IMachine activeMachine, String machineCode)
        {
            Double lTotalQuantity = 0;
            try
            {
                if (activeMachine != null)
                {
                    // Walking from the end does not change the sum. Example: pieces of 10, 10
                    // (continued) and 5 give 15 on an oven; on any type other than oven or boiler
                    // the same pieces give 25.
                    for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                    {
                        var jsi = list.GetScheduleInfo(i);
                        if (jsi != null)
                        {
                            // The first half applies to oven and boiler only and the second half
                            // to all other types.
                            if ((((activeMachine.Type == TMachineType.mtOven) || (activeMachine.Type == TMachineType.mtBoiler)) && (jsi.ContinuedJobScheduleInfo == false)) || ((activeMachine.Type != TMachineType.mtOven) && (activeMachine.Type != TMachineType.mtBoiler)))
                            {
                                if (jsi.MachineCode == machineCode && !jsi.IsUAKRecord)
                                {
                                    lTotalQuantity += jsi.OperationQuantity;
                                }
                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetScheduledQuantityOnMachine");
                        }
                    }
                }
                else
                {
                    // With no machine object the type is unknown, so continued pieces are counted
                    // too. GetLotValueList uses this for scheduled codes that are missing from the
                    // operation's machine list.
                    for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                    {
                        var jsi = list.GetScheduleInfo(i);
                        if (jsi != null)
                        {
                            if (jsi.MachineCode == machineCode && !jsi.IsUAKRecord)
                            {
                                lTotalQuantity += jsi.OperationQuantity;
                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetScheduledQuantityOnMachine");
                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenen iş parçacıklarının miktarını bulma işleminde hata", "GetScheduledQuantityOnMachine", err);
            }
            return lTotalQuantity;
        }

        /// <summary>
        /// Sum of all non-UAK piece quantities, across every machine and piece type.
        /// </summary>
        public static Double GetScheduledQuantity(this IJobScheduleInfoList list)
        {
            Double lTotalQuantity = 0;
            try
            {
                for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    var jsi = list.GetScheduleInfo(i);
                    if (jsi != null)
                    {
                        // Quantities from every machine are summed, so an operation split over two
                        // machines gives the combined total. Continued pieces are counted here
                        // too, unlike the oven and boiler rule in GetScheduledQuantityOnMachine.
                        if (!jsi.IsUAKRecord)
                        {
                            lTotalQuantity += jsi.OperationQuantity;
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("list.GetScheduleInfo(" + i.ToString() + ") nesnesine erişilemiyor", "GetLastScheduleInfo");
                    }
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenen iş parçacıklarının miktarını bulma işleminde hata", "GetLastScheduleInfo", err);
            }
            return lTotalQuantity;
        }

        #endregion

        /// <summary>
        /// Shows a modal Windows Forms message box, so the calling thread waits until the user
        /// closes it.
        /// </summary>
        public static void ShowMessage(String p)
        {
            System.Windows.Forms.MessageBox.Show(p);
        }

        /// <summary>
        /// Jobs are keyed by production order number alone, so two jobs on the same order get the
        /// same key.
        /// </summary>
        public static String GetListKey(this IJob pJob)
        {
            return pJob.ProductionOrder.Number;
        }

        public static String GetListKey(this IDocument pDocument)
        {
            // The document number appears twice in the key.
            return pDocument.DocumentType.ToString() + "#" + pDocument.DocNumber + "#" + pDocument.DocNumber;
        }

        /// <summary>
        /// Example: code P1 with config C2 gives "P1#C2".
        /// </summary>
        public static String GetListKey(this IProduct pItem)
        {
            return pItem.Code + "#" + pItem.ConfigCode;
        }

        /// <summary>
        /// İş parçacıları yerleştirilirken
        /// belli bir süre (scheduledata da spesialparamaterlistte) kadar uygun zaman bulunamaz ise
        /// Sonsuz döngü oluşmasın diye
        /// yerleştirme işlemi kesilsin.
        /// </summary>
        /// <param name="ScheduleData"></param>
        /// <returns></returns>
        public static int GetEndLessLoopDayRange(this IScheduleData ScheduleData)
        {
            try
            {
                // A missing, non-numeric or null parameter falls back to 30 days.
                return int.Parse(ScheduleData.SpecialParameterList.GetSpecialParameterByGroupAndKeyCode("GENEL", "SONSUZDONGUDENCIKISGUNSAYISI").Value);
            }
            catch
            {
                return 30;
            }
        }

        /// <summary>
        /// Public static and not read-only, so any assignment changes every default comparison.
        /// </summary>
        public static Double cnsCompareEpsilonValue = 0.000001;
        /// <summary>
        /// The two-argument CompareValue does not read this field; it uses cnsCompareEpsilonValue.
        /// Like that field, it is public static and can be reassigned.
        /// </summary>
        public static Double cnsCompareMillisecondsEpsilonValue = 1000;
        /// <summary>
        /// Each CompareValue call in this code goes through this two-argument overload and so
        /// depends on the current value of cnsCompareEpsilonValue.
        /// </summary>
        public static int CompareValue(Double x, Double y)
        {
            return CompareValue(x, y, cnsCompareEpsilonValue);
        }
        /// <summary>
        /// Equality within a tolerance: a difference below acceptableVariance gives 0. Example:
        /// with 1e-6, comparing 5.0000004 and 5 gives 0. Callers use == 1 as "clearly greater" and
        /// &gt; -1 as "at least".
        /// </summary>
        public static int CompareValue(Double x, Double y, Double acceptableVariance)
        {
            // Equal values take the else branch and give 0. A NaN operand makes both tests false
            // and gives -1, so NaN never reads as greater than or equal to anything.
            if (x > y)
            {
                if ((x - y) < acceptableVariance)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if ((y - x) < acceptableVariance)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// A unit requirement of zero or less is treated as one to one.
        /// </summary>
        public static Double GetPreRequirementQuantityForQuantity(this IPreRequirement preq, Double ProductionOperationQuantity)
        {
            // Example: a production quantity of 100 with a unit requirement of 4 gives 25.
            if (preq.UnitPreRequirementQuantity > 0)
            {
                return ProductionOperationQuantity / preq.UnitPreRequirementQuantity;
            }
            else
            {
                return ProductionOperationQuantity;
            }
        }

        /// <summary>
        /// A work center passed in is used in place of machine.WorkCenter. When both are null the
        /// result is false.
        /// </summary>
        public static Boolean IsFirstMachineOfWorkCenter(this IMachine machine, IWorkCenter mwc = null)
        {
            try
            {
                if (mwc == null) mwc = machine.WorkCenter;
                if (mwc != null)
                {
                    // Only flow-shop work centers have a first machine, and it is matched by exact
                    // code.
                    return mwc.FlowShopWorkCenter ? (mwc.FlowShopStartMachineCode.ToString().CompareTo(machine.Code) == 0) : false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin bulunduğu istasyonun ilk istasyon olup olmadığının kontrolu sırasında hata", "IsFirstMachineOfWorkCenter", err);
            }
        }

        /// <summary>
        /// Returns the entry at index 0, which may itself be null. A null or empty list gives null.
        /// </summary>
        public static IMachine GetFirstMachine(this IMachineList MachineList)
        {
            try
            {
                if (MachineList != null)
                {
                    if (MachineList.MachineCount > 0)
                    {
                        return MachineList.GetMachine(0);
                    }
                    return null;
                }
                return null;
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Makine Listesinin İlk Makinesinin Bulunması Sırasında Hata", "GetFirstMachine", err);
            }
        }

        /// <summary>
        /// Job indexes start at 1 here.
        /// </summary>
        public static Boolean IsFirstOperation(this IOperation JobOperation)
        {
            return (JobOperation.JobIndex == 1);
        }

        /// <summary>
        /// Machine whose next free window after the time starts earliest. Machines with no free
        /// window after the time are skipped. Ties keep the earlier machine.
        /// </summary>
        public static IMachine GetFirstAvailableMachineAfterTime(this IMachineList pMachineList, DateTime pMinStartTime)
        {
            // The MaxValue start plus a strict less-than means a window starting exactly at
            // DateTime.MaxValue is never chosen. Null machines, machines without AvailableTimes,
            // and machines with no window after the time are passed over without error.
            DateTime lStartDate = DateTime.MaxValue;
            IMachine lSelectedMachine = null;
            for (int i = 0; i < pMachineList.MachineCount; i++)
            {
                var lMachine = pMachineList.GetMachine(i);
                if (lMachine != null)
                {
                    var lAvailableTimes = lMachine.AvailableTimes;
                    if (lAvailableTimes != null)
                    {
                        var lFirstAvailableTime = lAvailableTimes.GetNextAvailableTimeAfterTime(pMinStartTime);
                        if (lFirstAvailableTime != null && DateTime.Compare(lFirstAvailableTime.StartTime, lStartDate) == -1)
                        {
                            lStartDate = lFirstAvailableTime.StartTime;
                            lSelectedMachine = lMachine;
                        }
                    }
                }
            }
            return lSelectedMachine;
        }

        /// <summary>
        /// Passes a setup of -1, which the setup loop skips, and resource set 0. AddNewScheduleInfo
        /// treats 0 as a real set number because it is above -1.
        /// </summary>
        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate)
        {
            SimpleSchedule(JobOperation, Machine, StartDate, -1, 0);
        }

        /// <summary>
        /// Passes resource set -1, so AddNewScheduleInfo records no production resource usage on
        /// the pieces.
        /// </summary>
        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate, Double SetupTimeAsMilliSeconds)
        {
            SimpleSchedule(JobOperation, Machine, StartDate, SetupTimeAsMilliSeconds, -1);
        }

        /// <summary>
        /// Places setup first and then run time into the machine's free windows from StartDate
        /// onward. Each window used gets a schedule piece, and the operation is then linked to its
        /// supplier's portions. A setup of -1 or 0 schedules no setup. A run time of 0 schedules no
        /// pieces. If no window is found, the loop stops early and the operation is still marked
        /// scheduled.
        /// </summary>
        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate, Double SetupTimeAsMilliSeconds, int ProdResourceSetNo)
        {
            try
            {
                var activeJob = JobOperation.GetJob();
                Double qOperationQuantity = JobOperation.OperationQuantity;
                // The run time is computed once for the whole operation quantity.
                // TotalOperationRunTime keeps it for the per-piece quantity split, while
                // OperationRunTime counts down as windows are used.
                Double OperationRunTime = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, JobOperation, Machine, JobOperation.OperationQuantity);
                Double TotalOperationRunTime = OperationRunTime;
                IAvailableTimeList lAvailableTimes = Machine.AvailableTimes;
                // With no AvailableTimes nothing is placed, no links are made and IsScheduled is
                // left as it was; no exception is raised.
                if (lAvailableTimes != null)
                {
                    // A loop that uses CompareValue ignores setup remainders below the epsilon.
                    while (CompareValue(SetupTimeAsMilliSeconds, 0) == 1)
                    {
                        IAvailableTime lFirstAvailableTime = lAvailableTimes.GetNextAvailableTimeAfterTime(StartDate);
                        if (lFirstAvailableTime != null)
                        {
                            DateTime lAvailableStartTime = lFirstAvailableTime.StartTime;
                            DateTime lAvailableEndTime = lFirstAvailableTime.EndTime;
                            // A window longer than the remainder is cut to the remainder and ends
                            // the loop. Otherwise the whole window is used and the loop moves on.
                            if ((lAvailableEndTime - lAvailableStartTime).TotalMilliseconds > SetupTimeAsMilliSeconds)
                            {
                                lAvailableEndTime = lAvailableStartTime.AddMilliseconds(SetupTimeAsMilliSeconds);
                                SetupTimeAsMilliSeconds = 0;
                            }
                            else
                            {
                                // Example: 5400000 ms of setup and a 3600000 ms window use the
                                // whole window and leave 1800000 ms for the next one.
                                SetupTimeAsMilliSeconds = SetupTimeAsMilliSeconds - (lAvailableEndTime - lAvailableStartTime).TotalMilliseconds;
                            }

                            StartDate = lAvailableEndTime;
                            // The saved piece uses only the part of the window that was used,
                            // and StartDate moves to the cut end.
                            AddNewScheduleInfo(JobOperation, Machine.Code, ProdResourceSetNo, lAvailableStartTime, lAvailableEndTime, 0, TScheduleInfoType.sitSetupTime);

                        }
                        else
                        {
                            break;
                        }
                    }

                    // The search starts from the StartDate the setup loop left, so run pieces come
                    // after the setup pieces. A run time of 0 skips the loop, so no piece is saved
                    // and the division in the quantity split is never reached.
                    while (CompareValue(OperationRunTime, 0) == 1)
                    {
                        IAvailableTime lFirstAvailableTime = lAvailableTimes.GetNextAvailableTimeAfterTime(StartDate);

                        if (lFirstAvailableTime == null)
                        {
                            break;
                        }

                        DateTime lAvailableStartTime = lFirstAvailableTime.StartTime;
                        DateTime lAvailableEndTime = lFirstAvailableTime.EndTime;
                        // A window exactly as long as the remainder takes the else branch, leaves
                        // 0 and ends the loop through the CompareValue test.
                        if ((lAvailableEndTime - lAvailableStartTime).TotalMilliseconds > OperationRunTime)
                        {
                            lAvailableEndTime = lAvailableStartTime.AddMilliseconds(OperationRunTime);
                            OperationRunTime = 0;
                        }
                        else
                        {
                            OperationRunTime = OperationRunTime - (lAvailableEndTime - lAvailableStartTime).TotalMilliseconds;
                        }

                        StartDate = lAvailableEndTime;
                        // Each piece gets the part of the operation quantity that matches its part
                        // of the run time. Example: quantity 100 over 36000000 ms and a 14400000
                        // ms piece give 40.
                        AddNewScheduleInfo(
                            JobOperation,
                            Machine.Code,
                            ProdResourceSetNo,
                            lAvailableStartTime,
                            lAvailableEndTime,
                            (JobOperation.OperationQuantity * (lAvailableEndTime - lAvailableStartTime).TotalMilliseconds) / TotalOperationRunTime,
                            TScheduleInfoType.sitSchedule);
                    }

                    // The first operation consumes the last operation of each prerequisite
                    // candidate job. Later operations consume the previous operation of the same
                    // job.
                    if (IsFirstOperation(JobOperation))
                    {
                        // Each portion found is recorded twice: as used on the active job and as
                        // consuming on the prerequisite job. ReduceConsuming subtracts those
                        // consuming records in later calls, so a job scheduled afterwards sees
                        // less of the same prerequisite.
                        var preRequirementList = activeJob.PreRequirementList;
                        if (preRequirementList != null)
                        {
                            for (int i = 0; i < preRequirementList.PreRequirementCount; i++)
                            {
                                var preRequirement = preRequirementList.GetPreRequirement(i);
                                if (preRequirement != null)
                                {
                                    var candidateJobList = preRequirement.CandidateJobList;
                                    if (candidateJobList != null)
                                    {
                                        for (int j = 0; j < candidateJobList.CandidateJobCount; j++)
                                        {
                                            var candidateJob = candidateJobList.GetCandidateJob(j);
                                            if (candidateJob != null)
                                            {
                                                var preReqJob = candidateJob.Job;
                                                var preReqOperationList = preReqJob.OperationList;
                                                // A candidate job with no operations is skipped. Its
                                                // last operation is the one at index OperationCount
                                                // - 1.
                                                if (preReqOperationList != null && preReqOperationList.OperationCount > 0)
                                                {
                                                    var preReqOperation = preReqOperationList.GetOperation(preReqOperationList.OperationCount - 1);
                                                    // With forPrevOpr false, portions already consumed
                                                    // by other jobs are removed before linking, so the
                                                    // same quantity is not given out twice.
                                                    var cjuList = GetLotValueList(preReqJob, preReqOperation, preReqJob.Product, false, ELotValuePolicy.lvDisable);

                                                    foreach (var cju in cjuList)
                                                    {
                                                        // Start, end, quantity, source machine and source
                                                        // operation come from the portion. Machine.Code and
                                                        // JobOperation.Code name the consuming side.
                                                        activeJob.UsedCandidateJobList.AddUsedCandidateJob(cju.CandidateJob.ProductionOrder.Number, cju.StartDate, cju.EndDate, cju.Quantity, cju.MachineCode, Machine.Code, cju.CandidateJobOperation.Code, JobOperation.Code);
                                                        preReqJob.ConsumingJobList.AddConsumingJob(activeJob.ProductionOrder.Number, cju.StartDate, cju.EndDate, cju.Quantity, cju.MachineCode, Machine.Code, cju.CandidateJobOperation.Code, JobOperation.Code);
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
                        var prevOperation = JobOperation.GetPrevOperation();
                        // Lot control is off here, so the previous operation is handed on as
                        // whole-machine spans.
                        var cjuList = GetLotValueList(activeJob, prevOperation, activeJob.Product, true, ELotValuePolicy.lvDisable);
                        // forPrevOpr is true here, so ReduceConsuming leaves the list untouched
                        // and every portion of the previous operation is linked.
                        foreach (CandidateUsageClass cju in cjuList)
                        {
                            JobOperation.UsedCandidateOperationList.AddUsedCandidateOperation(cju.CandidateJob.ProductionOrder.Number, cju.StartDate, cju.EndDate, cju.Quantity, cju.MachineCode, Machine.Code, cju.CandidateJobOperation.Code, JobOperation.Code);
                            prevOperation.ConsumingOperationList.AddConsumingOperation(activeJob.ProductionOrder.Number, cju.StartDate, cju.EndDate, cju.Quantity, cju.MachineCode, Machine.Code, cju.CandidateJobOperation.Code, JobOperation.Code);
                        }
                    }
                    JobOperation.IsScheduled = true;
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException(JobOperation.GetJob().ProductionOrder.Number + " Numaralı İş Emrinin " + JobOperation.Code + " Operasyonun " + Machine.MachineInfo.Code + " Makinesine Planlanması Sırasında Hata", "SimpleSchedule", err);
            }
        }

        /// <summary>
        /// Creates and saves one schedule piece. When a resource set number is given, usage for
        /// each resource in the matching set is recorded as the pair's lifetime consumption times
        /// the piece quantity.
        /// </summary>
        private static void AddNewScheduleInfo(IOperation Operation, String MachineCode, int ProdResourceSetNo, DateTime StartDate, DateTime EndDate, Double Quantity, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                // Save is called only after all fields and resource usages of the piece are set.
                var newJobScheduleInfo = Operation.ScheduleInfoList.NewJobScheduleInfo();
                newJobScheduleInfo.MachineCode = MachineCode;
                newJobScheduleInfo.StartDate = StartDate;
                newJobScheduleInfo.EndDate = EndDate;
                newJobScheduleInfo.OperationQuantity = Quantity;
                newJobScheduleInfo.ScheduleInfoType = ScheduleInfoType;

                // Only the set whose SetNo equals ProdResourceSetNo is used. If no set matches,
                // the piece is saved with no usage.
                if (ProdResourceSetNo > -1)
                {
                    var prodResourceSetList = Operation.ProdResourceSetList;
                    for (int i = 0; i < prodResourceSetList.ProdResourceSetCount; i++)
                    {
                        var lProdResourceSet = prodResourceSetList.GetProdResourceSet(i);
                        if (lProdResourceSet != null)
                        {
                            if (lProdResourceSet.SetNo == ProdResourceSetNo)
                            {
                                var lProdResourcePairList = lProdResourceSet.ProdResourcePairList;
                                if (lProdResourcePairList != null)
                                {
                                    for (int j = 0; j < lProdResourcePairList.ProdResourcePairCount; j++)
                                    {
                                        var lProdResourcePair = lProdResourcePairList.GetProdResourcePair(j);
                                        var lProdResourceList = lProdResourcePair.ProdResourceList;
                                        if (lProdResourceList != null)
                                        {
                                            for (int k = 0; k < lProdResourceList.ProdResourceCount; k++)
                                            {
                                                var lProdResource = lProdResourceList.GetProdResource(k);
                                                if (lProdResource != null)
                                                {
                                                    // Example: a pair with LifetimeConsumption 0.5 on a
                                                    // 40-unit piece records 20 for each of its
                                                    // resources. Setup pieces carry quantity 0 and so
                                                    // record 0.
                                                    newJobScheduleInfo.AddProductionResourceUsage(lProdResource.ProductionResourceInfo.Code, lProdResourcePair.RequiredProdResourceCount, lProdResourceSet.SetNo, lProdResourcePair.LifetimeConsumption * Quantity);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                newJobScheduleInfo.Save();
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException(Operation.Code + " Operasyonuna ait çizelgelenen iş parçacıklarının makinelere yerleştirilmesi sırasında hata", "AddNewScheduleInfoInternal", err);
            }
        }

        /// <summary>
        /// Setup time in ms. A disabled policy always returns 0. With resource control, the first
        /// resource code opens the params and the rest are added. The model's result is taken as
        /// seconds.
        /// </summary>
        public static Double CalculateSetupTimeAsMilliSeconds(this IScheduleData ScheduleData, IOperation Operation, IMachine Machine, Boolean forNextOperation, TSetupTimeType tSetupTimeType, DateTime AvailableTime, List<String> ProdResourceCodes, ESetupTimePolicy pSetuptimePolicy, bool ProdResourceControl)
        {

            try
            {
                Double qResult = 0;
                // For ESetupTimePolicy.H no params object is built and the setup model is not
                // called, so qResult stays 0.
                if (pSetuptimePolicy != ESetupTimePolicy.H)
                {

                    // Resource-based params are built only when resource control is on and at
                    // least one code is given. Otherwise the plain machine-and-time params are
                    // used.
                    if (ProdResourceControl && ProdResourceCodes != null && ProdResourceCodes.Count > 0)
                    {
                        String lProdResourceCode = ProdResourceCodes[0];
                        ISetupTimeParams lSetupTimeParams = Operation.NewSetupTimeParamsWithProdResource(Machine.Code, AvailableTime, lProdResourceCode);
                        // The policy is set before the null check, so a null params object fails
                        // here and is rewrapped.
                        lSetupTimeParams.CalculationPolicy = (TSetuptimeCalculationPolicy)pSetuptimePolicy;
                        if (lSetupTimeParams != null)
                        {
                            lSetupTimeParams.SetupTimeType = tSetupTimeType;
                            for (int i = 1; i < ProdResourceCodes.Count; i++)
                            {
                                lProdResourceCode = ProdResourceCodes[i];
                                lSetupTimeParams.AddProdResource(lProdResourceCode);
                            }
                            if (forNextOperation)
                            {
                                // forNextOperation picks the model's next-operation calculation.
                                // Either result is converted from seconds and rounded to whole ms.
                                qResult = ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTimeForNextOperation(lSetupTimeParams), TTimeUnit.tuSecond);
                            }
                            else
                            {
                                qResult = ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTime(lSetupTimeParams), TTimeUnit.tuSecond);
                            }

                        }
                    }
                    else
                    {

                        ISetupTimeParams lSetupTimeParams = Operation.NewSetupTimeParams(Machine.Code, AvailableTime);
                        // The cast between the two enums maps by underlying numeric value, so
                        // their members must stay aligned.
                        lSetupTimeParams.CalculationPolicy = (TSetuptimeCalculationPolicy)pSetuptimePolicy;
                        if (lSetupTimeParams != null)
                        {
                            lSetupTimeParams.SetupTimeType = tSetupTimeType;
                            if (forNextOperation)
                            {
                                qResult = ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTimeForNextOperation(lSetupTimeParams), TTimeUnit.tuSecond);
                            }
                            else
                            {
                                qResult = ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTime(lSetupTimeParams), TTimeUnit.tuSecond);
                            }
                        }
                    }
                }
                return qResult;
            }
            catch (Exception err)
            {
                // The message is chosen by forNextOperation and by the attached or detached setup
                // type. The original exception is kept as inner.
                if (!forNextOperation)
                {
                    if (tSetupTimeType == TSetupTimeType.sttAttached)
                    {
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime.ToString() + " zamanı için işe bağlı(attached) hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", err);
                    }
                    else
                    {
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime.ToString() + " zamanı için işe bağlı olmayan(detached) hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", err);
                    }
                }
                else
                {
                    if (tSetupTimeType == TSetupTimeType.sttAttached)
                    {
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime.ToString() + " zamanından sonraki operasyonun için işe bağlı(attached) yeni hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", err);
                    }
                    else
                    {
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime.ToString() + " zamanından sonraki operasyonun için işe bağlı olmayan(detached) yeni hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", err);
                    }
                }
            }
        }

        #region Extension to ScheduleModel.List

        /// <summary>
        /// Copies entries in index order into a new List, nulls included, so later changes to the
        /// returned list do not change pList. Every ToList below follows the same pattern for its
        /// list type. Calling any of them on a null list throws NullReferenceException.
        /// </summary>
        public static List<IJob> ToList(this IJobList pList)
        {
            var lResult = new List<ScheduleDataModel.IJob>();
            for (int i = 0; i < pList.JobCount; i++)
            {
                lResult.Add(pList.GetJob(i));
            }
            return lResult;
        }

        public static List<IOperation> ToList(this IOperationList pList)
        {
            var lResult = new List<ScheduleDataModel.IOperation>();
            for (int i = 0; i < pList.OperationCount; i++)
            {
                lResult.Add(pList.GetOperation(i));
            }
            return lResult;
        }

        public static List<IMachine> ToList(this IMachineList pList)
        {
            var lResult = new List<ScheduleDataModel.IMachine>();
            for (int i = 0; i < pList.MachineCount; i++)
            {
                lResult.Add(pList.GetMachine(i));
            }
            return lResult;
        }

        public static List<IJobScheduleInfo> ToList(this IJobScheduleInfoList pList)
        {
            var lResult = new List<IJobScheduleInfo>();
            for (int i = 0; i < pList.JobScheduleInfoCount; i++)
            {
                lResult.Add(pList.GetScheduleInfo(i));
            }
            return lResult;
        }

        public static List<IPreRequirement> ToList(this IPreRequirementList pList)
        {
            var lResult = new List<IPreRequirement>();
            for (int i = 0; i < pList.PreRequirementCount; i++)
            {
                lResult.Add(pList.GetPreRequirement(i));
            }
            return lResult;
        }

        public static List<IProdResource> ToList(this IProdResourceList pList)
        {
            var lResult = new List<IProdResource>();
            for (int i = 0; i < pList.ProdResourceCount; i++)
            {
                lResult.Add(pList.GetProdResource(i));
            }
            return lResult;
        }

        public static List<IProdResourcePair> ToList(this IProdResourcePairList pList)
        {
            var lResult = new List<IProdResourcePair>();
            for (int i = 0; i < pList.ProdResourcePairCount; i++)
            {
                lResult.Add(pList.GetProdResourcePair(i));
            }
            return lResult;
        }

        public static List<IProdResourceSet> ToList(this IProdResourceSetList pList)
        {
            var lResult = new List<IProdResourceSet>();
            for (int i = 0; i < pList.ProdResourceSetCount; i++)
            {
                lResult.Add(pList.GetProdResourceSet(i));
            }
            return lResult;
        }

        public static List<IProdResourceUsage> ToList(this IProdResourceUsageList pList)
        {
            var lResult = new List<IProdResourceUsage>();
            for (int i = 0; i < pList.ProdResourceUsageCount; i++)
            {
                lResult.Add(pList.GetProdResourceUsage(i));
            }
            return lResult;
        }

        /// <summary>
        /// Returns the machine code strings themselves, not machine objects.
        /// </summary>
        public static List<String> ToList(this IScheduledMachineCodeList pList)
        {
            var lResult = new List<String>();
            for (int i = 0; i < pList.ScheduledMachineCodeCount; i++)
            {
                lResult.Add(pList.GetScheduledMachineCode(i));
            }
            return lResult;
        }

        public static List<ICandidateJob> ToList(this ICandidateJobList pList)
        {
            var lResult = new List<ICandidateJob>();
            for (int i = 0; i < pList.CandidateJobCount; i++)
            {
                lResult.Add(pList.GetCandidateJob(i));
            }
            return lResult;
        }

        public static List<IUsedCandidateJob> ToList(this IUsedCandidateJobList pList)
        {
            var lResult = new List<IUsedCandidateJob>();
            for (int i = 0; i < pList.UsedCadidateJobCount; i++)
            {
                lResult.Add(pList.GetUsedCandidateJob(i));
            }
            return lResult;
        }

        public static List<ICandidateDocument> ToList(this ICandidateDocumentList pList)
        {
            var lResult = new List<ICandidateDocument>();
            for (int i = 0; i < pList.CandidateDocumentCount; i++)
            {
                lResult.Add(pList.GetCandidateDocument(i));
            }
            return lResult;
        }

        public static List<IUsedCandidateDocument> ToList(this IUsedCandidateDocumentList pList)
        {
            var lResult = new List<IUsedCandidateDocument>();
            for (int i = 0; i < pList.UsedCandidateDocumentCount; i++)
            {
                lResult.Add(pList.GetUsedCandidateDocument(i));
            }
            return lResult;
        }

        public static List<IConsumingJob> ToList(this IConsumingJobList pList)
        {
            var lResult = new List<IConsumingJob>();
            for (int i = 0; i < pList.ConsumingJobCount; i++)
            {
                lResult.Add(pList.GetConsumingJob(i));
            }
            return lResult;
        }

        public static List<IConsumingOperation> ToList(this IConsumingOperationList pList)
        {
            var lResult = new List<IConsumingOperation>();
            for (int i = 0; i < pList.ConsumingOperationCount; i++)
            {
                lResult.Add(pList.GetConsumingOperation(i));
            }
            return lResult;
        }

        public static List<IUsedCandidateOperation> ToList(this IUsedCandidateOperationList pList)
        {
            var lResult = new List<IUsedCandidateOperation>();
            for (int i = 0; i < pList.UsedCandidateOperationCount; i++)
            {
                lResult.Add(pList.GetUsedCandidateOperation(i));
            }
            return lResult;
        }

        public static List<IEditedOperation> ToList(this IEditedOperationList pList)
        {
            var lResult = new List<IEditedOperation>();
            for (int i = 0; i < pList.EditedOperationCount; i++)
            {
                lResult.Add(pList.GetEditedOperation(i));
            }
            return lResult;
        }

        public static List<IScheduleOption> ToList(this IScheduleOptionList pList)
        {
            var lResult = new List<IScheduleOption>();
            for (int i = 0; i < pList.ScheduleOptionCount; i++)
            {
                lResult.Add(pList.GetScheduleOption(i));
            }
            return lResult;
        }

        public static List<IScheduleOptionValue> ToList(this IScheduleOptionValueList pList)
        {
            var lResult = new List<IScheduleOptionValue>();
            for (int i = 0; i < pList.ScheduleOptionValueCount; i++)
            {
                lResult.Add(pList.GetScheduleOptionValue(i));
            }
            return lResult;
        }
        #endregion

        #region Extensions to ScheduleData

        public static Boolean HasUakContinuesJobScheduleInfo(this IJobScheduleInfoList pJobScheduleInfoList)
        {
            // True when GetUakContinuesJobScheduleInfo finds a piece that is both a UAK record and
            // marked UakContinues.
            return pJobScheduleInfoList.GetUakContinuesJobScheduleInfo() != null;
        }

        /// <summary>
        /// A null ScheduleInfoList gives false instead of throwing. The other operation overloads
        /// below give false or null in the same case.
        /// </summary>
        public static Boolean HasUakContinuesJobScheduleInfo(this IOperation pJobOperation)
        {
            var lJobScheduleInfoList = pJobOperation.ScheduleInfoList;
            if (lJobScheduleInfoList != null)
            {
                return HasUakContinuesJobScheduleInfo(lJobScheduleInfoList);
            }
            return false;
        }

        public static Boolean HasUakContinuesJobScheduleInfoOnMachine(this IJobScheduleInfoList pJobScheduleInfoList, String pMachineCode)
        {
            return pJobScheduleInfoList.GetUakContinuesJobScheduleInfoOnMachine(pMachineCode) != null;
        }

        public static Boolean HasUakContinuesJobScheduleInfoOnMachine(this IOperation pJobOperation, String pMachineCode)
        {
            var lJobScheduleInfoList = pJobOperation.ScheduleInfoList;
            if (lJobScheduleInfoList != null)
            {
                return HasUakContinuesJobScheduleInfoOnMachine(lJobScheduleInfoList, pMachineCode);
            }
            return false;
        }

        public static IJobScheduleInfo GetUakContinuesJobScheduleInfo(this IJobScheduleInfoList pJobScheduleInfoList)
        {
            // Scans from the end, so when several pieces match, the one at the highest index is
            // returned. Null entries are skipped here, whereas the first and last piece searches
            // throw on them.
            for (int i = pJobScheduleInfoList.JobScheduleInfoCount - 1; i >= 0; i--)
            {
                var lJobScheduleInfo = pJobScheduleInfoList.GetScheduleInfo(i);
                if (lJobScheduleInfo != null)
                {
                    if (lJobScheduleInfo.IsUAKRecord && lJobScheduleInfo.UakContinues)
                    {
                        return lJobScheduleInfo;
                    }
                }
            }
            return null;
        }

        public static IJobScheduleInfo GetUakContinuesJobScheduleInfo(this IOperation pJobOperation)
        {
            var lJobScheduleInfoList = pJobOperation.ScheduleInfoList;
            if (lJobScheduleInfoList != null)
            {
                return GetUakContinuesJobScheduleInfo(lJobScheduleInfoList);
            }
            return null;
        }

        public static IJobScheduleInfo GetUakContinuesJobScheduleInfoOnMachine(this IJobScheduleInfoList pJobScheduleInfoList, String pMachineCode)
        {
            for (int i = pJobScheduleInfoList.JobScheduleInfoCount - 1; i >= 0; i--)
            {
                var lJobScheduleInfo = pJobScheduleInfoList.GetScheduleInfo(i);
                if (lJobScheduleInfo != null)
                {
                    // Same backward search, limited to pieces on the given machine code.
                    if (lJobScheduleInfo.IsUAKRecord && lJobScheduleInfo.UakContinues && lJobScheduleInfo.MachineCode == pMachineCode)
                    {
                        return lJobScheduleInfo;
                    }
                }
            }
            return null;
        }

        public static IJobScheduleInfo GetUakContinuesJobScheduleInfoOnMachine(this IOperation pJobOperation, String pMachineCode)
        {
            var lJobScheduleInfoList = pJobOperation.ScheduleInfoList;
            if (lJobScheduleInfoList != null)
            {
                return GetUakContinuesJobScheduleInfoOnMachine(lJobScheduleInfoList, pMachineCode);
            }
            return null;
        }

        /// <summary>
        /// Null when the operation has no machine list; otherwise whatever GetMachineByCode returns
        /// for the code.
        /// </summary>
        public static IMachine GetOperationMachine(this IOperation pJobOperation, String pMachineCode)
        {
            var lMachineList = pJobOperation.MachineList;
            if (lMachineList != null)
            {
                return lMachineList.GetMachineByCode(pMachineCode);
            }
            return null;
        }

        /// <summary>
        /// Set number of the pair needing the fewest resources. The strict comparison keeps the
        /// first set on ties. Returns -1 when there are no pairs.
        /// </summary>
        public static int GetMinProdResourceRequirementProdResourceSetNo(this IOperation pOperation)
        {
            // Example: set 1 with pairs needing 3 and then 2, and set 2 with a pair needing 2,
            // returns set 1, because comparing 2 with 2 gives 0, not 1. A count within the epsilon
            // of the current minimum never replaces it.
            Double qMin = Double.MaxValue;
            int qSelectedProdResourceSetNo = -1;
            var lProdResourceSetList = pOperation.ProdResourceSetList;
            for (int i = 0; i < lProdResourceSetList.ProdResourceSetCount; i++)
            {
                var lProdResourceSet = lProdResourceSetList.GetProdResourceSet(i);
                if (lProdResourceSet != null)
                {
                    var lProdResourcePairList = lProdResourceSet.ProdResourcePairList;
                    if (lProdResourcePairList != null)
                    {
                        for (int j = 0; j < lProdResourcePairList.ProdResourcePairCount; j++)
                        {
                            var lProdResourcePair = lProdResourcePairList.GetProdResourcePair(j);
                            if (CompareValue(qMin, lProdResourcePair.RequiredProdResourceCount) == 1)
                            {
                                qMin = lProdResourcePair.RequiredProdResourceCount;
                                qSelectedProdResourceSetNo = lProdResourceSet.SetNo;
                            }
                        }
                    }
                }
            }
            return qSelectedProdResourceSetNo;
        }

        #endregion

        #region Schedule Options

        /// <summary>
        /// Adds a combo option and its values. With AddEmpty, a "NONE" entry comes first. A null
        /// list throws instead of adding.
        /// </summary>
        public static void AddComboBoxToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, String name, String title, String defaultValue, List<KeyValuePair<String, String>> ValueAndTitles, Boolean AddEmpty = false)
        {
            if (ScheduleOptionList != null)
            {
                try
                {
                    // The option is added first and then fetched back by name to attach its
                    // values. If that lookup gives null, the option stays without values and no
                    // error is raised.
                    ScheduleOptionList.AddScheduleOption(name, title, defaultValue, TValueType.vtComboBox);
                    var lScheduleOption = ScheduleOptionList.GetScheduleOptionByName(name);
                    if (lScheduleOption != null)
                    {
                        if (AddEmpty)
                        {
                            // The NONE entry is added before the caller's items.
                            lScheduleOption.ScheduleOptionValueList.AddScheduleOptionValue("NONE", "", "NONE");
                        }

                        foreach (var item in ValueAndTitles)
                        {
                            // Each item's Key goes in the first and third arguments and its Value
                            // in the second, matching the NONE entry's layout.
                            lScheduleOption.ScheduleOptionValueList.AddScheduleOptionValue(item.Key, item.Value, item.Key);
                        }
                    }
                }
                catch (Exception err)
                {
                    throw new ScheduleOptionAddGetException("'" + name + "' değeri için AddComboBoxToScheduleOptionList işleminde hata bulunmuştur", err);
                }
            }
            else
            {
                throw new BaseAlgorithmException("ScheduleOptionList nesnesine erişilemiyor", "AddComboBoxToScheduleOptionList", new NullReferenceException("ScheduleOptionList"));
            }
        }

        public static void AddCheckBoxToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, String name, String title, Boolean defaultValue)
        {
            // A null ScheduleOptionList throws NullReferenceException inside the try and arrives
            // wrapped in ScheduleOptionAddGetException. The combo helper instead checks for null
            // first and throws BaseAlgorithmException.
            try
            {
                // Check boxes store "E" for true and "H" for false, which the Boolean overload of
                // GetOptionValue reads back.
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue ? "E" : "H", TValueType.vtCheckBox);
            }
            catch (Exception err)
            {
                throw new ScheduleOptionAddGetException(name, err);
            }
        }

        public static void AddRadioGrupToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, String name, String title, List<KeyValuePair<String, String>> ValueAndTitles, String defaultSelected)
        {
            try
            {
                // Same add-then-fetch pattern as the combo helper, without the NONE entry and
                // without a null check on the list.
                ScheduleOptionList.AddScheduleOption(name, title, defaultSelected, TValueType.vtRadioButton);
                var lScheduleOption = ScheduleOptionList.GetScheduleOptionByName(name);
                if (lScheduleOption != null)
                {
                    foreach (var item in ValueAndTitles)
                    {
                        lScheduleOption.ScheduleOptionValueList.AddScheduleOptionValue(item.Key, item.Value, item.Key);
                    }
                }
            }
            catch (Exception err)
            {
                throw new ScheduleOptionAddGetException(name, err);
            }
        }

        public static void AddTextEditToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, TValueType valueType, String name, String title, String defaultValue)
        {
            try
            {
                // The value type is passed through as given, so the caller decides how the option
                // is edited.
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue, valueType);
            }
            catch (Exception err)
            {
                throw new ScheduleOptionAddGetException(name, err);
            }
        }

        /// <summary>
        /// Reads the first stored value. Combo and radio options give the selected Name, and other
        /// types give the Value. A missing option or value gives Default.
        /// </summary>
        public static String GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, String Default)
        {
            // A missing option, a null or empty value list, or a null first value all return
            // Default.
            var lStringOptionValue = ScheduleOptionList.GetScheduleOptionByName(OptionName);
            if (lStringOptionValue != null)
            {

                var lStringOptionValueList = lStringOptionValue.ScheduleOptionValueList;
                if (lStringOptionValueList != null && lStringOptionValueList.ScheduleOptionValueCount > 0)
                {
                    var StringOptionValueItem = lStringOptionValue.ScheduleOptionValueList.GetScheduleOptionValue(0);
                    if (StringOptionValueItem != null)
                    {

                        if ((lStringOptionValue.ValueType != TValueType.vtRadioButton) && (lStringOptionValue.ValueType != TValueType.vtComboBox))
                        {
                            return StringOptionValueItem.Value;
                        }
                        else
                        {
                            return StringOptionValueItem.Name;
                        }
                    }
                    else
                    {
                        return Default;
                    }
                }
                else
                {
                    return Default;
                }
            }
            return Default;
        }

        public static Boolean GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, Boolean Default)
        {
            // Only "E" counts as true, so any other stored text reads as false.
            if (GetOptionValue(ScheduleOptionList, OptionName, Default ? "E" : "H") == "E")
                return true;
            else
                return false;
        }

        public static Double GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, Double Default)
        {
            Double qValue = Default;
            // TryParse writes 0 on failure, so an unparsable value returns 0, not Default.
            Double.TryParse(GetOptionValue(ScheduleOptionList, OptionName, Default.ToString()), out qValue);
            return qValue;
        }

        public static int GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, int Default)
        {
            int qValue = Default;
            // As in the Double overload, a failed parse writes 0. Example: a stored "2.5" fails
            // integer parsing and gives 0. Default comes back only when the option is missing and
            // Default's own text is parsed.
            int.TryParse(GetOptionValue(ScheduleOptionList, OptionName, Default.ToString()), out qValue);
            return qValue;
        }

        public static DateTime GetOptionValue(this IScheduleOptionList ScheduleOptionList, String OptionName, DateTime Default)
        {
            DateTime lValue = Default;
            // On failure TryParse writes DateTime.MinValue, not Default.
            DateTime.TryParse(GetOptionValue(ScheduleOptionList, OptionName, Default.ToString()), out lValue);
            return lValue;
        }

        #endregion

        /// <summary>
        /// Builds the portions that an operation hands to its consumer: machine, start, end and
        /// quantity, ordered by start. With lot control each machine type splits the output into
        /// lot-sized parts. Without it there is one span per scheduled machine. Quantities already
        /// consumed by others are then removed.
        /// </summary>
        public static List<CandidateUsageClass> GetLotValueList(IJob activeJob, IOperation activeJobOperation, IProduct activeProduct, Boolean forPrevOpr,ELotValuePolicy pLotValuePolicy)
        {
            #region Parça Büyüklüğü Kontrolü
            // result is filled by one of two paths chosen by the policy. Both paths add UAK
            // portions, and the list is then sorted and reduced at the end.
            var result = new List<CandidateUsageClass>();
            // Enable and Auto take the lot-sized path. Any other policy, including the lvDisable
            // passed by SimpleSchedule, takes the span path below.
            if (canLotSizeControl(pLotValuePolicy))
            {
                #region ForEach İçin Gerekli Tanımlamalar
                CandidateUsageClass lCandidateUsage;
                // Gathers scheduled machine codes that are not in the operation's machine list.
                // Each code is added once, and after the loop each gets one whole-span portion.
                List<String> lMachineList = new List<String>();
                var lMachineCodeList = activeJobOperation.GetScheduledMachineCodeList();
                // With no scheduled machine codes, the else branch below builds one span over the
                // whole schedule list instead.
                if (lMachineCodeList != null && lMachineCodeList.ScheduledMachineCodeCount > 0)
                {
                    var lJSIList = activeJobOperation.ScheduleInfoList;
                    if (lJSIList != null)
                    {
                        for (int Q = 0; Q < lMachineCodeList.ScheduledMachineCodeCount; Q++)
                        {
                            #region ForEach Tanımlamaları
                            var machineCode = lMachineCodeList.GetScheduledMachineCode(Q);
                            var lActiveOperationMachine = activeJobOperation.MachineList.GetMachineByCode(machineCode);

                            // Computed before the null check on the machine, so this also runs for
                            // codes not in the operation's machine list.
                            Double qAvailableQuantityOfCandidateJob = GetScheduledQuantityOnMachine(lJSIList, lActiveOperationMachine, machineCode);
                            if (lActiveOperationMachine != null)
                            {
                                // The lot size is computed per machine, since each machine has its
                                // own QuantityToNextOperation, or -1 for the auto value drawn from
                                // the operation quantity.
                                Double lQuantityToNextOperationAsQuUnit1 = GetQuantityToNextOperationAsQuUnit1(activeJob, activeJobOperation, lActiveOperationMachine,pLotValuePolicy);
                                #endregion
                                List<CandidateUsageClass> lList;
                                // Each routine returns portions for this machine only. Manual
                                // assembly, multiple-processor machines and any unlisted type all
                                // use the single-machine routine.
                                switch (lActiveOperationMachine.Type)
                                {
                                    #region mtSingleProcessor
                                    case TMachineType.mtSingleProcessor:
                                        lList = GetLotValueListForSingleMachine(activeJob, activeJobOperation, lActiveOperationMachine, activeProduct, qAvailableQuantityOfCandidateJob, lQuantityToNextOperationAsQuUnit1);
                                        break;
                                    #endregion

                                    #region mtMultipleProcessor
                                    case TMachineType.mtMultipleProcessor:
                                        lList = GetLotValueListForMultipleProcessorMachine(activeJob, activeJobOperation, lActiveOperationMachine, activeProduct, qAvailableQuantityOfCandidateJob, lQuantityToNextOperationAsQuUnit1);
                                        break;
                                    #endregion

                                    #region mtOven
                                    case TMachineType.mtOven:
                                        lList = GetLotValueListForOven(activeJob, activeJobOperation, lActiveOperationMachine, activeProduct, qAvailableQuantityOfCandidateJob, lQuantityToNextOperationAsQuUnit1);
                                        break;
                                    #endregion

                                    #region mtContinuosOven
                                    case TMachineType.mtContinuousOven:
                                    case TMachineType.mtAssemblyLine:
                                        lList = GetLotValueListForContinuousOven(activeJob, activeJobOperation, lActiveOperationMachine, activeProduct, qAvailableQuantityOfCandidateJob, lQuantityToNextOperationAsQuUnit1);
                                        break;
                                    #endregion

                                    #region mtSubContractor
                                    case TMachineType.mtSubcontractor:
                                        // Subcontractors ignore the lot size and hand on one span
                                        // for the machine, with finite or infinite capacity alike.
                                        if (!lActiveOperationMachine.InfinityCapacity)
                                        {
                                            lList = GetLotValueListForNotInfinitySubcontractor(activeJob, activeJobOperation, lActiveOperationMachine, qAvailableQuantityOfCandidateJob);
                                        }
                                        else
                                        {
                                            lList = GetLotValueListForInfinitySubcontractor(activeJob, activeJobOperation, lActiveOperationMachine, qAvailableQuantityOfCandidateJob);
                                        }
                                        break;
                                    #endregion

                                    #region mtManuelAssembly
                                    case TMachineType.mtManuelAssembly:
                                        lList = GetLotValueListForSingleMachine(activeJob, activeJobOperation, lActiveOperationMachine, activeProduct, qAvailableQuantityOfCandidateJob, lQuantityToNextOperationAsQuUnit1); ;
                                        break;
                                    #endregion

                                    #region mtBoiler
                                    case TMachineType.mtBoiler:
                                        lList = GetLotValueListForBoiler(activeJob, activeJobOperation, lActiveOperationMachine, activeProduct, qAvailableQuantityOfCandidateJob, lQuantityToNextOperationAsQuUnit1);
                                        break;
                                    #endregion

                                    #region Hiçbirisi
                                    default:
                                        lList = GetLotValueListForSingleMachine(activeJob, activeJobOperation, lActiveOperationMachine, activeProduct, qAvailableQuantityOfCandidateJob, lQuantityToNextOperationAsQuUnit1);
                                        break;
                                        #endregion
                                }

                                result.AddRange(lList);
                                #endregion
                            }
                            else if (!lMachineList.Contains(machineCode))
                            {
                                lMachineList.Add(machineCode);
                            }
                        }
                        //makine listesinde makine hizmetmelerinde kullanılan makinlerin parça büyüklükleri hesaplaması
                        if (lMachineList.Count > 0)
                        {
                            var lNewLVList = new List<CandidateUsageClass>();
                            foreach (var lMachineCode in lMachineList)
                            {

                                // These codes have no machine object, so the span uses the
                                // null-machine sum, which also counts continued pieces.
                                var ljsiFirst = lJSIList.GetFirstScheduleInfoOnMachine(lMachineCode);
                                var ljsiLast = lJSIList.GetLastScheduleInfoOnMachine(lMachineCode);
                                Double qAvailableQuantityOfCandidateJob = lJSIList.GetScheduledQuantityOnMachine(null, lMachineCode);
                                if (ljsiFirst != null && ljsiLast != null && CompareValue(qAvailableQuantityOfCandidateJob, 0) == 1)
                                {
                                    lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, ljsiLast.MachineCode, ljsiLast.UsingProcessorCount);
                                    lCandidateUsage.StartDate = ljsiFirst.StartDate;
                                    lCandidateUsage.EndDate = ljsiLast.EndDate;
                                    lCandidateUsage.Quantity = qAvailableQuantityOfCandidateJob;
                                    lNewLVList.Add(lCandidateUsage);
                                }
                            }
                            result.AddRange(lNewLVList);
                        }
                    }
                }
                else
                {
                    var lJSIList = activeJobOperation.ScheduleInfoList;
                    if (lJSIList != null)
                    {
                        #region forEach Tanımlamaları
                        // This loop runs at most one pass that does useful work: it uses
                        // whole-list first, last and total, and breaks after the first add. On an
                        // empty list it adds nothing.
                        for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                        {
                            #endregion

                            var ljsiFirst = lJSIList.GetFirstScheduleInfo();
                            var ljsiLast = lJSIList.GetLastScheduleInfo();
                            Double qAvailableQuantityOfCandidateJob = lJSIList.GetScheduledQuantity();
                            if (ljsiFirst != null && ljsiLast != null && CompareValue(qAvailableQuantityOfCandidateJob, 0) == 1)
                            {
                                #region foreach için
                                lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, ljsiLast.MachineCode, ljsiLast.UsingProcessorCount);
                                lCandidateUsage.StartDate = ljsiFirst.StartDate;
                                lCandidateUsage.EndDate = ljsiLast.EndDate;
                                lCandidateUsage.Quantity = qAvailableQuantityOfCandidateJob;
                                #endregion
                                result.Add(lCandidateUsage);
                                break;
                            }
                        }
                    }
                }
                // UAK portions are added after the machine portions and before sorting, so they
                // are sorted by start and reduced along with the rest.
                AddUakUsableQuantityAsCandidateItems(result, activeJob, activeJobOperation);
            }
            #endregion
            #region Parça Büyüklüğü Kontrolü yapılmadığı zaman
            else
            {
                #region forEach Tnımlamaları
                result = new List<CandidateUsageClass>();
                CandidateUsageClass lCandidateUsage;
                #endregion
                // lFlag ends up false when there are no scheduled codes or when a code is missing
                // from the machine list. Either case switches to the whole-list span below.
                var lFlag = true;//eğer boş olarak geldiyse flagi false yap.
                var lMachineCodeList = activeJobOperation.GetScheduledMachineCodeList();
                if (lMachineCodeList != null && lMachineCodeList.ScheduledMachineCodeCount > 0)
                {
                    for (int Q = 0; Q < lMachineCodeList.ScheduledMachineCodeCount; Q++)
                    {
                        var lLvList = new List<CandidateUsageClass>();
                        var lMachineCode = lMachineCodeList.GetScheduledMachineCode(Q);
                        var lActiveOperationMachine = activeJobOperation.MachineList.GetMachineByCode(lMachineCode);
                        if (lActiveOperationMachine != null)
                        {
                            // Pieces come from the per-machine list for this code, and each
                            // machine adds at most one span.
                            var lJSIList = activeJobOperation.GetMachineBasedScheduleInfoList(lMachineCode);
                            if (lJSIList != null)
                            {
                                var ljsiFirst = lJSIList.GetFirstScheduleInfoOnMachine(lMachineCode);
                                var ljsiLast = lJSIList.GetLastScheduleInfoOnMachine(lMachineCode);
                                Double qAvailableQuantityOfCandidateJob = lJSIList.GetScheduledQuantityOnMachine(lActiveOperationMachine, lMachineCode);
                                // Null-checks only the list, not the first or last piece. A
                                // positive quantity implies non-UAK pieces exist on this machine.
                                if (lJSIList != null && CompareValue(qAvailableQuantityOfCandidateJob, 0) == 1)
                                {
                                    #region forEach tanımlamaları
                                    // The processor count here comes from the first piece, while
                                    // the span builders on the lot path take it from the last
                                    // piece.
                                    lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, lMachineCode, ljsiFirst.UsingProcessorCount);
                                    lCandidateUsage.StartDate = ljsiFirst.StartDate;
                                    lCandidateUsage.EndDate = ljsiLast.EndDate;
                                    lCandidateUsage.Quantity = qAvailableQuantityOfCandidateJob;
                                    #endregion
                                    lLvList.Add(lCandidateUsage);
                                }
                            }
                            result.AddRange(lLvList);
                        }
                        else
                        {
                            // One unknown machine code discards all per-machine portions and falls
                            // back to a single span over the whole schedule.
                            lFlag = false;
                            result.Clear();
                            break;
                        }
                    }
                }
                else
                {
                    lFlag = false;
                }
                // Same single-span fallback as the lot path uses when there are no scheduled
                // codes.
                if (!lFlag)
                {
                    var lJSIList = activeJobOperation.ScheduleInfoList;
                    if (lJSIList != null)
                    {
                        for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                        {
                            var ljsiFirst = lJSIList.GetFirstScheduleInfo();
                            var ljsiLast = lJSIList.GetLastScheduleInfo();
                            Double qAvailableQuantityOfCandidateJob = lJSIList.GetScheduledQuantity();
                            if (ljsiFirst != null && ljsiLast != null && CompareValue(qAvailableQuantityOfCandidateJob, 0) == 1)
                            {
                                #region foreach tanmlamalari
                                lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, ljsiLast.MachineCode, ljsiLast.UsingProcessorCount);
                                lCandidateUsage.StartDate = ljsiFirst.StartDate;
                                lCandidateUsage.EndDate = ljsiLast.EndDate;
                                lCandidateUsage.Quantity = qAvailableQuantityOfCandidateJob;
                                #endregion
                                result.Add(lCandidateUsage);
                                break;
                            }
                        }
                    }
                }
                AddUakUsableQuantityAsCandidateItems(result, activeJob, activeJobOperation);
            }
            #endregion

            #region Sırala ve Üretilen miktarı belge üzerindeki işten düş
            if (result.Count > 0)
            {
                // Later steps pair and reduce portions in start order, so the list is sorted here.
                // OrderBy is stable, so ties keep their original order.
                result = result.OrderBy(x => x.StartDate).ToList();
            }
            // Runs on both paths. It only acts when forPrevOpr is false, that is, for another
            // job's last operation.
            ReduceConsuming(result, activeJob, forPrevOpr);
            #endregion

            // Callers receive new CandidateUsageClass objects; SimpleSchedule copies their fields
            // into used and consuming records.
            return result;
        }

        /// <summary>
        /// Multiple-processor machines are portioned exactly as single machines, with the same
        /// arguments passed on.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForMultipleProcessorMachine(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, Double availableQuantityOfCandidateJob, Double QuantityToNextOperationAsQuUnit1)
        {
            return GetLotValueListForSingleMachine(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1);
        }

        /// <summary>
        /// Oven output is split by batch. Pieces on this machine are summed in index order, and a
        /// portion closes each time the running sum reaches the lot size. Example: lot size 20 and
        /// pieces of 10, 10 and 10 give a portion of 20 ending at the second piece and a last
        /// portion of 10.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForOven(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, Double availableQuantityOfCandidateJob, Double QuantityToNextOperationAsQuUnit1)
        {
            var lCandidateUsageList = new List<CandidateUsageClass>();
            Double qCandidateQuantity = 0;
            #region forEach için gerekli tanımlamlar
            CandidateUsageClass lCandidateUsage;
            #endregion
            var lJSIList = activeJobOperation.ScheduleInfoList;
            if (lJSIList != null)
            {

                // Portioning runs only for a positive lot size that the available quantity exceeds
                // by more than the epsilon. A lot of 20 with exactly 20 available takes the
                // single-portion branch below.
                if (CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    // For an oven, one unit costs one whole batch run, because the batch count is
                    // rounded up. Example: run 30 min at 10 per batch gives 30 min for one unit.
                    // FindRelatedJsiForOven compares piece lengths with this value.
                    Double lUnitRunTime = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                    if (CompareValue(lUnitRunTime, 0) == 1)
                    {

                        var lRelatedJSIs = FindRelatedJsiForOven(lJSIList, activeJobOperation, activeJobOperationMachine, lUnitRunTime);
                        var lJSIIndexList = new List<int>();
                        for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                        {
                            var jsi = lJSIList.GetScheduleInfo(i);
                            if (jsi != null && jsi.MachineCode == activeJobOperationMachine.Code && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule && !jsi.IsUAKRecord)
                            {
                                // Indexes merged into another piece are left out. The key piece
                                // stands for the whole merged batch.
                                if (!lRelatedJSIs.Values.Any(x => x.Contains(i)))
                                {
                                    lJSIIndexList.Add(i);
                                }
                            }
                        }
                        lJSIIndexList = lJSIIndexList.OrderBy(x => x).ToList();

                        qCandidateQuantity = 0;
                        DateTime lStartDate = DateTime.MinValue;
                        for (int index = 0; index < lJSIIndexList.Count; index++)
                        {
                            int i = lJSIIndexList.ElementAt(index);
                            var jsi = lJSIList.GetScheduleInfo(i);
                            if (jsi != null)
                            {
                                // When the running sum is back to zero, this piece's start opens
                                // the next portion.
                                if (CompareValue(qCandidateQuantity, 0) == 0)
                                {
                                    lStartDate = jsi.StartDate;
                                }

                                qCandidateQuantity += jsi.OperationQuantity;

                                // A portion is closed once the running sum reaches the lot size,
                                // or at the last remaining piece if anything is left, so the
                                // remainder is never dropped.
                                if (CompareValue(qCandidateQuantity, QuantityToNextOperationAsQuUnit1) > -1 || (index == lJSIIndexList.Count - 1 && CompareValue(qCandidateQuantity, 0) == 1))
                                {
                                    #region forEach içi gerekli tanımlamalar
                                    lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                                    lCandidateUsage.StartDate = lStartDate; // Hesaplama öncesi eski değer atandı.
                                    #endregion

                                    // For a merged batch the end is taken from the last merged
                                    // piece, not the first, because the batch only finishes there.
                                    if (lRelatedJSIs.ContainsKey(i))
                                    {
                                        var lList = lRelatedJSIs[i];
                                        if (lList.Count > 0)
                                        {
                                            jsi = lJSIList.GetScheduleInfo(lList.Last());
                                        }
                                    }
                                    lCandidateUsage.EndDate = jsi.EndDate;
                                    // The next portion starts where this one ended, so portions
                                    // follow each other without overlap.
                                    lStartDate = lCandidateUsage.EndDate;
                                    lCandidateUsage.Quantity = qCandidateQuantity;
                                    lCandidateUsageList.Add(lCandidateUsage);
                                    qCandidateQuantity = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                    }
                }
                else if (CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    // Fallback: one portion holding the whole available quantity, running from the
                    // first run-type piece in the operation's list, whichever machine it is on, to
                    // the operation's completion time.
                    for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                    {
                        var jsi = lJSIList.GetScheduleInfo(i);
                        if (jsi != null && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            #region forEach içi gerekli tanımlamalar
                            lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                            lCandidateUsage.StartDate = jsi.StartDate;
                            lCandidateUsage.EndDate = activeJobOperation.CompletionTime;
                            lCandidateUsage.Quantity = availableQuantityOfCandidateJob;
                            #endregion
                            lCandidateUsageList.Add(lCandidateUsage);
                            break;
                        }
                    }
                }
            }

            return lCandidateUsageList;
        }

        #region GetLotValueListForOven yardımcı fonksiyon
        /// <summary>
        /// Boiler portions are built as for the oven, including FindRelatedJsiForOven merging, the
        /// lot-size test and the completion-time fallback.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForBoiler(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, Double availableQuantityOfCandidateJob, Double QuantityToNextOperationAsQuUnit1)
        {
            var lCandidateUsageList = new List<CandidateUsageClass>();
            Double qCandidateQuantity = 0;
            #region forEach için gerekli tanımlamlar
            CandidateUsageClass lCandidateUsage;
            #endregion
            var lJSIList = activeJobOperation.ScheduleInfoList;
            if (lJSIList != null)
            {
                if (CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    // One unit on a boiler also costs a whole batch run, since that run-time
                    // branch rounds the batch count up.
                    Double lUnitRunTime = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                    if (CompareValue(lUnitRunTime, 0) == 1)
                    {

                        var lRelatedJSIs = FindRelatedJsiForOven(lJSIList, activeJobOperation, activeJobOperationMachine, lUnitRunTime);
                        var lJSIIndexList = new List<int>();
                        for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                        {
                            var jsi = lJSIList.GetScheduleInfo(i);
                            if (jsi != null && jsi.MachineCode == activeJobOperationMachine.Code && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule && !jsi.IsUAKRecord)
                            {
                                if (!lRelatedJSIs.Values.Any(x => x.Contains(i)))
                                {
                                    lJSIIndexList.Add(i);
                                }
                            }
                        }
                        lJSIIndexList = lJSIIndexList.OrderBy(x => x).ToList();

                        qCandidateQuantity = 0;
                        DateTime lStartDate = DateTime.MinValue;
                        for (int index = 0; index < lJSIIndexList.Count; index++)
                        {
                            int i = lJSIIndexList.ElementAt(index);
                            var jsi = lJSIList.GetScheduleInfo(i);
                            if (jsi != null)
                            {
                                // When the running sum is back to zero, this piece's start opens
                                // the next portion.
                                if (CompareValue(qCandidateQuantity, 0) == 0)
                                {
                                    lStartDate = jsi.StartDate;

                                }
                                qCandidateQuantity += jsi.OperationQuantity;

                                // Same portioning rule as the oven: close a portion at the lot
                                // size, or at the last piece with what remains.
                                if (CompareValue(qCandidateQuantity, QuantityToNextOperationAsQuUnit1) > -1 || (index == lJSIIndexList.Count - 1 && CompareValue(qCandidateQuantity, 0) == 1))
                                {
                                    #region forEach içi gerekli tanımlamalar
                                    lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                                    lCandidateUsage.StartDate = lStartDate; // Hesaplama öncesi eski değer atandı.
                                    #endregion

                                    if (lRelatedJSIs.ContainsKey(i))
                                    {
                                        var lList = lRelatedJSIs[i];
                                        if (lList.Count > 0)
                                        {
                                            jsi = lJSIList.GetScheduleInfo(lList.Last());
                                        }
                                    }
                                    lCandidateUsage.EndDate = jsi.EndDate;
                                    lStartDate = lCandidateUsage.EndDate;
                                    lCandidateUsage.Quantity = qCandidateQuantity;
                                    lCandidateUsageList.Add(lCandidateUsage);
                                    qCandidateQuantity = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                    }
                }
                else if (CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    // Fallback as for the oven: one portion of the whole available quantity from
                    // the first run-type piece in the list to the operation's completion time.
                    for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                    {
                        var jsi = lJSIList.GetScheduleInfo(i);
                        if (jsi != null && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            #region forEach içi gerekli tanımlamalar
                            lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                            lCandidateUsage.StartDate = jsi.StartDate;
                            lCandidateUsage.EndDate = activeJobOperation.CompletionTime;
                            lCandidateUsage.Quantity = availableQuantityOfCandidateJob;
                            #endregion
                            lCandidateUsageList.Add(lCandidateUsage);
                            break;
                        }
                    }
                }
            }

            return lCandidateUsageList;
        }

        /// <summary>
        /// Portion on the same machine with the same start whose quantity is at most the consumed
        /// quantity.
        /// </summary>
        private static CandidateUsageClass FindPortionOfConsumingJob(List<CandidateUsageClass> cjuListResult, IConsumingJob consumingJob)
        {
            // The start must match exactly. A portion whose start differs from the recorded
            // consumption is not matched here and goes through ReduceConsuming's partial path
            // instead.
            return cjuListResult.FirstOrDefault(lvalue => consumingJob.MachineCode == lvalue.MachineCode &&
                                                                            System.DateTime.Compare(consumingJob.StartDate, lvalue.StartDate) == 0 &&
                                                                            CompareValue(consumingJob.Quantitiy, lvalue.Quantity) >= 0);
        }

        /// <summary>
        /// Groups consecutive oven pieces that together fit in one unit run time, so a batch split
        /// across a break is treated as one batch. Keys are the index of the first piece and values
        /// are the later indexes merged into it. Every index in the values is skipped as a key of
        /// its own.
        /// </summary>
        private static Dictionary<int, List<int>> FindRelatedJsiForOven(IJobScheduleInfoList activeJsiList, IOperation operation, IMachine activeJobOperationMachine, Double unitRunTimeAsMilliseconds)
        {
            try
            {
                // result maps a key piece index to the indexes merged into it. lInList holds every
                // merged index, so the outer loop can skip them.
                var result = new Dictionary<int, List<int>>();
                var lInList = new List<int>();
                Double lTotalQuantity = 0;
                Int32 i = 0;
                // The target is the non-UAK total of the whole list, across all machines.
                var scheduledQauntity = activeJsiList.GetScheduledQuantity();
                // Stops once the summed quantity reaches the non-UAK scheduled total, so trailing
                // pieces beyond that are never grouped.
                while (lTotalQuantity < scheduledQauntity && i < activeJsiList.JobScheduleInfoCount)
                {
                    var jsiI = activeJsiList.GetScheduleInfo(i);
                    // Only run-type pieces on this machine add to lTotalQuantity and can start a
                    // group. Merged pieces are skipped by index, so their quantities are never
                    // added to the total.
                    if (jsiI != null && jsiI.MachineCode == activeJobOperationMachine.Code && jsiI.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                    {
                        lTotalQuantity += jsiI.OperationQuantity;
                        Double lTotalMilliSecond = (jsiI.EndDate - jsiI.StartDate).TotalMilliseconds;
                        // Only a piece no longer than one unit run is a partial batch that can
                        // take later pieces; a full-length piece is never merged.
                        if (lTotalMilliSecond <= unitRunTimeAsMilliseconds)
                        {
                            DateTime LastEndDate = jsiI.EndDate;
                            for (Int32 j = i + 1; j < activeJsiList.JobScheduleInfoCount; j++)
                            {
                                var jsiJ = activeJsiList.GetScheduleInfo(j);
                                if (jsiJ != null)
                                {
                                    Double jsiJTotalMilliSecond = (jsiJ.EndDate - jsiJ.StartDate).TotalMilliseconds;
                                    // A later piece joins only if it has the same quantity (within
                                    // epsilon), starts at or after the last merged end, and keeps
                                    // the summed time within one unit run. Example: unit run 60000
                                    // ms with pieces of 20000 ms and 40000 ms and the same
                                    // quantity gives 60000 ms, so they merge and the search stops.
                                    if (CompareValue(jsiI.OperationQuantity, jsiJ.OperationQuantity) == 0 && DateTime.Compare(jsiJ.StartDate, LastEndDate) >= 0 && (lTotalMilliSecond + jsiJTotalMilliSecond) <= unitRunTimeAsMilliseconds)
                                    {
                                        lTotalMilliSecond += jsiJTotalMilliSecond;
                                        LastEndDate = jsiJ.EndDate;
                                        lInList.Add(j);
                                        if (result.Keys.Contains(i))
                                        {
                                            result[i].Add(j);
                                        }
                                        else
                                        {
                                            var lIntList = new List<int>();
                                            lIntList.Add(j);
                                            result.Add(i, lIntList);
                                        }
                                    }
                                    // The stop test runs after every later piece, merged or not,
                                    // so the search ends once the group fills one unit run, within
                                    // epsilon.
                                    if (CompareValue(lTotalMilliSecond, unitRunTimeAsMilliseconds) == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    i++;
                    // Skips indexes already merged into an earlier key, so no piece starts a
                    // second group.
                    while (lInList.Contains(i) && i < activeJsiList.JobScheduleInfoCount)
                    {
                        i++;
                    }
                }
                return result;
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Fırın tipli makinede çizelgelenmiş ilişkili iş parçacıklarının bulunması sırasında hata", "FindRelatedJsiForOven", err);
            }
        }
        #endregion

        /// <summary>
        /// Continuous machines hand on full lots as the line produces them. Each lot ends when its
        /// last unit leaves the line, using the run time for the first unit and cycle times after
        /// that. lFirstOperationFlag marks the first lot of the whole call and lFirstFlag the first
        /// lot of each piece.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForContinuousOven(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, Double availableQuantityOfCandidateJob, Double QuantityToNextOperationAsQuUnit1)
        {
            var lCandidateUsageList = new List<CandidateUsageClass>();
            bool lFirstFlag = true;
            bool lFirstOperationFlag = true;
            Double qQuantity;
            Double qCandidateQuantity = 0;
            CandidateUsageClass lCandidateUsage;
            // Pieces are read per machine, so indexes refer to this machine's list.
            var lJSIList = activeJobOperation.GetMachineBasedScheduleInfoList(activeJobOperationMachine.Code);
            if (lJSIList != null)
            {
                // lAvailableQuantityAsFistUnit holds the lot size in the machine's production
                // unit, because cycles are counted in that unit. The quantities handed on stay in
                // unit 1.
                var lAvailableQuantityAsFistUnit = GetQuantityAsMachineProductionQuantityUnit(activeJob.Product, activeJobOperationMachine, QuantityToNextOperationAsQuUnit1);
                if (CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    Double qCycleTime = ConvertTimeToMilliSecond(activeJobOperationMachine.CycleTime, activeJobOperationMachine.CycleTimeUnit);
                    Double qRunTime = ConvertTimeToMilliSecond(activeJobOperationMachine.RunTime, activeJobOperationMachine.RunTimeUnit);
                    // Both run time and cycle time must be positive; otherwise the method throws
                    // instead of building lots.
                    if (CompareValue(qRunTime, 0) == 1 && CompareValue(qCycleTime, 0) == 1)
                    {
                        var jsiFirst = lJSIList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        if (jsiFirst != null)
                        {
                            DateTime lStartDate = jsiFirst.StartDate;
                            for (int I = 0; I < lJSIList.JobScheduleInfoCount; I++)
                            {
                                lFirstFlag = true;
                                var jsiI = lJSIList.GetScheduleInfo(I);
                                if (jsiI != null && jsiI.MachineCode == activeJobOperationMachine.Code && jsiI.ScheduleInfoType == TScheduleInfoType.sitSchedule && !jsiI.IsUAKRecord)
                                {
                                    if (CompareValue(qCandidateQuantity, 0) == 0)
                                    {
                                        lStartDate = jsiI.StartDate;
                                    }
                                    // qQuantity is the quantity carried in from earlier pieces,
                                    // before this piece is added, in machine units. The end-time
                                    // formulas use it to shorten this piece's first lot.
                                    qQuantity = qCandidateQuantity;
                                    qQuantity = GetQuantityAsMachineProductionQuantityUnit(activeJob.Product, activeJobOperationMachine, qQuantity);
                                    qCandidateQuantity += jsiI.OperationQuantity;
                                    // One piece may hold several lots, so this loops until the
                                    // remainder is below the lot size. Each pass hands on exactly
                                    // one lot.
                                    while (CompareValue(qCandidateQuantity, QuantityToNextOperationAsQuUnit1) > -1)
                                    {
                                        lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsiI.UsingProcessorCount);
                                        lCandidateUsage.StartDate = lStartDate; // Hesaplama öncesi eski değer atandı.
                                        if (lFirstFlag)
                                        {
                                            if (lFirstOperationFlag)
                                            {
                                                // The first lot on a continuous machine also waits
                                                // for the pass-through run time. The quantity
                                                // carried over from earlier pieces, in machine
                                                // units, shortens the wait. Example: cycle 1000 ms,
                                                // lot of 10 machine units and 3 carried over gives
                                                // 1000*(10-2-1) = 7000 ms after the piece start.
                                                if (qQuantity >= 1)
                                                {
                                                    //Math.Round yapmaya gerek kalmadı..Utils da yapılıyor. 
                                                    lCandidateUsage.EndDate = jsiI.StartDate.AddMilliseconds(qCycleTime * (lAvailableQuantityAsFistUnit - (qQuantity - 1) - 1));
                                                }
                                                else
                                                {
                                                    // With less than one machine unit carried over, part
                                                    // of the run time still remains, so that fraction of
                                                    // the run time is added to the cycles.
                                                    lCandidateUsage.EndDate = jsiI.StartDate.AddMilliseconds(qCycleTime * (lAvailableQuantityAsFistUnit - 1) + qRunTime * (1 - qQuantity));
                                                }
                                                lFirstOperationFlag = false;
                                            }
                                            else
                                            {
                                                // Example for the first lot of a later piece: a 1000
                                                // ms cycle, a lot of 10 machine units and 4 carried
                                                // in give 6000 ms after the piece start.
                                                lCandidateUsage.EndDate = jsiI.StartDate.AddMilliseconds(qCycleTime * (lAvailableQuantityAsFistUnit - qQuantity));
                                            }
                                            lFirstFlag = false;
                                        }
                                        else
                                        {
                                            // After the first lot in a piece, each lot takes
                                            // lot-size cycles after the previous lot's end.
                                            lCandidateUsage.EndDate = lCandidateUsage.StartDate.AddMilliseconds(qCycleTime * lAvailableQuantityAsFistUnit);
                                        }
                                        lStartDate = lCandidateUsage.EndDate;
                                        // Each full lot hands on exactly the lot size in unit 1,
                                        // and the running sum drops by the same amount.
                                        lCandidateUsage.Quantity = QuantityToNextOperationAsQuUnit1;
                                        lCandidateUsageList.Add(lCandidateUsage);
                                        qCandidateQuantity -= QuantityToNextOperationAsQuUnit1;
                                    }
                                    // Leftover below one lot is handed on only at the last list
                                    // entry. If the last entry is a non-matching piece, the
                                    // leftover is not emitted.
                                    if (I == lJSIList.JobScheduleInfoCount - 1 && CompareValue(qCandidateQuantity, 0) == 1)
                                    {
                                        lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsiI.UsingProcessorCount);
                                        lCandidateUsage.StartDate = lStartDate; // Hesaplama öncesi eski değer atandı.
                                        // A leftover at least as large as this piece's quantity is
                                        // timed from the piece start over the piece's own
                                        // quantity. A smaller one is timed from the last lot's
                                        // end.
                                        if (CompareValue(qCandidateQuantity, jsiI.OperationQuantity) > -1)
                                        {
                                            var lCandidateQuantityAsCurrentMachine = GetQuantityAsMachineProductionQuantityUnit(activeJob.Product, activeJobOperationMachine, jsiI.OperationQuantity);
                                            lCandidateUsage.EndDate = jsiI.StartDate.AddMilliseconds(qCycleTime * (lCandidateQuantityAsCurrentMachine));
                                        }
                                        else
                                        {
                                            var lCandidateQuantityAsCurrentMachine = GetQuantityAsMachineProductionQuantityUnit(activeJob.Product, activeJobOperationMachine, qCandidateQuantity);
                                            lCandidateUsage.EndDate = lCandidateUsage.StartDate.AddMilliseconds(qCycleTime * lCandidateQuantityAsCurrentMachine);
                                        }
                                        lStartDate = lCandidateUsage.EndDate;
                                        lCandidateUsage.Quantity = qCandidateQuantity;
                                        lCandidateUsageList.Add(lCandidateUsage);
                                        qCandidateQuantity = 0;
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresive ya çevrim süresi 0 olarak hesaplanmıştır", "GetLotValueListForContinuousOven");
                    }
                }
                else if (CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    // Fallback: one portion of the whole available quantity from the first
                    // run-type piece in this machine's list to the operation's completion time.
                    for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                    {
                        var jsi = lJSIList.GetScheduleInfo(i);
                        if (jsi != null && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            #region forEach içi gerekli tanımlamalar
                            lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsi.UsingProcessorCount);
                            lCandidateUsage.StartDate = jsi.StartDate;
                            lCandidateUsage.EndDate = activeJobOperation.CompletionTime;
                            lCandidateUsage.Quantity = availableQuantityOfCandidateJob;
                            #endregion
                            lCandidateUsageList.Add(lCandidateUsage);
                            break;
                        }
                    }
                }
            }
            return lCandidateUsageList;
        }

        /// <summary>
        /// Finite-capacity subcontractors hand on everything scheduled on the machine in one span.
        /// The quantity passed in only gates the call; the portion's quantity is counted again
        /// here.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForNotInfinitySubcontractor(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, Double availableQuantityOfCandidateJob)
        {
            #region ForEach Kullanıcağı Tanımlamalar
            List<CandidateUsageClass> lCandidateUsageList = new List<CandidateUsageClass>();
            CandidateUsageClass lCandidateUsage;
            #endregion
            var lJSIList = activeJobOperation.ScheduleInfoList;
            if (lJSIList != null && CompareValue(availableQuantityOfCandidateJob, 0) == 1)
            {

                // Start is the earliest and end the latest piece on this machine, found by
                // availability dates, so any gap between pieces falls inside the one handed-on
                // span.
                var ljsiFirst = lJSIList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                var ljsiLast = lJSIList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                // The machine is a subcontractor, so the oven and boiler rule does not apply:
                // every non-UAK piece on the machine counts, continued ones included.
                Double qAvailableQuantityOfCandidateJob = lJSIList.GetScheduledQuantityOnMachine(activeJobOperationMachine, activeJobOperationMachine.Code);
                if (ljsiFirst != null && ljsiLast != null && CompareValue(qAvailableQuantityOfCandidateJob, 0) == 1)
                {
                    #region forEach için gerekli tanımlamalar
                    lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, ljsiLast.MachineCode, ljsiLast.UsingProcessorCount);
                    lCandidateUsage.StartDate = ljsiFirst.StartDate;
                    lCandidateUsage.EndDate = ljsiLast.EndDate;
                    lCandidateUsage.Quantity = qAvailableQuantityOfCandidateJob;
                    lCandidateUsageList.Add(lCandidateUsage);
                    #endregion
                }
            }

            return lCandidateUsageList;
        }

        private static List<CandidateUsageClass> GetLotValueListForInfinitySubcontractor(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, Double availableQuantityOfCandidateJob)
        {
            #region ForEach Kullanıcağı Tanımlamalar
            List<CandidateUsageClass> lCandidateUsageList = new List<CandidateUsageClass>();
            CandidateUsageClass lCandidateUsage;
            #endregion
            var lJSIList = activeJobOperation.ScheduleInfoList;
            if (lJSIList != null && CompareValue(availableQuantityOfCandidateJob, 0) == 1)
            {
                // Same shape as the finite-capacity case: one span from first start to last end,
                // holding the whole quantity scheduled on this machine.
                var ljsiFirst = lJSIList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                var ljsiLast = lJSIList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                // Counted the same way as in the finite-capacity case.
                Double qAvailableQuantityOfCandidateJob = lJSIList.GetScheduledQuantityOnMachine(activeJobOperationMachine, activeJobOperationMachine.Code);
                if (ljsiFirst != null && ljsiLast != null && CompareValue(qAvailableQuantityOfCandidateJob, 0) == 1)
                {
                    #region forEach için gerekli tanımlamalar
                    lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, ljsiLast.MachineCode, ljsiLast.UsingProcessorCount);
                    lCandidateUsage.StartDate = ljsiFirst.StartDate;
                    lCandidateUsage.EndDate = ljsiLast.EndDate;
                    lCandidateUsage.Quantity = qAvailableQuantityOfCandidateJob;
                    lCandidateUsageList.Add(lCandidateUsage);
                    #endregion
                }
            }

            return lCandidateUsageList;
        }

        /// <summary>
        /// Single-machine portions follow a linear model in which each unit takes the one-unit run
        /// time, so a lot ends when its last unit is done. Pieces on the machine are read in list
        /// order, full lots are cut as the running sum passes the lot size, and the remainder goes
        /// out with the last matching piece.
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForSingleMachine(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, Double availableQuantityOfCandidateJob, Double QuantityToNextOperationAsQuUnit1)
        {
            try
            {
                #region ForEach Tanımlamaları
                List<CandidateUsageClass> lCandidateUsageList = new List<CandidateUsageClass>();
                bool lFirst = true;
                Double qCandidateQuantitiy = 0;
                CandidateUsageClass lCandidateUsage;
                #endregion
                // The per-machine list is used, so GetFirstScheduleInfoOnMachine and
                // IsLastLotPieceOnMachine look only at this machine's pieces.
                var lJSIList = activeJobOperation.GetMachineBasedScheduleInfoList(activeJobOperationMachine.Code);
                if (lJSIList != null)
                {
                    if (CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                    {
                        // One-unit run time in ms from the machine's model. Example: on the linear
                        // default model, RunTime 10 s for 4 units gives 2500 ms.
                        Double qUnitRunTime = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                        if (CompareValue(qUnitRunTime, 0) == 1)
                        {
                            var jsiFirst = lJSIList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                            if (jsiFirst != null)
                            {
                                DateTime lCandidateStartDate = jsiFirst.StartDate;
                                #region foeEach için gerekli tanımlamalar
                                for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                                {
                                    lFirst = true;
                                    #endregion
                                    var jsiI = lJSIList.GetScheduleInfo(i);
                                    if (jsiI != null && jsiI.MachineCode == activeJobOperationMachine.Code && jsiI.ScheduleInfoType == TScheduleInfoType.sitSchedule && !jsiI.IsUAKRecord)
                                    {
                                        // When the running sum is back to zero, this piece's start
                                        // opens the next lot.
                                        if (CompareValue(qCandidateQuantitiy, 0) == 0)
                                        {
                                            lCandidateStartDate = jsiI.StartDate;
                                        }
                                        #region Gelen Makinenin birim üretim Zamanı foreach İçi
                                        // This test compares the machine with the piece's own
                                        // machine code, which the filter above has already
                                        // required to be equal.
                                        if (activeJobOperationMachine.Code != jsiI.MachineCode)
                                        {
                                            var jsiMachine = activeJobOperation.MachineList.GetMachineByCode(jsiI.MachineCode);
                                            if (jsiMachine != null)
                                            {
                                                qUnitRunTime = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, jsiMachine, activeProduct, 1);
                                            }
                                            else
                                            {
                                                qUnitRunTime = GetUnitRunTimeWithOutMachine(activeJobOperation);
                                            }
                                            if (CompareValue(qUnitRunTime, 0) < 1)
                                            {
                                                throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                                            }
                                        }
                                        #endregion
                                        // The quantity carried in from earlier pieces makes the
                                        // first lot of this piece end early. Example: lot 10,
                                        // carried 4, unit time 500 ms gives an end of 3000 ms
                                        // after the piece start.
                                        Double qPreCandidate = qCandidateQuantitiy;
                                        qCandidateQuantitiy += jsiI.OperationQuantity;
                                        while (CompareValue(qCandidateQuantitiy, QuantityToNextOperationAsQuUnit1) > -1)
                                        {
                                            #region foreach Tanımlamaları
                                            lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsiI.UsingProcessorCount);
                                            lCandidateUsage.StartDate = lCandidateStartDate; // Hesaplama öncesi eski değer atandı.
                                            #endregion
                                            if (lFirst)
                                            {
                                                lCandidateUsage.EndDate = jsiI.StartDate.AddMilliseconds(qUnitRunTime * (QuantityToNextOperationAsQuUnit1 - qPreCandidate));
                                                lFirst = false;
                                            }
                                            else
                                            {
                                                // Later lots in the same piece follow back to back.
                                                // Example: a lot of 10 at 500 ms per unit ends 5000
                                                // ms after the previous lot.
                                                lCandidateUsage.EndDate = lCandidateUsage.StartDate.AddMilliseconds(qUnitRunTime * QuantityToNextOperationAsQuUnit1);
                                            }
                                            lCandidateStartDate = lCandidateUsage.EndDate;
                                            lCandidateUsage.Quantity = QuantityToNextOperationAsQuUnit1;
                                            lCandidateUsageList.Add(lCandidateUsage);
                                            qCandidateQuantitiy -= QuantityToNextOperationAsQuUnit1;
                                        }
                                        // The remainder after whole lots is emitted only when the
                                        // loop is on the final matching piece.
                                        if (IsLastLotPieceOnMachine(lJSIList, i, activeJobOperationMachine.Code) && CompareValue(qCandidateQuantitiy, 0) == 1)
                                        {
                                            #region foreach tanımlamasları son ekleme işlemleri ve son kez cjulistesine ekleme işlemi
                                            lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, jsiI.UsingProcessorCount);
                                            lCandidateUsage.StartDate = lCandidateStartDate; // Hesaplama öncesi eski değer atandı.
                                            // If the remainder is at least this piece's quantity,
                                            // it is measured from the piece start. Otherwise it is
                                            // measured from the previous portion's end.
                                            if (CompareValue(qCandidateQuantitiy, jsiI.OperationQuantity) > -1)
                                            {
                                                // Example: 2 carried in plus a 6-unit last piece
                                                // leave 8 under a lot of 10. At 500 ms per unit, the
                                                // portion ends 3000 ms after the piece start, timed
                                                // on the piece's own 6 units.
                                                lCandidateUsage.EndDate = jsiI.StartDate.AddMilliseconds(qUnitRunTime * (jsiI.OperationQuantity));
                                            }
                                            else
                                            {
                                                lCandidateUsage.EndDate = lCandidateUsage.StartDate.AddMilliseconds(qUnitRunTime * qCandidateQuantitiy);
                                            }
                                            lCandidateStartDate = lCandidateUsage.EndDate;
                                            lCandidateUsage.Quantity = qCandidateQuantitiy;
                                            lCandidateUsageList.Add(lCandidateUsage);
                                            qCandidateQuantitiy = 0;
                                            #endregion
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                        }
                    }
                    else if (CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                    {
                        // Used when no lot cutting applies: one span from the first to the last
                        // piece on this machine, carrying the whole available quantity.
                        var firstJsi = lJSIList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        var lastJsi = lJSIList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        if (firstJsi != null && lastJsi != null)
                        {
                            lCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, lastJsi.MachineCode, lastJsi.UsingProcessorCount);
                            lCandidateUsage.StartDate = firstJsi.StartDate;
                            lCandidateUsage.EndDate = lastJsi.EndDate;
                            lCandidateUsage.Quantity = availableQuantityOfCandidateJob;
                            lCandidateUsageList.Add(lCandidateUsage);
                        }
                    }
                }
                return lCandidateUsageList;
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException("Normal(Single processor) makinede çizelgelenmiş işin geçiş anlarının bulunması sırasında hata", "GetLotValueListForSingleMachine", err);
            }
        }

        /// <summary>
        /// True when no later index holds a run-type, non-UAK piece on the machine, so the last
        /// index itself always gives true.
        /// </summary>
        private static Boolean IsLastLotPieceOnMachine(IJobScheduleInfoList list, int index, String machineCode)
        {
            for (int k = index + 1; k < list.JobScheduleInfoCount; k++)
            {
                var jsi = list.GetScheduleInfo(k);
                if (jsi != null && jsi.MachineCode == machineCode && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule && !jsi.IsUAKRecord)
                {
                    return false;
                }
            }
            return true;
        }

        private static void AddUakUsableQuantityAsCandidateItems(List<CandidateUsageClass> cjuList, IJob activeJob, IOperation activeJobOperation)
        {
            // UAK pieces are added as a single portion that spans all of them, with the
            // operation's usable quantity rather than the sum of the pieces.
            if (CompareValue(activeJobOperation.UakUsableQuantityAsCandidate, 0) == 1)
            {
                var lJSIList = activeJobOperation.ScheduleInfoList;
                if (lJSIList != null)
                {
                    // One portion is built however many UAK pieces exist. Its machine and
                    // processor count come from the first UAK piece in list order.
                    CandidateUsageClass lLastCandidateUsage = null;
                    for (int i = 0; i < lJSIList.JobScheduleInfoCount; i++)
                    {
                        var jsi = lJSIList.GetScheduleInfo(i);
                        // Only run-type UAK pieces count, on any machine.
                        if (jsi != null && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule && jsi.IsUAKRecord == true)
                        {
                            if (lLastCandidateUsage == null)
                            {
                                lLastCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, jsi.MachineCode, jsi.UsingProcessorCount);
                                lLastCandidateUsage.StartDate = jsi.StartDate;
                                lLastCandidateUsage.EndDate = jsi.EndDate;
                                lLastCandidateUsage.Quantity = activeJobOperation.UakUsableQuantityAsCandidate;
                                cjuList.Add(lLastCandidateUsage);
                            }
                            else
                            {
                                lLastCandidateUsage.StartDate = lLastCandidateUsage.StartDate > jsi.StartDate ? jsi.StartDate : lLastCandidateUsage.StartDate;
                                // The end is extended only when a piece starts after the current
                                // end. An overlapping later piece leaves the end unchanged.
                                lLastCandidateUsage.EndDate = lLastCandidateUsage.EndDate < jsi.StartDate ? jsi.EndDate : lLastCandidateUsage.EndDate;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes from the candidate portions the quantities already taken by consuming jobs. An
        /// exact match (same machine, same start, and consumed quantity at least the portion's)
        /// removes that portion. Otherwise the consumed quantity is taken from same-machine
        /// portions in list order: whole portions are removed until the rest is partial, and that
        /// portion is reduced.
        /// </summary>
        private static void ReduceConsuming(List<CandidateUsageClass> cjuListResult, IJob activeJob, Boolean forPrevOpr)
        {
            try
            {
                if (!forPrevOpr)
                {
                    if (activeJob.ConsumingJobList != null && activeJob.ConsumingJobList.ConsumingJobCount > 0)
                    {

                        for (int i = 0; i < activeJob.ConsumingJobList.ConsumingJobCount; i++)
                        {
                            // Each consuming record is matched against the list as it stands, so
                            // earlier records may already have removed or shrunk portions.
                            var consumingJob = activeJob.ConsumingJobList.GetConsumingJob(i);
                            if (consumingJob != null)
                            {
                                var cju = FindPortionOfConsumingJob(cjuListResult, consumingJob);
                                if (cju != null)
                                {
                                    cjuListResult.Remove(cju);
                                }
                                else
                                {

                                    int j = 0;
                                    // Example: portions of 30 and 30 on one machine and a consumed
                                    // 45 with no exact match: the first portion is removed,
                                    // leaving 15, and the second is cut to 15.
                                    var lTempCjuQuantity = consumingJob.Quantitiy;
                                    while (j < cjuListResult.Count)
                                    {
                                        var lTempCandidateJobUsage = cjuListResult[j];
                                        // Portions on other machines are passed over without
                                        // change.
                                        if (consumingJob.MachineCode == lTempCandidateJobUsage.MachineCode)
                                        {

                                            if (CompareValue(lTempCjuQuantity, lTempCandidateJobUsage.Quantity) >= 0)
                                            {
                                                lTempCjuQuantity = lTempCjuQuantity - lTempCandidateJobUsage.Quantity;
                                                cjuListResult.Remove(lTempCandidateJobUsage);
                                                // Offsets the j++ below after a removal, so the
                                                // element that moved into slot j is not skipped.
                                                j--;
                                            }
                                            else
                                            {
                                                lTempCandidateJobUsage.Quantity = lTempCandidateJobUsage.Quantity - lTempCjuQuantity;
                                                lTempCjuQuantity = 0.0D;
                                            }
                                        }
                                        j++;
                                        // This check runs after every step, including steps over
                                        // other machines' portions, so the walk stops once the
                                        // consumed amount is used up. Any amount left after the
                                        // last portion is dropped.
                                        if (CompareValue(lTempCjuQuantity, 0) <= 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw new BaseAlgorithmException(activeJob.ProductionOrder.Number + " işemri numaralı işemrinin son operasyonunun kullanılmayan işemri parcacıklarının bulunması işleminde hata", "ReduceConsuming", err);
            }
        }

        /// <summary>
        /// Lot sizing runs for both Enable and Auto.
        /// </summary>
        public static Boolean canLotSizeControl(ELotValuePolicy LotValuePolicy)
        {
            return (LotValuePolicy == ELotValuePolicy.lvEnable || LotValuePolicy ==ELotValuePolicy.lvAuto );
        }
        public static Boolean canLotSizeControlAuto(ELotValuePolicy LotValuePolicy)
        {
            // True only for Auto. Even then, the lot size is computed automatically only for
            // machines whose value is -1.
            return (LotValuePolicy == ELotValuePolicy.lvAuto );
        }
        public static Boolean GetAutoLotSizeCalculate(IMachine machine, ELotValuePolicy LotValuePolicy)
        {
            // Example: Auto with a machine value of 50 uses 50, converted to unit 1. Auto with -1
            // uses the stepped table.
            return canLotSizeControlAuto(LotValuePolicy) && (machine.QuantityToNextOperation == -1);
        }
        /// <summary>
        /// Lot size in unit 1. In auto mode with a machine value of -1 it steps by operation
        /// quantity: under 10 gives 1, under 100 gives 10, under 10000 gives 100, under 100000
        /// gives 500, and otherwise 1000. Otherwise the machine's value is converted to unit 1.
        /// </summary>
        public static Double GetQuantityToNextOperationAsQuUnit1(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, ELotValuePolicy LotValuePolicy)
        {
            // Example: an operation quantity of 250 gives 100, 9.5 gives 1 and 150000 gives 1000.
            if (GetAutoLotSizeCalculate(activeJobOperationMachine,LotValuePolicy))
            {
                if (activeJobOperation.OperationQuantity<10)
                {
                    return 1;
                }
                else
                {
                    if (activeJobOperation.OperationQuantity<100)
                    {
                        return 10;
                    }
                    else
                    {
                        if (activeJobOperation.OperationQuantity<1000)
                        {
                            return 100;
                        }
                        else
                        {
                            if (activeJobOperation.OperationQuantity<10000)
	                        {
                                return 100;
	                        } 
                            else
	                        {
                                if (activeJobOperation.OperationQuantity < 100000)
	                            {
                                    return 500;
	                            } 
                                else
	                            {
                                    return 1000;
	                            }
	                        }
                        }
                        
                    }
                }
            }
            else
            {
                // The machine's value is converted from its own unit to unit 1 with the product's
                // ratios, so a non-positive numerator raises the conversion error from
                // ConvertQuUnitToQuUnit1.
                return ConvertQuUnitToQuUnit1(activeJob.Product, activeJobOperationMachine.QuantityToNextOperation, activeJobOperationMachine.QuantityToNextOperationUnit);
            }
        }
    }
}
