/*
 * Static extension helpers for the scheduling algorithm cover several areas: reordering and
 * checking job lists, converting quantities between a product's three units and durations between
 * time units, working out how long an operation takes on a machine, and querying lists of schedule
 * records. The run-time path takes a job quantity, converts it into the unit the machine measures
 * production in, applies a formula chosen by machine type, and turns every duration into
 * milliseconds through ConvertTimeToMilliSecond. The schedule-list queries scan records by index
 * and return the earliest, latest or matching entry or a summed quantity, throwing when a slot is
 * null. Most methods wrap any failure in BaseAlgorithmException with the original as inner
 * exception. The only shared state is the pair of public static tolerances used by CompareValue.
 */
using Netsis.Schedule;
using System;
using ScheduleDataModel;

namespace BaseAlgorithm
{
    public static partial class Utils
    {
        #region Is Listesi Sıralama İşlemleri

        /// <summary>
        /// Is listesini sıralar
        /// </summary>
        /// <param name="JobList"></param>
        public static void SortJobsByDeliveryDate(this IJobList JobList)
        {
            // Delegates to the list's own Sort with the delivery-date criterion. The ordering
            // rules and tie handling belong to the IJobList implementation, not to this helper.
            JobList.Sort(TJobSortCriteria.jscDeliveryDate);
        }
        /// <summary>
        /// Is listesini runtime'a(operasyonların çalışma süreleri toplamı) göre sıralar.
        /// </summary>
        /// <param name="JobList"></param>
        public static void SortJobsByRunTime(this IJobList JobList)
        {
            // The runtime criterion is described in the summary as the sum of the operations' run
            // times. The list computes and compares it.
            JobList.Sort(TJobSortCriteria.jscRuntime);
        }
        /// <summary>
        /// Is listesini ağrılıklı runtime'a göre sıralar.
        /// </summary>
        /// <param name="JobList"></param>
        public static void SortJobsByWeightedRunTime(this IJobList JobList)
        {
            // Same pattern as the other sort helpers. Only the criterion passed to IJobList.Sort
            // differs.
            JobList.Sort(TJobSortCriteria.jscWeightedRunTime);
        }

