using System;
using System.Collections.Generic;
using ScheduleDataModel;
using System.Linq;
using Netsis.Schedule;

#region OperationProdResourceMachine Class
namespace BaseAlgorithm
{
    /// <summary>
    /// Operasyon, üretim kaynakları veri listelerinden ve makine bilgisinden oluşan veri kümesi.
    /// Bu sınıf, makine ve kaynakların gerekli zaman aralığını bulurken kullanılıyor
    /// </summary>
    public partial class OperationProdResourceMachineInfo
    {
        #region FindIntersectAvailableTimesOfRuntime
        /// <summary>
        /// Makine ile üretim kaynaklarının ortak olarak uygun oldukları zaman aralıklarından, verilen zaman aralığını karşılayacak ortak zaman aralığının bul
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Aranan zaman aralığı(Milisaniye)</param>
        /// <param name="BaseTime">Geriye dönüş olarak bulunan ortak zaman aralıklarının bağlı olduğu makine ve kaynakların ortak uygunluk tarihi</param>
        /// <param name="forFirstTimeFlag">Örneğin kesilmeyecek işlerde hiçbir yerde geriye kadar bu zaman verilmez</param>
        /// <param name="InteminglingFlag">Geriye dönüş olarak arakarıştırma işaretleme kullanılır; arakarıştırma yapılmışsa true</param>
        /// <param name="ScheduleInfoType">Bu zamanlar açık uçlu hesaplanıyorsa ScheduleInfoType.sitCalculate,ya da çizelgeleme zamanlarıysa ScheduleInfoType.sitSchedule</param>
        /// <returns>Makine ve kaynakların ortak uygun olduğu zaman aralıkları</returns>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntime(double RunTimeAsMilliSecond, Double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType, bool forFirstPartOfContinuousFlag = false)
        {
            // A run time of zero or less is rejected here. The type-specific methods below rely on
            // at least one window being found.
            if (RunTimeAsMilliSecond > 0)
            {
                try
                {
                    Utility.ProfilerStart("FindIntersectAvailableTimesOfRuntime");
                    // Unknown machine types are handled as single processor machines.
                    // forFirstPartOfContinuousFlag reaches only the continuous oven and assembly
                    // line path.
                    switch (MachineItem.Machine.Type)
                    {
                        case TMachineType.mtSubcontractor:
                            return FindIntersectAvailableTimesOfRuntimeForSubContractor(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                        case TMachineType.mtContinuousOven://Ya da assembly line, yöntem aynı e.g:boya
                        case TMachineType.mtAssemblyLine:
                            return FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType, forFirstPartOfContinuousFlag);
                        case TMachineType.mtMultipleProcessor:
                            return FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                        case TMachineType.mtOven:
                            return FindIntersectAvailableTimesOfRuntimeForOvenMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                        case TMachineType.mtSingleProcessor:
                            return FindIntersectAvailableTimesOfRuntimeForSingleMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                        case TMachineType.mtManuelAssembly:
                            return FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                        case TMachineType.mtBoiler:
                            return FindIntersectAvailableTimesOfRuntimeForBoilerMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                        default:
                            return FindIntersectAvailableTimesOfRuntimeForSingleMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                    }
                }
                catch (Exception ex)
                {
                    // Every failure, including BaseAlgorithmException from below, is wrapped with
                    // the run time in the message.
                    throw new BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için makine ve kaynaklarında uygun zaman bulma işlemi sırasında hata", "FindIntersectAvailableTimesOfRuntime", ex);
                }
                finally
                {
                    Utility.ProfilerStop("FindIntersectAvailableTimesOfRuntime");
                }
            }
            else
            {
                throw new BaseAlgorithmException("Makine ve kaynaklarında uygun zaman bulunmak istenen işlemin süresi 0 dır", "FindIntersectAvailableTimesOfRuntime");
            }
        }
        #endregion

