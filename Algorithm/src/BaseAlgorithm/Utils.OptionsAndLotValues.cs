/*
 * Extension and helper methods for the scheduling model: they copy the model's indexed list
 * interfaces into generic lists, book an operation onto a machine's free time, work out setup
 * times, build and read schedule options, and cut scheduled output into lots that later operations
 * or jobs can consume. SimpleSchedule books setup and run slices through AddNewScheduleInfo, then
 * calls GetLotValueList on the previous operation or on candidate jobs and records what it uses on
 * both sides. GetLotValueList picks a splitter per machine type, appends UAK quantity, sorts by
 * start, and finally lets ReduceConsuming remove what consuming jobs already took. The option
 * getters rely on the string forms the option adders store.
 */
using Netsis.Schedule;
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;


namespace BaseAlgorithm
{
    public static partial class Utils
    {       
        #region Nesne Listelerindeki nesnelerin jenerik tip olarak List<T> olarak döndürülmesi işleri

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IJob>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IJob> ToList(this IJobList pList)
        {
            // Each ToList here copies by index into a new List, so the result keeps the model's
            // order, keeps null items as they come, and does not follow later changes to the
            // source; an empty source gives an empty list, and a null source throws when its count
            // is read.
            List<IJob> result = new List<IJob>();
            for (int i = 0; i < pList.JobCount; i++)
            {
                result.Add(pList.GetJob(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IOperation>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IOperation> ToList(this IOperationList pList)
        {
            List<IOperation> result = new List<IOperation>();
            // OperationCount is read again on every pass, and GetOperation(i) is the only accessor
            // used, so positions in the result match the model's indexes.
            for (int i = 0; i < pList.OperationCount; i++)
            {
                result.Add(pList.GetOperation(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IMachine>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IMachine> ToList(this IMachineList pList)
        {
            List<IMachine> result = new List<IMachine>();
            // Machines are added in index order with no filtering or de-duplication, so a machine
            // listed twice appears twice in the result.
            for (int i = 0; i < pList.MachineCount; i++)
            {
                result.Add(pList.GetMachine(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IJobScheduleInfo>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IJobScheduleInfo> ToList(this IJobScheduleInfoList pList)
        {
            List<IJobScheduleInfo> result = new List<IJobScheduleInfo>();
            // Entries are read through GetScheduleInfo up to JobScheduleInfoCount, so the result
            // keeps the same index order that the lot splitters below walk.
            for (int i = 0; i < pList.JobScheduleInfoCount; i++)
            {
                result.Add(pList.GetScheduleInfo(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IPreRequirement>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IPreRequirement> ToList(this IPreRequirementList pList)
        {
            List<IPreRequirement> result = new List<IPreRequirement>();
            // Prerequisites are copied as they are, null entries included, whereas SimpleSchedule
            // skips null prerequisites when it walks the list directly.
            for (int i = 0; i < pList.PreRequirementCount; i++)
            {
                result.Add(pList.GetPreRequirement(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IProdResource>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IProdResource> ToList(this IProdResourceList pList)
        {
            List<IProdResource> result = new List<IProdResource>();
            // Each resource keeps its index position; AddNewScheduleInfo walks the same kind of
            // list by index itself rather than through this copy.
            for (int i = 0; i < pList.ProdResourceCount; i++)
            {
                result.Add(pList.GetProdResource(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IProdResourcePair>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IProdResourcePair> ToList(this IProdResourcePairList pList)
        {
            List<IProdResourcePair> result = new List<IProdResourcePair>();
            // Pairs are copied in index order; each pair carries the required count and lifetime
            // factor that AddNewScheduleInfo reads for resource usage.
            for (int i = 0; i < pList.ProdResourcePairCount; i++)
            {
                result.Add(pList.GetProdResourcePair(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IProdResourceSet>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IProdResourceSet> ToList(this IProdResourceSetList pList)
        {
            List<IProdResourceSet> result = new List<IProdResourceSet>();
            // Sets are copied whatever their SetNo, so several sets with the same number all
            // appear, just as AddNewScheduleInfo acts on every set whose SetNo matches.
            for (int i = 0; i < pList.ProdResourceSetCount; i++)
            {
                result.Add(pList.GetProdResourceSet(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IProdResourceUsage>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IProdResourceUsage> ToList(this IProdResourceUsageList pList)
        {
            List<IProdResourceUsage> result = new List<IProdResourceUsage>();
            // Usage entries are copied as GetProdResourceUsage returns them, one per index up to
            // ProdResourceUsageCount.
            for (int i = 0; i < pList.ProdResourceUsageCount; i++)
            {
                result.Add(pList.GetProdResourceUsage(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<string>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<string> ToList(this IScheduledMachineCodeList pList)
        {
            List<string> result = new List<string>();
            // The result holds machine codes as plain strings and keeps repeated codes, which is
            // why GetLotValueList checks for a code before adding it to its own list of codes with
            // no machine.
            for (int i = 0; i < pList.ScheduledMachineCodeCount; i++)
            {
                result.Add(pList.GetScheduledMachineCode(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<ICandidateJob>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<ICandidateJob> ToList(this ICandidateJobList pList)
        {
            List<ICandidateJob> result = new List<ICandidateJob>();
            // Candidate jobs come in prerequisite order; SimpleSchedule reads the same list by
            // index when it records prerequisite usage.
            for (int i = 0; i < pList.CandidateJobCount; i++)
            {
                result.Add(pList.GetCandidateJob(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IUsedCandidateJob>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IUsedCandidateJob> ToList(this IUsedCandidateJobList pList)
        {
            List<IUsedCandidateJob> result = new List<IUsedCandidateJob>();
            // The model's count property is named UsedCadidateJobCount and is used here as it
            // stands.
            for (int i = 0; i < pList.UsedCadidateJobCount; i++)
            {
                result.Add(pList.GetUsedCandidateJob(i));
            }
            return result;
        }


        /// <summary>
        /// Nesne Listelerini jenerik olarak List<ICandidateDocument>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<ICandidateDocument> ToList(this ICandidateDocumentList pList)
        {
            List<ICandidateDocument> result = new List<ICandidateDocument>();
            // Candidate documents are copied one per index; null entries are not filtered out.
            for (int i = 0; i < pList.CandidateDocumentCount; i++)
            {
                result.Add(pList.GetCandidateDocument(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IUsedCandidateDocument>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IUsedCandidateDocument> ToList(this IUsedCandidateDocumentList pList)
        {
            List<IUsedCandidateDocument> result = new List<IUsedCandidateDocument>();
            // Used candidate documents are copied by index up to UsedCandidateDocumentCount,
            // keeping their order.
            for (int i = 0; i < pList.UsedCandidateDocumentCount; i++)
            {
                result.Add(pList.GetUsedCandidateDocument(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IConsumingJob>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IConsumingJob> ToList(this IConsumingJobList pList)
        {
            List<IConsumingJob> result = new List<IConsumingJob>();
            // Consuming jobs are copied in recorded order; ReduceConsuming walks the same list by
            // index, so that order decides which consumption is taken off the lots first.
            for (int i = 0; i < pList.ConsumingJobCount; i++)
            {
                result.Add(pList.GetConsumingJob(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IConsumingOperation>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IConsumingOperation> ToList(this IConsumingOperationList pList)
        {
            List<IConsumingOperation> result = new List<IConsumingOperation>();
            // Consuming operations are copied in the order SimpleSchedule adds them when a later
            // operation of the same job takes lots from its previous one.
            for (int i = 0; i < pList.ConsumingOperationCount; i++)
            {
                result.Add(pList.GetConsumingOperation(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IUsedCandidateOperation>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IUsedCandidateOperation> ToList(this IUsedCandidateOperationList pList)
        {
            List<IUsedCandidateOperation> result = new List<IUsedCandidateOperation>();
            // Each used candidate operation holds what SimpleSchedule recorded when an operation
            // took lots from its previous operation; they are copied in that order.
            for (int i = 0; i < pList.UsedCandidateOperationCount; i++)
            {
                result.Add(pList.GetUsedCandidateOperation(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IEditedOperation>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IEditedOperation> ToList(this IEditedOperationList pList)
        {
            List<IEditedOperation> result = new List<IEditedOperation>();
            // Edited operations are copied by index up to EditedOperationCount with no filtering.
            for (int i = 0; i < pList.EditedOperationCount; i++)
            {
                result.Add(pList.GetEditedOperation(i));
            }
            return result;
        }

        /// <summary>
        /// Nesne Listelerini jenerik olarak List<IScheduleOption>'a dönüştürür
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        public static List<IScheduleOption> ToList(this IScheduleOptionList pList)
        {
            List<IScheduleOption> result = new List<IScheduleOption>();
            // Options come back in the order they were added by the option helpers below.
            for (int i = 0; i < pList.ScheduleOptionCount; i++)
            {
                result.Add(pList.GetScheduleOption(i));
            }
            return result;
        }

        /// <summary>
        /// Option values are copied by index; for a combo box built with AddEmpty the NONE entry
        /// comes first, because it is added before the enum entries.
        /// </summary>
        public static List<IScheduleOptionValue> ToList(this IScheduleOptionValueList pList)
        {
            List<IScheduleOptionValue> result = new List<IScheduleOptionValue>();
            for (int i = 0; i < pList.ScheduleOptionValueCount; i++)
            {
                result.Add(pList.GetScheduleOptionValue(i));
            }
            return result;
        }
        #endregion

        #region Çizelgeleme işlemi

        /// <summary>
        /// Operasyonun, Makinenin hizmetinden bağımsız olarak, tamamına gereken süreyi ayırarak
        /// çizelgelemesi yapılır.
        /// Operasyon hazırlık süresi var ise önce hazırlık süresi farklı müsait zaman dilimlerine kaydedilir
        /// Daha sonra operasyon için gereken süre, operasyonun bulabildiği zaman dilimlerine denk gelen şekilde kaydedilir.
        /// Fazla mesai ve bakım zamanlarına planlama yapılmaz (Hazırlık süreleri için ayrık olarak planlama yapar)
        /// </summary>
        /// <param name="JobOperation"></param>
        /// <param name="Machine"></param>
        /// <param name="StartDate"></param>
        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate)
        {
            // The setup time of -1 is not greater than zero, so the setup loop is skipped.
            // Resource set 0 is passed here, while the setup-only overload passes -1.
            SimpleSchedule(JobOperation, Machine, StartDate, -1, 0);
        }

        /// <summary>
        /// Operasyonun, Makinenin hizmetinden bağımsız olarak, tamamına gereken süreyi ayırarak
        /// çizelgelemesi yapılır.
        /// Operasyon hazırlık süresi var ise önce hazırlık süresi farklı müsait zaman dilimlerine kaydedilir
        /// Daha sonra operasyon için gereken süre, operasyonun bulabildiği zaman dilimlerine denk gelen şekilde kaydedilir.
        /// Fazla mesai ve bakım zamanlarına planlama yapılmaz (Hazırlık süreleri için ayrık olarak planlama yapar)
        /// </summary>
        /// <param name="JobOperation"></param>
        /// <param name="Machine"></param>
        /// <param name="StartDate"></param>
        /// <param name="SetupTimeAsMilliSeconds">Hazırlık süresi. Duplicatif olmaması için SectionSchedule nesnesinden gelir</param>
        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate, double SetupTimeAsMilliSeconds)
        {
            // Set number -1 stops AddNewScheduleInfo from recording any resource usage.
            SimpleSchedule(JobOperation, Machine, StartDate, SetupTimeAsMilliSeconds, -1);
        }

        /// <summary>
        /// Operasyonun, Makinenin hizmetinden bağımsız olarak, tamamına gereken süreyi ayırarak
        /// çizelgelemesi yapılır.
        /// Operasyon hazırlık süresi var ise önce hazırlık süresi farklı müsait zaman dilimlerine kaydedilir
        /// Daha sonra operasyon için gereken süre, operasyonun bulabildiği zaman dilimlerine denk gelen şekilde kaydedilir.
        /// Fazla mesai ve bakım zamanlarına planlama yapılmaz (Hazırlık süreleri için ayrık olarak planlama yapar)
        /// </summary>
        /// <param name="JobOperation"></param>
        /// <param name="Machine"></param>
        /// <param name="StartDate"></param>
        /// <param name="SetupTimeAsMilliSeconds">Hazırlık süresi. Duplicatif olmaması için SectionSchedule nesnesinden gelir</param>
        /// <param name="ProdResourceSetNo">Kullanılacak kaynak setinin numarası</param>
        public static void SimpleSchedule(this IOperation JobOperation, IMachine Machine, DateTime StartDate, double SetupTimeAsMilliSeconds, int ProdResourceSetNo)
        {
            // Slices are saved one by one, so an exception part way leaves the slices already
            // saved on the operation; the handler only wraps the error with the order number,
            // operation code and machine code.
            try
            {
                // The job supplies the run-time inputs and, for a first operation, the
                // prerequisite list whose candidate jobs are consumed.
                IJob activeJob = JobOperation.GetJob();
                double requiredUnitCount = JobOperation.OperationQuantity;
                
                // The whole operation quantity is timed at once; slices then take parts of this
                // total in order.
                double requiredQuantityTimeAsMilliSeconds = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, JobOperation, Machine, JobOperation.OperationQuantity);

                //operasyonun toplam çalışma süresini almak için eklendi.
                double requiredProductionTotalTimeAsMilliSeconds = requiredQuantityTimeAsMilliSeconds;



                //Hazırlık süresi var ise önce müsait zamandiliminde bekletiliyor, 
                //sonra müsait olduğu başka zaman dilimine geçerek gereken operasyon zamanı geçiyor
                IAvailableTimeList ActiveMachineAvailableTimes = Machine.AvailableTimes;

                // Without a free-time list nothing is booked, no usage is recorded and IsScheduled
                // is left as it was.
                if (ActiveMachineAvailableTimes != null)
                {
                    // Setup is placed before the run. It may span several free slots, and each
                    // slot used gets its own setup entry.
                    while (CompareValue(SetupTimeAsMilliSeconds, 0) == 1)
                    {
                        // Each pass asks for the next free slot after StartDate, which is moved
                        // forward after every booked part.
                        IAvailableTime Empty = ActiveMachineAvailableTimes.GetNextAvailableTimeAfterTime(StartDate);
                        if (Empty != null)
                        {
                            DateTime StartTime = Empty.StartTime;
                            DateTime EndTime = Empty.EndTime;
                            // A slot longer than the remaining setup is cut so that the run can
                            // start in the same slot right after the setup.
                            if ((EndTime - StartTime).TotalMilliseconds > SetupTimeAsMilliSeconds)
                            {
                                // Example: 60 free minutes and 20 minutes of setup give a setup
                                // entry from the slot start to 20 minutes later, and the run loop
                                // then looks for time from that point.
                                EndTime = StartTime.AddMilliseconds(SetupTimeAsMilliSeconds);
                                SetupTimeAsMilliSeconds = 0;
                            }
                            else
                            {
                                // Example: 30 free minutes and 45 minutes of setup use the whole
                                // slot and leave 15 minutes for the next slot; a slot of exactly
                                // the remaining length also lands here and brings the setup to
                                // zero.
                                SetupTimeAsMilliSeconds -= (EndTime - StartTime).TotalMilliseconds;
                            }
                            // Moving StartDate to the end of the used part makes the next lookup
                            // find the rest of this slot or the next slot.
                            StartDate = EndTime;

                            //Artık StartTime'dan EndTime'a kadar olan zaman dilimi hazırlık süresi olarak kaydediliyor
                            AddNewScheduleInfo(JobOperation, Machine.Code, ProdResourceSetNo, Empty.StartTime, EndTime,0, TScheduleInfoType.sitSetupTime);
                        }
                        else
                        {
                            // With no more free time the remaining setup is dropped; the run loop
                            // below then also finds nothing after this point.
                            break;
                        }
                    }
                    
                    //Hazırlık süresi çalıştırıldıktan sonra operasyonun gereken zamanı alması için milisaniye olarak işlerin 
                    //çalıştırılmasına başlanıyor
                    while (CompareValue(requiredQuantityTimeAsMilliSeconds, 0) == 1)
                    {                        
                        // The run is booked the same way as the setup, one free slot at a time
                        // from the end of the last booked part.
                        IAvailableTime nextAvailableTime = ActiveMachineAvailableTimes.GetNextAvailableTimeAfterTime(StartDate);
                        // Running out of free time leaves the operation partly booked, yet it is
                        // still marked as scheduled below.
                        if (nextAvailableTime == null)
                        {
                            break;
                        }

                        DateTime StartTime = nextAvailableTime.StartTime;
                        DateTime EndTime = nextAvailableTime.EndTime;
                        // A slot longer than the remaining run is cut at the run's end, which ends
                        // the loop.
                        if ((EndTime - StartTime).TotalMilliseconds > requiredQuantityTimeAsMilliSeconds)
                        {
                            // Example: 90 remaining minutes in a 120-minute slot give a slice of
                            // exactly 90 minutes and leave nothing to book.
                            EndTime = StartTime.AddMilliseconds(requiredQuantityTimeAsMilliSeconds);
                            requiredQuantityTimeAsMilliSeconds = 0;
                        }
                        else
                        {
                            // A slot no longer than the remaining run is booked whole, and the
                            // rest is carried to the next slot.
                            requiredQuantityTimeAsMilliSeconds -= (EndTime - StartTime).TotalMilliseconds;
                        }
                        // StartDate moves to the slice end so that the next lookup starts after
                        // what was just booked.
                        StartDate = EndTime;

                        // Each run slice gets a share of the quantity in proportion to its time.
                        // Example: 40 of 100 min on 50 units gives 20. The recorded end is the
                        // shortened EndTime.
                        AddNewScheduleInfo(JobOperation, Machine.Code, ProdResourceSetNo, nextAvailableTime.StartTime, EndTime, (JobOperation.OperationQuantity * ((EndTime - StartTime).TotalMilliseconds)) / requiredProductionTotalTimeAsMilliSeconds, TScheduleInfoType.sitSchedule);
                    }

                    //Planlama işleminde UsedCandidateJobList dolduruluyor
                    //bu liste, operasyonun ön ihtiyaçlarını göstermek için
                   if (IsFirstOperation(JobOperation))
                    {
                        // For a first operation, what is consumed comes from other jobs named as
                        // candidates under the job's prerequisites; null prerequisites, null
                        // candidate lists and null candidate entries are skipped.
                        IPreRequirementList preRequirementList = activeJob.PreRequirementList;
                        if (preRequirementList != null)
                        {
                            for (int preRequirementIndex = 0; preRequirementIndex < preRequirementList.PreRequirementCount; preRequirementIndex++)
                            {
                                IPreRequirement preRequirement = preRequirementList.GetPreRequirement(preRequirementIndex);
                                if (preRequirement != null)
                                {
                                    ICandidateJobList candidateJobList = preRequirement.CandidateJobList;
                                    if (candidateJobList != null)
                                    {
                                        for (int candidateJobIndex = 0; candidateJobIndex < candidateJobList.CandidateJobCount; candidateJobIndex++)
                                        {
                                            ICandidateJob candidateJobItem = candidateJobList.GetCandidateJob(candidateJobIndex);
                                            if (candidateJobItem != null)
                                            {
                                                IJob candidateJob = candidateJobItem.Job;
                                                IOperationList candidateJobOperationList = candidateJob.OperationList;
                                                // A candidate job with no operation list or no
                                                // operations adds nothing.
                                                if (candidateJobOperationList != null && candidateJobOperationList.OperationCount > 0)
                                                {
                                                    //Ön ihtiyaçlar için setOperasyonun en son operasyonu alınıyor.
                                                    IOperation candidateJobOperation = candidateJobOperationList.GetOperation(candidateJobOperationList.OperationCount - 1);
                                                    // Lot splitting is turned off here, so each
                                                    // candidate supplies whole blocks per machine, or
                                                    // the whole operation.
                                                    List<CandidateUsageClass> LotValuesForPrevOpr = GetLotValueList(candidateJob, candidateJobOperation, candidateJob.Product, false,ELotValuePolicy.lvDisable);
                                                    // Every lot returned is recorded in full; no limit
                                                    // based on this operation's quantity is applied
                                                    // here.
                                                    foreach (CandidateUsageClass LotValuesForPrevOprItem in LotValuesForPrevOpr)
                                                    {
                                                        // The usage is recorded on both sides, the consumer
                                                        // as user and the candidate as consumed, so that
                                                        // ReduceConsuming can later subtract it.
                                                        activeJob.UsedCandidateJobList.AddUsedCandidateJob(LotValuesForPrevOprItem.CandidateJob.ProductionOrder.Number, LotValuesForPrevOprItem.StartDate, LotValuesForPrevOprItem.EndDate, LotValuesForPrevOprItem.Quantity,LotValuesForPrevOprItem.MachineCode, Machine.Code,LotValuesForPrevOprItem.CandidateJobOperation.Code, JobOperation.Code);
                                                        // hangi iş emri hangi işemrini ön ihtiyacı olarak kullanıyor.
                                                        candidateJob.ConsumingJobList.AddConsumingJob(activeJob.ProductionOrder.Number, LotValuesForPrevOprItem.StartDate, LotValuesForPrevOprItem.EndDate, LotValuesForPrevOprItem.Quantity, LotValuesForPrevOprItem.MachineCode, Machine.Code, LotValuesForPrevOprItem.CandidateJobOperation.Code, JobOperation.Code);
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
                        // For a later operation, the lots come from the previous operation of the
                        // same job.
                        IOperation activeJobOperationsPrevOpr = JobOperation.GetPrevOperation();
                        // forPrevOpr is true, so consumption already recorded on the job is not
                        // subtracted for operations of the same job.
                        List<CandidateUsageClass> LotValuesForPrevOpr = GetLotValueList(activeJob, activeJobOperationsPrevOpr, activeJob.Product, true,ELotValuePolicy.lvDisable);
                        foreach (CandidateUsageClass LotValuesItemForPrevOpr in LotValuesForPrevOpr)
                        {
                            // The operation records what it takes and the previous operation
                            // records who took it, mirroring the job-level pair used for first
                            // operations.
                            JobOperation.UsedCandidateOperationList.AddUsedCandidateOperation(LotValuesItemForPrevOpr.CandidateJob.ProductionOrder.Number, LotValuesItemForPrevOpr.StartDate, LotValuesItemForPrevOpr.EndDate, LotValuesItemForPrevOpr.Quantity, LotValuesItemForPrevOpr.MachineCode,Machine.Code, LotValuesItemForPrevOpr.CandidateJobOperation.Code, JobOperation.Code);     
                            // hangi iş emri hangi işemrini ön ihtiyacı olarak kullanıyor.
                            activeJobOperationsPrevOpr.ConsumingOperationList.AddConsumingOperation(activeJob.ProductionOrder.Number, LotValuesItemForPrevOpr.StartDate, LotValuesItemForPrevOpr.EndDate, LotValuesItemForPrevOpr.Quantity, LotValuesItemForPrevOpr.MachineCode, Machine.Code, LotValuesItemForPrevOpr.CandidateJobOperation.Code, JobOperation.Code);
                        }
                    }
                    // The flag is set even when no free time was found, and only when the machine
                    // has a free-time list.
                    JobOperation.IsScheduled = true;
                }
            }
            catch (Exception e)
            {
                // The message names the order, the operation and the machine, and the original
                // exception is kept as the inner one.
                throw new BaseAlgorithmException(JobOperation.GetJob().ProductionOrder.Number + " Numaralı İş Emrinin " + JobOperation.Code + " Operasyonun " + Machine.MachineInfo.Code + " Makinesine Planlanması Sırasında Hata", "SimpleSchedule", e);
            }
        }

        /// <summary>
        /// Yeni JobScheduleInfo nesnesi oluşturup varolanların sonuna ekler
        /// </summary>
        /// <param name="MachineCode"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        private static void AddNewScheduleInfo(IOperation Operation, string MachineCode, int ProdResourceSetNo, DateTime StartDate, DateTime EndDate, double Quantity, TScheduleInfoType ScheduleInfoType)
        {
            try
            {
                // NewJobScheduleInfo gives a blank entry from the operation's own list, so each
                // slice belongs to the operation it is booked for.
                IJobScheduleInfo newJobScheduleInfo = Operation.ScheduleInfoList.NewJobScheduleInfo();
                newJobScheduleInfo.MachineCode = MachineCode;
                newJobScheduleInfo.StartDate = StartDate;
                newJobScheduleInfo.EndDate = EndDate;
                // Setup slices pass 0 here and run slices pass their share of the operation
                // quantity.
                newJobScheduleInfo.OperationQuantity = Quantity;
                newJobScheduleInfo.ScheduleInfoType = ScheduleInfoType;
                // Resource usage is attached only when a real set number is given. Lifetime
                // consumption grows with the slice quantity, so setup slices with quantity 0
                // consume nothing.
                if (ProdResourceSetNo > -1)
                {
                    IProdResourceSetList ProdResourceSetList = Operation.ProdResourceSetList;
                    // Every set whose SetNo equals the given number is used, so duplicate set
                    // numbers each add their resources.
                    for (int i = 0; i < ProdResourceSetList.ProdResourceSetCount; i++)
                    {
                        IProdResourceSet ProdResourceSet = ProdResourceSetList.GetProdResourceSet(i);
                        if ((ProdResourceSet != null) && (ProdResourceSet.SetNo == ProdResourceSetNo))
                        {
                            IProdResourcePairList ProdResourcePairList = ProdResourceSet.ProdResourcePairList;
                            if (ProdResourcePairList != null)
                            {
                                for (int j = 0; j < ProdResourcePairList.ProdResourcePairCount; j++)
                                {
                                    // Each pair gives one required count and one lifetime factor,
                                    // and every resource in the pair is recorded with those same
                                    // values.
                                    IProdResourcePair ProdResourcePair = ProdResourcePairList.GetProdResourcePair(j);
                                    IProdResourceList serviceProdResourceList = ProdResourcePair.ProdResourceList;
                                    if (serviceProdResourceList != null)
                                    {
                                        for (int k = 0; k < serviceProdResourceList.ProdResourceCount; k++)
                                        {
                                            IProdResource ProdResource = serviceProdResourceList.GetProdResource(k);
                                            if (ProdResource != null)
                                            {
                                                // Example: a pair with LifetimeConsumption 0.5 on a
                                                // slice of 20 units records 10 as consumption, with
                                                // the set number taken from the matching set.
                                                newJobScheduleInfo.AddProductionResourceUsage(ProdResource.ProductionResourceInfo.Code, ProdResourcePair.RequiredProdResourceCount, ProdResourceSet.SetNo, ProdResourcePair.LifetimeConsumption * Quantity);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The new entry becomes part of the list only after Save, so everything on it must
                // be filled in first.
                newJobScheduleInfo.Save();
            }
            catch (Exception e)
            {
                // This wrapper is itself caught by SimpleSchedule's handler, which wraps it again
                // with the order and machine.
                throw new BaseAlgorithmException(Operation.Code + " Operasyonuna ait çizelgelenen iş parçacıklarının makinelere yerleştirilmesi sırasında hata", "AddNewScheduleInfoInternal", e);
            }
        }

        /// <summary>
        /// SetupTime hesabı
        /// </summary>
        /// <param name="ScheduleData"></param>
        /// <param name="Operation"></param>
        /// <param name="Machine"></param>
        /// <param name="forNextOperation"></param>
        /// <param name="tSetupTimeType"></param>
        /// <param name="AvailableTime"></param>
        /// <param name="ProdResourceCodes"></param>
        /// <param name="pSetuptimePolicy"></param>
        /// <param name="ProdResourceControl"></param>
        /// <returns></returns>
        
        public static double CalculateSetupTimeAsMilliSeconds(this IScheduleData ScheduleData, IOperation Operation, IMachine Machine, bool forNextOperation, TSetupTimeType tSetupTimeType, DateTime AvailableTime, List<string> ProdResourceCodes, ESetupTimePolicy pSetuptimePolicy, bool ProdResourceControl)
        {
            // Any library error is rethrown below with the machine, operation, time and setup kind
            // in the message.
            try
            {
                //kendisi için kendi makinasındaki hazırlık süresi
                double SetupTimeAsMilliSeconds = 0;
                // Policy H means setup is ignored and 0 is returned.
                if (pSetuptimePolicy != ESetupTimePolicy.H)
                {
                    // Setup parameters are tied to production resources only when resource control
                    // is on and at least one code is given; otherwise they depend on machine and
                    // time alone.
                    if (ProdResourceControl && ProdResourceCodes != null && ProdResourceCodes.Count > 0)
                    {
                        // The first code seeds the parameter object and the loop below adds the
                        // others.
                        string ProdResourceCode = ProdResourceCodes[0];
                        // AvailableTime is the moment the setup is calculated for, passed together
                        // with the machine code.
                        ISetupTimeParams SetupTimeParams = Operation.NewSetupTimeParamsWithProdResource(Machine.Code, AvailableTime, ProdResourceCode);
                        // The policy is cast straight into the library enum, so both enums must
                        // keep matching values. This runs before the null check on the next line.
                        SetupTimeParams.CalculationPolicy = (TSetuptimeCalculationPolicy)pSetuptimePolicy;
                        if (SetupTimeParams != null)
                        {
                            // The setup kind is set before either calculation call reads the
                            // parameters.
                            SetupTimeParams.SetupTimeType = tSetupTimeType;
                            // The first resource code was already given when the parameters were
                            // created; the rest are added from index 1.
                            for (int i = 1; i < ProdResourceCodes.Count; i++)
                            {
                                ProdResourceCode = ProdResourceCodes[i];
                                SetupTimeParams.AddProdResource(ProdResourceCode);
                            }

                            // forNextOperation chooses CalculateSetUpTimeForNextOperation over
                            // CalculateSetUpTime; both take the same parameter object.
                            if (forNextOperation)
                            {
                                // The library returns seconds, which are converted to milliseconds
                                // here.
                                SetupTimeAsMilliSeconds = ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTimeForNextOperation(SetupTimeParams), TTimeUnit.tuSecond);
                            }
                            else
                            {
                                SetupTimeAsMilliSeconds = ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTime(SetupTimeParams), TTimeUnit.tuSecond);
                            }
                        }
                    }
                    else
                    {
                        // Without resource control the parameters carry only the machine code and
                        // the time.
                        ISetupTimeParams SetupTimeParams = Operation.NewSetupTimeParams(Machine.Code, AvailableTime);
                        // The same enum cast as in the resource branch is used here.
                        SetupTimeParams.CalculationPolicy = (TSetuptimeCalculationPolicy)pSetuptimePolicy;
                        if (SetupTimeParams != null)
                        {
                            SetupTimeParams.SetupTimeType = tSetupTimeType;

                            if (forNextOperation)
                            {
                                SetupTimeAsMilliSeconds = ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTimeForNextOperation(SetupTimeParams), TTimeUnit.tuSecond);
                            }
                            else
                            {
                                SetupTimeAsMilliSeconds = ConvertTimeToMilliSecond(ScheduleData.CalculateSetUpTime(SetupTimeParams), TTimeUnit.tuSecond);
                            }
                        }
                    }
                }
                // With policy H no library call is made and 0 comes back, and a SimpleSchedule
                // call given 0 books no setup slices.
                return SetupTimeAsMilliSeconds;
            }
            catch (Exception ex)
            {
                // The message says which of the four cases failed: own or next operation, and
                // attached or detached setup.
                if (!forNextOperation)
                {
                    // Attached and detached setups get separate messages; any setup kind other
                    // than sttAttached takes the detached text.
                    if (tSetupTimeType == TSetupTimeType.sttAttached)
                    {
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime + " zamanı için işe bağlı(attached) hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", ex);
                    }
                    else
                    {
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime + " zamanı için işe bağlı olmayan(detached) hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", ex);
                    }
                }
                else
                {
                    // The same attached and detached split is made for the next-operation case.
                    if (tSetupTimeType == TSetupTimeType.sttAttached)
                    {
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime + " zamanından sonraki operasyonun için işe bağlı(attached) yeni hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", ex);
                    }
                    else
                    {
                        throw new BaseAlgorithmException(Machine.MachineInfo.Code + " Makinesinde " + Operation.Code + " Operasyonu için " + AvailableTime + " zamanından sonraki operasyonun için işe bağlı olmayan(detached) yeni hazırlık süresi hesaplama işleminde hata", "CalculateSetupTimeAsMilliSeconds", ex);
                    }
                }
            }
        }

        #endregion

        #region Planlama seçenekleri

        /// <summary>
        /// Enum tipinin değerlerini ve başlıklarını liste olarak döndürür
        /// </summary>
        /// <typeparam name="E"></typeparam>
        /// <returns></returns>
        public static List<KeyValuePair<string, string>> GetValueAndTitlesOfEnums<E>()
        {
            // Each entry pairs a member name with a readable title, the form the combo box and
            // radio group adders take.
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            // Enum.GetValues lists members in the order of their underlying values, so the options
            // appear in that order.
            List<E> enumValues = Enum.GetValues(typeof(E)).Cast<E>().ToList();
            for (int i = 0; i < enumValues.Count; i++)
            {
                E enumValue = enumValues[i];
                // The key is the enum member name, which GetOptionValue later returns for combo
                // and radio options.
                result.Add(new KeyValuePair<string, string>(enumValue.ToString(), PrepareEnumTitle(enumValue)));
            }
            return result;
        }

        /// <summary>
        /// Only EProdResourcePolicy and ESetupTimePolicy have titles here; any other enum falls
        /// back to its member name.
        /// </summary>
        public static string PrepareEnumTitle(object enumVal)
        {
            if (enumVal is EProdResourcePolicy)
            {
                return prepareProdResourcePolicyTypeEnumTitle((EProdResourcePolicy)enumVal);
            }
            if (enumVal is ESetupTimePolicy)
            {
                return prepareSetupTimePolicyTypeEnumTitle((ESetupTimePolicy)enumVal);
            }
            return enumVal.ToString();
        }

        public static string prepareProdResourcePolicyTypeEnumTitle(EProdResourcePolicy enumVal)
        {
            // Members not listed in the switch get an empty title.
            switch (enumVal)
            {
                case EProdResourcePolicy.H:
                    return "Kaynaklar dikkate alınmasın";
                case EProdResourcePolicy.E:
                    return "Operasyon-Kaynak eşleşmesi";
                case EProdResourcePolicy.prpMachineProdResourcePairs:
                    return "Makine-Kaynak eşleşmesi";
                case EProdResourcePolicy.prpMergedPairs:
                    return "Tüm eşleşmeler dikkate alınsın";
                default:
                    return "";
            }
        }

        public static string prepareSetupTimePolicyTypeEnumTitle(ESetupTimePolicy enumVal)
        {
            // Members not listed in the switch get an empty title, which shows as a blank label.
            switch (enumVal)
            {
                case ESetupTimePolicy.H:
                    return "Hazırlık süreleri dikkate alınmasın";
                case ESetupTimePolicy.E:
                    return "Hazırlık sürelerinin toplamı";
                case ESetupTimePolicy.stpMin:
                    return "Hazırlık sürelerinin en küçüğü";
                case ESetupTimePolicy.stpMax:
                    return "Hazırlık sürelerinin en büyüğü";
                case ESetupTimePolicy.stpOnlyOwn:
                    return "Kendisine ait hazırlık süresi";
                case ESetupTimePolicy.stpOnlyProductChange:
                    return "Ürün değişimi hazırlık süresi";
                case ESetupTimePolicy.stpOnlyProdResourceChange:
                    return "Kaynak değişimi hazırlık süresi";
                case ESetupTimePolicy.stpOnlyOperationChange:
                    return "Operasyon değişimi hazırlık süresi";
                case ESetupTimePolicy.sptOnlyScript:
                    return "Script hazırlık süresi";
                default:
                    return "";
            }
        }

        public static void AddComboBoxToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, string name, string title, string defaultValue, List<KeyValuePair<string, string>> ValueAndTitles, bool AddEmpty = false)
        {
            // Only this adder checks for a null list; the others let the call throw and wrap the
            // error.
            if (ScheduleOptionList != null)
            {
                try
                {
                    // The option is created first and then fetched by name so its value list can
                    // be filled; if the fetch gives null, no values are added and no error is
                    // raised.
                    ScheduleOptionList.AddScheduleOption(name, title, defaultValue, TValueType.vtComboBox);
                    IScheduleOption scheduleOption = ScheduleOptionList.GetScheduleOptionByName(name);
                    if (scheduleOption != null)
                    {
                        if (AddEmpty)
                        {
                            // An empty choice is added first with the name NONE, so callers must
                            // treat NONE as "not selected".
                            scheduleOption.ScheduleOptionValueList.AddScheduleOptionValue("NONE", "", "NONE");
                        }
                        foreach (KeyValuePair<string, string> valueAndTitle in ValueAndTitles)
                        {
                            // The key is passed as both the first and the third argument, with the
                            // title in between.
                            scheduleOption.ScheduleOptionValueList.AddScheduleOptionValue(valueAndTitle.Key, valueAndTitle.Value, valueAndTitle.Key);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The option name is put in quotes in the message and the original error is
                    // kept as the inner one.
                    throw new ScheduleOptionAddGetException("'" + name + "' değeri için AddComboBoxToScheduleOptionList işleminde hata bulunmuştur", e);
                }
            }
            else
            {
                // A null list is reported with a NullReferenceException as the inner exception.
                throw new BaseAlgorithmException("ScheduleOptionList nesnesine erişilemiyor", "AddComboBoxToScheduleOptionList", new NullReferenceException("ScheduleOptionList"));
            }
        }

        public static void AddCheckBoxToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, string name, string title, bool defaultValue)
        {
            try
            {
                // Check boxes store "E" or "H"; the bool overload of GetOptionValue reads back
                // only "E" as true.
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue ? "E" : "H", TValueType.vtCheckBox);
            }
            catch (Exception e)
            {
                // Only the option name is passed with the wrapped error.
                throw new ScheduleOptionAddGetException(name, e);
            }
        }

        /// <summary>
        /// Unlike the combo box, no empty choice is added and a null list is not checked before
        /// use.
        /// </summary>
        public static void AddRadioGrupToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, string name, string title, List<KeyValuePair<string, string>> ValueAndTitles, string defaultSelected)
        {
            try
            {
                // The selected default is stored as given and is not checked against the keys.
                ScheduleOptionList.AddScheduleOption(name, title, defaultSelected, TValueType.vtRadioButton);
                IScheduleOption scheduleOption = ScheduleOptionList.GetScheduleOptionByName(name);
                if (scheduleOption != null)
                {
                    foreach (KeyValuePair<string, string> valueAndTitle in ValueAndTitles)
                    {
                        scheduleOption.ScheduleOptionValueList.AddScheduleOptionValue(valueAndTitle.Key, valueAndTitle.Value, valueAndTitle.Key);
                    }
                }
            }
            catch (Exception e)
            {
                throw new ScheduleOptionAddGetException(name, e);
            }
        }

        /// <summary>
        /// The value type is chosen by the caller, so this helper serves any plain input kind; the
        /// default is stored as a string.
        /// </summary>
        public static void AddTextEditToScheduleOptionList(this IScheduleOptionList ScheduleOptionList, TValueType valueType, string name, string title, string defaultValue)
        {
            try
            {
                ScheduleOptionList.AddScheduleOption(name, title, defaultValue, valueType);
            }
            catch (Exception e)
            {
                throw new ScheduleOptionAddGetException(name, e);
            }
        }

        /// <summary>
        /// Default comes back when the option is missing, has no value entries, or its first entry
        /// is null.
        /// </summary>
        public static string GetOptionValue(this IScheduleOptionList ScheduleOptionList, string OptionName, string Default)
        {
            IScheduleOption scheduleOption = ScheduleOptionList.GetScheduleOptionByName(OptionName);
            if (scheduleOption != null)
            {
                IScheduleOptionValueList scheduleOptionValueList = scheduleOption.ScheduleOptionValueList;
                if (scheduleOptionValueList != null && scheduleOptionValueList.ScheduleOptionValueCount > 0)
                {
                    IScheduleOptionValue scheduleOptionValue = scheduleOption.ScheduleOptionValueList.GetScheduleOptionValue(0);
                    if (scheduleOptionValue != null)
                    {
                        // For radio and combo options the selected entry's Name, which is the enum
                        // key, is returned; other types return the typed Value. Only the first
                        // value entry is read.
                        if (scheduleOption.ValueType != TValueType.vtRadioButton && scheduleOption.ValueType != TValueType.vtComboBox)
                        {
                            return scheduleOptionValue.Value;
                        }
                        return scheduleOptionValue.Name;
                    }
                }
            }
            return Default;
        }

        /// <summary>
        /// Default true is passed on as "E" and false as "H", so a missing option returns the given
        /// default.
        /// </summary>
        public static bool GetOptionValue(this IScheduleOptionList ScheduleOptionList, string OptionName, bool Default)
        {
            // Any value other than exactly "E" counts as false, including lower case.
            return ScheduleOptionList.GetOptionValue(OptionName, Default ? "E" : "H") == "E";
        }

        public static double GetOptionValue(this IScheduleOptionList ScheduleOptionList, string OptionName, double Default)
        {
            // Example: with Default 2.5 and a stored value of "abc", TryParse fails and 2.5 is
            // returned.
            double result = Default;
            // The default goes through ToString and TryParse with the current culture. A value
            // that does not parse falls back to the default.
            if (!double.TryParse(ScheduleOptionList.GetOptionValue(OptionName, Default.ToString()), out result))
            {
                // TryParse sets result to 0 when it fails, so the default has to be put back here.
                result = Default;
            }
            return result;
        }

        public static int GetOptionValue(this IScheduleOptionList ScheduleOptionList, string OptionName, int Default)
        {
            int result = Default;
            // Example: a stored "3.0" is not a valid int, so Default is returned rather than 3.
            if (!int.TryParse(ScheduleOptionList.GetOptionValue(OptionName, Default.ToString()), out result))
            {
                result = Default;
            }
            return result;
        }

        public static DateTime GetOptionValue(this IScheduleOptionList ScheduleOptionList, string OptionName, DateTime Default)
        {
            DateTime result = Default;
            // The default goes through Default.ToString() and is parsed back with the current
            // culture; a stored value in a format this culture cannot read falls back to Default.
            if (!DateTime.TryParse(ScheduleOptionList.GetOptionValue(OptionName, Default.ToString()), out result))
            {
                result = Default;
            }
            return result;
        }

        #endregion

        #region Lot değerleri

        /// <summary>
        /// Operasyonun çizelgelenmiş iş parçacıklarından sonraki operasyona geçebilecek lot değerlerini bulur
        /// </summary>
        /// <param name="activeJob"></param>
        /// <param name="activeJobOperation"></param>
        /// <param name="activeProduct"></param>
        /// <param name="forPrevOpr"></param>
        /// <param name="pLotValuePolicy"></param>
        /// <returns></returns>
        public static List<CandidateUsageClass> GetLotValueList(IJob activeJob, IOperation activeJobOperation, IProduct activeProduct, bool forPrevOpr, ELotValuePolicy pLotValuePolicy)
        {
            // Both branches build a fresh list and append UAK quantity, then share the sort and
            // the consumption reduction at the end.
            List<CandidateUsageClass> result;
            // With lot control on, each machine's output is cut into transfer lots. Otherwise each
            // machine gives one block, or the whole operation gives one block.
            if (canLotSizeControl(pLotValuePolicy))
            {
                result = new List<CandidateUsageClass>();
                CandidateUsageClass candidateUsage;
                // Codes scheduled on machines that are absent from the operation's machine list,
                // each kept once.
                List<string> machineCodesWithoutMachine = new List<string>();
                IScheduledMachineCodeList scheduledMachineCodeList = activeJobOperation.GetScheduledMachineCodeList();
                // With no scheduled machine codes, the whole operation is offered as one block
                // further down.
                if (scheduledMachineCodeList != null && scheduledMachineCodeList.ScheduledMachineCodeCount > 0)
                {
                    IJobScheduleInfoList scheduleInfoList = activeJobOperation.ScheduleInfoList;
                    if (scheduleInfoList != null)
                    {
                        // Each scheduled machine is split on its own, by the splitter for its
                        // machine type.
                        for (int i = 0; i < scheduledMachineCodeList.ScheduledMachineCodeCount; i++)
                        {
                            string machineCode = scheduledMachineCodeList.GetScheduledMachineCode(i);
                            // The machine is looked up in the operation's machine list; a code
                            // missing there gives null.
                            IMachine machine = activeJobOperation.MachineList.GetMachineByCode(machineCode);
                            // The quantity is read before the null check on the machine; with a
                            // null machine it counts every non-UAK entry on that code.
                            double scheduledQuantity = scheduleInfoList.GetScheduledQuantityOnMachine(machine, machineCode);
                            if (machine != null)
                            {
                                // The transfer quantity is worked out per machine because it comes
                                // from that machine's settings or from the automatic steps.
                                double quantityToNextOperation = GetQuantityToNextOperationAsQuUnit1(activeJob, activeJobOperation, machine, pLotValuePolicy);
                                List<CandidateUsageClass> machineLotValues;
                                // Manual assembly and unknown types use the single-machine
                                // splitter, and multiple-processor machines reach it too through a
                                // pass-through.
                                switch (machine.Type)
                                {
                                    case TMachineType.mtSingleProcessor:
                                        machineLotValues = GetLotValueListForSingleMachine(activeJob, activeJobOperation, machine, activeProduct, scheduledQuantity, quantityToNextOperation);
                                        break;
                                    case TMachineType.mtMultipleProcessor:
                                        machineLotValues = GetLotValueListForMultipleProcessorMachine(activeJob, activeJobOperation, machine, activeProduct, scheduledQuantity, quantityToNextOperation);
                                        break;
                                    case TMachineType.mtOven:
                                        machineLotValues = GetLotValueListForOven(activeJob, activeJobOperation, machine, activeProduct, scheduledQuantity, quantityToNextOperation);
                                        break;
                                    case TMachineType.mtContinuousOven:
                                    case TMachineType.mtAssemblyLine:
                                        machineLotValues = GetLotValueListForContinuousOven(activeJob, activeJobOperation, machine, activeProduct, scheduledQuantity, quantityToNextOperation);
                                        break;
                                    case TMachineType.mtSubcontractor:
                                        // Both subcontractor splitters return one block from the
                                        // first to the last slice on the machine.
                                        if (!machine.InfinityCapacity)
                                        {
                                            machineLotValues = GetLotValueListForNotInfinitySubcontractor(activeJob, activeJobOperation, machine, scheduledQuantity);
                                        }
                                        else
                                        {
                                            machineLotValues = GetLotValueListForInfinitySubcontractor(activeJob, activeJobOperation, machine, scheduledQuantity);
                                        }
                                        break;
                                    case TMachineType.mtManuelAssembly:
                                        machineLotValues = GetLotValueListForSingleMachine(activeJob, activeJobOperation, machine, activeProduct, scheduledQuantity, quantityToNextOperation);
                                        break;
                                    case TMachineType.mtBoiler:
                                        machineLotValues = GetLotValueListForBoiler(activeJob, activeJobOperation, machine, activeProduct, scheduledQuantity, quantityToNextOperation);
                                        break;
                                    default:
                                        machineLotValues = GetLotValueListForSingleMachine(activeJob, activeJobOperation, machine, activeProduct, scheduledQuantity, quantityToNextOperation);
                                        break;
                                }
                                // Lots from all machines are gathered unsorted; the sort at the
                                // end orders them.
                                result.AddRange(machineLotValues);
                            }
                            else if (!machineCodesWithoutMachine.Contains(machineCode))
                            {
                                // Each missing code is kept once, even when it appears more than
                                // once in the scheduled list.
                                machineCodesWithoutMachine.Add(machineCode);
                            }
                        }

                        //Operasyonun makine listesinde bulunmayan makinelerdeki iş parçacıkları tek parça olarak ekleniyor
                        if (machineCodesWithoutMachine.Count > 0)
                        {
                            List<CandidateUsageClass> lotValuesWithoutMachine = new List<CandidateUsageClass>();
                            foreach (string machineCode in machineCodesWithoutMachine)
                            {
                                // A missing machine's slices become one block from its first start
                                // to its last end, with the quantity summed on that code.
                                IJobScheduleInfo firstScheduleInfo = scheduleInfoList.GetFirstScheduleInfoOnMachine(machineCode);
                                IJobScheduleInfo lastScheduleInfo = scheduleInfoList.GetLastScheduleInfoOnMachine(machineCode);
                                double scheduledQuantity = scheduleInfoList.GetScheduledQuantityOnMachine(null, machineCode);
                                if (firstScheduleInfo != null && lastScheduleInfo != null && CompareValue(scheduledQuantity, 0) == 1)
                                {
                                    // The machine code and processor count come from the last
                                    // slice.
                                    candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, lastScheduleInfo.MachineCode, lastScheduleInfo.UsingProcessorCount);
                                    candidateUsage.StartDate = firstScheduleInfo.StartDate;
                                    candidateUsage.EndDate = lastScheduleInfo.EndDate;
                                    candidateUsage.Quantity = scheduledQuantity;
                                    lotValuesWithoutMachine.Add(candidateUsage);
                                }
                            }
                            result.AddRange(lotValuesWithoutMachine);
                        }
                    }
                }
                else
                {
                    // No scheduled codes: the whole operation is offered as one block from its
                    // first to its last slice.
                    IJobScheduleInfoList scheduleInfoList = activeJobOperation.ScheduleInfoList;
                    if (scheduleInfoList != null)
                    {
                        for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                        {
                            // The loop only guards against an empty list. The first pass either
                            // finds the single whole block and breaks, or no later pass can find
                            // one either.
                            IJobScheduleInfo firstScheduleInfo = scheduleInfoList.GetFirstScheduleInfo();
                            IJobScheduleInfo lastScheduleInfo = scheduleInfoList.GetLastScheduleInfo();
                            double scheduledQuantity = scheduleInfoList.GetScheduledQuantity();
                            if (firstScheduleInfo != null && lastScheduleInfo != null && CompareValue(scheduledQuantity, 0) == 1)
                            {
                                candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, lastScheduleInfo.MachineCode, lastScheduleInfo.UsingProcessorCount);
                                candidateUsage.StartDate = firstScheduleInfo.StartDate;
                                candidateUsage.EndDate = lastScheduleInfo.EndDate;
                                candidateUsage.Quantity = scheduledQuantity;
                                result.Add(candidateUsage);
                                break;
                            }
                        }
                    }
                }
                // UAK quantity is added as an extra candidate after the normal lots.
                AddUakUsableQuantityAsCandidateItems(result, activeJob, activeJobOperation);
            }
            else
            {
                // Without lot control each machine gives one block, or the whole operation does if
                // any scheduled machine is missing.
                result = new List<CandidateUsageClass>();
                CandidateUsageClass candidateUsage;
                // Set false when a scheduled code has no machine or when no codes exist, which
                // sends the method to the whole-operation block.
                bool allMachinesFound = true;
                IScheduledMachineCodeList scheduledMachineCodeList = activeJobOperation.GetScheduledMachineCodeList();
                if (scheduledMachineCodeList != null && scheduledMachineCodeList.ScheduledMachineCodeCount > 0)
                {
                    // Scratch list for one machine, cleared after its block is copied to the
                    // result.
                    List<CandidateUsageClass> machineLotValues = new List<CandidateUsageClass>();
                    for (int i = 0; i < scheduledMachineCodeList.ScheduledMachineCodeCount; i++)
                    {
                        string machineCode = scheduledMachineCodeList.GetScheduledMachineCode(i);
                        IMachine machine = activeJobOperation.MachineList.GetMachineByCode(machineCode);
                        if (machine != null)
                        {
                            // The per-machine list is asked for the first slice, last slice and
                            // quantity on this code.
                            IJobScheduleInfoList machineScheduleInfoList = activeJobOperation.GetMachineBasedScheduleInfoList(machineCode);
                            if (machineScheduleInfoList != null)
                            {
                                IJobScheduleInfo firstScheduleInfo = machineScheduleInfoList.GetFirstScheduleInfoOnMachine(machineCode);
                                IJobScheduleInfo lastScheduleInfo = machineScheduleInfoList.GetLastScheduleInfoOnMachine(machineCode);
                                double scheduledQuantity = machineScheduleInfoList.GetScheduledQuantityOnMachine(machine, machineCode);
                                if (machineScheduleInfoList != null && CompareValue(scheduledQuantity, 0) == 1)
                                {
                                    // Here the processor count comes from the first slice, whereas
                                    // the whole-operation blocks take it from the last.
                                    candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, machineCode, firstScheduleInfo.UsingProcessorCount);
                                    candidateUsage.StartDate = firstScheduleInfo.StartDate;
                                    candidateUsage.EndDate = lastScheduleInfo.EndDate;
                                    candidateUsage.Quantity = scheduledQuantity;
                                    machineLotValues.Add(candidateUsage);
                                }
                            }
                            result.AddRange(machineLotValues);
                            machineLotValues.Clear();
                        }
                        else
                        {
                            allMachinesFound = false;
                            // If any scheduled machine is missing from the list, the per-machine
                            // blocks are dropped and the whole operation is used as one block
                            // instead.
                            result.Clear();
                            break;
                        }
                    }
                }
                else
                {
                    // No scheduled codes also means one whole-operation block.
                    allMachinesFound = false;
                }

                if (!allMachinesFound)
                {
                    IJobScheduleInfoList scheduleInfoList = activeJobOperation.ScheduleInfoList;
                    if (scheduleInfoList != null)
                    {
                        for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                        {
                            IJobScheduleInfo firstScheduleInfo = scheduleInfoList.GetFirstScheduleInfo();
                            IJobScheduleInfo lastScheduleInfo = scheduleInfoList.GetLastScheduleInfo();
                            double scheduledQuantity = scheduleInfoList.GetScheduledQuantity();
                            // The block needs a first and a last slice and a positive total;
                            // otherwise the result holds only UAK quantity, if any.
                            if (firstScheduleInfo != null && lastScheduleInfo != null && CompareValue(scheduledQuantity, 0) == 1)
                            {
                                CandidateUsageClass wholeCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, lastScheduleInfo.MachineCode, lastScheduleInfo.UsingProcessorCount);
                                wholeCandidateUsage.StartDate = firstScheduleInfo.StartDate;
                                wholeCandidateUsage.EndDate = lastScheduleInfo.EndDate;
                                wholeCandidateUsage.Quantity = scheduledQuantity;
                                result.Add(wholeCandidateUsage);
                                break;
                            }
                        }
                    }
                }
                AddUakUsableQuantityAsCandidateItems(result, activeJob, activeJobOperation);
            }

            // OrderBy is stable, so lots with the same start keep the order in which they were
            // built.
            if (result.Count > 0)
            {
                // Lots are ordered by start date so that consumption takes the earliest output
                // first.
                result = result.OrderBy(x => x.StartDate).ToList();
            }
            // Lots already taken by consuming jobs are removed last, after all lots, including
            // UAK, have been built.
            ReduceConsuming(result, activeJob, forPrevOpr);
            // Lots come back sorted by start, UAK included, and already reduced by recorded
            // consumption unless forPrevOpr is set.
            return result;
        }

        private static List<CandidateUsageClass> GetLotValueListForMultipleProcessorMachine(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            // Multiple-processor machines are split exactly like single machines; the processor
            // count only travels on each lot.
            return GetLotValueListForSingleMachine(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1);
        }

        /// <summary>
        /// Fırın tipli makinede çizelgelenmiş işin geçiş anlarını bulur
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForOven(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            // Oven lots are built from whole slices, so unlike the single-machine splitter a lot
            // is never cut inside a slice.
            List<CandidateUsageClass> result = new List<CandidateUsageClass>();
            double totalQuantity = 0;
            CandidateUsageClass candidateUsage;
            // The full schedule list is read here and filtered by machine code below.
            IJobScheduleInfoList scheduleInfoList = activeJobOperation.ScheduleInfoList;
            if (scheduleInfoList != null)
            {
                // Lots are cut only when the transfer quantity is positive and less than what is
                // available; otherwise one block is used.
                if (CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    // Time for one unit, used here only to size the batch groups.
                    double unitRunTimeAsMilliseconds = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                    if (CompareValue(unitRunTimeAsMilliseconds, 0) == 1)
                    {
                        // Oven slices that make up a single batch are grouped, so that a lot ends
                        // when the whole batch ends rather than at its first slice.
                        Dictionary<int, List<int>> relatedJsiIndexes = FindRelatedJsiForOven(scheduleInfoList, activeJobOperation, activeJobOperationMachine, unitRunTimeAsMilliseconds);
                        // Indexes of slices that can open or add to a lot: this machine, run
                        // slices, not UAK, and not already joined to a group.
                        List<int> jsiIndexes = new List<int>();
                        for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                        {
                            IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(i);
                            // Slices that belong to another slice's group are left out here; their
                            // quantity is not added again.
                            if (scheduleInfo != null && scheduleInfo.MachineCode == activeJobOperationMachine.Code && scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule && !scheduleInfo.IsUAKRecord && !relatedJsiIndexes.Values.Any(x => x.Contains(i)))
                            {
                                jsiIndexes.Add(i);
                            }
                        }
                        jsiIndexes = jsiIndexes.OrderBy(x => x).ToList();
                        totalQuantity = 0;
                        // Start of the lot being filled, taken from the slice that opens each lot.
                        DateTime startDate = DateTime.MinValue;
                        for (int i = 0; i < jsiIndexes.Count; i++)
                        {
                            int jsiIndex = jsiIndexes.ElementAt(i);
                            IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(jsiIndex);
                            if (scheduleInfo != null)
                            {
                                // An empty running total means this slice opens a new lot.
                                if (CompareValue(totalQuantity, 0) == 0)
                                {
                                    startDate = scheduleInfo.StartDate;
                                }
                                totalQuantity += scheduleInfo.OperationQuantity;
                                // A lot closes when it reaches the transfer quantity. Any
                                // remainder at the last slice becomes a smaller final lot.
                                if (CompareValue(totalQuantity, QuantityToNextOperationAsQuUnit1) > -1 || (i == jsiIndexes.Count - 1 && CompareValue(totalQuantity, 0) == 1))
                                {
                                    // The processor count comes from the slice that closes the
                                    // lot.
                                    candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                                    candidateUsage.StartDate = startDate;
                                    if (relatedJsiIndexes.ContainsKey(jsiIndex))
                                    {
                                        List<int> relatedIndexes = relatedJsiIndexes[jsiIndex];
                                        if (relatedIndexes.Count > 0)
                                        {
                                            // If the closing slice starts a batch group, the lot
                                            // ends at the group's last slice.
                                            scheduleInfo = scheduleInfoList.GetScheduleInfo(relatedIndexes.Last());
                                        }
                                    }
                                    candidateUsage.EndDate = scheduleInfo.EndDate;
                                    startDate = candidateUsage.EndDate;
                                    // The lot quantity is the whole running total, which can
                                    // exceed the transfer quantity. Example: transfer 30 with
                                    // slices of 20 gives one lot of 40 after the second slice.
                                    candidateUsage.Quantity = totalQuantity;
                                    result.Add(candidateUsage);
                                    totalQuantity = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A unit time of zero or less stops the split with an error instead of
                        // producing lots.
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                    }
                }
                else if (CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    // One block: the first run slice in the list, on any machine, gives its start.
                    for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                    {
                        IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(i);
                        if (scheduleInfo != null && scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                            candidateUsage.StartDate = scheduleInfo.StartDate;
                            // A single block is available only when the whole operation completes.
                            candidateUsage.EndDate = activeJobOperation.CompletionTime;
                            // The block quantity is the available quantity passed in by the
                            // caller, not a sum of slices.
                            candidateUsage.Quantity = availableQuantityOfCandidateJob;
                            result.Add(candidateUsage);
                            break;
                        }
                    }
                }
            }
            // An empty list comes back when there is no schedule list or nothing positive is
            // available.
            return result;
        }

        /// <summary>
        /// Kazan tipli makinede çizelgelenmiş işin geçiş anlarını bulur
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForBoiler(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            // Boiler lots follow the oven rules step for step: batch groups from
            // FindRelatedJsiForOven, lots made of whole slices, and one block when lots are not
            // cut.
            List<CandidateUsageClass> result = new List<CandidateUsageClass>();
            double totalQuantity = 0;
            CandidateUsageClass candidateUsage;
            IJobScheduleInfoList scheduleInfoList = activeJobOperation.ScheduleInfoList;
            if (scheduleInfoList != null)
            {
                // Lots are cut only for a positive transfer quantity below the available quantity.
                if (CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    double unitRunTimeAsMilliseconds = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                    if (CompareValue(unitRunTimeAsMilliseconds, 0) == 1)
                    {
                        // Groups are found with the oven routine, so a boiler batch is also one
                        // unit run long.
                        Dictionary<int, List<int>> relatedJsiIndexes = FindRelatedJsiForOven(scheduleInfoList, activeJobOperation, activeJobOperationMachine, unitRunTimeAsMilliseconds);
                        List<int> jsiIndexes = new List<int>();
                        for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                        {
                            IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(i);
                            // Slices already joined to a group are left out as lot openers, so
                            // their quantity is not counted twice.
                            if (scheduleInfo != null && scheduleInfo.MachineCode == activeJobOperationMachine.Code && scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule && !scheduleInfo.IsUAKRecord && !relatedJsiIndexes.Values.Any(x => x.Contains(i)))
                            {
                                jsiIndexes.Add(i);
                            }
                        }
                        jsiIndexes = jsiIndexes.OrderBy(x => x).ToList();
                        totalQuantity = 0;
                        DateTime startDate = DateTime.MinValue;
                        for (int i = 0; i < jsiIndexes.Count; i++)
                        {
                            int jsiIndex = jsiIndexes.ElementAt(i);
                            IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(jsiIndex);
                            if (scheduleInfo != null)
                            {
                                if (CompareValue(totalQuantity, 0) == 0)
                                {
                                    startDate = scheduleInfo.StartDate;
                                }
                                totalQuantity += scheduleInfo.OperationQuantity;
                                // A lot closes at or above the transfer quantity, or at the last
                                // opener while anything is left.
                                if (CompareValue(totalQuantity, QuantityToNextOperationAsQuUnit1) > -1 || (i == jsiIndexes.Count - 1 && CompareValue(totalQuantity, 0) == 1))
                                {
                                    candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                                    candidateUsage.StartDate = startDate;
                                    if (relatedJsiIndexes.ContainsKey(jsiIndex))
                                    {
                                        List<int> relatedIndexes = relatedJsiIndexes[jsiIndex];
                                        if (relatedIndexes.Count > 0)
                                        {
                                            // A closing slice that starts a group ends the lot at
                                            // that group's last slice.
                                            scheduleInfo = scheduleInfoList.GetScheduleInfo(relatedIndexes.Last());
                                        }
                                    }
                                    candidateUsage.EndDate = scheduleInfo.EndDate;
                                    startDate = candidateUsage.EndDate;
                                    // The quantity is the running total, which can exceed the
                                    // transfer quantity.
                                    candidateUsage.Quantity = totalQuantity;
                                    result.Add(candidateUsage);
                                    totalQuantity = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A zero or negative unit time raises an error here too.
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                    }
                }
                else if (CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                    {
                        IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(i);
                        if (scheduleInfo != null && scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                            candidateUsage.StartDate = scheduleInfo.StartDate;
                            // The single block ends at the operation's completion time.
                            candidateUsage.EndDate = activeJobOperation.CompletionTime;
                            candidateUsage.Quantity = availableQuantityOfCandidateJob;
                            result.Add(candidateUsage);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tüketen işe karşılık gelen lot değerini bulur
        /// </summary>
        private static CandidateUsageClass FindPortionOfConsumingJob(List<CandidateUsageClass> cjuListResult, IConsumingJob consumingJob)
        {
            // A match needs the same machine and start time, and a consumed quantity at least as
            // large as the lot.
            return cjuListResult.FirstOrDefault(lvalue => consumingJob.MachineCode == lvalue.MachineCode && DateTime.Compare(consumingJob.StartDate, lvalue.StartDate) == 0 && !(CompareValue(consumingJob.Quantitiy, lvalue.Quantity) < 0));
        }

        /// <summary>
        /// Fırın tipli makinede, bir fırın süresi içine sığan ve birbirini izleyen iş parçacıklarını ilk parçacığın sırasına göre gruplar
        /// </summary>
        private static Dictionary<int, List<int>> FindRelatedJsiForOven(IJobScheduleInfoList activeJsiList, IOperation operation, IMachine activeJobOperationMachine, double unitRunTimeAsMilliseconds)
        {
            // Errors are wrapped with a message about related slices on an oven machine.
            try
            {
                // Key: index of a slice that starts a batch; value: indexes of the later slices
                // joined to it. Slices that join nothing are not keys.
                Dictionary<int, List<int>> result = new Dictionary<int, List<int>>();
                // All joined indexes across every group, used to skip them as starters.
                List<int> relatedIndexes = new List<int>();
                double totalQuantity = 0;
                int index = 0;
                double scheduledQuantity = activeJsiList.GetScheduledQuantity();
                // The scan stops once the counted quantity reaches the list's scheduled quantity,
                // or at the end of the list.
                while (totalQuantity < scheduledQuantity && index < activeJsiList.JobScheduleInfoCount)
                {
                    IJobScheduleInfo jsi = activeJsiList.GetScheduleInfo(index);
                    // Only run slices on this machine are counted and can start a group.
                    if (jsi != null && jsi.MachineCode == activeJobOperationMachine.Code && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                    {
                        totalQuantity += jsi.OperationQuantity;
                        // Length of the opening slice, grown below as slices join, so the group
                        // never exceeds one unit run.
                        double runTimeAsMilliseconds = (jsi.EndDate - jsi.StartDate).TotalMilliseconds;
                        // Only slices no longer than one unit run, meaning one batch, start a
                        // group. Following slices join while their total time still fits in that
                        // run.
                        if (runTimeAsMilliseconds <= unitRunTimeAsMilliseconds)
                        {
                            DateTime lastEndDate = jsi.EndDate;
                            // Later slices are checked in order; one that fails the test is passed
                            // over and the search goes on.
                            for (int nextIndex = index + 1; nextIndex < activeJsiList.JobScheduleInfoCount; nextIndex++)
                            {
                                IJobScheduleInfo nextJsi = activeJsiList.GetScheduleInfo(nextIndex);
                                if (nextJsi != null)
                                {
                                    double nextRunTimeAsMilliseconds = (nextJsi.EndDate - nextJsi.StartDate).TotalMilliseconds;
                                    // Joined slices must have the same quantity, must not overlap
                                    // the group, and must keep the total within one batch run.
                                    if (CompareValue(jsi.OperationQuantity, nextJsi.OperationQuantity) == 0 && nextJsi.StartDate >= lastEndDate && runTimeAsMilliseconds + nextRunTimeAsMilliseconds <= unitRunTimeAsMilliseconds)
                                    {
                                        // Example: a unit run of 60 minutes and three back-to-back
                                        // 20-minute slices of equal quantity give the first index
                                        // as key with two joined indexes, reaching exactly 60.
                                        runTimeAsMilliseconds += nextRunTimeAsMilliseconds;
                                        lastEndDate = nextJsi.EndDate;
                                        relatedIndexes.Add(nextIndex);
                                        // The group's list is created on the first join and
                                        // extended on later ones.
                                        if (result.Keys.Contains(index))
                                        {
                                            result[index].Add(nextIndex);
                                        }
                                        else
                                        {
                                            List<int> newRelatedIndexes = new List<int>();
                                            newRelatedIndexes.Add(nextIndex);
                                            result.Add(index, newRelatedIndexes);
                                        }
                                    }
                                    // A group exactly one unit run long is full, so the search for
                                    // this starter stops.
                                    if (CompareValue(runTimeAsMilliseconds, unitRunTimeAsMilliseconds) == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    index++;
                    // Indexes already taken into a group are skipped as group starters.
                    while (relatedIndexes.Contains(index) && index < activeJsiList.JobScheduleInfoCount)
                    {
                        index++;
                    }
                }
                // An empty dictionary means no batch groups, so every slice stands alone as a lot
                // opener.
                return result;
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Fırın tipli makinede çizelgelenmiş ilişkili iş parçacıklarının bulunması sırasında hata", "FindRelatedJsiForOven", e);
            }
        }

        /// <summary>
        /// Sürekli fırın ve montaj hattı tipli makinede çizelgelenmiş işin geçiş anlarını bulur
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForContinuousOven(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            // Continuous machines produce in a flow: the first unit takes RunTime and each further
            // unit one CycleTime, which sets when each lot is ready.
            List<CandidateUsageClass> result = new List<CandidateUsageClass>();
            bool isFirstLotOfScheduleInfo;
            // True until the first lot of the whole operation is built; only that lot accounts for
            // RunTime.
            bool isFirstLot = true;
            // Carry-over from earlier slices, in machine units.
            double prevQuantityInMachineUnit;
            double totalQuantity = 0;
            CandidateUsageClass candidateUsage;
            // The schedule list is taken per machine code; the loop still checks each slice's
            // code.
            IJobScheduleInfoList scheduleInfoList = activeJobOperation.GetMachineBasedScheduleInfoList(activeJobOperationMachine.Code);
            if (scheduleInfoList != null)
            {
                // The transfer lot is given in unit 1 but time here runs per machine unit, so the
                // lot is converted once.
                double lotQuantityInMachineUnit = GetQuantityAsMachineProductionQuantityUnit(activeJob.Product, activeJobOperationMachine, QuantityToNextOperationAsQuUnit1);
                if (CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                {
                    // Both times are needed; a zero or negative value for either stops with an
                    // error below.
                    double cycleTimeAsMilliseconds = ConvertTimeToMilliSecond(activeJobOperationMachine.CycleTime, activeJobOperationMachine.CycleTimeUnit);
                    double runTimeAsMilliseconds = ConvertTimeToMilliSecond(activeJobOperationMachine.RunTime, activeJobOperationMachine.RunTimeUnit);
                    if (CompareValue(runTimeAsMilliseconds, 0) == 1 && CompareValue(cycleTimeAsMilliseconds, 0) == 1)
                    {
                        // Starts at the machine's first slice and is reset whenever a new lot
                        // opens.
                        IJobScheduleInfo firstScheduleInfo = scheduleInfoList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        if (firstScheduleInfo != null)
                        {
                            DateTime startDate = firstScheduleInfo.StartDate;
                            for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                            {
                                // Each slice's first lot has its end measured from the slice
                                // start; later lots in it follow on from the previous lot's end.
                                isFirstLotOfScheduleInfo = true;
                                IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(i);
                                if (scheduleInfo != null && scheduleInfo.MachineCode == activeJobOperationMachine.Code && scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule && !scheduleInfo.IsUAKRecord)
                                {
                                    if (CompareValue(totalQuantity, 0) == 0)
                                    {
                                        startDate = scheduleInfo.StartDate;
                                    }
                                    // The carry-over is converted before the slice is added, so it
                                    // measures only what earlier slices left.
                                    prevQuantityInMachineUnit = GetQuantityAsMachineProductionQuantityUnit(activeJob.Product, activeJobOperationMachine, totalQuantity);
                                    totalQuantity += scheduleInfo.OperationQuantity;
                                    // One slice can fill several lots; each pass takes one full
                                    // lot from the running total.
                                    while (CompareValue(totalQuantity, QuantityToNextOperationAsQuUnit1) > -1)
                                    {
                                        candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                                        candidateUsage.StartDate = startDate;
                                        if (isFirstLotOfScheduleInfo)
                                        {
                                            if (isFirstLot)
                                            {
                                                // Example: a 10-unit lot with 3 units carried over
                                                // ends 7 cycles after the slice start, from 10 - (3
                                                // - 1) - 1.
                                                if (prevQuantityInMachineUnit >= 1)
                                                {
                                                    // The first lot, when earlier quantity is at least 1
                                                    // unit, is already past the initial RunTime, so only
                                                    // the remaining cycles are counted.
                                                    candidateUsage.EndDate = scheduleInfo.StartDate.AddMilliseconds(cycleTimeAsMilliseconds * (lotQuantityInMachineUnit - (prevQuantityInMachineUnit - 1) - 1));
                                                }
                                                else
                                                {
                                                    // If less than one unit was made before, part of the
                                                    // first-unit RunTime is still due. Example: lot 10,
                                                    // prev 0 gives 9 cycles plus a full RunTime.
                                                    candidateUsage.EndDate = scheduleInfo.StartDate.AddMilliseconds(cycleTimeAsMilliseconds * (lotQuantityInMachineUnit - 1) + runTimeAsMilliseconds * (1 - prevQuantityInMachineUnit));
                                                }
                                                // Later slices never count RunTime again.
                                                isFirstLot = false;
                                            }
                                            else
                                            {
                                                // Later slices continue the flow, so the lot ends
                                                // after the cycles still missing.
                                                candidateUsage.EndDate = scheduleInfo.StartDate.AddMilliseconds(cycleTimeAsMilliseconds * (lotQuantityInMachineUnit - prevQuantityInMachineUnit));
                                            }
                                            isFirstLotOfScheduleInfo = false;
                                        }
                                        else
                                        {
                                            // Further lots in the same slice each take a full lot
                                            // of cycles. Example: with machine units equal to unit
                                            // 1, a 10-unit lot and a 30-second cycle end 300
                                            // seconds after the previous lot.
                                            candidateUsage.EndDate = candidateUsage.StartDate.AddMilliseconds(cycleTimeAsMilliseconds * lotQuantityInMachineUnit);
                                        }
                                        startDate = candidateUsage.EndDate;
                                        // Full lots always carry exactly the transfer quantity;
                                        // any excess stays in the running total.
                                        candidateUsage.Quantity = QuantityToNextOperationAsQuUnit1;
                                        result.Add(candidateUsage);
                                        totalQuantity -= QuantityToNextOperationAsQuUnit1;
                                    }
                                    // After the last run slice on the machine, any leftover
                                    // becomes a final smaller lot.
                                    if (IsLastLotPieceOnMachine(scheduleInfoList, i, activeJobOperationMachine.Code) && CompareValue(totalQuantity, 0) == 1)
                                    {
                                        candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                                        candidateUsage.StartDate = startDate;
                                        // A remainder at least as large as the slice ends after
                                        // the slice's own cycles from its start. Otherwise it ends
                                        // after the remainder's cycles from the previous lot end.
                                        if (CompareValue(totalQuantity, scheduleInfo.OperationQuantity) > -1)
                                        {
                                            double operationQuantityInMachineUnit = GetQuantityAsMachineProductionQuantityUnit(activeJob.Product, activeJobOperationMachine, scheduleInfo.OperationQuantity);
                                            // Example: with machine units equal to unit 1, a
                                            // 12-unit slice and a 30-second cycle end 360 seconds
                                            // after the slice start.
                                            candidateUsage.EndDate = scheduleInfo.StartDate.AddMilliseconds(cycleTimeAsMilliseconds * operationQuantityInMachineUnit);
                                        }
                                        else
                                        {
                                            // Example: a 4-unit remainder with a 30-second cycle
                                            // ends 120 seconds after the previous lot's end.
                                            double remainingQuantityInMachineUnit = GetQuantityAsMachineProductionQuantityUnit(activeJob.Product, activeJobOperationMachine, totalQuantity);
                                            candidateUsage.EndDate = candidateUsage.StartDate.AddMilliseconds(cycleTimeAsMilliseconds * remainingQuantityInMachineUnit);
                                        }
                                        startDate = candidateUsage.EndDate;
                                        candidateUsage.Quantity = totalQuantity;
                                        result.Add(candidateUsage);
                                        totalQuantity = 0;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A zero or negative run or cycle time stops the split with an error.
                        throw new BaseAlgorithmException("Operasyonun birim üretim süresive ya çevrim süresi 0 olarak hesaplanmıştır", "GetLotValueListForContinuousOven");
                    }
                }
                else if (CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                {
                    // One block: the first run slice on this machine to the operation's completion
                    // time, with all available quantity.
                    for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                    {
                        IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(i);
                        if (scheduleInfo != null && scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule)
                        {
                            candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                            candidateUsage.StartDate = scheduleInfo.StartDate;
                            candidateUsage.EndDate = activeJobOperation.CompletionTime;
                            candidateUsage.Quantity = availableQuantityOfCandidateJob;
                            result.Add(candidateUsage);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sınırlı kapasiteli fason makinede çizelgelenmiş işi tek parça olarak döndürür
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForNotInfinitySubcontractor(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, double availableQuantityOfCandidateJob)
        {
            // Lots are not cut here; the whole scheduled quantity on the machine forms one block.
            List<CandidateUsageClass> result = new List<CandidateUsageClass>();
            CandidateUsageClass candidateUsage;
            IJobScheduleInfoList scheduleInfoList = activeJobOperation.ScheduleInfoList;
            // Nothing is returned unless the caller's available quantity is positive.
            if (scheduleInfoList != null && CompareValue(availableQuantityOfCandidateJob, 0) == 1)
            {
                IJobScheduleInfo firstScheduleInfo = scheduleInfoList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                IJobScheduleInfo lastScheduleInfo = scheduleInfoList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                // The block quantity is recounted from the schedule list; the caller's quantity
                // only decides whether a block is built.
                double scheduledQuantity = scheduleInfoList.GetScheduledQuantityOnMachine(activeJobOperationMachine, activeJobOperationMachine.Code);
                if (firstScheduleInfo != null && lastScheduleInfo != null && CompareValue(scheduledQuantity, 0) == 1)
                {
                    // The machine code and processor count come from the last slice on the
                    // machine.
                    candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, lastScheduleInfo.MachineCode, lastScheduleInfo.UsingProcessorCount);
                    candidateUsage.StartDate = firstScheduleInfo.StartDate;
                    candidateUsage.EndDate = lastScheduleInfo.EndDate;
                    candidateUsage.Quantity = scheduledQuantity;
                    result.Add(candidateUsage);
                }
            }
            return result;
        }

        /// <summary>
        /// Sınırsız kapasiteli fason makinede çizelgelenmiş işi tek parça olarak döndürür
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForInfinitySubcontractor(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, double availableQuantityOfCandidateJob)
        {
            // Same single block as the limited-capacity case; capacity makes no difference to the
            // lot here.
            List<CandidateUsageClass> result = new List<CandidateUsageClass>();
            CandidateUsageClass candidateUsage;
            IJobScheduleInfoList scheduleInfoList = activeJobOperation.ScheduleInfoList;
            if (scheduleInfoList != null && CompareValue(availableQuantityOfCandidateJob, 0) == 1)
            {
                IJobScheduleInfo firstScheduleInfo = scheduleInfoList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                IJobScheduleInfo lastScheduleInfo = scheduleInfoList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                // The quantity is summed for this machine from the schedule list.
                double scheduledQuantity = scheduleInfoList.GetScheduledQuantityOnMachine(activeJobOperationMachine, activeJobOperationMachine.Code);
                if (firstScheduleInfo != null && lastScheduleInfo != null && CompareValue(scheduledQuantity, 0) == 1)
                {
                    candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, lastScheduleInfo.MachineCode, lastScheduleInfo.UsingProcessorCount);
                    candidateUsage.StartDate = firstScheduleInfo.StartDate;
                    candidateUsage.EndDate = lastScheduleInfo.EndDate;
                    candidateUsage.Quantity = scheduledQuantity;
                    result.Add(candidateUsage);
                }
            }
            return result;
        }

        /// <summary>
        /// Normal(Single processor) makinede çizelgelenmiş işin geçiş anlarını bulur
        /// </summary>
        private static List<CandidateUsageClass> GetLotValueListForSingleMachine(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, IProduct activeProduct, double availableQuantityOfCandidateJob, double QuantityToNextOperationAsQuUnit1)
        {
            // Failures are wrapped with a message about transfer times on a single-processor
            // machine.
            try
            {
                List<CandidateUsageClass> result = new List<CandidateUsageClass>();
                // True for the first lot built from the current slice, whose end is measured from
                // that slice's start.
                bool isFirstLotOfScheduleInfo;
                // The running total before the current slice is added, that is, the carry-over
                // from earlier slices.
                double prevTotalQuantity;
                double totalQuantity = 0;
                CandidateUsageClass candidateUsage;
                // The schedule list is taken per machine code; the loop still checks each slice's
                // code.
                IJobScheduleInfoList scheduleInfoList = activeJobOperation.GetMachineBasedScheduleInfoList(activeJobOperationMachine.Code);
                if (scheduleInfoList != null)
                {
                    // Lots are cut only for a positive transfer quantity smaller than the
                    // available quantity; otherwise one block is used.
                    if (CompareValue(QuantityToNextOperationAsQuUnit1, 0) == 1 && CompareValue(availableQuantityOfCandidateJob, QuantityToNextOperationAsQuUnit1) == 1)
                    {
                        // Time per unit; lot ends are placed by multiplying it by a number of
                        // units.
                        double unitRunTimeAsMilliseconds = GetJobOperationRunTimeForQuantityAsMilliSeconds(activeJob, activeJobOperation, activeJobOperationMachine, activeProduct, 1);
                        if (CompareValue(unitRunTimeAsMilliseconds, 0) == 1)
                        {
                            IJobScheduleInfo firstScheduleInfo = scheduleInfoList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                            if (firstScheduleInfo != null)
                            {
                                DateTime startDate = firstScheduleInfo.StartDate;
                                for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                                {
                                    isFirstLotOfScheduleInfo = true;
                                    IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(i);
                                    // Setup slices, UAK slices and slices of other machines are
                                    // not counted.
                                    if (scheduleInfo != null && scheduleInfo.MachineCode == activeJobOperationMachine.Code && scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule && !scheduleInfo.IsUAKRecord)
                                    {
                                        if (CompareValue(totalQuantity, 0) == 0)
                                        {
                                            startDate = scheduleInfo.StartDate;
                                        }
                                        prevTotalQuantity = totalQuantity;
                                        totalQuantity += scheduleInfo.OperationQuantity;
                                        // Example: transfer 10, 1 minute per unit, slices of 25
                                        // units at 8:00 and 12 at 9:00. The first slice gives lots
                                        // ending 8:10 and 8:20 with 5 carried; the second gives a
                                        // lot ending 9:05 with 7 left.
                                        while (CompareValue(totalQuantity, QuantityToNextOperationAsQuUnit1) > -1)
                                        {
                                            candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                                            candidateUsage.StartDate = startDate;
                                            if (isFirstLotOfScheduleInfo)
                                            {
                                                // The first lot in a slice only needs the units
                                                // still missing from the carry-over. Example: lot
                                                // 10, carry 4, 1 min per unit ends 6 min after the
                                                // slice start.
                                                candidateUsage.EndDate = scheduleInfo.StartDate.AddMilliseconds(unitRunTimeAsMilliseconds * (QuantityToNextOperationAsQuUnit1 - prevTotalQuantity));
                                                isFirstLotOfScheduleInfo = false;
                                            }
                                            else
                                            {
                                                candidateUsage.EndDate = candidateUsage.StartDate.AddMilliseconds(unitRunTimeAsMilliseconds * QuantityToNextOperationAsQuUnit1);
                                            }
                                            startDate = candidateUsage.EndDate;
                                            // Each full lot carries exactly the transfer quantity.
                                            candidateUsage.Quantity = QuantityToNextOperationAsQuUnit1;
                                            result.Add(candidateUsage);
                                            totalQuantity -= QuantityToNextOperationAsQuUnit1;
                                        }
                                        // In the example, the 7 left after the last slice is below
                                        // its 12 units, so the final lot ends 7 minutes after
                                        // 9:05, at 9:12.
                                        if (IsLastLotPieceOnMachine(scheduleInfoList, i, activeJobOperationMachine.Code) && CompareValue(totalQuantity, 0) == 1)
                                        {
                                            candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, activeJobOperationMachine.Code, scheduleInfo.UsingProcessorCount);
                                            candidateUsage.StartDate = startDate;
                                            // Same remainder rule as the continuous machine, using
                                            // the time per unit in place of cycles.
                                            candidateUsage.EndDate = CompareValue(totalQuantity, scheduleInfo.OperationQuantity) > -1 ? scheduleInfo.StartDate.AddMilliseconds(unitRunTimeAsMilliseconds * scheduleInfo.OperationQuantity) : candidateUsage.StartDate.AddMilliseconds(unitRunTimeAsMilliseconds * totalQuantity);
                                            startDate = candidateUsage.EndDate;
                                            candidateUsage.Quantity = totalQuantity;
                                            result.Add(candidateUsage);
                                            totalQuantity = 0;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A zero or negative unit time is reported as an error instead of
                            // producing lots.
                            throw new BaseAlgorithmException("Operasyonun birim üretim süresi 0 olarak hesaplanmıştır", "GetLotValueListForSingleMachine");
                        }
                    }
                    else if (CompareValue(availableQuantityOfCandidateJob, 0) == 1)
                    {
                        // One block from the first to the last slice on the machine.
                        IJobScheduleInfo firstScheduleInfo = scheduleInfoList.GetFirstScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        IJobScheduleInfo lastScheduleInfo = scheduleInfoList.GetLastScheduleInfoOnMachine(activeJobOperationMachine.Code);
                        if (firstScheduleInfo != null && lastScheduleInfo != null)
                        {
                            candidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, lastScheduleInfo.MachineCode, lastScheduleInfo.UsingProcessorCount);
                            candidateUsage.StartDate = firstScheduleInfo.StartDate;
                            candidateUsage.EndDate = lastScheduleInfo.EndDate;
                            // The block quantity is the caller's available quantity.
                            candidateUsage.Quantity = availableQuantityOfCandidateJob;
                            result.Add(candidateUsage);
                        }
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException("Normal(Single processor) makinede çizelgelenmiş işin geçiş anlarının bulunması sırasında hata", "GetLotValueListForSingleMachine", e);
            }
        }

        /// <summary>
        /// Reports whether no later index holds a non-UAK run slice on the same machine; if none
        /// does, the slice at index is the last lot piece.
        /// </summary>
        private static bool IsLastLotPieceOnMachine(IJobScheduleInfoList list, int index, string machineCode)
        {
            for (int k = index + 1; k < list.JobScheduleInfoCount; k++)
            {
                IJobScheduleInfo jsi = list.GetScheduleInfo(k);
                if (jsi != null && jsi.MachineCode == machineCode && jsi.ScheduleInfoType == TScheduleInfoType.sitSchedule && !jsi.IsUAKRecord)
                {
                    return false;
                }
            }
            // Also true when index is the last entry of the list.
            return true;
        }

        /// <summary>
        /// UAK kayıtlarında kullanılabilir miktar var ise tek bir aday parça olarak listeye ekler
        /// </summary>
        private static void AddUakUsableQuantityAsCandidateItems(List<CandidateUsageClass> cjuList, IJob activeJob, IOperation activeJobOperation)
        {
            // Nothing is added unless the operation reports a positive UAK usable quantity.
            if (CompareValue(activeJobOperation.UakUsableQuantityAsCandidate, 0) == 1)
            {
                IJobScheduleInfoList scheduleInfoList = activeJobOperation.ScheduleInfoList;
                if (scheduleInfoList != null)
                {
                    // One combined UAK lot, created at the first UAK run slice and widened by the
                    // later ones.
                    CandidateUsageClass uakCandidateUsage = null;
                    for (int i = 0; i < scheduleInfoList.JobScheduleInfoCount; i++)
                    {
                        IJobScheduleInfo scheduleInfo = scheduleInfoList.GetScheduleInfo(i);
                        // Only run slices flagged as UAK records take part.
                        if (scheduleInfo != null && scheduleInfo.ScheduleInfoType == TScheduleInfoType.sitSchedule && scheduleInfo.IsUAKRecord)
                        {
                            if (uakCandidateUsage == null)
                            {
                                // The machine code and processor count come from the first UAK
                                // slice found.
                                uakCandidateUsage = new CandidateUsageClass(activeJob, activeJobOperation, scheduleInfo.MachineCode, scheduleInfo.UsingProcessorCount);
                                uakCandidateUsage.StartDate = scheduleInfo.StartDate;
                                uakCandidateUsage.EndDate = scheduleInfo.EndDate;
                                // The quantity is the operation's UakUsableQuantityAsCandidate,
                                // not a sum over the slices.
                                uakCandidateUsage.Quantity = activeJobOperation.UakUsableQuantityAsCandidate;
                                // Added only once; later slices change this same object, so the
                                // entry in the list follows.
                                cjuList.Add(uakCandidateUsage);
                            }
                            else
                            {
                                // The combined UAK block stretches to the earliest start of all
                                // UAK slices.
                                uakCandidateUsage.StartDate = uakCandidateUsage.StartDate > scheduleInfo.StartDate ? scheduleInfo.StartDate : uakCandidateUsage.StartDate;
                                // The end stretches to the latest end of all UAK slices.
                                uakCandidateUsage.EndDate = uakCandidateUsage.EndDate < scheduleInfo.EndDate ? scheduleInfo.EndDate : uakCandidateUsage.EndDate;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// İşin tüketen işlerince kullanılmış miktarları lot listesinden düşer
        /// </summary>
        private static void ReduceConsuming(List<CandidateUsageClass> cjuListResult, IJob activeJob, bool forPrevOpr)
        {
            // Failures are wrapped with the job's order number.
            try
            {
                // Only done for the job's own finished output; lots for the next operation of the
                // same job are not reduced.
                if (!forPrevOpr && activeJob.ConsumingJobList != null && activeJob.ConsumingJobList.ConsumingJobCount > 0)
                {
                    // Consuming jobs are applied in list order, each against what the earlier ones
                    // left.
                    for (int i = 0; i < activeJob.ConsumingJobList.ConsumingJobCount; i++)
                    {
                        IConsumingJob consumingJob = activeJob.ConsumingJobList.GetConsumingJob(i);
                        if (consumingJob != null)
                        {
                            // With a match, only that one lot is taken off; any consumed quantity
                            // beyond its size is not applied to other lots.
                            CandidateUsageClass candidateUsage = FindPortionOfConsumingJob(cjuListResult, consumingJob);
                            if (candidateUsage != null)
                            {
                                // An exact match on machine, start and a covering quantity removes
                                // the whole lot.
                                cjuListResult.Remove(candidateUsage);
                            }
                            else
                            {
                                // No exact match: the lots are walked from the first.
                                int index = 0;
                                // Example: 25 consumed, with no lot sharing its start, against
                                // lots of 10, 10 and 10 on that machine removes two lots and cuts
                                // the third to 5.
                                double remainingQuantity = consumingJob.Quantitiy;
                                while (index < cjuListResult.Count)
                                {
                                    candidateUsage = cjuListResult[index];
                                    // Lots on other machines are passed over untouched.
                                    if (consumingJob.MachineCode == candidateUsage.MachineCode)
                                    {
                                        // Otherwise the consumed quantity is taken from lots on
                                        // the same machine in start order, removing whole lots
                                        // first and then shrinking a partly used one.
                                        if (CompareValue(remainingQuantity, candidateUsage.Quantity) >= 0)
                                        {
                                            remainingQuantity -= candidateUsage.Quantity;
                                            cjuListResult.Remove(candidateUsage);
                                            // Removing an item moves the next one into this index,
                                            // so the step back keeps it from being skipped.
                                            index--;
                                        }
                                        else
                                        {
                                            // Example: a lot of 10 with 4 still to take is cut to
                                            // 6.
                                            candidateUsage.Quantity = candidateUsage.Quantity - remainingQuantity;
                                            remainingQuantity = 0;
                                        }
                                    }
                                    index++;
                                    // Stops as soon as the consumed quantity is fully taken; any
                                    // part not covered by lots is simply left over.
                                    if (CompareValue(remainingQuantity, 0) <= 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new BaseAlgorithmException(activeJob.ProductionOrder.Number + " işemri numaralı işemrinin son operasyonunun kullanılmayan işemri parcacıklarının bulunması işleminde hata", "ReduceConsuming", e);
            }
        }

        public static bool canLotSizeControl(ELotValuePolicy LotValuePolicy)
        {
            // lvEnable and lvAuto both cut lots; lvDisable, which SimpleSchedule passes, does not.
            return LotValuePolicy == ELotValuePolicy.lvEnable || LotValuePolicy == ELotValuePolicy.lvAuto;
        }

        public static bool canLotSizeControlAuto(ELotValuePolicy LotValuePolicy)
        {
            // Only lvAuto allows the automatic lot size.
            return LotValuePolicy == ELotValuePolicy.lvAuto;
        }

        public static bool GetAutoLotSizeCalculate(IMachine machine, ELotValuePolicy LotValuePolicy)
        {
            // Automatic lot size is used only when the policy is automatic and the machine's
            // transfer quantity is the -1 marker.
            return canLotSizeControlAuto(LotValuePolicy) && machine.QuantityToNextOperation == -1;
        }

        /// <summary>
        /// Sonraki operasyona geçiş miktarını Ölçü1 cinsinden döndürür.
        /// Otomatik lot hesabında operasyon miktarına göre geçiş miktarı belirlenir.
        /// </summary>
        public static double GetQuantityToNextOperationAsQuUnit1(IJob activeJob, IOperation activeJobOperation, IMachine activeJobOperationMachine, ELotValuePolicy LotValuePolicy)
        {
            // Automatic sizing depends only on the operation quantity, not on any machine data.
            if (GetAutoLotSizeCalculate(activeJobOperationMachine, LotValuePolicy))
            {
                // Lots grow in steps with the operation size. Example: 250 units give lots of 100,
                // and 50000 give 500.
                if (activeJobOperation.OperationQuantity < 10)
                {
                    // Example: 5 units give lots of 1.
                    return 1;
                }
                if (activeJobOperation.OperationQuantity < 100)
                {
                    // Example: 50 units give lots of 10.
                    return 10;
                }
                if (activeJobOperation.OperationQuantity < 1000)
                {
                    return 100;
                }
                // Both the 1000–9999 step and the step below it use 100.
                if (activeJobOperation.OperationQuantity < 10000)
                {
                    return 100;
                }
                if (activeJobOperation.OperationQuantity < 100000)
                {
                    // Example: 20000 units give lots of 500.
                    return 500;
                }
                // Operations of 100000 units or more give lots of 1000.
                return 1000;
            }
            // A fixed transfer quantity is converted from the machine's unit into unit 1.
            return ConvertQuUnitToQuUnit1(activeJob.Product, activeJobOperationMachine.QuantityToNextOperation, activeJobOperationMachine.QuantityToNextOperationUnit);
        }

        #endregion
    }
}