        /// <summary>
        /// Çizelgelenmemiş iş var mı test eder
        /// </summary>
        /// <param name="JobList"></param>
        /// <returns></returns>
        public static bool ContainsUnScheduledJob(this IJobList JobList)
        {
            // Stops at the first unscheduled job found. An empty list therefore returns false
            // without any call to GetJob.
            for (int i = 0; i < JobList.JobCount; i++)
            {
                IJob job = JobList.GetJob(i);
                // Null slots are skipped rather than treated as unscheduled. A list containing
                // only nulls reports no unscheduled job.
                if ((job != null) && (!job.IsScheduled))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Ölçü Birimi Dönüşümleri

        /// <summary>
        /// Verilen ölçü biriminin Ölçü1'e dönüştürülmesi
        /// </summary>
        /// <param name="ep">Ana ürün (Is parçasının ürünü)</param>
        /// <param name="Quantity">Ölçü birimi Quantity olan miktar</param>
        /// <param name="QuantityUnit">ölçü birimi</param>
        /// <returns>Quantity birimindeki QuantityUnit'in Ölçü1'e dönüşümü</returns>
        public static double ConvertQuUnitToQuUnit1(IProduct ep, double Quantity, TQuantityUnit QuantityUnit)
        {
            // Any exception inside the switch, including the BaseAlgorithmException thrown for a
            // bad numerator, is caught below and rethrown wrapped. Callers therefore always see
            // the conversion-level message with the specific cause as inner exception.
            try
            {
                switch (QuantityUnit)
                {
                    // Unit 1 is the base unit, so the amount is returned unchanged.
                    case TQuantityUnit.quQuantityUnit1:
                        return Quantity;
                    case TQuantityUnit.quQuantityUnit2:
                        // The ratio Denominator_1 / Numerator_1 gives how many unit-1 amounts make
                        // one unit-2 amount. A zero or negative numerator cannot be divided by and
                        // is rejected.
                        if (ep.Numerator_1 > 0)
                        {
                            // Example: with Numerator_1 = 2 and Denominator_1 = 10, a quantity of
                            // 4 in unit 2 becomes 4 * 10 / 2 = 20 in unit 1.
                            return Quantity * ep.Denominator_1 / ep.Numerator_1;
                        }
                        else { throw new BaseAlgorithmException($"ep.Numerator_1 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1"); }
                    // Unit 3 is tied to unit 1 through the second numerator/denominator pair,
                    // mirroring the unit-2 case.
                    case TQuantityUnit.quQuantityUnit3:
                        if (ep.Numerator_2 > 0)
                        {
                            // Example: Numerator_2 = 1 and Denominator_2 = 4 turn 5 in unit 3 into
                            // 5 * 4 / 1 = 20 in unit 1.
                            return Quantity * ep.Denominator_2 / ep.Numerator_2;
                        }
                        else { throw new BaseAlgorithmException($"ep.Numerator_2 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1"); }
                    // Unknown units fall through as if they were already unit 1.
                    default: return Quantity;
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("1. Ölçü birimine dönüştürme işleminde hata", "ConvertQuUnitToQuUnit1", e);
            }
        }

        /// <summary>
        /// verilen ölçü biriminin Ölçü2'e dönüştürülmesi
        /// </summary>
        /// <param name="ep">Ana ürün (Is parçasının ürünü)</param>
        /// <param name="Quantity">Ölçü birimi Quantity olan miktar</param>
        /// <param name="QuantityUnit">ölçü birimi</param>
        /// <returns>Quantity birimindeki QuantityUnit'in Ölçü2'e dönüşümü</returns>
        public static double ConvertQuUnitToQuUnit2(IProduct ep, double Quantity, TQuantityUnit QuantityUnit)
        {
            // Mirrors ConvertQuUnitToQuUnit1 in the opposite direction. Thrown errors are wrapped
            // once here, and again by each recursive call they pass through.
            try
            {
                switch (QuantityUnit)
                {
                    case TQuantityUnit.quQuantityUnit1:
                        // Both parts of the first ratio must be positive, because the denominator
                        // also ends up as a divisor once the ratio is inverted.
                        if (ep.Numerator_1 > 0 && ep.Denominator_1 > 0)
                        {
                            // Dividing by the unit-1-per-unit-2 ratio reverses
                            // ConvertQuUnitToQuUnit1. With Numerator_1 = 2 and Denominator_1 = 10,
                            // 20 in unit 1 becomes 20 / (10 / 2) = 4 in unit 2.
                            return Quantity / (ep.Denominator_1 / ep.Numerator_1);
                        }
                        else { throw new BaseAlgorithmException($"ep.Numerator_1 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1"); }
                    case TQuantityUnit.quQuantityUnit2:
                        return Quantity;
                    // Ölçü 3'ten ölçü2'ye dönersen Ölçü1 üzerinde hesaplama yapılıyor.
                    case TQuantityUnit.quQuantityUnit3:
                        if (ep.Numerator_2 > 0)
                        {
                            // The first factor converts unit 3 into unit 1, then the recursive
                            // call performs the unit-1 to unit-2 step. Example: Numerator_2 = 1,
                            // Denominator_2 = 4, Numerator_1 = 2, Denominator_1 = 10 turn 5 in
                            // unit 3 into 20 in unit 1, then 20 / 5 = 4 in unit 2.
                            return ConvertQuUnitToQuUnit2(ep, Quantity * (ep.Denominator_2 / ep.Numerator_2), TQuantityUnit.quQuantityUnit1);
                        }
                        else { throw new BaseAlgorithmException($"ep.Numerator_2 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1"); }
                    // Units other than the three known ones are returned unconverted.
                    default: return Quantity;
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("2. Ölçü birimine dönüştürme işleminde hata", "ConvertQuUnitToQuUnit2", e);
            }
        }

        /// <summary>
        /// Verilen ölçü biriminin Ölçü3'e dönüştürülmesi
        /// </summary>
        /// <param name="ep">Ana ürün (Is parçasının ürünü)</param>
        /// <param name="Quantity">Ölçü birimi Quantity olan miktar</param>
        /// <param name="QuantityUnit">ölçü birimi</param>
        /// <returns>Quantity birimindeki QuantityUnit'in Ölçü3'e dönüşümü</returns>
        public static double ConvertQuUnitToQuUnit3(IProduct ep, double Quantity, TQuantityUnit QuantityUnit)
        {
            // Converts into unit 3 using the second ratio pair. Errors are wrapped the same way as
            // in the other two converters.
            try
            {
                switch (QuantityUnit)
                {
                    case TQuantityUnit.quQuantityUnit1:
                        // Both values of the second pair must be positive because the ratio is
                        // inverted as a divisor.
                        if (ep.Numerator_2 > 0 && ep.Denominator_2 > 0)
                        {
                            // Example: Numerator_2 = 1 and Denominator_2 = 4 turn 20 in unit 1
                            // into 20 / (4 / 1) = 5 in unit 3.
                            return Quantity / (ep.Denominator_2 / ep.Numerator_2);
                        }
                        else { throw new BaseAlgorithmException($"ep.Numerator_1 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1"); }
                    // Ölçü 2'den ölçü3'e dönersen Ölçü1 üzerinde hesaplama yapılıyor.
                    case TQuantityUnit.quQuantityUnit2:
                        if (ep.Numerator_2 > 0)
                        {
                            return ConvertQuUnitToQuUnit3(ep, Quantity * (ep.Denominator_1 / ep.Numerator_1), TQuantityUnit.quQuantityUnit1);
                        }
                        else { throw new BaseAlgorithmException($"ep.Numerator_2 nesnesinin değeri 0 dan büyük olmalı", "ConvertQuUnitToQuUnit1"); }
                    // Unit 3 and unknown units share the pass-through branch.
                    case TQuantityUnit.quQuantityUnit3:
                    default:
                        return Quantity;
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("3. Ölçü birimine dönüştürme işleminde hata", "ConvertQuUnitToQuUnit3", e);
            }
        }

        /// <summary>
        /// Saate dönüşüm hesabı
        /// </summary>
        /// <param name="Time">Süre</param>
        /// <param name="TimeUnit">Zaman birimi</param>
        /// <returns>Verilen Time süresinin, TimeUnit'e göre hesaplanmış saat cinsinden karşılğı</returns>
        public static double ConvertTimeToHour(double Time, TTimeUnit TimeUnit)
        {
            // Unknown time units are treated as already being hours.
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time;
                case TTimeUnit.tuMinute:
                    return Time / 60;
                case TTimeUnit.tuSecond:
                    // Seconds are divided by 60 twice. For example, 7200 seconds becomes 2 hours.
                    return Time / 60 / 60;
                default: return Time;
            }
        }

        /// <summary>
        /// Dakikaya dönüşüm hesabı
        /// </summary>
        /// <param name="Time">Süre</param>
        /// <param name="TimeUnit">Zaman birimi</param>
        /// <returns>Verilen Time süresinin, TimeUnit'e göre hesaplanmış dakika cinsinden karşılğı)</returns>
        public static double ConvertTimeToMinute(double Time, TTimeUnit TimeUnit)
        {
            // Unknown units pass through unchanged, as in the other time converters.
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time * 60;
                case TTimeUnit.tuMinute:
                    return Time;
                case TTimeUnit.tuSecond:
                    return Time / 60;
                default: return Time;
            }
        }

        /// <summary>
        /// Saniyeye dönüşüm hesabı
        /// </summary>
        /// <param name="Time">Süre</param>
        /// <param name="TimeUnit">Zaman birimi</param>
        /// <returns>Verilen Time süresinin, TimeUnit'e göre hesaplanmış saniye cinsinden karşılğı</returns>
        public static double ConvertTimeToSecond(double Time, TTimeUnit TimeUnit)
        {
            // Hours are multiplied by 3600. For example, 1.5 hours becomes 5400 seconds.
            switch (TimeUnit)
            {
                case TTimeUnit.tuHour:
                    return Time * 60 * 60;
                case TTimeUnit.tuMinute:
                    return Time * 60;
                case TTimeUnit.tuSecond:
                    return Time;
                default: return Time;
            }
        }

        /// <summary>
        /// Milisaniyeye dönüşüm hesabı
        /// </summary>
        /// <param name="Time">Süre</param>
        /// <param name="TimeUnit">Zaman birimi</param>
        /// <returns>Verilen Time süresinin, TimeUnit'e göre hesaplanmış milisaniye cinsinden karşılğı)</returns>
        public static double ConvertTimeToMilliSecond(double Time, TTimeUnit TimeUnit)
        {
            // Goes through seconds first, scales by Utility.MSecsPerSec, and rounds to a whole
            // number. Every millisecond duration built from this method is therefore integral,
            // even when the source value has a fraction.
            return Math.Round(ConvertTimeToSecond(Time, TimeUnit) * Utility.MSecsPerSec);
        }

        /// <summary>
        /// Time süresinin'in TimeUnit'e göre hesaplanmış toTimeUnit'teki karşılığı bulunur.
        /// </summary>
        /// <param name="Time"></param>
        /// <param name="fromTimeUnit"></param>
        /// <param name="toTimeUnit"></param>
        /// <returns></returns>
        public static double ConvertTimeTo(double Time, TTimeUnit fromTimeUnit, TTimeUnit toTimeUnit)
        {
            // Chooses the converter by the target unit and passes the source unit on to it.
            // Targets other than hour, minute and second return Time as given, without conversion.
            switch (toTimeUnit)
            {
                case TTimeUnit.tuHour:
                    return ConvertTimeToHour(Time, fromTimeUnit);
                case TTimeUnit.tuMinute:
                    return ConvertTimeToMinute(Time, fromTimeUnit);
                case TTimeUnit.tuSecond:
                    return ConvertTimeToSecond(Time, fromTimeUnit);
                default: return Time;
            }
        }

        /// <summary>
        /// Quantity miktarının çalışma zamanının ölçü biriminden MilliSaniye cinsinden dönüşümü
        /// </summary>
        /// <param name="Job"></param>
        /// <param name="jobOperation"></param>
        /// <param name="machine"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public static double GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(IJob Job, IOperation jobOperation, IMachine machine, double quantity, bool reduceQuantity=false)
        {
            // Time for the remaining units on a continuous machine: the quantity is expressed in
            // the machine's production unit, then each unit costs one cycle time.
            double machineQuantity = GetQuantityAsMachineProductionQuantityUnit(GetProduct(Job), machine, quantity);

            // When set, one unit is dropped. This matches the (n − 1) cycle term used for
            // continuous ovens and assembly lines, where the first unit is covered by the
            // machine's RunTime.
            if(reduceQuantity)
            {
                machineQuantity--;
            }
            // Example: 100 units with reduceQuantity set and a one-minute cycle give 99 minutes,
            // returned in milliseconds.
            return machineQuantity * ConvertTimeToMilliSecond(machine.CycleTime, machine.CycleTimeUnit);
        }

        /// <summary>
        /// Expresses a unit-1 quantity in the unit the machine counts production in. The product's
        /// conversion ratios are used for this.
        /// </summary>
        public static double GetQuantityAsMachineProductionQuantityUnit(IProduct product, IMachine machine, double quantity)
        {            
            double machineQuantity=0;
            
            // Only the machine's unit is inspected. The incoming quantity is always assumed to be
            // in unit 1.
            switch (machine.ProductionQuantityUnit)
            {
                case TQuantityUnit.quQuantityUnit1:
                    machineQuantity = quantity;
                    break;

                case TQuantityUnit.quQuantityUnit2:
                    machineQuantity = ConvertQuUnitToQuUnit2(product, quantity,TQuantityUnit.quQuantityUnit1);
                    break;

                case TQuantityUnit.quQuantityUnit3:
                    machineQuantity = ConvertQuUnitToQuUnit3(product, quantity, TQuantityUnit.quQuantityUnit1); 
                    break;
                default:                    
                    machineQuantity = quantity;
                    break;
            }
            // Rounding to 8 decimals removes the tiny residue left by the divisions in the
            // converters. For example, 9.999999999 becomes 10, which keeps later subtractions and
            // comparisons stable.
            machineQuantity = Math.Round(machineQuantity, 8, MidpointRounding.AwayFromZero);
            return machineQuantity;
        }

        /// <summary>
        /// Quantity miktarının çalışma zamanının MilliSaniye cinsinden dönüşümü
        /// </summary>
        /// <param name="Job"></param>
        /// <param name="jobOperation"></param>
        /// <param name="machine"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public static double GetJobOperationRunTimeForQuantityAsMilliSeconds(IJob Job,IOperation jobOperation,IMachine machine,double quantity)
        {
            // Resolves the product from the job and then defers to the overload that takes it
            // explicitly.
            IProduct Product = GetProduct(Job);
            return GetJobOperationRunTimeForQuantityAsMilliSeconds(Job, jobOperation, machine, Product, quantity);
        }
        
        /// <summary>
        /// Computes the run time of quantity units, in milliseconds, with a formula chosen by
        /// machine type. Most branches first express machine.ProductionQuantity in unit 1 (Qu1) and
        /// reject a non-positive result. The quantity argument is used as a unit-1 amount.
        /// </summary>
        public static double GetJobOperationRunTimeForQuantityAsMilliSeconds(IJob Job, IOperation jobOperation, IMachine machine, IProduct product, double quantity)
        {
            try
            {
                // A null product skips the whole switch and reaches the exception thrown after it.
                if (product != null)
                {
                    double Qu1;
                    double UPH;
                    double QuInMachineQuUnit;
                    // Each case returns or throws, so control never falls out of the switch when a
                    // product is present.
                    switch (machine.Type)
                    {
                        case TMachineType.mtSubcontractor:
                            {
                                // With infinite capacity, duration does not depend on quantity. It
                                // is either the transport gap between the first departure and its
                                // first return entry, or the machine's RunTime.
                                if (machine.InfinityCapacity)
                                {
                                    // The departure/return schedule is used only when RunTime is
                                    // zero. A non-zero RunTime goes straight to the fallback
                                    // return below.
                                    if (machine.RunTime == 0)
                                    {
                                        ISubcontractorLogisticList depatureSubcontractorLogisticList = machine.GetDepatureSubcontractorLogisticList();
                                        // Only the first departure entry and the first entry of
                                        // its reverse list are consulted. Further entries are
                                        // ignored.
                                        if (depatureSubcontractorLogisticList != null && depatureSubcontractorLogisticList.SubcontractorLogisticCount > 0)
                                        {
                                            ISubcontractorLogistic depatureSubcontractorLogistic = depatureSubcontractorLogisticList.GetSubcontractorLogistic(0);
                                            ISubcontractorLogisticList reverseSubcontractorLogisticList = depatureSubcontractorLogistic.ReverseSubcontractorLogisticList;
                                            if (reverseSubcontractorLogisticList.SubcontractorLogisticCount > 0)
                                            {
                                                ISubcontractorLogistic reverseSubcontractorLogistic = reverseSubcontractorLogisticList.GetSubcontractorLogistic(0);

                                                int addDayCount = 0;
                                                // If the return falls earlier in the week than the
                                                // departure, or on the same day at an earlier time,
                                                // it belongs to the following week. Seven days are
                                                // added so the gap stays positive.
                                                if (reverseSubcontractorLogistic.DayOfWeek < depatureSubcontractorLogistic.DayOfWeek || (reverseSubcontractorLogistic.DayOfWeek == depatureSubcontractorLogistic.DayOfWeek && reverseSubcontractorLogistic.Time < depatureSubcontractorLogistic.Time))
                                                {
                                                    addDayCount = 7;
                                                }
                                                // Whole days are converted to hours and then
                                                // milliseconds, and the time-of-day difference is
                                                // added. Example: departure on day 5 at 10:00 and
                                                // return on day 1 at 08:00 give (1 − 5 + 7) * 24 =
                                                // 72 hours minus 2 hours, so 70 hours.
                                                return ConvertTimeToMilliSecond((reverseSubcontractorLogistic.DayOfWeek - depatureSubcontractorLogistic.DayOfWeek + addDayCount) * 24, TTimeUnit.tuHour) + ((TimeSpan)(reverseSubcontractorLogistic.Time - depatureSubcontractorLogistic.Time)).TotalMilliseconds;
                                            }
                                        }
                                    }
                                    //eğer tedarikçiden getirme liste boş ise yada süresi 0 ise ise planlanamayan işlemin süresi atanıyor.
                                    return ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit);
                                }

                                // For a subcontractor with finite capacity, ProductionQuantity is
                                // converted to unit 1 and treated as output per 24 hours.
                                Qu1 = ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                                if (Qu1 > 0)
                                {
                                    // Seconds available per produced unit in a day. For example,
                                    // Qu1 = 480 gives 86400 / 480 = 180 seconds per unit, which is
                                    // then multiplied by quantity.
                                    UPH = 24 * 3600 / Qu1;
                                    return Math.Round(ConvertTimeToMilliSecond(UPH, TTimeUnit.tuSecond) * quantity);
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }
                            }
                        case TMachineType.mtContinuousOven:
                        case TMachineType.mtAssemblyLine:
                            {
                                // For flow-type machines, RunTime covers the first unit and each
                                // further unit adds one cycle time.
                                QuInMachineQuUnit = GetQuantityAsMachineProductionQuantityUnit(product, machine, quantity);
                                // Example: RunTime 30 minutes, CycleTime 1 minute and 100 units
                                // give 30 + 99 * 1 = 129 minutes, in milliseconds. A quantity
                                // below one unit makes the cycle term negative.
                                return (ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit) + (((QuInMachineQuUnit - 1)) * ConvertTimeToMilliSecond(machine.CycleTime, machine.CycleTimeUnit)));
                            }

                        case TMachineType.mtOven:
                            {
                                // For a batch oven, ProductionQuantity is the batch capacity in
                                // unit 1 and each batch takes one full RunTime.
                                Qu1 = ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                                if (Qu1 > 0)
                                {
                                    // Partial batches count as full ones. For example, 250 units
                                    // with capacity 100 give Math.Ceiling(2.5) = 3 batches, so
                                    // three RunTimes.
                                    double ovenQuantity = Math.Ceiling(quantity / Qu1);
                                    double ovenTotalRunTimeForQuantity = ConvertTimeToMilliSecond(machine.RunTime, machine.RunTimeUnit) * ovenQuantity;

                                    return ovenTotalRunTimeForQuantity;
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }
                            }
                        case TMachineType.mtMultipleProcessor:
                            {
                                Qu1 = ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                                if (Qu1 > 0)
                                {
                                    // RunTime is taken per Qu1 units, so this is the run time per
                                    // unit, still in RunTimeUnit.
                                    UPH = machine.RunTime / Qu1;
                                    if (machine.ProcessorCount > 0)
                                    {
                                        // Parallel processors share the work evenly. Example:
                                        // RunTime 60 minutes for 20 units is 3 minutes per unit,
                                        // 40 units take 120 minutes, and 4 processors bring that
                                        // to 30 minutes.
                                        return Math.Round((ConvertTimeToMilliSecond(UPH, machine.RunTimeUnit) * quantity) / machine.ProcessorCount);
                                    }
                                    else
                                    {
                                        // A zero processor count would divide by zero, so it is
                                        // rejected.
                                        throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin işlemci sayısı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                    }
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }
                            }
                        case TMachineType.mtManuelAssembly:
                            {
                                // Uses the same formula as the multiple-processor case, with
                                // ProcessorCount read as the number of resources working in
                                // parallel.
                                Qu1 = ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                                if (Qu1 > 0)
                                {
                                    UPH = machine.RunTime / Qu1;
                                    if (machine.ProcessorCount > 0)
                                    {
                                        return Math.Round((ConvertTimeToMilliSecond(UPH, machine.RunTimeUnit) * quantity) / machine.ProcessorCount);
                                    }
                                    else
                                    {
                                        // The message names the resource count rather than
                                        // processors, but the check is on the same ProcessorCount
                                        // field.
                                        throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin kullanılan kaynak sayısı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                    }
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }
                            }

                        case TMachineType.mtBoiler:
                            {
                                // A boiler is handled like the oven: whole batches of capacity
                                // Qu1, each costing one RunTime.
                                Qu1 = ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                                
                                if (Qu1 > 0)
                                {                               
                                    double ovenQuantity = Math.Ceiling(quantity / Qu1);
                                    // RunTimeAsMilliSeconds gives the same value as the oven
                                    // branch's direct ConvertTimeToMilliSecond call.
                                    double ovenTotalRunTimeForQuantity = RunTimeAsMilliSeconds(machine) * ovenQuantity;

                                    return ovenTotalRunTimeForQuantity;
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }

                            }
                        // Other machine types scale linearly: RunTime per Qu1 units times
                        // quantity, rounded to whole milliseconds.
                        default:
                            {
                                Qu1 = ConvertQuUnitToQuUnit1(product, machine.ProductionQuantity, machine.ProductionQuantityUnit);
                                if (Qu1 > 0)
                                {
                                    UPH = machine.RunTime / Qu1;
                                    // Example: RunTime 10 minutes for 5 units is 2 minutes per
                                    // unit, so 12 units take 24 minutes.
                                    return Math.Round(ConvertTimeToMilliSecond(UPH, machine.RunTimeUnit) * quantity);
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(product.Code + " ürününün " + machine.MachineInfo.Code + " makinesindeki üretim miktarı 0!", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
                                }
                            }
                    }

                }
                // Reached only when product is null, because every switch branch returns or
                // throws.
                throw new BaseAlgorithmException("GetProduct(Job) nesnesine erişilemiyor", "GetJobOperationRunTimeForQuantityAsMilliSeconds");
            }
            catch(Exception ex)
            {
                // Every failure above, including the production-quantity and processor-count
                // exceptions, is wrapped once more. Callers get this general message with the
                // specific reason as inner exception.
                throw new BaseAlgorithmException("İşlem süresinin hesaplanmasında hata", "GetJobOperationRunTimeForQuantityAsMilliSeconds", ex);
            }
                

        }

        #endregion

        #region GetProduct

        /// <summary>
        /// Is'ten ürünü getirir
        /// </summary>
        /// <param name="Job"></param>
        /// <returns></returns>
        private static IProduct GetProduct(IJob Job)
        {
            // A null Job raises a NullReferenceException here, and it is not wrapped.
            return Job.Product;
        }

        #endregion
     
        /// <summary>
        /// Makina dışarıda olduğundan, operasyonun toplam zamanını opreasyon miktarına bölüyoruz.
        /// Buda bize toplam çalışma süresini verecektir.
        /// </summary>
        /// <param name="Operation"></param>
        /// <returns></returns>
        public static double GetUnitRunTimeWithOutMachine(IOperation Operation)
        {
            // Average time per unit of an operation, measured from the actual schedule records
            // rather than from machine data.
            double unitRunTimeAsMilliseconds = 0;
            double unitRunQuantity = 0;
            // Records of every type are visited, but only schedule-type records count.
            for (int i = 0; i < Operation.ScheduleInfoList.JobScheduleInfoCount; i++)
            {
                IJobScheduleInfo scheduleInfo = Operation.ScheduleInfoList.GetScheduleInfo(i);
                // Other record types are excluded from both the duration sum and the quantity sum,
                // so the two stay matched.
                if (scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                {
                    // Durations are summed in milliseconds from each record's start and end dates.
                    unitRunTimeAsMilliseconds += (scheduleInfo.EndDate - scheduleInfo.StartDate).TotalMilliseconds;
                    unitRunQuantity += scheduleInfo.OperationQuantity;
                }
            }
            // Example: records of 2 hours for 10 units and 1 hour for 5 units give 3 hours / 15
            // units = 12 minutes per unit in milliseconds, truncated to a whole number.
            return Math.Truncate(unitRunTimeAsMilliseconds / unitRunQuantity);
        }
            
        /// <summary>
        /// IMachine nesnesinin RunTime zamanını Milisaniye'ye çevirir
        /// </summary>
        /// <param name="pMachine"></param>
        /// <returns></returns>
        public static double RunTimeAsMilliSeconds(this IMachine pMachine)
        {
            // The rounding of ConvertTimeToMilliSecond applies, so the result is a whole number of
            // milliseconds.
            return ConvertTimeToMilliSecond(pMachine.RunTime, pMachine.RunTimeUnit);
        }

        /// <summary>
        /// Verilen görev listesine göre, çizelgeleme sırasına göre en önceki gönreve göre JobScheduleInfo nesnesini bulur
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IJobScheduleInfo GetFirstScheduleInfo(this IJobScheduleInfoList list, bool pJustUsedForAvailability=false)
        {
            // Stays null when the list is empty or no record passes the filter.
            IJobScheduleInfo result = null;
            try
            {
                // Starting from DateTime.MaxValue lets the first eligible record win the
                // comparison.
                DateTime minStartDate = DateTime.MaxValue;
                for (int i = 0; i < list.JobScheduleInfoCount; i++)
                {                    
                    // The list is walked from index 0. Because the comparison is strict, a record
                    // with the same start as the current best does not replace it, so ties keep
                    // the lowest index.
                    IJobScheduleInfo scheduleInfo = list.GetScheduleInfo(i);
                    if (scheduleInfo != null)
                    {
                        // Ordering uses StartDateForAvailability, not StartDate. With
                        // pJustUsedForAvailability set, only records flagged UseForAvailability
                        // are eligible.
                        if ((DateTime.Compare(scheduleInfo.StartDateForAvailability, minStartDate) == -1) && (!pJustUsedForAvailability || (pJustUsedForAvailability && scheduleInfo.UseForAvailability)))
                        {
                            minStartDate = scheduleInfo.StartDateForAvailability;
                            result = scheduleInfo;
                        }
                    }
                    else
                    {
                        // A null slot aborts the whole search instead of being skipped. The catch
                        // below wraps this exception too.
                        throw new BaseAlgorithmException($"list.GetScheduleInfo({i}) nesnesine erişilemiyor", "GetFirstScheduleInfo");
                    }
                }
            }
            catch (Exception e)

            {
                // Every failure in the loop, including the null-slot exception, surfaces under
                // this wrapping message.
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetFirstScheduleInfo", e);
            }

            return result;
        }


        /// <summary>
        /// Verilen gönrev listesine göre, çizelgeleme sırasına göre en sondaki gönreve göre JobScheduleInfo nesnesini bulur
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IJobScheduleInfo GetLastScheduleInfo(this IJobScheduleInfoList list, bool pJustUsedForAvailability = false)
        {
            // Stays null for an empty list or when no record passes the filter.
            IJobScheduleInfo result = null;
            try
            {                
                // Starting from DateTime.MinValue lets the first eligible record win.
                DateTime maxEndDate = DateTime.MinValue;
                // The walk runs from the last index down. With the strict comparison, ties on end
                // date keep the record with the highest index.
                for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    IJobScheduleInfo scheduleInfo = list.GetScheduleInfo(i);

                    if (scheduleInfo != null)
                    {
                        // Ordering uses EndDateForAvailability. The UseForAvailability filter
                        // applies only when pJustUsedForAvailability is true.
                        if ((DateTime.Compare(scheduleInfo.EndDateForAvailability, maxEndDate) == 1) && (!pJustUsedForAvailability || (pJustUsedForAvailability && scheduleInfo.UseForAvailability)))
                        {
                            maxEndDate = scheduleInfo.EndDateForAvailability;
                            result = scheduleInfo;
                        }
                    }
                    else
                    {
                        // A null slot stops the search, and the catch below wraps it.
                        throw new BaseAlgorithmException($"list.GetScheduleInfo({i}) nesnesine erişilemiyor", "GetLastScheduleInfo");
                    }
                }
            }
            catch (Exception e)

            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetLastScheduleInfo", e);
            }
            return result;
        }

        /// <summary>
        /// Verilen gönrev listesine göre, verilen makine kodu üzerindeki çizelgeleme sırasına göre en önceki gönreve göre JobScheduleInfo nesnesini bulur
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IJobScheduleInfo GetFirstScheduleInfoOnMachine(this IJobScheduleInfoList list, string machineCode, bool pJustUsedForAvailability = false)
        {
            // Same search as GetFirstScheduleInfo, restricted to records whose MachineCode equals
            // machineCode.
            IJobScheduleInfo result = null;
            try
            {                
                DateTime minStartDate = DateTime.MaxValue;
                for (int i = 0; i < list.JobScheduleInfoCount; i++)
                {
                    IJobScheduleInfo scheduleInfo = list.GetScheduleInfo(i);
                    if (scheduleInfo != null)
                    {
                        // Machine codes are compared with ordinal string equality. A null
                        // machineCode matches only records whose code is also null.
                        if ((scheduleInfo.MachineCode == machineCode)&&
                            (DateTime.Compare(scheduleInfo.StartDateForAvailability, minStartDate) == -1) && 
                            (!pJustUsedForAvailability || (pJustUsedForAvailability && scheduleInfo.UseForAvailability)))
                        {
                            minStartDate = scheduleInfo.StartDateForAvailability;
                            result = scheduleInfo;
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException($"list.GetScheduleInfo({i}) nesnesine erişilemiyor", "GetFirstScheduleInfoOnMachine");
                    }
                }
            }
            catch (Exception e)

            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetFirstScheduleInfoOnMachine", e);
            }

            return result;
        }

        /// <summary>
        /// Verilen gönrev listesine göre, verilen makine kodu üzerindeki çizelgeleme sırasına göre en sondaki gönreve göre JobScheduleInfo nesnesini bulur
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static IJobScheduleInfo GetLastScheduleInfoOnMachine(this IJobScheduleInfoList list, string machineCode, bool pJustUsedForAvailability = false)
        {
            // Same search as GetLastScheduleInfo, limited to one machine code.
            IJobScheduleInfo result = null;
            try
            {
                DateTime maxEndDate = DateTime.MinValue;
                for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    IJobScheduleInfo scheduleInfo = list.GetScheduleInfo(i);

                    if (scheduleInfo != null)
                    {
                        // All three conditions must hold for a record to replace the current
                        // latest one.
                        if ((scheduleInfo.MachineCode == machineCode) &&
                            (DateTime.Compare(scheduleInfo.EndDateForAvailability, maxEndDate) == 1) && 
                            (!pJustUsedForAvailability || (pJustUsedForAvailability && scheduleInfo.UseForAvailability)))
                        {
                            maxEndDate = scheduleInfo.EndDateForAvailability;
                            result = scheduleInfo;
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException($"list.GetScheduleInfo({i}) nesnesine erişilemiyor", "GetLastScheduleInfoOnMachine");
                    }
                }
            }
            catch (Exception e)

            {
                throw new BaseAlgorithmException("Makine üzerindeki son iş parçacığını bulma işleminde hata", "GetLastScheduleInfoOnMachine", e);
            }
            return result;
        }

        /// <summary>
        /// Verilen machine üzerinde çizelgelenmiş toplam iş miktarı
        /// </summary>
        /// <param name="list"></param>
        /// <param name="activeMachine"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static double GetScheduledQuantityOnMachine(this IJobScheduleInfoList list, IMachine activeMachine,string machineCode)
        {

            // Sums OperationQuantity over the records on one machine code, excluding IsUAKRecord
            // entries. Returns 0 for an empty list.
            double result = 0;
            try
            {
                // With a known machine, oven and boiler records marked ContinuedJobScheduleInfo
                // are left out. For every other machine type, and when activeMachine is null, that
                // flag is ignored.
                if (activeMachine != null)
                {
                    for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                    {
                        IJobScheduleInfo scheduleInfo = list.GetScheduleInfo(i);
                        if (scheduleInfo != null)
                        {
                            // The first two lines form a single condition: either the machine is
                            // an oven or boiler and the record is not a continuation, or the
                            // machine is neither type.
                            if (
                                (((activeMachine.Type == TMachineType.mtOven || activeMachine.Type == TMachineType.mtBoiler) && (!scheduleInfo.ContinuedJobScheduleInfo)) ||
                                    (activeMachine.Type != TMachineType.mtOven && activeMachine.Type != TMachineType.mtBoiler)) &&
                                (scheduleInfo.MachineCode == machineCode) &&
                                (!scheduleInfo.IsUAKRecord)
                            )
                            {
                                // Quantities are added as stored, with no unit conversion.
                                result += scheduleInfo.OperationQuantity;

                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException($"list.GetScheduleInfo({i}) nesnesine erişilemiyor", "GetScheduledQuantityOnMachine");
                        }
                    }
                }
                else
                {
                    // Without a machine, only the code match and the IsUAKRecord exclusion apply.
                    for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                    {
                        IJobScheduleInfo scheduleInfo = list.GetScheduleInfo(i);
                        if (scheduleInfo != null)
                        {
                            if ((scheduleInfo.MachineCode == machineCode) && (!scheduleInfo.IsUAKRecord))
                            {
                                result += scheduleInfo.OperationQuantity;
                            }
                        }
                        else
                        {
                            throw new BaseAlgorithmException($"list.GetScheduleInfo({i}) nesnesine erişilemiyor", "GetScheduledQuantityOnMachine");
                        }
                    }
                }
            }
            catch (Exception e)

            {
                // Failures, including a null slot, are wrapped with a message about finding the
                // scheduled quantity.
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenen iş parçacıklarının miktarını bulma işleminde hata", "GetScheduledQuantityOnMachine", e);
            }
            return result;
        }

        /// <summary>
        /// Verilen gonrev üzerinde çizelgelenmiş toplam iş miktarı
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static double GetScheduledQuantity(this IJobScheduleInfoList list)
        {
            // Sums OperationQuantity over every non-IsUAKRecord entry regardless of machine.
            // Returns 0 for an empty list.
            double result = 0;
            try
            {
                for (int i = list.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    IJobScheduleInfo scheduleInfo = list.GetScheduleInfo(i);

                    if (scheduleInfo != null)
                    {
                        if (!scheduleInfo.IsUAKRecord)
                        {
                            result += scheduleInfo.OperationQuantity;
                        }

                    }
                    else
                    {
                        // A null slot aborts the sum and is wrapped by the catch below.
                        throw new BaseAlgorithmException($"list.GetScheduleInfo({i}) nesnesine erişilemiyor", "GetLastScheduleInfo");
                    }
                }
            }
            catch (Exception e)

            {
                throw new BaseAlgorithmException("Makine üzerinde çizelgelenen iş parçacıklarının miktarını bulma işleminde hata", "GetLastScheduleInfo", e);
            }
            return result;
        }

        public static string GetListKey(this IJob pJob)
        {
            // The key is the production order number alone, so jobs of the same production order
            // share a key.
            return pJob.ProductionOrder.Number;
        }

        public static string GetListKey(this IDocument pDocument)
        {
            // Parts are joined with '#' so values from different fields cannot run together into
            // the same key.
            return pDocument.DocumentType.ToString() + "#" + pDocument.DocNumber + "#" + pDocument.DocNumber;
        }

        public static string GetListKey(this IProduct pItem)
        {
            // Product code and ConfigCode together form the key, so configurations of one product
            // code stay distinct.
            return pItem.Code + "#" + pItem.ConfigCode;
        }

        /// <summary>
        /// Default tolerance of the two-argument CompareValue. Because the field is public and not
        /// readonly, assigning it changes the tolerance for every such call, including the
        /// comparisons in GetMinProdResourceRequirementProdResourceSetNo.
        /// </summary>
        public static double cnsCompareEpsilonValue = 0.000001;
        /// <summary>
        /// A wider tolerance in the same units as millisecond values, meant to be passed as
        /// acceptableVariance.
        /// </summary>
        public static double cnsCompareMillisecondsEpsilonValue = 1000;
        // x > y ise 1
        // x == y ise 0
        // x < y ise -1
        public static int CompareValue(double x, double y)
        {
            // Uses the shared tolerance cnsCompareEpsilonValue. Example: 1.0000005 against 1
            // differs by 5e-7, which is below 1e-6, so the result is 0.
            return CompareValue(x, y, cnsCompareEpsilonValue );
        }

        /// <summary>
        /// Values closer than acceptableVariance count as equal. Otherwise the sign of x − y
        /// decides the result.
        /// </summary>
        public static int CompareValue(double x, double y, double acceptableVariance)
        {
            if (x > y )
            {
                // x is larger here, but a gap smaller than the tolerance still reports equality.
                if ((x - y) < acceptableVariance)
                {
                    return 0;
                }
                return 1;
            }
            // Covers both x < y and x == y. An exact match gives a zero gap, which reports 0
            // whenever the tolerance is positive.
            if ((y - x) < acceptableVariance)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// pPreRequirement nesnesi hangi operasyonun ön ihtiyacı ise onun miktarına göre
        /// pPreRequirement'ın miktarını döndürür.
        /// </summary>
        /// <param name="preq"></param>
        /// <param name="ProductionOperationQuantity"></param>
        /// <returns></returns>
        public static double GetPreRequirementQuantityForQuantity(this IPreRequirement preq,double ProductionOperationQuantity)
        {
            // UnitPreRequirementQuantity is read as the number of produced units per prerequisite
            // unit. For example, 100 produced units with a value of 4 need 25.
            if (preq.UnitPreRequirementQuantity > 0)
            {
                return ProductionOperationQuantity / preq.UnitPreRequirementQuantity;
            }
            // A non-positive unit value is treated as a one-to-one requirement.
            return ProductionOperationQuantity;
        }

        /// <summary>
        /// Makinenin bulunduğu istasyonun (akış tipli) başlangıç makinesi olup olmadığını kontrol eder
        /// </summary>
        /// <param name="machine"></param>
        /// <param name="mwc"></param>
        /// <returns></returns>
        public static bool IsFirstMachineOfWorkCenter(this IMachine machine, IWorkCenter mwc = null)
        {
            try
            {
                // When no work center is supplied, the machine's own work center is used.
                if (mwc == null)
                {
                    mwc = machine.WorkCenter;
                }
                if (mwc != null)
                {
                    bool result;
                    // Only flow-shop work centers have a start machine. Any other work center
                    // answers false.
                    if (mwc.FlowShopWorkCenter)
                    {
                        int startMachineCode = mwc.FlowShopStartMachineCode;
                        // The start machine code is stored as an int and compared as text against
                        // machine.Code. Codes must match exactly, so a code with leading zeros or
                        // spaces does not match.
                        result = string.Compare(startMachineCode.ToString(), machine.Code) == 0;
                    }
                    else
                    {
                        result = false;
                    }
                    return result;
                }
                // A machine with no work center is never treated as a first machine.
                return false;
            }
            catch (Exception e)
            {
                // The message reads MachineInfo.Code. If machine itself is null, building this
                // message fails too.
                throw new BaseAlgorithmException(machine.MachineInfo.Code + " makinesinin bulunduğu istasyonun ilk istasyon olup olmadığının kontrolu sırasında hata", "IsFirstMachineOfWorkCenter", e);
            }
        }

        /// <summary>
        /// Makine listesindeki ilk makineyi döndürür
        /// </summary>
        /// <param name="MachineList"></param>
        /// <returns></returns>
        public static IMachine GetFirstMachine(this IMachineList MachineList)
        {
            try
            {
                // A null or empty list returns null instead of throwing.
                if (MachineList != null && MachineList.MachineCount > 0)
                {
                    return MachineList.GetMachine(0);
                }
                return null;
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Makine Listesinin İlk Makinesinin Bulunması Sırasında Hata", "GetFirstMachine", e);
            }
        }

        /// <summary>
        /// Operasyonun işin ilk operasyonu olup olmadığını döndürür
        /// </summary>
        /// <param name="JobOperation"></param>
        /// <returns></returns>
        public static bool IsFirstOperation(this IOperation JobOperation)
        {
            // Operations are numbered from 1 within their job, so index 1 marks the first
            // operation.
            return JobOperation.JobIndex == 1;
        }

        /// <summary>
        /// Verilen zamandan sonra en erken müsait olan makineyi bulur
        /// </summary>
        /// <param name="pMachineList"></param>
        /// <param name="pMinStartTime"></param>
        /// <returns></returns>
        public static IMachine GetFirstAvailableMachineAfterTime(this IMachineList pMachineList, DateTime pMinStartTime)
        {
            // Picks the machine whose next free slot after pMinStartTime starts earliest. Returns
            // null if no machine has such a slot.
            DateTime minStartTime = DateTime.MaxValue;
            IMachine result = null;
            for (int i = 0; i < pMachineList.MachineCount; i++)
            {
                IMachine machine = pMachineList.GetMachine(i);
                // Null machines and machines without an available-time list are skipped silently.
                if (machine != null)
                {
                    IAvailableTimeList availableTimes = machine.AvailableTimes;
                    if (availableTimes != null)
                    {
                        IAvailableTime nextAvailableTime = availableTimes.GetNextAvailableTimeAfterTime(pMinStartTime);
                        // The strict comparison keeps the earlier machine in the list when two
                        // slots start at the same moment.
                        if (nextAvailableTime != null && DateTime.Compare(nextAvailableTime.StartTime, minStartTime) == -1)
                        {
                            minStartTime = nextAvailableTime.StartTime;
                            result = machine;
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Makinenin kendi dışındaki makinayla ilişkili çalışma zamanını işaret eden nesne bulunuyor mu?
        /// </summary>
        /// <param name="list"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static bool HasUakContinuesJobScheduleInfo(this IJobScheduleInfoList pJobScheduleInfoList)
        {
            // True when GetUakContinuesJobScheduleInfo finds any record flagged both IsUAKRecord
            // and UakContinues.
            return pJobScheduleInfoList.GetUakContinuesJobScheduleInfo() != null;
        }

        /// <summary>
        /// Makinenin kendi dışındaki makinayla ilişkili çalışma zamanını işaret eden nesne bulunuyor mu?
        /// </summary>
        /// <param name="list"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static bool HasUakContinuesJobScheduleInfo(this IOperation pJobOperation)
        {
            // An operation without a schedule list is reported as having no such record.
            IJobScheduleInfoList jsiList = pJobOperation.ScheduleInfoList;
            if (jsiList != null)
            {
                return jsiList.HasUakContinuesJobScheduleInfo();
            }
            return false;
        }

        /// <summary>
        /// Belirlenen makinede UAK için oluşturulmuş sonraki makinaya ilişkin çalışma zamanı bilgisini işaret eden nesne var mı?
        /// </summary>
        /// <param name="pJobScheduleInfoList"></param>
        /// <param name="pMachineCode"></param>
        /// <returns></returns>
        public static bool HasUakContinuesJobScheduleInfoOnMachine(this IJobScheduleInfoList pJobScheduleInfoList, string pMachineCode)
        {
            // Delegates to the machine-filtered search. Any record on the given machine code with
            // both flags set makes this true.
            return pJobScheduleInfoList.GetUakContinuesJobScheduleInfoOnMachine(pMachineCode) != null;
        }

        /// <summary>
        /// Belirlenen operasyonun çalışma zamanı bilgilerinden UAK oluşturduğu için kendisine ait bilgilere rağmen  başka bir makinede sonraki operasyona ilişkin bilgiyi işaret eden nesne var mı?
        /// </summary>
        /// <param name="jsiList"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static bool HasUakContinuesJobScheduleInfoOnMachine(this IOperation pJobOperation, string pMachineCode)
        {
            // A missing schedule list yields false instead of an exception.
            IJobScheduleInfoList jsiList = pJobOperation.ScheduleInfoList;
            if (jsiList != null)
            {
                return jsiList.HasUakContinuesJobScheduleInfoOnMachine(pMachineCode);
            }
            return false;
        }

        /// <summary>
        /// Makinenin kendi dışındaki makinayla ilişkili çalışma zamanını işaret eden nesneyi döndürür
        /// </summary>
        /// <param name="list"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static IJobScheduleInfo GetUakContinuesJobScheduleInfo(this IJobScheduleInfoList pJobScheduleInfoList)
        {
            // Scanned from the end, so the record with the highest index that has both flags set
            // is returned. Null slots are skipped, unlike in the GetFirst/GetLast searches.
            for (int i = pJobScheduleInfoList.JobScheduleInfoCount - 1; i >= 0; i--)
            {
                IJobScheduleInfo jsi = pJobScheduleInfoList.GetScheduleInfo(i);
                if (jsi != null && jsi.IsUAKRecord && jsi.UakContinues)
                {
                    return jsi;
                }
            }
            return null;
        }

        /// <summary>
        /// Makinenin kendi dışındaki makinayla ilişkili çalışma zamanını işaret eden nesneyi döndürür
        /// </summary>
        /// <param name="list"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static IJobScheduleInfo GetUakContinuesJobScheduleInfo(this IOperation pJobOperation)
        {
            // Returns null when the operation has no schedule list.
            IJobScheduleInfoList jsiList = pJobOperation.ScheduleInfoList;
            if (jsiList != null)
            {
                return jsiList.GetUakContinuesJobScheduleInfo();
            }
            return null;
        }

        /// <summary>
        /// Belirlenen makinede UAK için oluşturulmuş sonraki makinaya ilişkin çalışma zamanı bilgisini işaret eden nesne döndürür
        /// </summary>
        /// <param name="list"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static IJobScheduleInfo GetUakContinuesJobScheduleInfoOnMachine(this IJobScheduleInfoList pJobScheduleInfoList, string pMachineCode)
        {
            // Same backward scan with an added exact MachineCode match. The first hit from the end
            // is returned.
            for (int i = pJobScheduleInfoList.JobScheduleInfoCount - 1; i >= 0; i--)
            {
                IJobScheduleInfo jsi = pJobScheduleInfoList.GetScheduleInfo(i);
                if (jsi != null && jsi.IsUAKRecord && jsi.UakContinues && jsi.MachineCode == pMachineCode)
                {
                    return jsi;
                }
            }
            return null;
        }

        /// <summary>
        /// Belirlenen operasyonun çalışma zamanı bilgilerinden UAK için oluşturulmuş sonraki makinaya ilişkin çalışma zamanı bilgisini işaret eden nesneyi döndürür
        /// </summary>
        /// <param name="jsiList"></param>
        /// <param name="machineCode"></param>
        /// <returns></returns>
        public static IJobScheduleInfo GetUakContinuesJobScheduleInfoOnMachine(this IOperation pJobOperation, string pMachineCode)
        {
            // Null when the operation has no schedule list, otherwise the list's own
            // machine-filtered search.
            IJobScheduleInfoList jsiList = pJobOperation.ScheduleInfoList;
            if (jsiList != null)
            {
                return jsiList.GetUakContinuesJobScheduleInfoOnMachine(pMachineCode);
            }
            return null;
        }

        /// <summary>
        /// Verilen operasyonu koddan makinayı alır
        /// </summary>
        /// <param name="pJobOperation"></param>
        /// <param name="pMachineCode"></param>
        /// <returns></returns>
        public static IMachine GetOperationMachine(this IOperation pJobOperation, string pMachineCode)
        {
            // Looks only in this operation's machine list. A null list returns null, and whether
            // GetMachineByCode returns null for an unknown code depends on the list.
            IMachineList MachineList = pJobOperation.MachineList;
            if (MachineList != null)
            {
                return MachineList.GetMachineByCode(pMachineCode);
            }
            return null;
        }

        /// <summary>
        /// Operasyonun ProdResourceSetList'indeki setlerden en az kaynak miktarı istenen setin numarasını verir.
        /// hiçbir set bulunamaz ise -1 döndürür.
        /// </summary>
        /// <param name="pOperation"></param>
        /// <returns></returns>
        public static int GetMinProdResourceRequirementProdResourceSetNo(this IOperation pOperation)
        {
            // Finds the smallest RequiredProdResourceCount of any single pair across all sets and
            // returns that pair's SetNo. Pairs are compared one by one, not summed per set.
            double minRequirementForSet = double.MaxValue;
            int setNo = -1;
            IProdResourceSetList prodResourceSetList = pOperation.ProdResourceSetList;
            // The loop reads ProdResourceSetList directly, so a null list raises
            // NullReferenceException here.
            for (int prodSetIndex = 0; prodSetIndex < prodResourceSetList.ProdResourceSetCount; prodSetIndex++)
            {
                IProdResourceSet prodResourceSet = prodResourceSetList.GetProdResourceSet(prodSetIndex);
                if (prodResourceSet != null)
                {
                    IProdResourcePairList prodResourcePairList = prodResourceSet.ProdResourcePairList;
                    if (prodResourcePairList != null)
                    {
                        for (int i = 0; i < prodResourcePairList.ProdResourcePairCount; i++)
                        {
                            IProdResourcePair prodResourcePair = prodResourcePairList.GetProdResourcePair(i);
                            // CompareValue uses the shared epsilon, so a pair replaces the current
                            // minimum only if it is smaller by at least 1e-6. Ties keep the set
                            // found first.
                            if (Utils.CompareValue(minRequirementForSet, prodResourcePair.RequiredProdResourceCount) == 1)
                            {
                                minRequirementForSet = prodResourcePair.RequiredProdResourceCount;
                                setNo = prodResourceSet.SetNo;
                            }
                        }
                    }
                }
            }
            // Stays −1 when no set contains any pair.
            return setNo;
        }
        
    }

}
