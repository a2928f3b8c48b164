// Stand-in for the host scheduling engine's machines (the engine is a desktop program that is not
// here): each machine of the input file with its calendar, and the view of it that an operation
// sees, with that operation's run time. What is scheduled on a machine is read from the schedule
// records the algorithm saves, and its available times leave out what those records fill.
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleEngine
{
    public class WorkCenter : IWorkCenter
    {
        public string Code { get; set; }
        public bool FlowShopWorkCenter { get; set; }
        public int FlowShopStartMachineCode { get; set; }
        public TMachineSelectionPriority MachineSelectionPriority { get; set; }
    }

    public class SubcontractorLogistic : ISubcontractorLogistic
    {
        public int DayOfWeek { get; set; }
        public DateTime Time { get; set; }
        public int WeekIndex { get; set; }
        internal SubcontractorLogisticList Reverse;

        public ISubcontractorLogisticList ReverseSubcontractorLogisticList
        {
            get { return Reverse; }
        }
    }

    public class SubcontractorLogisticList : List<SubcontractorLogistic>, ISubcontractorLogisticList
    {
        public ISubcontractorLogistic GetSubcontractorLogistic(int index) { return this[index]; }
        public int SubcontractorLogisticCount { get { return Count; } }
    }

    public class RobotProductSetDetail : IRobotProductSetDetail
    {
        public string ConfigCode { get; set; }
        public double ProductionQuantity { get; set; }
        public string ProductValue { get; set; }
    }

    public class RobotProductSetDetailList : List<RobotProductSetDetail>, IRobotProductSetDetailList
    {
        public IRobotProductSetDetail GetRobotProductSetDetail(int index) { return this[index]; }
        public int RobotProductSetCount { get { return Count; } }
    }

    public class RobotProductSet : IRobotProductSet
    {
        public TGroupingOptionOnRobotProductSet GroupingOption { get; set; }
        public RobotProductSetDetailList Details = new RobotProductSetDetailList();
        public IRobotProductSetDetailList RobotProductSetDetailList { get { return Details; } }
    }

    public class RobotProductSetList : List<RobotProductSet>, IRobotProductSetList
    {
        public IRobotProductSet GetRobotProductSet(int index) { return this[index]; }
        public int RobotProductSetCount { get { return Count; } }
    }

    public class MachineInfo : IMachineInfo
    {
        public string Code { get; set; }
        public DateTime PurchasingDate { get; set; }
        public double UnitCost { get; set; }
    }

    /// <summary>
    /// A machine as the input file gives it.
    /// </summary>
    public class MachineData
    {
        public string Code;
        public string Description;
        public string GroupCode;
        public TMachineType Type = TMachineType.mtSingleProcessor;
        public string WorkCenter;
        public int PriorityNumber;
        public double ProcessorCount = 1;
        public bool InfinityCapacity;
        public bool WorkDifferentProductOnBoiler;
        public TGroupingOptionOnBoilerType GroupingOptionOnBoilerType;
        public double MinOccupancyRate;
        public int MinProdResourceCount;
        public int MaxProdResourceCount;
        public double UnitCost;
        public DateTime PurchasingDate;
        /// <summary>
        /// Default run time, for the quantity below, where an operation gives none.
        /// </summary>
        public double RunTime = 1;
        public TTimeUnit RunTimeUnit = TTimeUnit.tuMinute;
        public double ProductionQuantity = 1;
        public List<Shift> Shifts = new List<Shift>();
        public List<Period> Off = new List<Period>();
        /// <summary>
        /// Minutes to carry the work to the next machine, by its code.
        /// </summary>
        public Dictionary<string, double> MoveMinutes = new Dictionary<string, double>();
        public List<string> AutomaticProdResources = new List<string>();
        public ProdResourceSetList ProdResourceSets = new ProdResourceSetList();
        public RobotProductSetList RobotProductSets = new RobotProductSetList();
        public SubcontractorLogisticList Departures = new SubcontractorLogisticList();
        public SubcontractorLogisticList Arrivals = new SubcontractorLogisticList();

        internal ScheduleData Data;
        internal Calendar Calendar;
        internal Calendar Available;
        internal WorkCenter Center;
        internal MachineInfo Info;

        internal void Prepare(ScheduleData data)
        {
            Data = data;
            Calendar = new Calendar { Shifts = Shifts, Off = Off, Origin = data.StartDate };
            Available = Calendar.With((s, e) => Calendar.InUse(Records.Select(x => new KeyValuePair<Period, double>(new Period { Start = x.StartDateForAvailability, End = x.EndDateForAvailability }, Share(x))), s, e)
                .Where(x => x.Value > 0).Select(x => new Period { Start = x.Key.Start, End = x.Key.End, Used = x.Value }).ToList());
            Center = data.WorkCenters.FirstOrDefault(x => x.Code == WorkCenter) ?? new WorkCenter { Code = WorkCenter ?? "" };
            Info = new MachineInfo { Code = Code, PurchasingDate = PurchasingDate, UnitCost = UnitCost };
            Departures.ForEach(x => x.Reverse = Arrivals);
            Arrivals.ForEach(x => x.Reverse = Departures);
            ProdResourceSets.Prepare(data);
        }

        /// <summary>
        /// The saved records of the schedule on this machine that count for its availability.
        /// </summary>
        internal IEnumerable<JobScheduleInfo> Records
        {
            get { return Data.Records.Where(x => x.MachineCode == Code && x.UseForAvailability); }
        }

        /// <summary>
        /// The share of the machine, in percent, that a record uses, as the algorithms write and read
        /// it: a manual assembly record gives it, an oven or boiler record fills it by its quantity,
        /// a multi-processor record by its processors; a record on any other machine fills it.
        /// </summary>
        private double Share(JobScheduleInfo jsi)
        {
            switch (Type)
            {
                case TMachineType.mtManuelAssembly:
                    return jsi.UsingProcessorCount;
                case TMachineType.mtOven:
                case TMachineType.mtBoiler:
                    return 100 * jsi.OperationQuantity / (jsi.Operation.MachineViews.FirstOrDefault(x => x.Code == Code)?.ProductionQuantity ?? ProductionQuantity);
                case TMachineType.mtMultipleProcessor:
                    return 100 * jsi.UsingProcessorCount / ProcessorCount;
                default:
                    return 100;
            }
        }
    }

    /// <summary>
    /// Where an operation can run and how long it takes there: RunTime for ProductionQuantity.
    /// </summary>
    public class OperationMachine
    {
        public string Machine;
        public double? RunTime;
        public TTimeUnit? RunTimeUnit;
        public double? ProductionQuantity;
        public TQuantityUnit ProductionQuantityUnit = TQuantityUnit.quQuantityUnit1;
        public double CycleTime;
        public TTimeUnit CycleTimeUnit = TTimeUnit.tuMinute;
        public double QuantityToNextOperation;
        public TQuantityUnit QuantityToNextOperationUnit = TQuantityUnit.quQuantityUnit1;
        public int? PriorityNumber;
    }

    /// <summary>
    /// A machine as an operation sees it (or as the machine list shows it, with its own defaults).
    /// </summary>
    public class Machine : IMachine
    {
        private readonly Operation operation;

        public Machine(MachineData data, Operation pOperation, OperationMachine entry)
        {
            Data = data;
            operation = pOperation;
            entry = entry ?? new OperationMachine();
            Code = data.Code;
            Description = data.Description;
            GroupCode = data.GroupCode;
            Type = data.Type;
            PriorityNumber = entry.PriorityNumber ?? data.PriorityNumber;
            RunTime = entry.RunTime ?? data.RunTime;
            RunTimeUnit = entry.RunTimeUnit ?? data.RunTimeUnit;
            ProductionQuantity = entry.ProductionQuantity ?? data.ProductionQuantity;
            ProductionQuantityUnit = entry.ProductionQuantityUnit;
            CycleTime = entry.CycleTime;
            CycleTimeUnit = entry.CycleTimeUnit;
            QuantityToNextOperation = entry.QuantityToNextOperation;
            QuantityToNextOperationUnit = entry.QuantityToNextOperationUnit;
            ProcessorCount = data.ProcessorCount;
            InfinityCapacity = data.InfinityCapacity;
            MinOccupancyRate = data.MinOccupancyRate;
            MinProdResourceCount = data.MinProdResourceCount;
            MaxProdResourceCount = data.MaxProdResourceCount;
        }

        public MachineData Data { get; private set; }
        public string Code { get; set; }
        public double CycleTime { get; set; }
        public TTimeUnit CycleTimeUnit { get; set; }
        public string Description { get; set; }
        public string GroupCode { get; set; }
        public int PriorityNumber { get; set; }
        public double ProductionQuantity { get; set; }
        public TQuantityUnit ProductionQuantityUnit { get; set; }
        public double RunTime { get; set; }
        public TTimeUnit RunTimeUnit { get; set; }
        public TMachineType Type { get; set; }
        public double QuantityToNextOperation { get; set; }
        public TQuantityUnit QuantityToNextOperationUnit { get; set; }
        public double ProcessorCount { get; set; }
        public bool InfinityCapacity { get; set; }
        public double MinOccupancyRate { get; set; }
        public int MinProdResourceCount { get; set; }
        public int MaxProdResourceCount { get; set; }
        public bool WorkDifferentProductOnBoiler { get { return Data.WorkDifferentProductOnBoiler; } }
        public TGroupingOptionOnBoilerType GroupingOptionOnBoilerType { get { return Data.GroupingOptionOnBoilerType; } }
        public IAvailableTimeList AvailableTimes { get { return Data.Available; } }
        public IMachineInfo MachineInfo { get { return Data.Info; } }
        public IWorkCenter WorkCenter { get { return Data.Center; } }
        public IRobotProductSetList RobotProductSetList { get { return Data.RobotProductSets; } }

        /// <summary>
        /// The machine's own resource sets.
        /// </summary>
        public IProdResourceSetList ProdResourceSetList
        {
            get { return Data.ProdResourceSets; }
        }

        public IProdResourceSetList ProdResourceSetListMergedWithOperation()
        {
            ProdResourceSetList merged = new ProdResourceSetList();
            if (operation != null)
            {
                merged.AddRange(operation.ProdResourceSets);
            }
            merged.AddRange(Data.ProdResourceSets.Where(x => !merged.Any(y => y.SetNo == x.SetNo)));
            return merged;
        }

        /// <summary>
        /// The operation of the first record on this machine that starts at or after BaseTime.
        /// </summary>
        public IOperation OperationAfterTime(DateTime BaseTime)
        {
            JobScheduleInfo jsi = Data.Records.Where(x => x.StartDateForAvailability >= BaseTime).OrderBy(x => x.StartDateForAvailability).FirstOrDefault();
            return jsi == null ? null : jsi.Operation;
        }

        /// <summary>
        /// The operation of the last record on this machine that starts before BaseTime.
        /// </summary>
        public IOperation OperationBeforeTime(DateTime BaseTime)
        {
            JobScheduleInfo jsi = Data.Records.Where(x => x.StartDateForAvailability < BaseTime).OrderBy(x => x.StartDateForAvailability).LastOrDefault();
            return jsi == null ? null : jsi.Operation;
        }

        public IOperation OperationOnTime(DateTime BaseTime)
        {
            JobScheduleInfo jsi = Data.Records.FirstOrDefault(x => x.StartDateForAvailability <= BaseTime && BaseTime < x.EndDateForAvailability);
            return jsi == null ? null : jsi.Operation;
        }

        public ISubcontractorLogisticList GetDepatureSubcontractorLogisticList()
        {
            return Data.Departures;
        }

        public ISubcontractorLogisticList GetArrivalSubcontractorLogisticList()
        {
            return Data.Arrivals;
        }

        public bool CheckOtomaticByProdResource(string pProdResourceCode)
        {
            return Data.AutomaticProdResources.Contains(pProdResourceCode);
        }

        public double GetMoveTimeForNextMachine(string pNextMachineCode)
        {
            double minutes;
            return Data.MoveMinutes.TryGetValue(pNextMachineCode ?? "", out minutes) ? minutes : 0;
        }

        public TTimeUnit GetMoveTimeUnitForNextMachine(string pNextMachineCode)
        {
            return TTimeUnit.tuMinute;
        }

        public bool IsOnBreakAt(DateTime pDate)
        {
            return !Data.Calendar.IsWorkingAt(pDate);
        }
    }

    public class MachineList : List<Machine>, IMachineList
    {
        public int MachineCount { get { return Count; } }
        public IMachine GetMachine(int index) { return this[index]; }
        public IMachine GetMachineByCode(string Code) { return this.FirstOrDefault(x => x.Code == Code); }
    }
}