        #region FindIntersectAvailableTimesOfRuntimeForSingleMachine
        /// <summary>
        /// Makine ile üretim kaynaklarının ortak olarak uygun oldukları zaman aralıklarından, verilen zaman aralığını karşılayacak ortak zaman aralığını bul
        /// Tek işlemli makine
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Aranan zaman aralığı(Milisaniye)</param>
        /// <param name="BaseTime">Geriye dönüş olarak bulunan ortak zaman aralıklarının bağlı olduğu makine ve kaynakların ortak uygunluk tarihi</param>
        /// <param name="forFirstTimeFlag">Örneğin kesilmeyecek işlerde hiçbir yerde geriye kadar bu zaman verilmez</param>
        /// <param name="InteminglingFlag">Geriye dönüş olarak arakarıştırma işaretleme kullanılır; arakarıştırma yapılmışsa true</param>
        /// <param name="ScheduleInfoType">Bu zamanlar açık uçlu hesaplanıyorsa ScheduleInfoType.sitCalculate,ya da çizelgeleme zamanlarıysa ScheduleInfoType.sitSchedule</param>
        /// <returns>Makine ve kaynakların ortak uygun olduğu zaman aralıkları</returns>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForSingleMachine(double RunTimeAsMilliSecond, Double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                Utility.ProfilerStart("FindIntersectAvailableTimesOfRuntimeForSingleMachine");
                List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
                double addedTime = 0;
                DateTime CurTime = BaseTime;
                while (addedTime < RunTimeAsMilliSecond)
                {
                    AvailableTimeClass avtItem = IntersectAvailableTimeOfMachineAndProdResources(CurTime, ScheduleInfoType);
                    if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                    {
                        if (retVal.Count > 0)
                        {
                            // CurTime is passed by ref. On a conflict it is moved to where the
                            // blocking job or resource shortage ends, and the next search starts
                            // from there.
                            if (AnyScheduledJobBeetwenDatetimes(retVal.Last().EndTime, avtItem.EndTime, ref CurTime))
                            {
                                // For work that must not be split, the whole search restarts from
                                // the new CurTime. BaseTime is moved too, so the caller sees the
                                // start that was finally used.
                                if (forFirstTimeFlag)//Kesilmeyecek işler için
                                {
                                    BaseTime = CurTime;
                                    retVal.Clear();
                                    addedTime = 0;
                                    continue;//While döngüsüne geri dön.
                                }
                                else
                                {
                                    // For splittable work, the windows gathered so far are
                                    // returned as they are, and InteminglingFlag tells the caller
                                    // another job lies in between. Quantities are not set on this
                                    // path.
                                    InteminglingFlag = true;
                                    return retVal;
                                }
                            }
                            else
                            {
                                addedTime += avtItem.TotalMilliSeconds;
                                retVal.Add(avtItem);
                                CurTime = avtItem.EndTime;
                            }
                        }
                        else
                        {
                            // Only the first window is checked with IsItInScheduledJob, which also
                            // catches a job that started before the window and is still running.
                            // On a conflict the returned list is empty and BaseTime is moved past
                            // the conflict.
                            if (IsItInScheduledJob(avtItem.StartTime, avtItem.EndTime, ref BaseTime))
                            {
                                InteminglingFlag = true;
                                return retVal;
                            }
                            else
                            {
                                addedTime += avtItem.TotalMilliSeconds;
                                retVal.Add(avtItem);
                                CurTime = avtItem.EndTime;
                            }
                        }
                    }
                    else
                    {
                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");
                    }
                }
                if (retVal.Count > 0)
                {
                    AvailableTimeClass avaRetValItem = retVal.Last();
                    // The windows together overshoot the run time, so the last one is shortened by
                    // the excess. Example: run time 5 h, windows of 3 h and 4 h give 7 h; the last
                    // window is cut back by 2 h and keeps 2 h.
                    avaRetValItem.EndTime = avaRetValItem.EndTime.AddMilliseconds((-1) * (addedTime - RunTimeAsMilliSecond));
                    // The whole span is checked again after the trim. BaseTime is moved on a
                    // conflict, and quantities are not set.
                    if (AnyScheduledJobBeetwenDatetimes(retVal.First().StartTime, retVal.Last().EndTime, ref BaseTime))
                    {
                        InteminglingFlag = true;
                        return retVal;
                    }

                    // Quantities are spread only after the final end is fixed, since they depend
                    // on the trimmed lengths.
                    Utility.setAvailableTimesQuantities(retVal, RunTimeAsMilliSecond, Quantity);
                    return retVal;
                }
                else
                {
                    // Reached only when the loop never ran, that is a run time of zero or less.
                    throw new BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");
                }
            }
            finally
            {
                Utility.ProfilerStop("FindIntersectAvailableTimesOfRuntimeForSingleMachine");
            }
        }


        /// <summary>
        /// True when the machine or a required resource is taken somewhere in [pStartTime,
        /// pEndTime]. BaseTime is then moved to where the search should resume. This method only
        /// looks at the first operation after pStartTime.
        /// </summary>
        private bool AnyScheduledJobBeetwenDatetimes(DateTime pStartTime, DateTime pEndTime, ref DateTime BaseTime)
        {

            try
            {
                Utility.ProfilerStart("AnyScheduledJobBeetwenDatetimes");
                bool retVal = false;
                IOperation OprAfterCurrTime = this.AvailableMachine.SampleMachine.OperationAfterTime(pStartTime);
                if (OprAfterCurrTime != null)
                {
                    IJobScheduleInfo LastJSInfoOnMachine = Utils.GetLastScheduleInfoOnMachine(OprAfterCurrTime.ScheduleInfoList, this.AvailableMachine.SampleMachine.Code, true);
                    if (LastJSInfoOnMachine != null)
                    {
                        // The operation after pStartTime lies inside the span when its last entry
                        // on this machine ends before pEndTime. BaseTime jumps to that end.
                        if (LastJSInfoOnMachine.EndDateForAvailability < pEndTime)
                        {
                            //Bu zaman aralığında çizelgelenmiş başka bir job var
                            //Bu yüzden geçerli gönderilen zaman aralığını kullanamayız
                            retVal = true;
                            BaseTime = LastJSInfoOnMachine.EndDateForAvailability;
                            return retVal;
                        }
                    }
                }

                if (ProdResourceItems != null)
                    foreach (ProdResourceClass prItem in ProdResourceItems)
                    {
                        // The resource loop does not stop at the first shortage. When several
                        // resources fall short, the last one in ProdResourceItems sets BaseTime.
                        if (prItem.ProdResource.HowManyAvailableBetween(pStartTime, pEndTime) < prItem.RequiredProdResourceCount)
                        {
                            //Bu zaman aralığında çizelgelenmiş başka bir job ya da çalışmaz zaman var
                            //Bu yüzden geçerli gönderilen zaman aralığını kullanamayız
                            IAvailableTimeList ProdResourceAvailableTimesForQuantity = prItem.ProdResource.AvailableTimesForQuantity(prItem.RequiredProdResourceCount);
                            if (ProdResourceAvailableTimesForQuantity != null)
                            {
                                // Only a slot with the required count counts as availability. If
                                // there is no slot list or no later slot, an exception is thrown
                                // rather than returning false.
                                IAvailableTime ProdResourceAvailableTime = ProdResourceAvailableTimesForQuantity.GetNextAvailableTimeAfterTime(pStartTime);
                                if (ProdResourceAvailableTime != null)
                                {
                                    retVal = true;
                                    BaseTime = ProdResourceAvailableTime.StartTime;
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pStartTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "AnyScheduledJobBeetwenDatetimes");
                            }
                        }
                    }
                return retVal;
            }
            finally
            {
                Utility.ProfilerStop("AnyScheduledJobBeetwenDatetimes");
            }


        }

        /// <summary>
        /// Like AnyScheduledJobBeetwenDatetimes, but it also looks at the operation before
        /// pEndTime, so a job that started before the window and runs into it is caught.
        /// </summary>
        private bool IsItInScheduledJob(DateTime pStartTime, DateTime pEndTime, ref DateTime BaseTime)
        {
            try
            {

                Utility.ProfilerStart("IsItInScheduledJob");
                bool retVal = false;
                IOperation OprBeforeTime = null;
                IOperation OprAfterCurrTime = null;
                OprAfterCurrTime = this.AvailableMachine.SampleMachine.OperationAfterTime(pStartTime);
                if (OprAfterCurrTime != null)
                {
                    IJobScheduleInfoList JSIBasedMachineList = OprAfterCurrTime.GetMachineBasedScheduleInfoList(this.AvailableMachine.SampleMachine.Code);
                    if (JSIBasedMachineList != null)
                    {
                        IJobScheduleInfo FirstJSInfoOnMachine = Utils.GetFirstScheduleInfoOnMachine(JSIBasedMachineList, this.AvailableMachine.SampleMachine.Code, true);
                        if (FirstJSInfoOnMachine != null)
                            if (FirstJSInfoOnMachine.StartDateForAvailability <= pEndTime)
                            {
                                retVal = true;
                                //Aralık olamasın diye günün erken saatlerine oynayan elemanlarda bir sorun olmadığı için FirstJSInfoOnMachine 'sınıl Last'e çektim
                                IJobScheduleInfo LastJSInfoOnMachine = Utils.GetLastScheduleInfoOnMachine(OprAfterCurrTime.ScheduleInfoList, this.AvailableMachine.SampleMachine.Code, true);
                                if (LastJSInfoOnMachine != null)
                                {
                                    BaseTime = LastJSInfoOnMachine.EndDateForAvailability;
                                }
                                else//GetLastScheduleInfoOnMachine null dönmesi imkansız gibi ama bunun için aşşağıdaki else durumu eklendi
                                {
                                    BaseTime = OprAfterCurrTime.CompletionTime;
                                }
                                return retVal;
                            }
                    }
                }

                OprBeforeTime = this.AvailableMachine.SampleMachine.OperationBeforeTime(pEndTime);
                if (OprBeforeTime != null)
                {
                    IJobScheduleInfoList JSIBasedMachineList = null;
                    JSIBasedMachineList = OprBeforeTime.GetMachineBasedScheduleInfoList(this.AvailableMachine.SampleMachine.Code);
                    if (JSIBasedMachineList != null)
                    {
                        IJobScheduleInfo LastJSInfoOnMachine = Utils.GetLastScheduleInfoOnMachine(JSIBasedMachineList, this.AvailableMachine.SampleMachine.Code, true);
                        // A job before the window that ends after pStartTime overlaps its start.
                        if (LastJSInfoOnMachine.EndDateForAvailability > pStartTime)
                        {
                            {
                                retVal = true;
                                BaseTime = LastJSInfoOnMachine.EndDateForAvailability;
                                return retVal;
                            }
                        }
                    }
                }

                if (ProdResourceItems != null)
                {
                    foreach (ProdResourceClass prItem in ProdResourceItems)
                    {
                        if (prItem.ProdResource.HowManyAvailableBetween(pStartTime, pEndTime) < prItem.RequiredProdResourceCount)
                        {
                            IAvailableTimeList ProdResourceAvailableTimesForQuantity = prItem.ProdResource.AvailableTimesForQuantity(prItem.RequiredProdResourceCount);
                            if (ProdResourceAvailableTimesForQuantity != null)
                            {
                                IAvailableTime ProdResourceAvailableTime = ProdResourceAvailableTimesForQuantity.GetNextAvailableTimeAfterTime(pStartTime);
                                if (ProdResourceAvailableTime != null)
                                {
                                    // Steps forward until a resource slot ends at or after
                                    // pEndTime. BaseTime becomes that slot's start. Running out of
                                    // slots throws.
                                    while (DateTime.Compare(ProdResourceAvailableTime.EndTime, pEndTime) == -1)
                                    {
                                        DateTime previousEndTime = ProdResourceAvailableTime.EndTime;
                                        ProdResourceAvailableTime = ProdResourceAvailableTimesForQuantity.GetNextAvailableTimeAfterTime(previousEndTime);
                                        if (ProdResourceAvailableTime == null)
                                        {
                                            throw new BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + previousEndTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                                        }
                                    } //while döngüsüne gerek kalmamalı normalde ama teyit için bıraktım

                                    retVal = true;
                                    BaseTime = ProdResourceAvailableTime.StartTime;
                                }
                                else
                                {
                                    throw new BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağı için " + pStartTime.ToString() + " tarihinden sonraki uygunluk zamanının bulunması işleminde hata", "IsItInScheduledJob");
                                }
                            }
                            else
                            {
                                throw new BaseAlgorithmException(prItem.ProdResource.ProductionResourceInfo.Name + " kaynağının uygunluk zamanlarının oluşturulması işleminde hata", "IsItInScheduledJob");
                            }
                        }
                    }
                }
                return retVal;
            }
            finally
            {
                Utility.ProfilerStop("IsItInScheduledJob");
            }
        }
        #endregion

        #region FindIntersectAvailableTimesOfRuntimeForSubContractor
        /// <summary>
        /// Makine ile üretim kaynaklarının ortak olarak uygun oldukları zaman aralıklarından, verilen zaman aralığını karşılayacak ortak zaman aralığını bul
        /// Fasoncu makinesi için
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Aranan zaman aralığı(Milisaniye)</param>
        /// <param name="BaseTime">Geriye dönüş olarak bulunan ortak zaman aralıklarının bağlı olduğu makine ve kaynakların ortak uygunluk tarihi</param>
        /// <param name="forFirstTimeFlag">Örneğin kesilmeyecek işlerde hiçbir yerde geriye kadar bu zaman verilmez</param>
        /// <param name="InteminglingFlag">Geriye dönüş olarak arakarıştırma işaretleme kullanılır; arakarıştırma yapılmışsa true</param>
        /// <param name="ScheduleInfoType">Bu zamanlar açık uçlu hesaplanıyorsa ScheduleInfoType.sitCalculate,ya da çizelgeleme zamanlarıysa ScheduleInfoType.sitSchedule</param>
        /// <returns>Makine ve kaynakların ortak uygun olduğu zaman aralıkları</returns>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForSubContractor(double RunTimeAsMilliSecond, Double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            // No check against other scheduled jobs is made here. BaseTime, forFirstTimeFlag and
            // InteminglingFlag are neither read for conflicts nor changed.
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double addedTime = 0;
            DateTime CurTime = BaseTime;
            while (addedTime < RunTimeAsMilliSecond)
            {
                AvailableTimeClass avtItem = IntersectAvailableTimeOfMachineAndProdResources(CurTime, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    if (retVal.Count > 0)
                    {
                        addedTime += avtItem.TotalMilliSeconds;
                        retVal.Add(avtItem);
                        CurTime = avtItem.EndTime;
                    }
                    else
                    {
                        addedTime += avtItem.TotalMilliSeconds;
                        retVal.Add(avtItem);
                        CurTime = avtItem.EndTime;
                    }
                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSubContractor");
                }
            }
            if (retVal.Count > 0)
            {
                // Shortens the last window by the overshoot, as for single machines.
                retVal.Last().EndTime = retVal.Last().EndTime.AddMilliseconds((-1) * (addedTime - RunTimeAsMilliSecond));
                Utility.setAvailableTimesQuantities(retVal, RunTimeAsMilliSecond, Quantity);
                return retVal;
            }
            else
            {
                throw new BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSubContractor");
            }
        }
        #endregion

        #region FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine
        /// <summary>
        /// Makine ile üretim kaynaklarının ortak olarak uygun oldukları zaman aralıklarından, verilen zaman aralığını karşılayacak ortak zaman aralığını bul
        /// Devam eden fırın makinesi için
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Aranan zaman aralığı(Milisaniye)</param>
        /// <param name="BaseTime">Geriye dönüş olarak bulunan ortak zaman aralıklarının bağlı olduğu makine ve kaynakların ortak uygunluk tarihi</param>
        /// <param name="forFirstTimeFlag">Örneğin kesilmeyecek işlerde hiçbir yerde geriye kadar bu zaman verilmez</param>
        /// <param name="InteminglingFlag">Geriye dönüş olarak arakarıştırma işaretleme kullanılır; arakarıştırma yapılmışsa true</param>
        /// <param name="ScheduleInfoType">Bu zamanlar açık uçlu hesaplanıyorsa ScheduleInfoType.sitCalculate,ya da çizelgeleme zamanlarıysa ScheduleInfoType.sitSchedule</param>
        /// <returns>Makine ve kaynakların ortak uygun olduğu zaman aralıkları</returns>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine(double RunTimeAsMilliSecond, Double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType, bool forFirstPartOfContinuousFlag)
        {
            // Windows are only collected and trimmed here, with no check for scheduled jobs.
            // Quantities come from the two-part run time below.
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double addedTime = 0;
            DateTime CurTime = BaseTime;
            while (addedTime < RunTimeAsMilliSecond)
            {
                AvailableTimeClass avtItem = IntersectAvailableTimeOfMachineAndProdResources(CurTime, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    addedTime += avtItem.TotalMilliSeconds;
                    retVal.Add(avtItem);
                    CurTime = avtItem.EndTime;
                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine");
                }
            }
            if (retVal.Count > 0)
            {
                AvailableTimeClass avaRetValItem = retVal.Last();
                avaRetValItem.EndTime = avaRetValItem.EndTime.AddMilliseconds((-1) * (addedTime - RunTimeAsMilliSecond));

                double QuantityRunTimeAsMilliSeconds = 0;
                QuantityRunTimeAsMilliSeconds = Utils.GetJobOperationRunTimeOfSecondpartofCountinouosMachineForQuantityAsMilliSeconds(this.Job.JobItem, this.Operation, MachineItem.Machine, Quantity, forFirstPartOfContinuousFlag);
                // Run time left after the part that depends on quantity. It is handed out over the
                // sitCalculate windows in order.
                double RunTimeAsMilliSecondySecondpartofCountinouosMachine = RunTimeAsMilliSecond - QuantityRunTimeAsMilliSeconds;
                double RunTimeAsQuantitiMilliSecondy = RunTimeAsMilliSecondySecondpartofCountinouosMachine;
                //Bu makinede geçerli parça adeti var (Yukarda hesaplanıyor)
                //Hesap:Quantity ve Quatity parçaları boyanmak için geçirilecek süre milisaniye cinsinden kontrolü yapılır.
                foreach (AvailableTimeClass availableTimeItem in retVal)
                {
                    if (availableTimeItem.ScheduleInfoType == TScheduleInfoType.sitCalculate)
                    {
                        // The value for a quantity of 1 in the machine's production unit.
                        double QuantityPerAvailableTime = Utils.GetQuantityAsMachineProductionQuantityUnit(this.Job.Product, this.MachineItem.Machine, 1);
                        availableTimeItem.SetQuantity2(QuantityRunTimeAsMilliSeconds, RunTimeAsMilliSecondySecondpartofCountinouosMachine, Quantity, forFirstPartOfContinuousFlag, RunTimeAsQuantitiMilliSecondy, QuantityPerAvailableTime);
                        // Each window uses up its length from the remaining time, never going
                        // below zero. Example: 6 h remaining with windows of 4 h and 6 h; the
                        // first window sees 6 h, the second 2 h.
                        RunTimeAsQuantitiMilliSecondy = Math.Max(0, RunTimeAsQuantitiMilliSecondy - availableTimeItem.TotalMilliSeconds);
                    }
                    else
                    {
                        // Windows that are not sitCalculate always get zero quantity.
                        availableTimeItem.Quantity = 0;
                    }
                }
                return retVal;
            }
            else
            {
                throw new BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine");
            }
        }
        #endregion

        #region FindIntersectAvailableTimesOfRuntimeForOvenMachine
        /// <summary>
        /// Makine ile üretim kaynaklarının ortak olarak uygun oldukları zaman aralıklarından, verilen zaman aralığını karşılayacak ortak zaman aralığını bul
        /// Fırın makinesi için
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Aranan zaman aralığı(Milisaniye)</param>
        /// <param name="BaseTime">Geriye dönüş olarak bulunan ortak zaman aralıklarının bağlı olduğu makine ve kaynakların ortak uygunluk tarihi</param>
        /// <param name="forFirstTimeFlag">Örneğin kesilmeyecek işlerde hiçbir yerde geriye kadar bu zaman verilmez</param>
        /// <param name="InteminglingFlag">Geriye dönüş olarak arakarıştırma işaretleme kullanılır; arakarıştırma yapılmışsa true</param>
        /// <param name="ScheduleInfoType">Bu zamanlar açık uçlu hesaplanıyorsa ScheduleInfoType.sitCalculate,ya da çizelgeleme zamanlarıysa ScheduleInfoType.sitSchedule</param>
        /// <returns>Makine ve kaynakların ortak uygun olduğu zaman aralıkları</returns>
        private List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForOvenMachine(double RunTimeAsMilliSecond, Double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double addedTime = 0;
            DateTime CurTime = BaseTime;
            double machineProductionQuantity = Utils.ConvertQuUnitToQuUnit1(this.Job.Product, MachineItem.Machine.ProductionQuantity, MachineItem.Machine.ProductionQuantityUnit);//Fırında kaç adet x ürünü taşınıyor
            // The requested quantity as a share of one load, which may exceed 100. Example:
            // capacity 200, quantity 500 gives 250, so loads are taken until their window
            // percentages sum past 250. The capacity is the divisor and must not be zero.
            double percentageOfQuantity = 100 * Quantity / machineProductionQuantity;//Fırına girecek parça adedinin yüzdelik karşılığı(Operasyon sayfasına girilen miktar)
            double totalPercentage = 0;
            double QuantityN = Quantity;
            double LeftQuantity = Quantity;
            // Each pass is one load (batch). Each load must cover the full run time on its own;
            // addedTime is reset per load.
            while (Utils.CompareValue(totalPercentage, percentageOfQuantity) < 0)
            {
                addedTime = 0;

                AvailableTimeClass avtItem = IntersectAvailableTimeOfMachineAndProdResources(CurTime, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    addedTime += avtItem.TotalMilliSeconds;
                    totalPercentage += avtItem.Percentage;
                    retVal.Add(avtItem);
                    if (Utils.CompareValue(totalPercentage, percentageOfQuantity) == -1)
                    {
                        // While the summed percentage is still below or at the target, a load
                        // carries its window's share of capacity. Example with capacity 200,
                        // target 250 and windows of 100 each: loads 1 and 2 carry 200 each, total
                        // 200. Load 3 takes the else branch and carries the remaining 100.
                        QuantityN = machineProductionQuantity * avtItem.Percentage / 100;
                    }
                    else if (Utils.CompareValue(totalPercentage, percentageOfQuantity) == 0)
                    {
                        QuantityN = machineProductionQuantity * avtItem.Percentage / 100;
                    }
                    else
                    {
                        // The summed percentage passed the target, so this load takes whatever is
                        // left, never a full share.
                        QuantityN = LeftQuantity;
                    }
                    avtItem.Quantity = QuantityN;
                    // Each window is recorded at once as sitSchedule, with no resources and no
                    // linked operations, whatever ScheduleInfoType was passed. The last window's
                    // entry is replaced after the trim below.
                    this.AddNewScheduleInfo(this.Operation, this.MachineItem.Machine.Code, new List<ProdResourceClass>(), avtItem.StartTime, avtItem.EndTime, QuantityN, TScheduleInfoType.sitSchedule, new List<IOperation>());

                    while (addedTime < RunTimeAsMilliSecond)
                    {
                        // Continuation windows chain from the previous window's end, not from
                        // CurTime. They are marked as continued and carry the same load quantity.
                        avtItem = IntersectAvailableTimeOfMachineAndProdResources(avtItem.EndTime, ScheduleInfoType);
                        if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                        {
                            addedTime += avtItem.TotalMilliSeconds;
                            retVal.Add(avtItem);
                            avtItem.Quantity = QuantityN;
                            avtItem.ContinuedJobScheduleInfo = true;
                            this.AddNewScheduleInfo(this.Operation, this.MachineItem.Machine.Code, new List<ProdResourceClass>(), avtItem.StartTime, avtItem.EndTime, QuantityN, TScheduleInfoType.sitSchedule, new List<IOperation>());
                        }
                        else
                        {
                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");
                        }
                    }
                    //Bu concatlamış zamanlar
                    //Miktar(itemde Quantity) devam alanlar için ayrı yazılıyordu ama barkod okuma olduğu için alanın adedi vardı  

                    //Concatlanmış zamanlar
                    AvailableTimeClass ConcatavtItem = new AvailableTimeClass(avtItem.StartTime, avtItem.EndTime, avtItem.ScheduleInfoType, avtItem.UsingProcessorCount);
                    AvailableTimeClass avaRetValItem = retVal.Last();
                    avaRetValItem.EndTime = avaRetValItem.EndTime.AddMilliseconds((-1) * (addedTime - RunTimeAsMilliSecond));

                    // ConcatavtItem was copied from the last window before the trim above, so it
                    // still holds the bounds the entry was recorded with. Matching on the trimmed
                    // bounds would find nothing, and the untrimmed entry would stay next to the
                    // one added below.
                    this.RemoveLastAddedScheduleInfo(this.Operation.ScheduleInfoList, ConcatavtItem);
                    this.AddNewScheduleInfo(this.Operation, this.MachineItem.Machine.Code, new List<ProdResourceClass>(), avaRetValItem.StartTime, avaRetValItem.EndTime, QuantityN, TScheduleInfoType.sitSchedule, new List<IOperation>());
                    LeftQuantity -= QuantityN;
                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");
                }
            }//while döngüsü sonu

            return retVal;
        }
        #endregion

        #region RemoveLastAddedScheduleInfo
        /// <summary>
        /// Çizelge bilgi listesinden, makineye ait ve verilen zaman aralığıyla aynı olan son eklenmiş çizelge bilgisini kaldır
        /// </summary>
        /// <param name="iJobScheduleInfoList">Çizelge bilgi listesi</param>
        /// <param name="avtItem">Kaldırılacak çizelge bilgisinin zaman aralığı</param>
        private void RemoveLastAddedScheduleInfo(IJobScheduleInfoList iJobScheduleInfoList, AvailableTimeClass avtItem)
        {
            try
            {
                // Scans from the newest entry backwards and removes at most one entry. It must be
                // on this machine with exactly the same start and end; if nothing matches, nothing
                // is removed.
                for (int i = iJobScheduleInfoList.JobScheduleInfoCount - 1; i >= 0; i--)
                {
                    IJobScheduleInfo currSchedInfo = iJobScheduleInfoList.GetScheduleInfo(i);
                    if (currSchedInfo.MachineCode == this.MachineItem.Machine.Code &&
                        DateTime.Compare(currSchedInfo.StartDate, avtItem.StartTime) == 0 &&
                        DateTime.Compare(currSchedInfo.EndDate, avtItem.EndTime) == 0)
                    {
                        //Sonuncuyu kaldıryoruz
                        iJobScheduleInfoList.RemoveScheduleInfoAt(i);
                        break;
                    }
                }
            }
            catch (Exception expt)
            {
                // Wraps any failure during removal.
                throw new BaseAlgorithmException("Çizelgelenmiş iş parçacığının kaldırılması sırasında hata", "RemoveLastAddedScheduleInfo", expt);
            }
        }
        #endregion

        #region FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine
        /// <summary>
        /// Makine ile üretim kaynaklarının ortak olarak uygun oldukları zaman aralıklarından, verilen zaman aralığını karşılayacak ortak zaman aralığını bul
        /// Çoklu işlemli makine için
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Aranan zaman aralığı(Milisaniye)</param>
        /// <param name="BaseTime">Geriye dönüş olarak bulunan ortak zaman aralıklarının bağlı olduğu makine ve kaynakların ortak uygunluk tarihi</param>
        /// <param name="forFirstTimeFlag">Örneğin kesilmeyecek işlerde hiçbir yerde geriye kadar bu zaman verilmez</param>
        /// <param name="InteminglingFlag">Geriye dönüş olarak arakarıştırma işaretleme kullanılır; arakarıştırma yapılmışsa true</param>
        /// <param name="ScheduleInfoType">Bu zamanlar açık uçlu hesaplanıyorsa ScheduleInfoType.sitCalculate,ya da çizelgeleme zamanlarıysa ScheduleInfoType.sitSchedule</param>
        /// <returns>Makine ve kaynakların ortak uygun olduğu zaman aralıkları</returns>
        private List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine(double RunTimeAsMilliSecond, Double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double addedTime = 0;
            DateTime CurTime = BaseTime;
            // Same collect-and-trim pattern as the subcontractor path. Other scheduled jobs are
            // not checked and the flags are left unchanged.
            while (addedTime < RunTimeAsMilliSecond)
            {
                AvailableTimeClass avtItem = IntersectAvailableTimeOfMachineAndProdResources(CurTime, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    addedTime += avtItem.TotalMilliSeconds;
                    retVal.Add(avtItem);
                    CurTime = avtItem.EndTime;
                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForOvenMachine");
                }
            }
            if (retVal.Count > 0)
            {
                AvailableTimeClass avaRetValItem = retVal.Last();
                avaRetValItem.EndTime = avaRetValItem.EndTime.AddMilliseconds((-1) * (addedTime - RunTimeAsMilliSecond));
                Utility.setAvailableTimesQuantities(retVal, RunTimeAsMilliSecond, Quantity);
                return retVal;
            }
            else
            {
                throw new BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine");
            }
        }
        #endregion

        #region FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine
        /// <summary>
        /// Makine ile üretim kaynaklarının ortak olarak uygun oldukları zaman aralıklarından, verilen zaman aralığını karşılayacak ortak zaman aralığını bul
        /// El montaj makinesi için
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Aranan zaman aralığı(Milisaniye)</param>
        /// <param name="BaseTime">Geriye dönüş olarak bulunan ortak zaman aralıklarının bağlı olduğu makine ve kaynakların ortak uygunluk tarihi</param>
        /// <param name="forFirstTimeFlag">Örneğin kesilmeyecek işlerde hiçbir yerde geriye kadar bu zaman verilmez</param>
        /// <param name="InteminglingFlag">Geriye dönüş olarak arakarıştırma işaretleme kullanılır; arakarıştırma yapılmışsa true</param>
        /// <param name="ScheduleInfoType">Bu zamanlar açık uçlu hesaplanıyorsa ScheduleInfoType.sitCalculate,ya da çizelgeleme zamanlarıysa ScheduleInfoType.sitSchedule</param>
        /// <returns>Makine ve kaynakların ortak uygun olduğu zaman aralıkları</returns>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine(double RunTimeAsMilliSecond, Double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            // Same collect-and-trim pattern. Other scheduled jobs are not checked and the flags
            // are left unchanged.
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double addedTime = 0;
            DateTime CurTime = BaseTime;
            while (addedTime < RunTimeAsMilliSecond)
            {
                AvailableTimeClass avtItem = IntersectAvailableTimeOfMachineAndProdResources(CurTime, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    addedTime += avtItem.TotalMilliSeconds;
                    retVal.Add(avtItem);
                    CurTime = avtItem.EndTime;
                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine");
                }
            }
            if (retVal.Count > 0)
            {
                AvailableTimeClass avaRetValItem = retVal.Last();
                avaRetValItem.EndTime = avaRetValItem.EndTime.AddMilliseconds((-1) * (addedTime - RunTimeAsMilliSecond));
                Utility.setAvailableTimesQuantities(retVal, RunTimeAsMilliSecond, Quantity);
                return retVal;
            }
            else
            {
                throw new BaseAlgorithmException(RunTimeAsMilliSecond.ToString() + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine");
            }
        }
        #endregion

        #region FindIntersectAvailableTimesOfRuntimeForBoilerMachine
        /// <summary>
        /// Makine ile üretim kaynaklarının ortak olarak uygun oldukları zaman aralıklarından, verilen zaman aralığını karşılayacak ortak zaman aralığını bul
        /// Kazan makinesi için
        /// </summary>
        /// <param name="RunTimeAsMilliSecond">Aranan zaman aralığı(Milisaniye)</param>
        /// <param name="BaseTime">Geriye dönüş olarak bulunan ortak zaman aralıklarının bağlı olduğu makine ve kaynakların ortak uygunluk tarihi</param>
        /// <param name="forFirstTimeFlag">Örneğin kesilmeyecek işlerde hiçbir yerde geriye kadar bu zaman verilmez</param>
        /// <param name="InteminglingFlag">Geriye dönüş olarak arakarıştırma işaretleme kullanılır; arakarıştırma yapılmışsa true</param>
        /// <param name="ScheduleInfoType">Bu zamanlar açık uçlu hesaplanıyorsa ScheduleInfoType.sitCalculate,ya da çizelgeleme zamanlarıysa ScheduleInfoType.sitSchedule</param>
        /// <returns>Makine ve kaynakların ortak uygun olduğu zaman aralıkları</returns>
        private List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForBoilerMachine(double RunTimeAsMilliSecond, Double Quantity, ref DateTime BaseTime, bool forFirstTimeFlag, ref bool InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> retVal = new List<AvailableTimeClass>();
            double addedTime = 0;
            DateTime CurTime = BaseTime;
            // Machine capacity converted to the product's base unit, so it can be compared with
            // Quantity.
            double machineProductionQuantity = Utils.ConvertQuUnitToQuUnit1(this.Job.Product, MachineItem.Machine.ProductionQuantity, MachineItem.Machine.ProductionQuantityUnit);//Fırında kaç adet x ürünü taşınıyor
            double percentageOfQuantity = 100 * Quantity / machineProductionQuantity;//Fırına girecek parça adedinin yüzdelik karşılığı(Operasyon sayfasına girilen miktar)
            double totalPercentage = 0;
            double QuantityN = Quantity;
            double LeftQuantity = Quantity;
            while (Utils.CompareValue(totalPercentage, percentageOfQuantity) < 0)
            {
                addedTime = 0;

                AvailableTimeClass avtItem = IntersectAvailableTimeOfMachineAndProdResources(CurTime, ScheduleInfoType);
                if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                {
                    // Opens a boiler run at the first window. Its start is reset below in case the
                    // window changes, and its end is set after the load is placed.
                    BoilerStartEndDate bre = new BoilerStartEndDate(avtItem.StartTime, avtItem.EndTime, this);
                    totalPercentage += avtItem.Percentage;
                    if (Utils.CompareValue(totalPercentage, percentageOfQuantity) == -1)
                    {
                        QuantityN = machineProductionQuantity * avtItem.Percentage / 100;
                    }
                    else if (Utils.CompareValue(totalPercentage, percentageOfQuantity) == 0)
                    {
                        QuantityN = machineProductionQuantity * avtItem.Percentage / 100;
                    }
                    else
                    {
                        QuantityN = LeftQuantity;
                    }
                    avtItem.Quantity = QuantityN;

                    #region Yoksa Eklenmiş
                    // If the window starts inside a boiler run already in the list (start
                    // inclusive, end exclusive), the window is stretched to that run's end, so the
                    // batch joins the running cycle. The stretched length counts toward addedTime.
                    // The lookup reads Utility.FirstAvailableMachine.BoilerStartEndDateList, while
                    // new runs are stored in MyBoilerStartEndDateList further down.
                    BoilerStartEndDate BoilerStartEndDateItem = Utility.FirstAvailableMachine.BoilerStartEndDateList.FirstOrDefault(x => avtItem.StartTime >= x.StartDate && avtItem.StartTime < x.EndDate);
                    if (BoilerStartEndDateItem != null)
                    {
                        avtItem.EndTime = BoilerStartEndDateItem.EndDate;
                    }
                    #endregion
                    retVal.Add(avtItem);
                    this.AddNewScheduleInfo(this.Operation, this.MachineItem.Machine.Code, new List<ProdResourceClass>(), avtItem.StartTime, avtItem.EndTime, QuantityN, TScheduleInfoType.sitSchedule, new List<IOperation>());

                    // The boiler run starts where the first window of this load starts.
                    bre.StartDate = avtItem.StartTime;
                    addedTime += avtItem.TotalMilliSeconds;
                    while (addedTime < RunTimeAsMilliSecond)
                    {
                        avtItem = IntersectAvailableTimeOfMachineAndProdResources(avtItem.EndTime, ScheduleInfoType);

                        if (avtItem != null && avtItem.TotalMilliSeconds > 0)
                        {
                            avtItem.Quantity = QuantityN;
                            avtItem.ContinuedJobScheduleInfo = true;

                            BoilerStartEndDateItem = Utility.FirstAvailableMachine.BoilerStartEndDateList.FirstOrDefault(x => avtItem.StartTime >= x.StartDate && avtItem.StartTime < x.EndDate);
                            if (BoilerStartEndDateItem != null)
                            {
                                avtItem.EndTime = BoilerStartEndDateItem.EndDate;
                            }
                            retVal.Add(avtItem);
                            this.AddNewScheduleInfo(this.Operation, this.MachineItem.Machine.Code, new List<ProdResourceClass>(), avtItem.StartTime, avtItem.EndTime, QuantityN, TScheduleInfoType.sitSchedule, new List<IOperation>());
                            addedTime += avtItem.TotalMilliSeconds;
                        }
                        else
                        {
                            throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForBoilerMachine");
                        }
                    }
                    //Bu concatlamış zamanlar(Bu şekilde çıkarınca ilk zamandan başlayıp sonuna kadar olan yerdeki operet sayısı kadar çıkarıyor yani concatlı olup olmadığına bakmaksızın)
                    AvailableTimeClass ConcatavtItem = new AvailableTimeClass(avtItem.StartTime, avtItem.EndTime, avtItem.ScheduleInfoType, avtItem.UsingProcessorCount);
                    // This runs before the optional trim below, so ConcatavtItem still matches the
                    // bounds the last window's entry was recorded with. The entry is then re-added
                    // with the final end.
                    RemoveLastAddedScheduleInfo(this.Operation.ScheduleInfoList, ConcatavtItem);
                    AvailableTimeClass avaRetValItem = retVal.Last();

                    // Trim only when the overshoot is beyond the millisecond epsilon and the last
                    // window was not stretched to a boiler run end. A stretched window must keep
                    // the run's end, so the batch finishes with that run. BoilerStartEndDateItem
                    // here is the lookup result for the last window handled, first or
                    // continuation.
                    if (Utils.CompareValue(addedTime, RunTimeAsMilliSecond, Utils.cnsCompareMillisecondsEpsilonValue) == 1 && BoilerStartEndDateItem == null)
                        avaRetValItem.EndTime = avaRetValItem.EndTime.AddMilliseconds((-1) * (addedTime - RunTimeAsMilliSecond));
                    //Aşşağıdaki concatlamış zamanlar için eklendi(Grafik ekranda Esit sembollü yerler) last added ile son aralık çıkarılıyor
                    this.AddNewScheduleInfo(this.Operation, this.MachineItem.Machine.Code, new List<ProdResourceClass>(), avaRetValItem.StartTime, avaRetValItem.EndTime, QuantityN, TScheduleInfoType.sitSchedule, new List<IOperation>());
                    LeftQuantity -= QuantityN;
                    bre.EndDate = avaRetValItem.EndTime;
                    // A run with the same start and end is stored only once, even when several
                    // batches produce it.
                    if (!MyBoilerStartEndDateList.Any(x => x.StartDate == bre.StartDate && x.EndDate == bre.EndDate))
                    {
                        MyBoilerStartEndDateList.Add(bre);
                    }

                    // The next batch searches from the end of this boiler run.
                    CurTime = bre.EndDate;
                }
                else
                {
                    throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForBoilerMachine");
                }
            }//while döngüsü sonu

            return retVal;

        }
        #endregion
    }
}
#endregion
