// Stand-in for the host scheduling engine's jobs (the engine is a desktop program that is not
// here): the production orders of the input file with their operations and prerequisites, and the
// schedule records, candidate usages and consumptions that the algorithm writes into them.
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleEngine
{
    /// <summary>
    /// A record of a usage or consumption that the algorithm books: who, when and how much.
    /// </summary>
    public class UsageRecord : IConsumingJob, IConsumingOperation, IUsedCandidateJob, IUsedCandidateOperation, IUsedCandidateDocument
    {
        public string[] Keys;
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public double Quantitiy { get; set; }
        /// <summary>
        /// The machine of the piece that is used.
        /// </summary>
        public string MachineCode { get; set; }

        public bool SameAs(UsageRecord other)
        {
            return Keys.SequenceEqual(other.Keys) && StartDate == other.StartDate && EndDate == other.EndDate && Math.Abs(Quantitiy - other.Quantitiy) < 1e-6;
        }
    }

    public class UsageRecordList : List<UsageRecord>, IConsumingJobList, IConsumingOperationList, IUsedCandidateJobList, IUsedCandidateOperationList, IUsedCandidateDocumentList, IUsedInventoryOnhandList
    {
        private void Book(bool add, UsageRecord record)
        {
            if (add)
            {
                Add(record);
            }
            else
            {
                int index = FindIndex(x => x.SameAs(record));
                if (index >= 0)
                {
                    RemoveAt(index);
                }
            }
        }

        private void Book(bool add, string ProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string MachineCode, string OtherMachineCode, string OperationCode, string OtherOperationCode)
        {
            Book(add, new UsageRecord { Keys = new[] { ProdOrderNumber, OtherMachineCode, OperationCode, OtherOperationCode }, StartDate = StartDate, EndDate = EndDate, Quantitiy = Quantity, MachineCode = MachineCode });
        }

        public void AddConsumingJob(string ConsumerProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string MachineCode, string ConsumerMachineCode, string OperationCode, string ConsumerOperationCode) { Book(true, ConsumerProdOrderNumber, StartDate, EndDate, Quantity, MachineCode, ConsumerMachineCode, OperationCode, ConsumerOperationCode); }
        public void RemoveConsumingJob(string ConsumerProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string MachineCode, string ConsumerMachineCode, string OperationCode, string ConsumerOperationCode) { Book(false, ConsumerProdOrderNumber, StartDate, EndDate, Quantity, MachineCode, ConsumerMachineCode, OperationCode, ConsumerOperationCode); }
        public IConsumingJob GetConsumingJob(int index) { return this[index]; }
        public int ConsumingJobCount { get { return Count; } }
        public void AddConsumingOperation(string ConsumerProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string MachineCode, string ConsumerMachineCode, string OperationCode, string ConsumerOperationCode) { Book(true, ConsumerProdOrderNumber, StartDate, EndDate, Quantity, MachineCode, ConsumerMachineCode, OperationCode, ConsumerOperationCode); }
        public void RemoveConsumingOperation(string ConsumerProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string MachineCode, string ConsumerMachineCode, string OperationCode, string ConsumerOperationCode) { Book(false, ConsumerProdOrderNumber, StartDate, EndDate, Quantity, MachineCode, ConsumerMachineCode, OperationCode, ConsumerOperationCode); }
        public IConsumingOperation GetConsumingOperation(int index) { return this[index]; }
        public int ConsumingOperationCount { get { return Count; } }
        public void AddUsedCandidateJob(string ProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string CandidateMachineCode, string MachineCode, string CandidateOperationCode, string OperationCode) { Book(true, ProdOrderNumber, StartDate, EndDate, Quantity, CandidateMachineCode, MachineCode, CandidateOperationCode, OperationCode); }
        public void RemoveUsedCandidateJob(string ProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string CandidateMachineCode, string MachineCode, string CandidateOperationCode, string OperationCode) { Book(false, ProdOrderNumber, StartDate, EndDate, Quantity, CandidateMachineCode, MachineCode, CandidateOperationCode, OperationCode); }
        public IUsedCandidateJob GetUsedCandidateJob(int index) { return this[index]; }
        public int UsedCadidateJobCount { get { return Count; } }
        public void AddUsedCandidateOperation(string ProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string CandidateMachineCode, string MachineCode, string CandidateOperationCode, string OperationCode) { Book(true, ProdOrderNumber, StartDate, EndDate, Quantity, CandidateMachineCode, MachineCode, CandidateOperationCode, OperationCode); }
        public void RemoveUsedCandidateOperation(string ProdOrderNumber, DateTime StartDate, DateTime EndDate, double Quantity, string CandidateMachineCode, string MachineCode, string CandidateOperationCode, string OperationCode) { Book(false, ProdOrderNumber, StartDate, EndDate, Quantity, CandidateMachineCode, MachineCode, CandidateOperationCode, OperationCode); }
        public IUsedCandidateOperation GetUsedCandidateOperation(int index) { return this[index]; }
        public int UsedCandidateOperationCount { get { return Count; } }
        public void AddUsedCandidateDocument(string DocumentType, string DocNumber, int DocCont, double Quantity, string MachineCode, string OperationCode) { Book(true, DocNumber, DateTime.MinValue, DateTime.MinValue, Quantity, MachineCode, DocumentType, DocCont.ToString(), OperationCode); }
        public void RemoveUsedCandidateDocument(string DocumentType, string DocNumber, int DocCont, double Quantity, string MachineCode, string OperationCode) { Book(false, DocNumber, DateTime.MinValue, DateTime.MinValue, Quantity, MachineCode, DocumentType, DocCont.ToString(), OperationCode); }
        public IUsedCandidateDocument GetUsedCandidateDocument(int index) { return this[index]; }
        public int UsedCandidateDocumentCount { get { return Count; } }
        public void AddUsedInventoryOnhand(string ProductCode, string ConfigCode, double Quantity, string MachineCode, string OperationCode) { Book(true, ProductCode, DateTime.MinValue, DateTime.MinValue, Quantity, MachineCode, ConfigCode, OperationCode, ""); }
        public void RemoveUsedInventoryOnhand(string ProductCode, string ConfigCode, double Quantity, string MachineCode, string OperationCode) { Book(false, ProductCode, DateTime.MinValue, DateTime.MinValue, Quantity, MachineCode, ConfigCode, OperationCode, ""); }
    }

    /// <summary>
    /// A piece of the schedule: an operation's quantity (or its setup) on a machine. It counts for
    /// the machine and the resources once it is saved.
    /// </summary>
    public class JobScheduleInfo : IJobScheduleInfo
    {
        private DateTime? startForAvailability, endForAvailability;
        internal Operation Operation;
        internal ProdResourceUsageList Usages = new ProdResourceUsageList();

        public TScheduleInfoType ScheduleInfoType { get; set; } = TScheduleInfoType.sitSchedule;
        public string MachineCode { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime StartDateForAvailability { get { return startForAvailability ?? StartDate; } set { startForAvailability = value; } }
        public DateTime EndDateForAvailability { get { return endForAvailability ?? EndDate; } set { endForAvailability = value; } }
        public double OperationQuantity { get; set; }
        public double UsingProcessorCount { get; set; } = 1;
        public bool UseForAvailability { get; set; } = true;
        public bool IsSimultaneously { get; set; }
        public bool ContinuedJobScheduleInfo { get; set; }
        /// <summary>
        /// A record of work reported from the shop floor before the run.
        /// </summary>
        public bool IsUAKRecord { get; set; }
        public bool UakContinues { get; set; }
        public IProdResourceUsageList ProdResourceUsageList { get { return Usages; } }

        public void AddProductionResourceUsage(string ProdResourceCode, double ProdResourceCount, int SetNo, double LifetimeConsumption)
        {
            Usages.Add(new ProdResourceUsage { Resource = Operation.Data.ProdResources.First(x => x.Code == ProdResourceCode), Count = ProdResourceCount, SetNo = SetNo, LifetimeConsumption = LifetimeConsumption });
        }

        public void Save()
        {
            if (!Operation.Records.Contains(this))
            {
                Operation.Records.Add(this);
            }
            if (!Operation.Data.Records.Contains(this))
            {
                Operation.Data.Records.Add(this);
            }
        }
    }

    public class JobScheduleInfoList : List<JobScheduleInfo>, IJobScheduleInfoList
    {
        internal Operation Operation;
        public IJobScheduleInfo GetScheduleInfo(int index) { return this[index]; }
        public int JobScheduleInfoCount { get { return Count; } }

        public IJobScheduleInfo NewJobScheduleInfo()
        {
            return new JobScheduleInfo { Operation = Operation };
        }

        public void RemoveScheduleInfoAt(int index)
        {
            Operation.Data.Records.Remove(this[index]);
            RemoveAt(index);
        }
    }

    public class ScheduledMachineCodeList : List<string>, IScheduledMachineCodeList
    {
        public string GetScheduledMachineCode(int index) { return this[index]; }
        public int ScheduledMachineCodeCount { get { return Count; } }
    }

    public class SetupTimeParams : ISetupTimeParams
    {
        public Operation Operation;
        public string MachineCode;
        public DateTime StartTime;
        public List<string> ProdResourceCodes = new List<string>();
        public TSetuptimeCalculationPolicy CalculationPolicy { get; set; }
        public TSetupTimeType SetupTimeType { get; set; }
        public void AddProdResource(string ProdResourceCode) { ProdResourceCodes.Add(ProdResourceCode); }
    }

    public class Operation : IOperation
    {
        public string Code { get; set; }
        public int No;
        public DateTime? Due;
        public List<OperationMachine> Machines = new List<OperationMachine>();
        public ProdResourceSetList ProdResourceSets = new ProdResourceSetList();
        /// <summary>
        /// Own setup minutes, by machine code.
        /// </summary>
        public Dictionary<string, double> SetupMinutes = new Dictionary<string, double>();
        public double UakQuantity;
        /// <summary>
        /// The schedule of the operation: records from before the run and those the run saves.
        /// </summary>
        public JobScheduleInfoList Records = new JobScheduleInfoList();
        internal Job Job;
        internal ScheduleData Data;
        internal MachineList MachineViews = new MachineList();
        private readonly UsageRecordList consuming = new UsageRecordList();
        private readonly UsageRecordList usedCandidates = new UsageRecordList();
        internal readonly List<string> DelayInfos = new List<string>();

        internal void Prepare(ScheduleData data, Job job, int index)
        {
            Data = data;
            Job = job;
            No = No == 0 ? (index + 1) * 10 : No;
            DueDate = Due ?? job.Clc_DeliveryDate;
            Records.Operation = this;
            Records.ForEach(x => { x.Operation = this; data.Records.Add(x); });
            MachineViews.AddRange(Machines.Select(x => new Machine(data.Machines.First(m => m.Code == x.Machine), this, x)));
            ProdResourceSets.Prepare(data);
        }

        public int OperationNo { get { return No; } }
        public int JobIndex { get { return Data.Jobs.IndexOf(Job); } }
        public double OperationQuantity { get { return Job.Quantity; } }
        public DateTime DueDate { get; set; }
        public bool IsScheduled { get; set; }
        public IOperation SubOperationOf { get { return null; } }
        public IProduct ActiveProduct { get { return Job.Product; } }
        public double UakUsableQuantityAsCandidate { get { return UakQuantity; } }
        public IMachineList MachineList { get { return MachineViews; } }
        public IProdResourceSetList ProdResourceSetList { get { return ProdResourceSets; } }
        public IJobScheduleInfoList ScheduleInfoList { get { return Records; } }
        public IConsumingOperationList ConsumingOperationList { get { return consuming; } }
        public IUsedCandidateOperationList UsedCandidateOperationList { get { return usedCandidates; } }

        public int RemainingUnScheduledOperationCount
        {
            get { return Job.Operations.Count(x => !x.IsScheduled); }
        }

        public DateTime CompletionTime
        {
            get { return Records.Where(x => x.ScheduleInfoType != TScheduleInfoType.sitSetupTime).Select(x => x.EndDate).DefaultIfEmpty(DateTime.MinValue).Max(); }
        }

        public double SetupTimeAsSecond
        {
            get { return Records.Where(x => x.ScheduleInfoType == TScheduleInfoType.sitSetupTime).Sum(x => (x.EndDate - x.StartDate).TotalSeconds); }
        }

        public IJob GetJob() { return Job; }

        public IOperation GetNextOperation()
        {
            int index = Job.Operations.IndexOf(this);
            return index + 1 < Job.Operations.Count ? Job.Operations[index + 1] : null;
        }

        public IOperation GetPrevOperation()
        {
            int index = Job.Operations.IndexOf(this);
            return index > 0 ? Job.Operations[index - 1] : null;
        }

        public IJobScheduleInfoList GetMachineBasedScheduleInfoList(string MachineCode)
        {
            JobScheduleInfoList list = new JobScheduleInfoList { Operation = this };
            list.AddRange(Records.Where(x => x.MachineCode == MachineCode));
            return list;
        }

        public IScheduledMachineCodeList GetScheduledMachineCodeList()
        {
            ScheduledMachineCodeList list = new ScheduledMachineCodeList();
            list.AddRange(Records.Select(x => x.MachineCode).Distinct());
            return list;
        }

        public ISetupTimeParams NewSetupTimeParams(string MachineCode, DateTime StartTime)
        {
            return new SetupTimeParams { Operation = this, MachineCode = MachineCode, StartTime = StartTime };
        }

        public ISetupTimeParams NewSetupTimeParamsWithProdResource(string MachineCode, DateTime StartTime, string ProdResourceCode)
        {
            ISetupTimeParams result = NewSetupTimeParams(MachineCode, StartTime);
            result.AddProdResource(ProdResourceCode);
            return result;
        }

        /// <summary>
        /// False when a rule says that this job's product and the other product may not be made at
        /// the same time.
        /// </summary>
        public bool CanProducedTogether(int MachineCode, string OtherOperationCode, int OtherMachineCode, string OtherProductCode, string OtherConfigCode)
        {
            return !Data.Rules.Any(x => x.Type == TRuleType.rtCanNotProducedTogether && OtherProductCode != Job.Item && x.Products.Contains(Job.Item) && x.Products.Contains(OtherProductCode));
        }

        /// <summary>
        /// False when a rule says that this job's product may not follow the product that the
        /// machine makes last before the given time.
        /// </summary>
        public bool CanProducedConsecutive(string MachineCode, DateTime BaseDateTime)
        {
            JobScheduleInfo before = Data.Records.Where(x => x.MachineCode == MachineCode && x.Operation != this && x.StartDate < BaseDateTime).OrderBy(x => x.EndDate).LastOrDefault();
            return before == null || !Data.Rules.Any(x => x.Type == TRuleType.rtCanNotProducedConsecutive && before.Operation.Job.Item != Job.Item && x.Products.Contains(Job.Item) && x.Products.Contains(before.Operation.Job.Item));
        }

        public void AddFixedJobDelayedInfo(DateTime PlannedTime, DateTime ScheduledTime, TFixedJobDelayReasonType ReasonType, string Description)
        {
            DelayInfos.Add(PlannedTime.ToString("s") + " -> " + ScheduledTime.ToString("s") + " " + ReasonType + " " + Description);
        }

        public void RemoveFixedJobDelayedInfo()
        {
            DelayInfos.Clear();
        }
    }

    public class OperationList : List<Operation>, IOperationList
    {
        public IOperation GetOperation(int index) { return this[index]; }
        public int OperationCount { get { return Count; } }
    }

    public class CandidateJob : ICandidateJob
    {
        internal Job Candidate;
        public double UsableQuantity { get; set; }
        public IJob Job { get { return Candidate; } }
    }

    public class CandidateJobList : List<CandidateJob>, ICandidateJobList
    {
        public ICandidateJob GetCandidateJob(int index) { return this[index]; }
        public int CandidateJobCount { get { return Count; } }
    }

    /// <summary>
    /// A document (a purchase order, say) that brings a prerequisite in.
    /// </summary>
    public class Document : IDocument, ICandidateDocument
    {
        public string DocumentType { get; set; }
        public string DocNumber { get; set; }
        public int DocCont { get; set; }
        public double DocumentQuantity { get; set; }
        public DateTime DeliveryDate { get; set; }
        internal ParentsPreRequirementList Parents = new ParentsPreRequirementList();
        public IParentsPreRequirementList ParentsPreRequirementList { get { return Parents; } }
        IDocument ICandidateDocument.Document { get { return this; } }
    }

    public class CandidateDocumentList : List<Document>, ICandidateDocumentList
    {
        public ICandidateDocument GetCandidateDocument(int index) { return this[index]; }
        public int CandidateDocumentCount { get { return Count; } }
    }

    /// <summary>
    /// A material a job needs: UnitPreRequirementQuantity units of the job per unit of it, from
    /// the candidate jobs that make it, documents that bring it, or stock.
    /// </summary>
    public class PreRequirement : IPreRequirement
    {
        public string Item;
        public double UnitPreRequirementQuantity { get; set; } = 1;
        public double UsableMaxInventoryOnhandQuantity { get; set; }
        public List<string> Jobs = new List<string>();
        public CandidateDocumentList Documents = new CandidateDocumentList();
        internal CandidateJobList Candidates = new CandidateJobList();
        internal PreRequirementList Owner;
        internal Product ProductItem;

        public IProduct Product { get { return ProductItem; } }
        public ICandidateJobList CandidateJobList { get { return Candidates; } }
        public ICandidateDocumentList CandidateDocList { get { return Documents; } }
        public IPreRequirementList PreRequirementList { get { return Owner; } }
    }

    public class PreRequirementList : List<PreRequirement>, IPreRequirementList
    {
        internal Job Owner;
        public IPreRequirement GetPreRequirement(int index) { return this[index]; }
        public int PreRequirementCount { get { return Count; } }
        public IJob Job { get { return Owner; } }
    }

    public class ParentsPreRequirementList : List<PreRequirement>, IParentsPreRequirementList
    {
        public IPreRequirement GetParentsPreRequirement(int index) { return this[index]; }
        public int ParentsPreRequirementCount { get { return Count; } }
    }

    /// <summary>
    /// A job: one production order of the input file.
    /// </summary>
    public class Job : IJob, IProductionOrder
    {
        public string Number { get; set; }
        public string Item;
        public double Quantity { get; set; }
        public DateTime DeliveryDate { get; set; }
        public DateTime? CalculatedDeliveryDate;
        public DateTime ReleaseDate { get; set; }
        public int Priority { get; set; }
        public string OrderNo { get; set; } = "";
        public int OrderControl { get; set; }
        public string TopOrder;
        public OperationList Operations = new OperationList();
        public PreRequirementList PreRequirements = new PreRequirementList();
        internal ParentsPreRequirementList Parents = new ParentsPreRequirementList();
        internal Product ProductItem;
        internal ScheduleData Data;
        private readonly UsageRecordList consuming = new UsageRecordList();
        private readonly UsageRecordList usedJobs = new UsageRecordList();
        private readonly UsageRecordList usedDocuments = new UsageRecordList();
        private readonly UsageRecordList usedInventory = new UsageRecordList();

        internal void Prepare(ScheduleData data)
        {
            Data = data;
            ProductItem = data.Product(Item);
            Clc_DeliveryDate = CalculatedDeliveryDate ?? DeliveryDate;
            for (int i = 0; i < Operations.Count; i++)
            {
                Operations[i].Prepare(data, this, i);
            }
            PreRequirements.Owner = this;
            foreach (PreRequirement preRequirement in PreRequirements)
            {
                preRequirement.Owner = PreRequirements;
                preRequirement.ProductItem = data.Product(preRequirement.Item);
                foreach (Job candidate in preRequirement.Jobs.Select(x => data.Jobs.First(j => j.Number == x)))
                {
                    preRequirement.Candidates.Add(new CandidateJob { Candidate = candidate, UsableQuantity = candidate.Quantity });
                    candidate.Parents.Add(preRequirement);
                }
                preRequirement.Documents.ForEach(x => x.Parents.Add(preRequirement));
            }
        }

        public IProductionOrder ProductionOrder { get { return this; } }
        public IProduct Product { get { return ProductItem; } }
        public DateTime Clc_DeliveryDate { get; set; }
        public string ItemCode { get { return Item; } }
        public string ConfigCode { get { return ProductItem.ConfigCode; } }
        public IOperationList OperationList { get { return Operations; } }
        public IPreRequirementList PreRequirementList { get { return PreRequirements; } }
        public IParentsPreRequirementList ParentsPreRequirementList { get { return Parents; } }
        public bool IsScheduled { get { return Operations.All(x => x.IsScheduled); } }
        public IConsumingJobList ConsumingJobList { get { return consuming; } }
        public IUsedCandidateJobList UsedCandidateJobList { get { return usedJobs; } }
        public IUsedCandidateDocumentList UsedCandidateDocumentList { get { return usedDocuments; } }
        public IUsedInventoryOnhandList UsedInventoryOnhandList { get { return usedInventory; } }

        /// <summary>
        /// The job of the top product that this job is made for, if the input names one.
        /// </summary>
        public IJob Top { get { return Data.Jobs.FirstOrDefault(x => x.Number == TopOrder); } }
    }

    public class JobList : List<Job>, IJobList
    {
        public IJob GetJob(int index) { return this[index]; }
        public int JobCount { get { return Count; } }

        /// <summary>
        /// Sorts by delivery date, by run time (of each operation on its first machine) or by run
        /// time per priority point.
        /// </summary>
        public void Sort(TJobSortCriteria SortCriteria)
        {
            Func<Job, double> runTime = j => j.Operations.Sum(o => o.MachineViews.Select(m => Seconds(m.RunTime, m.RunTimeUnit) * j.Quantity / Math.Max(m.ProductionQuantity, 1e-9)).FirstOrDefault());
            List<Job> sorted;
            switch (SortCriteria)
            {
                case TJobSortCriteria.jscRuntime:
                    sorted = this.OrderBy(runTime).ToList();
                    break;
                case TJobSortCriteria.jscWeightedRunTime:
                    sorted = this.OrderBy(j => runTime(j) / Math.Max(j.Priority, 1)).ToList();
                    break;
                default:
                    sorted = this.OrderBy(j => j.Clc_DeliveryDate).ToList();
                    break;
            }
            Clear();
            AddRange(sorted);
        }

        internal static double Seconds(double time, TTimeUnit unit)
        {
            return unit == TTimeUnit.tuHour ? time * 3600 : unit == TTimeUnit.tuMinute ? time * 60 : time;
        }
    }

    public class EditedOperation : IEditedOperation
    {
        public string Order;
        public string OperationCode;
        public string MachineCode { get; set; }
        public DateTime NewStartTime { get; set; }
        internal Job JobItem;
        internal Operation OperationItem;
        private readonly ProdResourceUsageList usages = new ProdResourceUsageList();
        public IJob Job { get { return JobItem; } }
        public IOperation Operation { get { return OperationItem; } }
        public IProdResourceUsageList ProdResourceUsageList { get { return usages; } }
    }

    public class EditedOperationList : List<EditedOperation>, IEditedOperationList
    {
        public IEditedOperation GetEditedOperation(int index) { return this[index]; }
        public int EditedOperationCount { get { return Count; } }
    }
}
