/*
 * Holds one candidate placement of a job's operation on one machine, with the resources, time
 * windows, quantities and start-time bounds that placement needs. The constructor gathers the
 * lower bounds on the start time into MinStartTimeList, and MinStartTime reports the latest of
 * them. Resources are added one at a time, then PrepareProdResourceItems splits them into employee
 * and non-employee lists; the non-employee list feeds the grouping key.
 * FindIntersectAvailableTimesOfRuntime chooses a search by machine type to find windows free on
 * both the machine and its resources. UnSchedule takes a placement back: its schedule records,
 * consumed candidates and scheduled quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    public partial class OperationProdResourceMachineInfo
    {
        #region Fields

        public IScheduleData ScheduleData;	/*! ScheduleData*/
        public Job Job;
        public Operation OperationItem;

        /// <summary>
        /// Rebuilt from ProdResourceItems by PrepareProdResourceItems, so it holds only resources
        /// of employee type as of the last call to that method.
        /// </summary>
        public List<ProdResourceClass> EmployeeAsProdResourceItems;
        /// <summary>
        /// Rebuilt by PrepareProdResourceItems from every ProdResourceItems entry whose type is not
        /// employee; GetProdOprProdResMakGroupKeyForProdResources builds its key part from this
        /// list.
        /// </summary>
        public List<ProdResourceClass> MouldAsProdResourceItems;
        /// <summary>
        /// Filled through AddToProdResourceItems; CalculateSetupTimeAsMilliSeconds passes the codes
        /// of every entry here, employees included.
        /// </summary>
        public List<ProdResourceClass> ProdResourceItems;/*! Kaynaklar*/		
        /// <summary>
        /// UnSchedule(false) works on this list, removing the matching schedule records and then
        /// clearing it.
        /// </summary>
        public List<AvailableTimeClass> AvailableTimeItems;/*! Makine ve kaynaklarının her ikisinin de boş olduğu bütün uygun zamanlar*/
        /// <summary>
        /// UnSchedule(true) works on this list instead, releasing the candidate usages attached to
        /// its windows before clearing it.
        /// </summary>
        public List<AvailableTimeClass> ScheduledAvailableTimeItems;/*! Makine ve kaynaklarının her ikisinin de boş olduğu bütün uygun zamanlar*/
        public MachineClass MachineItem;
        public double SetupTimeAsMilliSecond;/*! Hazırlık Süresi*/
        public double RunTimeAsMilliSecond;/*! Çalışma Süresi*/
        public IOperation nextOperationOnMachine;
        public double setupTimeForNextOperationAsMilliSecond;
        public double oldSetupTimeForNextOperationAsMilliSecond;
        public DateTime StartTime;/*! Çalışmaya Başlama Zamanı (Hazırlık Dahil)*/
        public DateTime ScheduledStartTime;/*! Atandığı zaman bu alanın değeri kullanılacaktır*/
        public DateTime StartTimeWithOutSetupTime;/*! Çalışmaya Başlama Zamanı (Hazırlık Hariç)*/
        public TFuzzyValueList FuzzyValueList;
        public DateTime CompletionTime;/*! (Hazırlık + Çalışma Süreleri) Bittikten Sonraki Zaman*/
        public double TardinessAsHour;/*! Kayma Miktarı (Saat Olarak)*/
        public double RemainingHours;/*! Kaydı ya da Sıralanan iş'e kalan atama süresi (Saat Olarak)*/
        public Boolean ruleViolationOfMaterialRotation;
        public Boolean prodResourceChange;

        public Boolean isPreRequirementDone;
        public Boolean ManuelAssemblyProcessorCountFixed;
        /// <summary>
        /// Set to 1 by the constructor; CalculateRunTimeAsMilliSecond copies it onto the machine's
        /// ProcessorCount before each run-time calculation.
        /// </summary>
        public double ManuelAssemblyProcessorCount;
        public MinimumStartTime MinStartTimeForMachineAvailablity;
        public MinimumStartTime MinStartTimeForProdResourcesAvailablity;
        public MinimumStartTime MinStartTimeForPreRequirements;
        public MinimumStartTime MinStartTimeForMetarialRequirementPlan;
        public MinimumStartTime MinStartTimeForCanProducibleTogether;
        public MinimumStartTime MinStartTimeForOvenOrBoilerMinOccupancyRate;
        public MinimumStartTime MinStartTimeForAutoStart;
        /// <summary>
        /// Each entry is a lower bound on the start time; MinStartTime returns the latest one. The
        /// constructor adds only the bounds that apply to the active settings and the machine type.
        /// </summary>
        public List<MinimumStartTime> MinStartTimeList;
        public Boolean isFirstOprOnJobOperationList;
        public Boolean isLastOprOnJobOperationList;
        /// <summary>
        /// Backing field for ProductionOperationQuantity, so the constructor can set the quantity
        /// without the setter's run-time recalculation.
        /// </summary>
        double fProductionOperationQuantity;

        /// <summary>
        /// The constructor keeps this at 1 or more, even when the utility it comes from returns 0
        /// or less.
        /// </summary>
        public double QuantityToNextOperation;
        public Machine AvailableMachine;
        /// <summary>
        /// Quantity recorded for the committed placement; UnSchedule(true) subtracts it from the
        /// operation's scheduled quantity and resets it to 0.
        /// </summary>
        public double ScheduledQuantity;
        Dictionary<OperationProdResourceMachineInfo, DateTime> UpdatedCanProducibleTogetherOprmiDic;
        public List<BoilerStartEndDate> MyBoilerStartEndDateList = new List<BoilerStartEndDate>();
        public Dictionary<string, double> WorkerNeeds = new Dictionary<string, double>();
        public double TotalWorkerNeeds;
        public int MachineCountOfRoboticMachineGroup;
        public bool isFullOtomatic;
        public Group Group;
        public Dictionary<string, Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>> RoboticGroupValueList;
        public Boolean firstOfGroup;
        public double IndexValue;
        public MinimumStartTime MinStartTimeForAlgorithm;
        private Dictionary<string, bool> CanProducedTogetherDic;
        public List<RobotProductGroup> RobotProductGroupList;
        #endregion
        
        /// <summary>
        /// Reads and writes through OperationItem, so OperationItem must be assigned before this
        /// property is used.
        /// </summary>
        public IOperation Operation {
            get
            {
                return OperationItem.OperationItem;
            }
            set
            {
                OperationItem.OperationItem = value;
            }
        }

        /// <summary>
        /// The earliest start allowed by every active constraint, found as the maximum over
        /// MinStartTimeList. For example, bounds at 08:00, 10:30 and 09:15 give 10:30.
        /// </summary>
        public DateTime MinStartTime
        {
            get
            {
                // A subcontractor with infinite capacity has one more rule: after the latest bound
                // is found, it is moved to the subcontractor's next departure date from the
                // available machine's time list.
                if (AvailableMachine.SampleMachine.Type == TMachineType.mtSubcontractor && AvailableMachine.SampleMachine.InfinityCapacity)
                {
                    DateTime dtTemp = MinStartTimeList.Max(x => x.value); // Alıcı için bütün başlama noktaları kontrol edilmeli
                    return Utility.GetNextDepartureDateOfSubContractor(AvailableMachine.SampleMachine, AvailableMachine.AvailableTimeList, dtTemp);
                }
                else
                    return MinStartTimeList.Max(x => x.value); // Alıcı için bütün başlama noktaları kontrol edilmeli
            }
        }


        /// <summary>
        /// Setting the quantity recalculates RunTimeAsMilliSecond at once, so run time and quantity
        /// stay consistent.
        /// </summary>
        public double ProductionOperationQuantity
        {
            get
            {
                return fProductionOperationQuantity;
            }
            set
            {
                    fProductionOperationQuantity = value;
                    CalculateRunTimeAsMilliSecond();

            }
        }
        public int Priority
        {
            get
            {
                if (MachineItem == null)
                    return MachineItem.Machine.PriorityNumber;

                return MachineItem.Priority;

            }
        }
        #region Methods

        /// <summary>
        /// The order of the steps matters: CalculateRunTimeAsMilliSecond reads Job, OperationItem,
        /// MachineItem, the quantity and ManuelAssemblyProcessorCount, so all of them are assigned
        /// before it is called.
        /// </summary>
        public OperationProdResourceMachineInfo(
            Job pJobItem,
           Operation pOperationItem,
            MachineClass pMachineItem,
            IScheduleData pScheduleData,
            DateTime pBaseTime,
            Machine pAvailableMachine
            )
        {
            ManuelAssemblyProcessorCount = 1;
            AvailableTimeItems = new List<AvailableTimeClass>();
            ScheduledAvailableTimeItems = new List<AvailableTimeClass>();
            ProdResourceItems = new List<ProdResourceClass>();
            EmployeeAsProdResourceItems = new List<ProdResourceClass>();
            MouldAsProdResourceItems = new List<ProdResourceClass>();
            UpdatedCanProducibleTogetherOprmiDic = new Dictionary<OperationProdResourceMachineInfo, DateTime>();

            OperationItem = pOperationItem;
            AvailableMachine = pAvailableMachine;
            // Written to the backing field and not through the setter, because the setter would
            // compute the run time before Job and MachineItem are assigned.
            fProductionOperationQuantity = pOperationItem.QuantityToSchedule;
            Job = pJobItem;
            // Copies the delivery date from the job item's production order onto the job's
            // production order; the earliest-planning bound below is computed from it.
            Job.ProductionOrder.Clc_DeliveryDate = pJobItem.JobItem.ProductionOrder.Clc_DeliveryDate;

            MachineItem = pMachineItem;
            ScheduleData = pScheduleData;
            CalculateRunTimeAsMilliSecond();
            SetupTimeAsMilliSecond = 0;
            setupTimeForNextOperationAsMilliSecond = 0;
            oldSetupTimeForNextOperationAsMilliSecond = 0;

            MinStartTimeForPreRequirements = new MinimumStartTime(pBaseTime);
            MinStartTimeForMachineAvailablity = new MinimumStartTime(pBaseTime);
            MinStartTimeForProdResourcesAvailablity = new MinimumStartTime(pBaseTime);

            // Seeded with the production order's release date rather than the base time, so
            // materials are not planned before the order is released.
            MinStartTimeForMetarialRequirementPlan = new MinimumStartTime(Job.ProductionOrder.ReleaseDate);
            MinStartTimeForCanProducibleTogether = new MinimumStartTime(pBaseTime);
            MinStartTimeForOvenOrBoilerMinOccupancyRate = new MinimumStartTime(pBaseTime);
            // The prerequisite, machine-availability and resource-availability bounds are always
            // in the list; the others added below depend on settings or machine type.
            MinStartTimeList = new List<MinimumStartTime>() { MinStartTimeForPreRequirements, MinStartTimeForMachineAvailablity, MinStartTimeForProdResourcesAvailablity };
            // The can-be-produced-together bound is always created, but it limits the start time
            // only when at least one such rule is active.
            if (Utility.AnyCanNotProducedTogetherRule)
                MinStartTimeList.Add(MinStartTimeForCanProducibleTogether);

            // Autostart için
            if (Utils.canLotSizeControlAuto(Utility.LotValuePolicy)) //autostart ise
            {
                // Created only when the lot-size policy is automatic; otherwise
                // MinStartTimeForAutoStart stays null.
                MinStartTimeForAutoStart = new MinimumStartTime(pBaseTime);
                MinStartTimeList.Add(MinStartTimeForAutoStart);
            }
            if (Utility.CheckMetarialRequirementPlan || Utility.EarliestPlaningDayCount > 0) // Zamanı gelmemiş Hammaddeler Programlanmasın Checkbox ı (KPS)
            {
                if (Utility.EarliestPlaningDayCount > 0)
                {
                    // Sets the earliest planning date that many days before delivery. For example,
                    // a delivery on the 20th with a count of 5 gives the 15th.
                    DateTime estplan = Job.ProductionOrder.Clc_DeliveryDate.AddDays(-1 * Utility.EarliestPlaningDayCount);
                    // With the material plan check on, the earlier of the release date and that
                    // planning date is kept: release on the 10th against the 15th keeps the 10th,
                    // and release on the 18th gives the 15th. With the check off, the planning
                    // date is used.
                    DateTime dtMin = Utility.CheckMetarialRequirementPlan ? (MinStartTimeForMetarialRequirementPlan.value.CompareTo(estplan) == 1 ? estplan : MinStartTimeForMetarialRequirementPlan.value) : estplan;
                    MinStartTimeForMetarialRequirementPlan.UpdateValue(dtMin, true);
                }
                MinStartTimeList.Add(MinStartTimeForMetarialRequirementPlan);
            }
            // The occupancy-rate bound is always created, but only oven and boiler machines add it
            // to the list.
            if (MachineItem.Machine.Type == TMachineType.mtOven || MachineItem.Machine.Type == TMachineType.mtBoiler)
                MinStartTimeList.Add(MinStartTimeForOvenOrBoilerMinOccupancyRate);

            FuzzyValueList = new TFuzzyValueList();

            ruleViolationOfMaterialRotation = false;
            prodResourceChange = false;
            isPreRequirementDone = false;
            

            isFirstOprOnJobOperationList = pOperationItem == Job.OperationList.First();
            isLastOprOnJobOperationList = pOperationItem == Job.OperationList.Last();
            // Math.Max keeps the quantity passed on at 1 or more.
            QuantityToNextOperation = Math.Max(1, Utils.GetQuantityToNextOperationAsQuUnit1(Job.JobItem, OperationItem.OperationItem, 
                MachineItem.Machine, Utility.LotValuePolicy));
            // Until the placement is committed, the scheduled start defaults to the schedule's
            // start date.
            ScheduledStartTime = ScheduleData.StartDate;
            TotalWorkerNeeds = 0;
            MachineCountOfRoboticMachineGroup = 0;
            isFullOtomatic = false;
            Group = null;

            RoboticGroupValueList = new Dictionary<string, Dictionary<string, List<CandidateEmployeesSimultaneouslyWorkingSet>>>();
            firstOfGroup = false;
            IndexValue = 0;
            MinStartTimeForAlgorithm = new MinimumStartTime(pBaseTime);
            // The algorithm's own bound is added last and always, so it can push the start time
            // later for every machine type.
            MinStartTimeList.Add(MinStartTimeForAlgorithm);
            CanProducedTogetherDic = new Dictionary<string, bool>();
            RobotProductGroupList = new List<RobotProductGroup>();
        }

        /// <summary>
        /// Must run after all AddToProdResourceItems calls: both lists are rebuilt from
        /// ProdResourceItems on each call, and resources added later are not in them. Any failure
        /// is wrapped in BaseAlgorithmException, and the profiler is stopped in every case.
        /// </summary>
        public void PrepareProdResourceItems()
        {
            try
            {
                
                Utility.ProfilerStart("PrepareProdResourceItems", false);
                this.PrepareEmployeeAsProdResourceItems();
                this.PreparMouldAsProdResourceItems();
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Kaynakları personel için olanlar ve kalıp için olanlar olarak başka listelere atanması işleminde hata", "PrepareProdResourceItems", ex);
            }
            finally
            {
                
                Utility.ProfilerStop("PrepareProdResourceItems");
            }

        }

        private void PrepareEmployeeAsProdResourceItems()
        {
            // Creates a new list instead of filling the old one, so references held to the earlier
            // list keep their old contents.
            EmployeeAsProdResourceItems = ProdResourceItems.Where(x => x.ProdResource.ProductionResourceInfo.ProdResourceType == TProdResourceType.prtEmployee).ToList();
            
        }

        private void PreparMouldAsProdResourceItems()
        {
            // Every resource that is not an employee, moulds and any other types alike, goes into
            // this list.
            MouldAsProdResourceItems = ProdResourceItems.Where(x => x.ProdResource.ProductionResourceInfo.ProdResourceType != TProdResourceType.prtEmployee).ToList();
            
        }
        /// <summary>
        /// Builds a key from product code, config code, operation code, the non-employee resource
        /// codes and machine code, joined by "##". Placements that share all of these get the same
        /// key.
        /// </summary>
        public string GetProdOprProdResMakGroupKey()
        {
            return Job.JobItem.Product.Code + "##" + Job.JobItem.Product.ConfigCode + "##" + Operation.Code + "##" + GetProdOprProdResMakGroupKeyForProdResources() +
                "##" + MachineItem.Machine.Code;
        }

        /// <summary>
        /// Joins the non-employee resource codes in list order, with the marker "$$" placed ahead
        /// of the first code only. An empty list gives an empty string, so the full key then has an
        /// empty segment.
        /// </summary>
        public string GetProdOprProdResMakGroupKeyForProdResources()
        {
            string sKey = "";
            foreach (ProdResourceClass prodResourceItem in MouldAsProdResourceItems)
                sKey = sKey + (sKey != "" ? "" : "$$") + prodResourceItem.ProdResourceCode;

            return sKey;
        }

        /// <summary>
        /// Geçici olarak işi makineye atamayı geri alma işlemini yapar.
        /// </summary>
        public void UnSchedule(bool pRemoveCandidate)
        {
            try
            {
                double _quantityOld = this.ProductionOperationQuantity;
                List<AvailableTimeClass> ScheduleAvailableTimeItems;



                if (pRemoveCandidate)
                {
                    ScheduleAvailableTimeItems = ScheduledAvailableTimeItems;
                    _quantityOld = ScheduledQuantity;
                    ScheduledQuantity = 0;
                }
                else
                    ScheduleAvailableTimeItems = AvailableTimeItems;

                IJobScheduleInfoList schedInfolist;
                schedInfolist = this.Operation.ScheduleInfoList;
                if (schedInfolist != null)
                {
                    // Walks backwards so that RemoveScheduleInfoAt does not shift the indexes
                    // still to be visited.
                    for (int i = schedInfolist.JobScheduleInfoCount - 1; i >= 0; i--)
                    {
                        IJobScheduleInfo infoItem = schedInfolist.GetScheduleInfo(i);
                        if (infoItem != null)
                        {
                            // Removes only records on this machine that lie wholly between the
                            // first window's start and the last window's end.
                            if (infoItem.MachineCode == this.MachineItem.Machine.Code && infoItem.StartDate >= ScheduleAvailableTimeItems.First().StartTime && infoItem.EndDate <= ScheduleAvailableTimeItems.Last().EndTime)
                                this.Operation.ScheduleInfoList.RemoveScheduleInfoAt(i);
                        }
                    }
                }

                List<CandidateUsageClass> _scheduledCandidateList = new List<CandidateUsageClass>();

                foreach (AvailableTimeClass availableTimeClassItem in ScheduleAvailableTimeItems)
                {
                    // Windows of zero or negative length are skipped; they cannot have consumed
                    // anything.
                    if (DateTime.Compare(availableTimeClassItem.EndTime, availableTimeClassItem.StartTime) > 0)
                    {
                        if (pRemoveCandidate)
                        {
                            try
                            {
                                if (availableTimeClassItem.usedCandidates != null)
                                {
                                    // For the job's first operation, usages are recorded at job
                                    // level, so job, inventory and document candidates are all
                                    // released. For later operations, only job candidates recorded
                                    // at operation level are released.
                                    if (isFirstOprOnJobOperationList)
                                    {
                                        
                                        for (int i = 0; i < availableTimeClassItem.usedCandidates.Count; i++)
                                        {
                                            CandidateUsageClass cju = availableTimeClassItem.usedCandidates.ElementAt(i);
                                            switch (cju.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    // The usage is removed from both sides: from this
                                                    // job's list of used candidates and from the
                                                    // candidate job's list of consumers, keyed by the
                                                    // same order, dates, quantity, machines and
                                                    // operations.
                                                    Job.JobItem.UsedCandidateJobList.RemoveUsedCandidateJob(cju.CandidateJob.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, Operation.Code);
                                                    cju.CandidateJob.ConsumingJobList.RemoveConsumingJob(Job.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, Operation.Code);
                                                    OperationItem.RemoveUsedProdOrder(cju.CandidateJob);
                                                    break;

                                                case TCandidateType.ctInventoryOnHand:
                                                    // Returns the consumed quantity to the on-hand
                                                    // inventory, then reduces the matching
                                                    // prerequirement's used free inventory by the same
                                                    // amount.
                                                    cju.UsedProduct.InventoryOnhandInfo.IncreaseRemainingQuantitiy(cju.Quantity, cju.ReservedInventoryUsage, Job.ProductionOrder.OrderNo, Job.ProductionOrder.OrderControl);
                                                    Job.JobItem.UsedInventoryOnhandList.RemoveUsedInventoryOnhand(cju.UsedProduct.Code, cju.UsedProduct.ConfigCode, cju.Quantity, MachineItem.Machine.Code, Operation.Code);
                                                    OperationItem.RemoveUsedItemCode(cju.UsedProduct);
                                                    PreRequirement _preRequirementForInv = Job.PreRequirementList.FirstOrDefault(x => x.PreRequirementItem.Product.Code == cju.UsedProduct.Code && x.PreRequirementItem.Product.ConfigCode == cju.UsedProduct.ConfigCode);
                                                    if (_preRequirementForInv != null)
                                                    {
                                                        _preRequirementForInv.UsedFreeInventoryOnhandQuantity = _preRequirementForInv.UsedFreeInventoryOnhandQuantity - cju.Quantity;
                                                    }
                                                    break;

                                                case TCandidateType.ctDocument:
                                                    IDocument document = cju.CandidateDocument.Document;
                                                    Job.JobItem.UsedCandidateDocumentList.RemoveUsedCandidateDocument(document.DocumentType, document.DocNumber, document.DocCont, cju.Quantity, MachineItem.Machine.Code, Operation.Code);
                                                    // Adds the consumed quantity back onto the document,
                                                    // so a later placement can use it again.
                                                    cju.CandidateDocument.Document.DocumentQuantity = cju.CandidateDocument.Document.DocumentQuantity + cju.Quantity;
                                                    OperationItem.RemoveUsedDocument(cju.CandidateDocument.Document);
                                                    break;
                                            }
                                        }
                                        // All usages of the window are gathered, whatever their
                                        // type, but only job-type usages are used below.
                                        _scheduledCandidateList.AddRange(availableTimeClassItem.usedCandidates);
                                    }
                                    else
                                    {
                                        for (int i = 0; i < availableTimeClassItem.usedCandidates.Count; i++)
                                        {
                                            CandidateUsageClass cju = availableTimeClassItem.usedCandidates.ElementAt(i);
                                            if (cju.CandidateType == TCandidateType.ctJob)
                                            {
                                                Operation.UsedCandidateOperationList.RemoveUsedCandidateOperation(cju.CandidateJob.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, Operation.Code);
                                                cju.CandidateJobOperation.ConsumingOperationList.RemoveConsumingOperation(Job.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, MachineItem.Machine.Code, cju.CandidateJobOperation.Code, Operation.Code);
                                            }
                                        }
                                        _scheduledCandidateList.AddRange(availableTimeClassItem.usedCandidates);
                                    }
                                    
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new BaseAlgorithmException("Geçici olarak kullanılan ön ihtyaclarla ilgili kayıtların geri alınması sırasında hata", "UnSchedule", ex);
                            }
                        }
                    }
                }


                if (pRemoveCandidate && _scheduledCandidateList.Count > 0)
                {
                    // Groups job-type usages by candidate production order number. Each order's
                    // lot value entry is removed once, with the key built from the first usage's
                    // operation in that group.
                    foreach (var item in _scheduledCandidateList.Where(x => x.CandidateType == TCandidateType.ctJob).GroupBy(x => x.CandidateJob.ProductionOrder.Number).ToDictionary(g => g.Key, g => g.ToList()))
                    {
                        if (item.Value.Count > 0)
                        {
                            CandidateUsageClass temp = item.Value.First();
                            // lotvalue althavalues den sadece ilgili workorder lar için temizlenir
                            string lvk = Utility.GetOprLotValueHashKey(temp.CandidateJob.ProductionOrder.Number, temp.CandidateJobOperation);
                            Utility.oprLotValueHash.Remove(lvk);
                        }
                    }
                }

                // Subtracts the removed amount from the operation's total scheduled quantity.
                OperationItem.ScheduledQuantity -= _quantityOld;

                // The operation counts as scheduled only while its scheduled quantity still
                // reaches the quantity to schedule. For example, 100 to schedule with 100
                // scheduled, minus 40 taken back, leaves 60, so it becomes unscheduled.
                Operation.IsScheduled = (Utils.CompareValue(OperationItem.ScheduledQuantity, OperationItem.QuantityToSchedule) >= 0);

                // Clears the list that was taken back, so later calls no longer see those windows.
                ScheduleAvailableTimeItems.Clear();
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Gecici olarak makineye yerleştirimi yapılmış işin makineden kaldırılması işleminde hata", "UnSchedule", ex);
            }
        }


        public void CalculateRunTimeAsMilliSecond()
        {
            // Writes this placement's processor count onto the shared machine before the
            // calculation, so the machine carries this instance's value when the run time is
            // computed.
            MachineItem.Machine.ProcessorCount = ManuelAssemblyProcessorCount;
            RunTimeAsMilliSecond = CalculateRunTimeAsMilliSecond(ProductionOperationQuantity);
        }

        /// <summary>
        /// Girilen miktar için, işin makine üzerinde işlenme süresini verir.
        /// </summary>
        public double CalculateRunTimeAsMilliSecond(double Quantity)
        {
            // The run time comes from the job item, operation, machine, product and the given
            // quantity; no state of this instance is changed.
            return Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(Job.JobItem, Operation, MachineItem.Machine, Job.Product, Quantity);
        }

        public double CalculateSetupTimeAsMilliSeconds(bool forNextOperation, TSetupTimeType tSetupTimeType, DateTime AvailableTime)
        {
            try
            {
                Utility.ProfilerStart("CalculateSetupTimeAsMilliSeconds", false);
                
                // Passes the codes of every resource, employees included, to the setup-time
                // calculation, together with the global setup-time and resource-control policies.
                List<string> sProdResourceList = ProdResourceItems.Select(x => x.ProdResourceCode).ToList();
                return Utils.CalculateSetupTimeAsMilliSeconds(
                   ScheduleData,
                   Operation,
                    MachineItem.Machine,
                    forNextOperation,
                    tSetupTimeType,
                    AvailableTime,
                    sProdResourceList,
                    Utility.SetupTimePolicy,
                    Utility.ProdResourceControl); 
            }
            catch (Exception ex)
            {
                throw new BaseAlgorithmException("Hazırlık süresinin bulunması sırasında hata", "CalculateSetupTimeAsMilliSeconds", ex);
            }
            finally
            {
                Utility.ProfilerStop("CalculateSetupTimeAsMilliSeconds");
            }
        }


        public void AddToProdResourceItems(ProdResourceClass prodResourceItem)
        {
            ProdResourceItems.Add(prodResourceItem);
        }


        /// <summary>
        /// Dispatches on the machine's type to the matching search. Single-processor machines and
        /// any unlisted type share the same search. A run time of zero or less raises an error
        /// instead of searching, and failures in the search are wrapped with the requested duration
        /// in the message.
        /// </summary>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntime(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, Boolean forFirstTimeFlag, ref Boolean InteminglingFlag, TScheduleInfoType ScheduleInfoType, bool forFirstPartOfContinuousFlag = false)
        {
            if (RunTimeAsMilliSecond > 0)
            {
                try
                {
                    Utility.ProfilerStart("FindIntersectAvailableTimesOfRuntime", false);
                    switch (MachineItem.Machine.Type)
                    {
                        case TMachineType.mtSubcontractor:
                            {
                                return FindIntersectAvailableTimesOfRuntimeForSubContractor(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                            }
                        case TMachineType.mtContinuousOven:
                        // Continuous ovens and assembly lines share one search, and only that
                        // search receives forFirstPartOfContinuousFlag.
                        case TMachineType.mtAssemblyLine:
                            {
                                return FindIntersectAvailableTimesOfRuntimeForContinuousOvenMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType, forFirstPartOfContinuousFlag);
                            }
                        case TMachineType.mtMultipleProcessor:
                            {
                                return FindIntersectAvailableTimesOfRuntimeForMultipleProcessorMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                            }
                        case TMachineType.mtOven:
                            {
                                return FindIntersectAvailableTimesOfRuntimeForOvenMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                            }
                        case TMachineType.mtSingleProcessor:
                            {
                                return FindIntersectAvailableTimesOfRuntimeForSingleMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                            }
                        case TMachineType.mtManuelAssembly:
                            {
                                return FindIntersectAvailableTimesOfRuntimeForManuelAssemblyMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                            }
                        case TMachineType.mtBoiler:
                            {
                                return FindIntersectAvailableTimesOfRuntimeForBoilerMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                            }
                        default:
                            {
                                return FindIntersectAvailableTimesOfRuntimeForSingleMachine(RunTimeAsMilliSecond, Quantity, ref BaseTime, forFirstTimeFlag, ref InteminglingFlag, ScheduleInfoType);
                            }

                    }

                }
                catch (Exception ex)
                {
                    throw new BaseAlgorithmException(RunTimeAsMilliSecond + " milisaniye sürecek işlem için makine ve kaynaklarında uygun zaman bulma işlemi sırasında hata", "FindIntersectAvailableTimesOfRuntime", ex);
                }
                finally
                {
                    
                    Utility.ProfilerStop("FindIntersectAvailableTimesOfRuntime");
                }
            }
            else
                throw new BaseAlgorithmException("Makine ve kaynaklarında uygun zaman bulunmak istenen işlemin süresi 0 dır", "FindIntersectAvailableTimesOfRuntime");
        }


        /// <summary>
        /// Gathers windows free on both the machine and its resources, starting at BaseTime, until
        /// their total length covers the run time. If a scheduled job lies inside the span, it
        /// either restarts from a later BaseTime (when forFirstTimeFlag is set) or sets
        /// InteminglingFlag and returns the windows found so far. A successful result has the last
        /// window trimmed to the exact run time and quantities spread over the windows.
        /// </summary>
        internal List<AvailableTimeClass> FindIntersectAvailableTimesOfRuntimeForSingleMachine(double RunTimeAsMilliSecond, double Quantity, ref DateTime BaseTime, Boolean forFirstTimeFlag, ref Boolean InteminglingFlag, TScheduleInfoType ScheduleInfoType)
        {
            List<AvailableTimeClass> InternalAvailableTimeItems;
            double TotalRunTime;
            DateTime CurrentStartTime;
            AvailableTimeClass availableTimeItem;
            try
            {
                Utility.ProfilerStart("FindIntersectAvailableTimesOfRuntimeForSingleMachine", false);
                InternalAvailableTimeItems = new List<AvailableTimeClass>();

                TotalRunTime = 0;
                CurrentStartTime = BaseTime;

                while (TotalRunTime < RunTimeAsMilliSecond)
                {
                    // Each call asks for the next common free window at or after CurrentStartTime;
                    // a missing or empty window ends the search with an exception.
                    availableTimeItem = IntersectAvailableTimeOfMachineAndProdResources(CurrentStartTime, ScheduleInfoType);

                    if (availableTimeItem != null && availableTimeItem.TotalMilliSeconds > 0)
                    {
                        // Kesintisizlik var mı diye bakılıyor.
                    
                        if (InternalAvailableTimeItems.Count > 0)
                        {
                            // Checks the gap from the previous window's end to the new window's
                            // end. CurrentStartTime is passed by ref, so the call can move it.
                            if (AnyScheduledJobBeetwenDatetimes(InternalAvailableTimeItems.Last().EndTime, availableTimeItem.EndTime, ref CurrentStartTime))
                            {
                                if (forFirstTimeFlag)
                                {
                                    // Restarts the collection: BaseTime takes CurrentStartTime as
                                    // the call left it, the gathered windows are dropped, and the
                                    // loop queries again from there.
                                    BaseTime = CurrentStartTime;
                                    InternalAvailableTimeItems.Clear();
                                    TotalRunTime = 0;
                                }
                                else
                                {
                            
                                    // Without forFirstTimeFlag, no restart is tried; the flag
                                    // tells the caller the returned windows do not cover the full
                                    // run time.
                                    InteminglingFlag = true;
                                    return InternalAvailableTimeItems;
                                }
                            }
                            else
                            {
                                //bu makine işletilerek sonuçlanacak. Kesintisizlik yoktur.
                                TotalRunTime = TotalRunTime + availableTimeItem.TotalMilliSeconds;
                                InternalAvailableTimeItems.Add(availableTimeItem);
                                CurrentStartTime = availableTimeItem.EndTime;
                            }
                        }
                        else
                        {
                            // For the first window, a clash with a scheduled job ends the search
                            // at once with an empty list and the flag set; BaseTime may be updated
                            // through ref.
                            if (IsItInScheduledJob(availableTimeItem.StartTime, availableTimeItem.EndTime, ref BaseTime))
                            {
                                InteminglingFlag = true;
                                return InternalAvailableTimeItems;
                            }
                            // Only the first window is added without a gap check, because there is
                            // no earlier window to check against.
                            TotalRunTime = TotalRunTime + availableTimeItem.TotalMilliSeconds;
                            InternalAvailableTimeItems.Add(availableTimeItem);
                            CurrentStartTime = availableTimeItem.EndTime;
                        }
                    }
                    else{
                        throw new BaseAlgorithmException("Makine ve kaynaklar için ortak uygun zaman bulunamadı","FindIntersectAvailableTimesOfRuntimeForSingleMachine");
                    }
                }

                if (InternalAvailableTimeItems.Count > 0)
                {
                    AvailableTimeClass atc = InternalAvailableTimeItems.Last();
                    // Trims the overshoot from the last window in place. For example, a 3-hour run
                    // collected as 2 h + 2 h gives 4 h, so the last window's end moves back by 1
                    // hour.
                    atc.EndTime = atc.EndTime.AddMilliseconds(-1 * (TotalRunTime - RunTimeAsMilliSecond));

                    // A last check over the whole trimmed span; a clash here returns the windows
                    // with the flag set, and quantities are not assigned.
                    if (AnyScheduledJobBeetwenDatetimes(
                        InternalAvailableTimeItems.First().StartTime,
                        InternalAvailableTimeItems.Last().EndTime,
                        ref BaseTime))
                    {
                        InteminglingFlag = true;
                        return InternalAvailableTimeItems;
                    }

                    // Spreads Quantity over the windows by the run time; only the successful path
                    // reaches this.
                    Utility.setAvailableTimesQuantities(InternalAvailableTimeItems, RunTimeAsMilliSecond, Quantity);
                    return InternalAvailableTimeItems;
                }
                else
                    throw new BaseAlgorithmException(RunTimeAsMilliSecond + " milisaniye sürecek işlem için kaynak ve makinelerinde herhangi bir uygun zaman bulunamadı", "FindIntersectAvailableTimesOfRuntimeForSingleMachine");



            }
            finally
            {            
                // Stops the profiler on every exit path, returns and exceptions included.
                Utility.ProfilerStop("FindIntersectAvailableTimesOfRuntimeForSingleMachine");
            }

        }

        #endregion

    }

}//BaseAlgorithm
