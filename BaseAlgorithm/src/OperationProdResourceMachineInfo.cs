/*
 * Represents one candidate placement of a job's operation on a machine during scheduling. It holds
 * the quantity, setup and run times, production resources, time slots and the earliest-start
 * constraints that decide when the operation may begin. The constructor chooses which
 * MinimumStartTime constraints join MinStartTimeList from global Utility settings and the machine
 * type; MinStartTime is the latest of them. Sort keys for each configured algorithm sort type are
 * cached when the object is built, and the setup- and run-time keys are refreshed on every
 * GetAlgorithmSortValueList call. UnSchedule reverses a tentative placement by removing schedule
 * records, releasing consumed candidates and lowering the scheduled quantity.
 */
namespace BaseAlgorithm
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ScheduleDataModel;
    using Netsis.Schedule;

    public partial class OperationProdResourceMachineInfo
    {
        public IScheduleData ScheduleData;
        public Job Job;
        public Operation OperationItem;
        public List<ProdResourceClass> ProdResourceItems;
        /// <summary>
        /// Slots the operation tentatively occupies; UnSchedule with pRemoveCandidate false works
        /// on this list and treats its first StartTime and last EndTime as the span to clear, so
        /// the entries are expected in time order.
        /// </summary>
        public List<AvailableTimeClass> AvailableTimeItems;
        /// <summary>
        /// Slots of the committed placement; UnSchedule with pRemoveCandidate true clears these
        /// together with the candidate usages recorded on each slot.
        /// </summary>
        public List<AvailableTimeClass> ScheduledAvailableTimeItems;

        public MachineClass MachineItem;
        /// <summary>
        /// Starts at 0 and is not set by CalculateSetupTimeAsMilliSeconds, which only returns its
        /// result; the MINSETUP and MAXSETUP sort keys read whatever value was last stored here.
        /// </summary>
        public double SetupTimeAsMilliSecond;
        /// <summary>
        /// Recomputed by the constructor and whenever ProductionOperationQuantity is assigned; the
        /// SPT and LPT sort keys read it.
        /// </summary>
        public double RunTimeAsMilliSecond;

        public IOperation nextOperationOnMachine; //En son planlanmış bir iş varsa onun siradaki operasyonunun planlanıyor olması
        public double setupTimeForNextOperationAsMilliSecond; //nextOperationOnMachine in computed setuptime on schedulement compare between day start and real start
        public double oldSetupTimeForNextOperationAsMilliSecond;  //nextOperationOnMachine in computed setuptime on schedulement compare between day start and real start

        public DateTime StartTime;
        public DateTime ScheduledStartTime;
        public DateTime StartTimeWithOutSetupTime;
        public DateTime CompletionTime;
        public double TardinessAsHour;
        public double RemainingHours;
        public bool ruleViolationOfMaterialRotation;

        // Operasyon atama sonucunda prodresource degisikliği oldu ise true olacak. Eger degisiklik cok hat dışındaki bir operasyon ise gecici olarak degisiklik yapılıp en uygun hat operasyonu bulunuyor. Bu kurala uyan aday bulunamaz ise eski durum queue ye ekleniyor ve sonrakine geciliyor. Tabii bu durum atlanan ürüne geri döndüğünde tekrar kontrol etmek gerekiyor.
        public bool prodResourceChange;

        public bool isPreRequirementDone;
        /// <summary>
        /// Starts at 1 and is written onto MachineItem.Machine.ProcessorCount each time run time is
        /// recalculated, so changing it affects run time only after the next recalculation.
        /// </summary>
        public double ManuelAssemblyProcessorCount; //Kaynak için ihtiyaç olan makine sayısı
        public bool ManuelAssemblyProcessorCountFixed; //Kaynak için ihtiyaç olan makine sayaısı
        /// <summary>
        /// Each MinimumStartTime below counts toward MinStartTime only if the constructor put it
        /// into MinStartTimeList.
        /// </summary>
        public MinimumStartTime MinStartTimeForMachineAvailablity;
        public MinimumStartTime MinStartTimeForProdResourcesAvailablity;
        public MinimumStartTime MinStartTimeForPreRequirements;
        public MinimumStartTime MinStartTimeForMetarialRequirementPlan;
        public MinimumStartTime MinStartTimeForCanProducibleTogether;
        public MinimumStartTime MinStartTimeForOvenOrBoilerMinOccupancyRate;
        /// <summary>
        /// Stays null unless automatic lot size control is enabled in the constructor.
        /// </summary>
        public MinimumStartTime MinStartTimeForAutoStart;

        /// <summary>
        /// MinStartTime takes the maximum value of this list; the constructor always seeds it with
        /// three entries, so Max has input.
        /// </summary>
        public List<MinimumStartTime> MinStartTimeList;

        /// <summary>
        /// Set by comparing the operation with the first and last entries of Job.OperationList;
        /// UnSchedule uses the first-operation flag to decide which candidate types to release.
        /// </summary>
        public bool isFirstOprOnJobOperationList;
        public bool isLastOprOnJobOperationList;

        /// <summary>
        /// Backing value for ProductionOperationQuantity; writing it directly does not update
        /// RunTimeAsMilliSecond.
        /// </summary>
        private double fProductionOperationQuantity;

        /// <summary>
        /// Never below 1, because the constructor clamps it with Math.Max.
        /// </summary>
        public double QuantityToNextOperation; // Tabldaki ara ürünü kullanan ürünün kg li adet planı
        public Machine AvailableMachine;

        /// <summary>
        /// Quantity placed by the committed placement; UnSchedule with pRemoveCandidate true
        /// subtracts it from the operation and resets it to 0.
        /// </summary>
        public double ScheduledQuantity;

        private Dictionary<OperationProdResourceMachineInfo, DateTime> UpdatedCanProducibleTogetherOprmiDic;
        public List<BoilerStartEndDate> MyBoilerStartEndDateList;
        private Dictionary<string, bool> CanProducedTogetherDic;
        public List<RobotProductGroup> RobotProductGroupList;
        /// <summary>
        /// One entry per type in Utility.AlgorithmSortTypeList, filled at construction; only the
        /// setup- and run-time types are recomputed later.
        /// </summary>
        public Dictionary<TAlgorithmSortType, List<object>> AlgorithmSortValueListDic;

        /// <summary>
        /// Passes through to the wrapped Operation object, so setting it replaces the operation
        /// there for every holder of that object.
        /// </summary>
        public IOperation Operation
        {
            get { return this.OperationItem.OperationItem; }
            set { this.OperationItem.OperationItem = value; }
        }

        /// <summary>
        /// Returns the latest of all constraints in MinStartTimeList; for example values 08:00,
        /// 10:30 and 09:00 give 10:30. For a subcontractor machine with infinite capacity, that
        /// latest time is moved to the subcontractor's next departure after it, using the available
        /// machine's time list.
        /// </summary>
        public DateTime MinStartTime
        {
            get
            {
                if (this.AvailableMachine.SampleMachine.Type == TMachineType.mtSubcontractor && this.AvailableMachine.SampleMachine.InfinityCapacity)
                {
                    DateTime lMaxStartTime = this.MinStartTimeList.Max(x => x.value);
                    return Utility.GetNextDepartureDateOfSubContractor(this.AvailableMachine.SampleMachine, this.AvailableMachine.AvailableTimeList, lMaxStartTime);
                }

                return this.MinStartTimeList.Max(x => x.value);
            }
        }

        /// <summary>
        /// Each assignment recalculates RunTimeAsMilliSecond for the new quantity, which also
        /// writes ManuelAssemblyProcessorCount onto the machine.
        /// </summary>
        public double ProductionOperationQuantity
        {
            get { return this.fProductionOperationQuantity; }
            set
            {
                this.fProductionOperationQuantity = value;
                this.CalculateRunTimeAsMilliSecond();
            }
        }

        public bool IsCheckedPreRequrimentsFoundCandidateJobUsageAndAvailableTimes { get; internal set; }

        public OperationProdResourceMachineInfo(Job pJobItem, Operation pOperationItem, MachineClass pMachineItem, IScheduleData pScheduleData, DateTime pBaseTime, Machine pAvailableMachine)
        {
            // The processor count must be 1 before the run-time calculation further down, because
            // that calculation copies it onto the machine.
            this.MyBoilerStartEndDateList = new List<BoilerStartEndDate>();
            this.ManuelAssemblyProcessorCount = 1;

            this.AvailableTimeItems = new List<AvailableTimeClass>();
            this.ScheduledAvailableTimeItems = new List<AvailableTimeClass>();
            this.ProdResourceItems = new List<ProdResourceClass>();
            this.UpdatedCanProducibleTogetherOprmiDic = new Dictionary<OperationProdResourceMachineInfo, DateTime>();

            this.OperationItem = pOperationItem;
            this.AvailableMachine = pAvailableMachine;
            // Written to the backing field instead of the property, because the property setter
            // would compute run time before Job and MachineItem are assigned.
            this.fProductionOperationQuantity = pOperationItem.QuantityToSchedule;

            this.Job = pJobItem;
            // Copies the calculated delivery date from the underlying job item's order onto
            // Job.ProductionOrder, which GetDueDate and the earliest-planning rule below read.
            this.Job.ProductionOrder.Clc_DeliveryDate = pJobItem.JobItem.ProductionOrder.Clc_DeliveryDate;

            this.MachineItem = pMachineItem;
            this.ScheduleData = pScheduleData;
            // Needs Job, OperationItem and MachineItem, which are all assigned above.
            this.CalculateRunTimeAsMilliSecond();
            this.SetupTimeAsMilliSecond = 0;
            this.setupTimeForNextOperationAsMilliSecond = 0;
            this.oldSetupTimeForNextOperationAsMilliSecond = 0;
            // Every constraint starts at pBaseTime except the material requirement plan
            // constraint, which starts at the order's release date.
            this.MinStartTimeForPreRequirements = new MinimumStartTime(pBaseTime);
            this.MinStartTimeForMachineAvailablity = new MinimumStartTime(pBaseTime);
            this.MinStartTimeForProdResourcesAvailablity = new MinimumStartTime(pBaseTime);
            this.MinStartTimeForMetarialRequirementPlan = new MinimumStartTime(this.Job.ProductionOrder.ReleaseDate);  
            this.MinStartTimeForCanProducibleTogether = new MinimumStartTime(pBaseTime);
            this.MinStartTimeForOvenOrBoilerMinOccupancyRate = new MinimumStartTime(pBaseTime);

            // These three constraints always take part in MinStartTime; the others are added below
            // only when their rule or machine type applies.
            this.MinStartTimeList = new List<MinimumStartTime>()
            {
                this.MinStartTimeForPreRequirements,
                this.MinStartTimeForMachineAvailablity,
                this.MinStartTimeForProdResourcesAvailablity

            };

            if (Utility.AnyCanNotProducedTogetherRule)
            {
                this.MinStartTimeList.Add(this.MinStartTimeForCanProducibleTogether);
            }

            // The auto-start constraint is created only here, so it exists only under automatic
            // lot size control.
            if (Utils.canLotSizeControlAuto(Utility.LotValuePolicy))
            {
                this.MinStartTimeForAutoStart = new MinimumStartTime(pBaseTime);
                this.MinStartTimeList.Add(this.MinStartTimeForAutoStart);
            }

            // With EarliestPlaningDayCount above 0, the material constraint becomes the earlier of
            // the release date and delivery minus that many days. For delivery on day 20 and a
            // count of 5 the limit is day 15: a release on day 18 gives day 15 and a release on
            // day 10 keeps day 10. If material checking is off, delivery minus the count replaces
            // the release date outright. The constraint joins the list when either setting is
            // active.
            if (Utility.CheckMetarialRequirementPlan || Utility.EarliestPlaningDayCount > 0)
            {
                if (Utility.EarliestPlaningDayCount > 0)
                {
                    DateTime cmpDate;
                    DateTime onlyDelivery = this.Job.ProductionOrder.Clc_DeliveryDate.AddDays((Utility.EarliestPlaningDayCount) * -1);

                    if (Utility.CheckMetarialRequirementPlan)
                    {
                        DateTime planDate = this.MinStartTimeForMetarialRequirementPlan.value;
                        cmpDate = DateTime.Compare(planDate, onlyDelivery) == 1 ? onlyDelivery : planDate;
                    }
                    else
                    {
                        cmpDate = onlyDelivery;
                    }

                    this.MinStartTimeForMetarialRequirementPlan.UpdateValue(cmpDate, true);
                }

                this.MinStartTimeList.Add(this.MinStartTimeForMetarialRequirementPlan);
            }

            // Oven and boiler machines also wait for their minimum occupancy constraint.
            if (this.MachineItem.Machine.Type == TMachineType.mtOven || this.MachineItem.Machine.Type == TMachineType.mtBoiler)
            {
                this.MinStartTimeList.Add(this.MinStartTimeForOvenOrBoilerMinOccupancyRate);
            }

            ruleViolationOfMaterialRotation = false;
            prodResourceChange = false;
            isPreRequirementDone = false;
            // Job.OperationList must be non-empty, because First and Last throw on an empty
            // sequence.
            isFirstOprOnJobOperationList = pOperationItem == this.Job.OperationList.First();
            isLastOprOnJobOperationList = pOperationItem == this.Job.OperationList.Last();
            // Clamped to at least 1, so a helper result of 0 or 0.4 becomes 1.
            this.QuantityToNextOperation = Math.Max(1, Utils.GetQuantityToNextOperationAsQuUnit1(this.Job.JobItem, this.OperationItem.OperationItem, this.MachineItem.Machine, Utility.LotValuePolicy));
            // The committed start defaults to the schedule's start date until a placement sets it.
            this.ScheduledStartTime = ScheduleData.StartDate;

            this.CanProducedTogetherDic = new Dictionary<string, bool>();
            this.RobotProductGroupList = new List<RobotProductGroup>();

            // Runs last, because the sort keys read the setup time, run time, job and product set
            // up above.
            PrepareAlgorithmSortValueListDic();
        }

        /// <summary>
        /// Dictionary.Add throws on a key it already has, so each sort type may appear only once in
        /// Utility.AlgorithmSortTypeList.
        /// </summary>
        private void PrepareAlgorithmSortValueListDic()
        {
            this.AlgorithmSortValueListDic = new Dictionary<TAlgorithmSortType, List<object>>();
            for (int i = 0; i < Utility.AlgorithmSortTypeList.Count; i++)
            {
                TAlgorithmSortType curAst = Utility.AlgorithmSortTypeList[i];
                this.AlgorithmSortValueListDic.Add(curAst, GetAlgorithmSortValue(curAst));
            }
        }

        /// <summary>
        /// Refreshes the setup- and run-time keys first, so callers get current values for those;
        /// pAst must be one of the configured sort types or the dictionary lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public List<object> GetAlgorithmSortValueList(TAlgorithmSortType pAst)
        {
            PrepareDynamicSortValuesAgain();
            return this.AlgorithmSortValueListDic[pAst];
        }

        /// <summary>
        /// Recomputes only the configured types that IsAlgorithmSortTypeDynamic reports; every
        /// other cached key keeps its construction-time value.
        /// </summary>
        private void PrepareDynamicSortValuesAgain()
        {
            for (int i = 0; i < Utility.AlgorithmSortTypeList.Count; i++)
            {
                TAlgorithmSortType curAst = Utility.AlgorithmSortTypeList[i];
                if (IsAlgorithmSortTypeDynamic(curAst))
                {
                    this.AlgorithmSortValueListDic[curAst] = GetAlgorithmSortValue(curAst);
                }
            }
        }

        /// <summary>
        /// These four types read SetupTimeAsMilliSecond and RunTimeAsMilliSecond, which can change
        /// after construction.
        /// </summary>
        private bool IsAlgorithmSortTypeDynamic(TAlgorithmSortType enumVal)
        {
            return enumVal == TAlgorithmSortType.alMINSETUP ||
                   enumVal == TAlgorithmSortType.alMAXSETUP ||
                   enumVal == TAlgorithmSortType.alSPT ||
                   enumVal == TAlgorithmSortType.alLPT;
        }

        /// <summary>
        /// Only null is replaced by the default; an empty string is returned as it is.
        /// </summary>
        private string GetStringDef(string pString, string pDefault = "")
        {
            if (pString != null)
                return pString;

            return pDefault;
        }

        /// <summary>
        /// Builds the key list for one sort type. Each ascending and descending pair yields
        /// identical values, so this method supplies the key but not the direction. EDD and LDD
        /// return two keys, the job's due date and then the top product job's due date, while every
        /// other type returns one key.
        /// </summary>
        public List<object> GetAlgorithmSortValue(TAlgorithmSortType pAst)
        {
            List<object> lResult = new List<object>();

            switch (pAst)
            {
                case TAlgorithmSortType.alEDD:
                    lResult.Add(GetJobDueDate()); // Once is emrindeki due date, sonra ise üst ürünün iste emrindeki due date'in bakılacak ama hiçbir zaman daha sonra olmayacak
                    lResult.Add(GetTopProductJobDueDate());
                    break;

                case TAlgorithmSortType.alLDD:
                    lResult.Add(GetJobDueDate());
                    lResult.Add(GetTopProductJobDueDate());
                    break;

                case TAlgorithmSortType.alMINSETUP:
                    lResult.Add(GetSetupTime());
                    break;

                case TAlgorithmSortType.alMAXSETUP:
                    lResult.Add(GetSetupTime());
                    break;

                case TAlgorithmSortType.alSPT:
                    lResult.Add(GetProcessingTime());
                    break;

                case TAlgorithmSortType.alLPT:
                    lResult.Add(GetProcessingTime());
                    break;

                case TAlgorithmSortType.alPRODORPRIASC:
                    lResult.Add(GetProdOrderPriority());
                    break;

                case TAlgorithmSortType.alPRODORPRIDESC:
                    lResult.Add(GetProdOrderPriority());
                    break;

                case TAlgorithmSortType.alREMOPASC:
                    lResult.Add(GetRemainingOperationCount());
                    break;

                case TAlgorithmSortType.alREMOPDESC:
                    lResult.Add(GetRemainingOperationCount());
                    break;

                // Script sorting gets a constant 0 key, so it does not tell candidates apart here.
                case TAlgorithmSortType.alScript:
                    lResult.Add(0);
                    break;

                case TAlgorithmSortType.alItemCode1ASC:
                    lResult.Add(GetItemCodeXValue(1));
                    break;

                case TAlgorithmSortType.alItemCode1DESC:
                    lResult.Add(GetItemCodeXValue(1));
                    break;

                case TAlgorithmSortType.alItemCode2ASC:
                    lResult.Add(GetItemCodeXValue(2));
                    break;

                case TAlgorithmSortType.alItemCode2DESC:
                    lResult.Add(GetItemCodeXValue(2));
                    break;

                case TAlgorithmSortType.alItemCode3ASC:
                    lResult.Add(GetItemCodeXValue(3));
                    break;

                case TAlgorithmSortType.alItemCode3DESC:
                    lResult.Add(GetItemCodeXValue(3));
                    break;

                case TAlgorithmSortType.alItemCode4ASC:
                    lResult.Add(GetItemCodeXValue(4));
                    break;

                case TAlgorithmSortType.alItemCode4DESC:
                    lResult.Add(GetItemCodeXValue(4));
                    break;

                case TAlgorithmSortType.alItemCode5ASC:
                    lResult.Add(GetItemCodeXValue(5));
                    break;

                case TAlgorithmSortType.alItemCode5DESC:
                    lResult.Add(GetItemCodeXValue(5));
                    break;

                case TAlgorithmSortType.alItemGroupCodeASC:
                    lResult.Add(GetItemGroupCode());
                    break;

                case TAlgorithmSortType.alItemGroupCodeDESC:
                    lResult.Add(GetItemGroupCode());
                    break;

                case TAlgorithmSortType.alItemProductGroupASC:
                    lResult.Add(GetItemProductGroupCode());
                    break;

                case TAlgorithmSortType.alItemProductGroupDESC:
                    lResult.Add(GetItemProductGroupCode());
                    break;

                // User field N maps to index N−1; fields 1 to 8 are read as numbers.
                case TAlgorithmSortType.alItemUserDefField1ASC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(0));
                    break;

                case TAlgorithmSortType.alItemUserDefField1DESC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(0));
                    break;

                case TAlgorithmSortType.alItemUserDefField2ASC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(1));
                    break;

                case TAlgorithmSortType.alItemUserDefField2DESC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(1));
                    break;

                case TAlgorithmSortType.alItemUserDefField3ASC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(2));
                    break;

                case TAlgorithmSortType.alItemUserDefField3DESC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(2)); 
                    break;

                case TAlgorithmSortType.alItemUserDefField4ASC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(3)); 
                    break;

                case TAlgorithmSortType.alItemUserDefField4DESC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(3)); 
                    break;

                case TAlgorithmSortType.alItemUserDefField5ASC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(4));
                    break;

                case TAlgorithmSortType.alItemUserDefField5DESC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(4));
                    break;

                case TAlgorithmSortType.alItemUserDefField6ASC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(5));
                    break;

                case TAlgorithmSortType.alItemUserDefField6DESC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(5));
                    break;

                case TAlgorithmSortType.alItemUserDefField7ASC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(6));
                    break;

                case TAlgorithmSortType.alItemUserDefField7DESC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(6));
                    break;

                case TAlgorithmSortType.alItemUserDefField8ASC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(7));
                    break;

                case TAlgorithmSortType.alItemUserDefField8DESC:
                    lResult.Add(GetItemNumericUserDefFieldXValue(7));
                    break;

                // Fields 9 to 16, at indexes 8 to 15, are read as text.
                case TAlgorithmSortType.alItemUserDefField9ASC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(8));
                    break;

                case TAlgorithmSortType.alItemUserDefField9DESC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(8));
                    break;

                case TAlgorithmSortType.alItemUserDefField10ASC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(9));
                    break;

                case TAlgorithmSortType.alItemUserDefField10DESC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(9));
                    break;

                case TAlgorithmSortType.alItemUserDefField11ASC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(10));
                    break;

                case TAlgorithmSortType.alItemUserDefField11DESC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(10));
                    break;

                case TAlgorithmSortType.alItemUserDefField12ASC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(11));
                    break;

                case TAlgorithmSortType.alItemUserDefField12DESC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(11));
                    break;

                case TAlgorithmSortType.alItemUserDefField13ASC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(12));
                    break;

                case TAlgorithmSortType.alItemUserDefField13DESC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(12));
                    break;

                case TAlgorithmSortType.alItemUserDefField14ASC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(13));
                    break;

                case TAlgorithmSortType.alItemUserDefField14DESC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(13));
                    break;

                case TAlgorithmSortType.alItemUserDefField15ASC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(14));
                    break;

                case TAlgorithmSortType.alItemUserDefField15DESC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(14));
                    break;

                case TAlgorithmSortType.alItemUserDefField16ASC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(15));
                    break;

                case TAlgorithmSortType.alItemUserDefField16DESC:
                    lResult.Add(GetItemAlfaNumericUserDefFieldXValue(15));
                    break;

                // Any unlisted type falls back to the job's due date as its single key.
                default:
                    lResult.Add(GetJobDueDate());
                    break;
            }

            return lResult;
        }

        private DateTime GetJobDueDate()
        {
            return GetDueDate(Job);
        }

        private DateTime GetTopProductJobDueDate()
        {
            // With no top product job, the job's own due date is used, so both EDD keys are equal.
            return GetDueDate(Job.TopProductJob ?? Job);
        }

        /// <summary>
        /// E-Mirden Öncelik Okunsun seçildiği zaman ürünün clc_duvedate lazım bu nedenle bu seçenek varsa o tarih dönüyor
        /// </summary>
        /// <param name="pJob"></param>
        /// <returns></returns>
        private DateTime GetDueDate(Job pJob)
        {
            // If any of the three priority-source options is enabled, the calculated delivery date
            // is used; otherwise the raw DeliveryDate is used.
            if (Utility.IsemrindenOncelikOkunsun || Utility.SiparistenOncelikOkunsun || Utility.PlanKayitlarindanOncelikOkunsun)
            {
                return pJob.ProductionOrder.Clc_DeliveryDate;
            }
            else
            {
                return pJob.ProductionOrder.DeliveryDate;
            }
        }

        private double GetSetupTime()
        {
            return this.SetupTimeAsMilliSecond;
        }

        private double GetProcessingTime()
        {
            return this.RunTimeAsMilliSecond;
        }

        private int GetProdOrderPriority()
        {
            return this.Job.JobItem.ProductionOrder.Priority;
        }

        /// <summary>
        /// Read when the key is built; this sort type is not refreshed by
        /// GetAlgorithmSortValueList, so the cached count is the one taken at construction.
        /// </summary>
        private int GetRemainingOperationCount()
        {
            return this.Operation.RemainingUnScheduledOperationCount;
        }

        /// <summary>
        /// Indexes 1 to 5 map to Code1 to Code5; any other index gives an empty string.
        /// </summary>
        private string GetItemCodeXValue(int pIndex)
        {
            switch (pIndex)
            {
                case 1:
                    return GetStringDef(this.Job.Product.Code1);
                case 2:
                    return GetStringDef(this.Job.Product.Code2);
                case 3:
                    return GetStringDef(this.Job.Product.Code3);
                case 4:
                    return GetStringDef(this.Job.Product.Code4);
                case 5:
                    return GetStringDef(this.Job.Product.Code5);
            }

            return "";
        }

        private string GetItemGroupCode()
        {
            return GetStringDef(this.Job.Product.GroupCode);
        }

        private string GetItemProductGroupCode()
        {
            return GetStringDef(this.Job.Product.ProductionGroup);
        }

        /// <summary>
        /// Returns 0 for indexes 8 and above, for a missing field, for a field that is not numeric,
        /// and for any exception, including a value Double.Parse cannot read with the current
        /// culture.
        /// </summary>
        private double GetItemNumericUserDefFieldXValue(int pIndex)
        {
            try
            {
                if (pIndex < 8)
                {
                    IUserDefinedField lUDF = this.Job.Product.UserDefinedFields.GetUserDefinedField(pIndex);
                    if (lUDF != null && lUDF.ValueType == TUserDefinedValueType.uvtNumeric)
                        return Double.Parse(lUDF.Value);
                }

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns an empty string for indexes below 8, for a missing or non-text field, and for
        /// any exception.
        /// </summary>
        private string GetItemAlfaNumericUserDefFieldXValue(int pIndex)
        {
            try
            {
                if (pIndex >= 8)
                {
                    IUserDefinedField lUDF = this.Job.Product.UserDefinedFields.GetUserDefinedField(pIndex);
                    if (lUDF != null && lUDF.ValueType == TUserDefinedValueType.uvtText)
                        return GetStringDef(lUDF.Value);
                }

                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reverses a tentative placement. With pRemoveCandidate true it uses the committed slots
        /// and ScheduledQuantity and also releases every candidate recorded on those slots. With it
        /// false it uses AvailableTimeItems and the full ProductionOperationQuantity and leaves
        /// candidates untouched. Both paths remove matching schedule records, lower the operation's
        /// scheduled quantity, update IsScheduled and clear the slot list.
        /// </summary>
        public void UnSchedule(bool pRemoveCandidate)
        {
            try
            {
                double lProdQty = this.ProductionOperationQuantity;
                List<AvailableTimeClass> lAvailableTimeItems;

                if (pRemoveCandidate)
                {
                    lAvailableTimeItems = this.ScheduledAvailableTimeItems;
                    lProdQty = this.ScheduledQuantity;
                    this.ScheduledQuantity = 0;
                }
                else
                {
                    lAvailableTimeItems = this.AvailableTimeItems;
                }

                IJobScheduleInfoList lSiList = this.Operation.ScheduleInfoList;
                if (lSiList != null)
                {
                    // Walks backwards so that removing an entry does not shift the indexes still
                    // to be visited.
                    for (int j = lSiList.JobScheduleInfoCount - 1; j >= 0; j--)
                    {
                        IJobScheduleInfo lSi = lSiList.GetScheduleInfo(j);
                        // A record is removed only if it is on this machine and lies wholly inside
                        // the span from the first slot's start to the last slot's end; a matching
                        // record with an empty slot list makes First throw.
                        if (lSi != null && lSi.MachineCode == this.MachineItem.Machine.Code && lSi.StartDate >= lAvailableTimeItems.First().StartTime && lSi.EndDate <= lAvailableTimeItems.Last().EndTime)
                        {
                            this.Operation.ScheduleInfoList.RemoveScheduleInfoAt(j);
                        }
                    }
                }

                List<CandidateUsageClass> removedCandidateUsages = new List<CandidateUsageClass>();

    
                foreach (AvailableTimeClass lAvailableTime in lAvailableTimeItems)
                {
                    // Slots of zero or negative length have no usages to release and are skipped.
                    if (DateTime.Compare(lAvailableTime.EndTime, lAvailableTime.StartTime) > 0)
                    {
                        if (pRemoveCandidate)
                        {
                            try
                            {                                
                                if (lAvailableTime.usedCandidates != null)
                                {
                                    // The first operation of a job consumes job, on-hand inventory
                                    // and document candidates, while later operations consume only
                                    // operation candidates; types outside the branch's set are
                                    // skipped.
                                    if (isFirstOprOnJobOperationList)
                                    {
                                                 
                                        for (int j = 0; j < lAvailableTime.usedCandidates.Count; j++)
                                        {                                            
                                            CandidateUsageClass cju = lAvailableTime.usedCandidates.ElementAt(j);
                                            switch (cju.CandidateType)
                                            {
                                                case TCandidateType.ctJob:
                                                    // The link is stored on both sides, so it is removed
                                                    // from the consumer's used list and from the
                                                    // candidate job's consuming list with the same
                                                    // order, dates, quantity, machines and operations.
                                                    this.Job.JobItem.UsedCandidateJobList.RemoveUsedCandidateJob(cju.CandidateJob.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, this.MachineItem.Machine.Code, cju.CandidateJobOperation.Code, this.Operation.Code);
                                                    cju.CandidateJob.ConsumingJobList.RemoveConsumingJob(this.Job.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, this.MachineItem.Machine.Code, cju.CandidateJobOperation.Code, this.Operation.Code);
                                                    this.OperationItem.RemoveUsedProdOrder(cju.CandidateJob);
                                                    break;
                                                case TCandidateType.ctInventoryOnHand:
                                                    // Returns the quantity to on-hand stock, drops the
                                                    // usage record, and reduces the free-stock counter
                                                    // of the first pre-requirement with the same product
                                                    // code and config code.
                                                    cju.UsedProduct.InventoryOnhandInfo.IncreaseRemainingQuantitiy(cju.Quantity, cju.ReservedInventoryUsage, this.Job.ProductionOrder.OrderNo, this.Job.ProductionOrder.OrderControl);
                                                    this.Job.JobItem.UsedInventoryOnhandList.RemoveUsedInventoryOnhand(cju.UsedProduct.Code, cju.UsedProduct.ConfigCode, cju.Quantity, this.MachineItem.Machine.Code, this.Operation.Code);
                                                    this.OperationItem.RemoveUsedItemCode(cju.UsedProduct);

                                                    PreRequirement preRequirementItem = this.Job.PreRequirementList.FirstOrDefault(x => x.PreRequirementItem.Product.Code == cju.UsedProduct.Code && x.PreRequirementItem.Product.ConfigCode == cju.UsedProduct.ConfigCode);
                                                    if (preRequirementItem != null)
                                                        preRequirementItem.UsedFreeInventoryOnhandQuantity -= cju.Quantity;
                                                    break;
                                                case TCandidateType.ctDocument:
                                                    IDocument lDocumentO = cju.CandidateDocument.Document;
                                                    this.Job.JobItem.UsedCandidateDocumentList.RemoveUsedCandidateDocument(lDocumentO.DocumentType, lDocumentO.DocNumber, lDocumentO.DocCont, cju.Quantity, this.MachineItem.Machine.Code, this.Operation.Code);
                                                    // Gives the consumed quantity back to the document
                                                    // so later placements can use it again.
                                                    cju.CandidateDocument.Document.DocumentQuantity += cju.Quantity;

                                                    this.OperationItem.RemoveUsedDocument(cju.CandidateDocument.Document);
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                        // Collected so the lot-size cache entries of the released
                                        // candidate jobs can be dropped below.
                                        removedCandidateUsages.AddRange(lAvailableTime.usedCandidates);
                                    }
                                    else
                                    {
                                        for (int j = 0; j < lAvailableTime.usedCandidates.Count; j++)
                                        {                                      
                                            CandidateUsageClass cju = lAvailableTime.usedCandidates.ElementAt(j);
                                            if (cju.CandidateType == TCandidateType.ctOperation)
                                            {
                                                this.Operation.UsedCandidateOperationList.RemoveUsedCandidateOperation(cju.CandidateJob.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, this.MachineItem.Machine.Code, cju.CandidateJobOperation.Code, this.Operation.Code);
                                                cju.CandidateJobOperation.ConsumingOperationList.RemoveConsumingOperation(this.Job.ProductionOrder.Number, cju.StartDateOrg, cju.EndDateOrg, cju.Quantity, cju.MachineCode, this.MachineItem.Machine.Code, cju.CandidateJobOperation.Code, this.Operation.Code);
                                            }
                                        }
                                        removedCandidateUsages.AddRange(lAvailableTime.usedCandidates);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // The outer catch wraps this exception once more, so callers see
                                // it nested inside the unschedule error.
                                throw new BaseAlgorithmException("Geçici olarak kullanılan ön ihtyaclarla ilgili kayıtların geri alınması sırasında hata", "UnSchedule", exc);
                            }
                        }
                    }
                }

                // Groups released job candidates by production order number and removes one lot
                // cache entry per order, keyed by the operation of that order's first usage.
                if (pRemoveCandidate && removedCandidateUsages.Count > 0)
                {
                    Dictionary<string, List<CandidateUsageClass>> removedCandidateUsagesDict = removedCandidateUsages.Where(x => x.CandidateType == TCandidateType.ctJob)
                        .GroupBy(x => x.CandidateJob.ProductionOrder.Number)
                        .ToDictionary(g => g.Key, g => g.ToList());

                    foreach (KeyValuePair<string, List<CandidateUsageClass>> clsCuDic in removedCandidateUsagesDict)
                    {
                        if (clsCuDic.Value.Count > 0)
                        {
                            CandidateUsageClass clsCandidateUsage = clsCuDic.Value.First();
                            string lotValueHashKey = Utility.GetOprLotValueHashKey(clsCandidateUsage.CandidateJob.ProductionOrder.Number,
                                                                                   clsCandidateUsage.CandidateJobOperation);
                            Utility.oprLotValueHash.Remove(lotValueHashKey);
                        }
                    }
                }

                // For example, with 100 to schedule and 100 scheduled, removing 40 leaves 60 and
                // IsScheduled becomes false; the comparison uses Utils.CompareValue.
                this.OperationItem.ScheduledQuantity -= lProdQty;
                this.Operation.IsScheduled = Utils.CompareValue(this.OperationItem.ScheduledQuantity, this.OperationItem.QuantityToSchedule) >= 0;

                // Clearing the list means a later call on the same list finds no slots to release.
                lAvailableTimeItems.Clear();
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Gecici olarak makineye yerleştirimi yapılmış işin makineden kaldırılması işleminde hata", "UnSchedule", exc);
            }
        }

        /// <summary>
        /// Sets the processor count on the machine object itself, so the value stays there after
        /// this call, and then computes run time for the current quantity.
        /// </summary>
        public void CalculateRunTimeAsMilliSecond()
        { 
            this.MachineItem.Machine.ProcessorCount = this.ManuelAssemblyProcessorCount;
            RunTimeAsMilliSecond = CalculateRunTimeAsMilliSecond(this.ProductionOperationQuantity);
        }

        /// <summary>
        /// Computes run time for any quantity without changing this object, for example to test a
        /// different quantity before assigning it.
        /// </summary>
        public double CalculateRunTimeAsMilliSecond(double Quantity)
        {
            return Utils.GetJobOperationRunTimeForQuantityAsMilliSeconds(Job.JobItem, Operation, this.MachineItem.Machine, Job.Product, Quantity);
        }

        /// <summary>
        /// Collects the codes of the assigned production resources and passes them, with the global
        /// setup and resource policies, to the shared calculation; the result is returned but not
        /// stored. The profiler is stopped in finally, so it stops even when the calculation
        /// throws.
        /// </summary>
        public double CalculateSetupTimeAsMilliSeconds(bool forNextOperation, TSetupTimeType tSetupTimeType, DateTime AvailableTime)
        {
            try
            {
                Utility.ProfilerStart("CalculateSetupTimeAsMilliSeconds", false);

                List<string> prodResourceCodes = ProdResourceItems.Select(x => x.ProdResourceCode).ToList();
                return Utils.CalculateSetupTimeAsMilliSeconds(
                  ScheduleData,
                  this.Operation,
                  this.MachineItem.Machine,
                  forNextOperation,
                  tSetupTimeType,
                  AvailableTime,
                  prodResourceCodes,
                  Utility.SetupTimePolicy,
                  Utility.ProdResourceControl
                  );
            }
            catch (Exception exc)
            {
                throw new BaseAlgorithmException("Hazırlık süresinin bulunması sırasında hata", "CalculateSetupTimeAsMilliSeconds", exc);
            }
            finally
            {
                Utility.ProfilerStop("CalculateSetupTimeAsMilliSeconds");
            }
        }

        /// <summary>
        /// Adds without a duplicate check; every entry's code is passed to the setup-time
        /// calculation.
        /// </summary>
        public void AddToProdResourceItems(ProdResourceClass prodResourceItem)
        {
            ProdResourceItems.Add(prodResourceItem);
        }
    }
}
