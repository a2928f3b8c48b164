// Stand-in for the host scheduling engine's data (the engine is a desktop program that is not
// here): it holds what a plain input file (JSON) describes and does the engine's work on it:
// calendars, setup times from a table, rules from a list, and the schedule records that the
// algorithm creates and saves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ScheduleDataModel;

namespace ScheduleEngine
{
    public class SpecialParameter : ISpecialParameter
    {
        public string Group;
        public string Key;
        public string Value { get; set; }
    }

    public class SpecialParameterList : List<SpecialParameter>, ISpecialParameterList
    {
        public ISpecialParameter GetSpecialParameterByGroupAndKeyCode(string GroupCode, string KeyCode)
        {
            return this.FirstOrDefault(x => x.Group == GroupCode && x.Key == KeyCode);
        }
    }

    public class Rule
    {
        public TRuleType Type;
        public List<string> Products = new List<string>();
    }

    /// <summary>
    /// A setup time: on Machine (any when empty), Minutes to change from one product (operation,
    /// resource) to another; From empty means the first job on the machine. An attached setup
    /// is done right before the job; a detached one may be done apart from it.
    /// </summary>
    public class SetupTime
    {
        public string Machine;
        public TSetupTimeType Type = TSetupTimeType.sttAttached;
        public string Kind = "Product";
        public string From = "";
        public string To;
        public double Minutes;
    }

    public class ScheduleInfo : IScheduleInfo
    {
        public DateTime ScheduleStartDate { get; set; }
    }

    public class SortScriptObject : ISortScriptObject
    {
        public int OrginalListIndex { get; set; }
        public Dictionary<string, double> Values = new Dictionary<string, double>();
    }

    public class SortScriptObjectList : List<SortScriptObject>, ISortScriptObjectList
    {
        public void ClearList() { Clear(); }
        public ISortScriptObject GetSortScriptObject(int index) { return this[index]; }
        public int SortScriptCount { get { return Count; } }
    }

    public class FuzzyParameter : IFuzzyParameter
    {
        public double Value { get; set; }
        public double Alpha { get; set; }
    }

    public class FuzzyParameterList : List<FuzzyParameter>, IFuzzyParameterList
    {
        public IFuzzyParameter GetFuzzyParameter(int index) { return this[index]; }
        public int FuzzyParameterCount { get { return Count; } }

        /// <summary>
        /// A falling scale from the mean and the standard deviation of the values: 1 at 0, 0.4 at
        /// the mean, 0.1 one deviation above it and 0 two above.
        /// </summary>
        public static FuzzyParameterList LessThan(List<double> values)
        {
            return Scale(values, new[] { 0, 1, 2, 3 }, new[] { 1, 0.4, 0.1, 0 }, (x, y) => x > y);
        }

        /// <summary>
        /// A rising scale, from its top: 1 two deviations above the mean, 0.8 one above, 0.5 at the
        /// mean and 0 one below.
        /// </summary>
        public static FuzzyParameterList GreaterThan(List<double> values)
        {
            return Scale(values, new[] { 3, 2, 1, 0 }, new[] { 1, 0.8, 0.5, 0 }, (x, y) => x < y);
        }

        /// <summary>
        /// Points at 0 (level 0) or at the mean plus (level - 1) deviations, each kept only when it
        /// follows the one before in the scale's direction.
        /// </summary>
        private static FuzzyParameterList Scale(List<double> values, int[] levels, double[] alphas, Func<double, double, bool> follows)
        {
            FuzzyParameterList result = new FuzzyParameterList();
            if (values.Count == 0)
            {
                return result;
            }
            double mean = values.Average();
            double deviation = Math.Sqrt(values.Sum(x => (x - mean) * (x - mean)) / values.Count);
            for (int i = 0; i < levels.Length; i++)
            {
                double value = levels[i] == 0 ? 0 : Math.Max(0, mean + (levels[i] - 1) * deviation);
                if (result.Count == 0 || follows(value, result.Last().Value))
                {
                    result.Add(new FuzzyParameter { Value = value, Alpha = alphas[i] });
                }
            }
            return result;
        }
    }

    public class ScheduleData : IScheduleData
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TProdOrderSourceType ProdOrderSourceType { get; set; }
        /// <summary>
        /// The option values the user chose for the run, by option name.
        /// </summary>
        public Dictionary<string, string> Options = new Dictionary<string, string>();
        public SpecialParameterList SpecialParameters = new SpecialParameterList();
        public List<Rule> Rules = new List<Rule>();
        public List<SetupTime> SetupTimes = new List<SetupTime>();
        /// <summary>
        /// The engine's sort script stands in as a list of value names to sort by, in order, each
        /// ascending or followed by " desc" (SetupTime, RemainingTime, Tardiness, Priority, RunTime,
        /// RemainingOperationCount).
        /// </summary>
        public string SortScript { get; set; } = "";
        public List<string> UserDefinedFieldNames = Enumerable.Range(1, 16).Select(x => "Alan " + x).ToList();
        public List<WorkCenter> WorkCenters = new List<WorkCenter>();
        public List<MachineData> Machines = new List<MachineData>();
        public List<Product> Products = new List<Product>();
        public List<ProdResource> ProdResources = new List<ProdResource>();
        public JobList Jobs = new JobList();
        public EditedOperationList EditedOperations = new EditedOperationList();
        /// <summary>
        /// Fuzzy scales of the setup minutes, the hours late and the hours left; the run of the
        /// general algorithm before the injection algorithm computes them anew.
        /// </summary>
        public FuzzyParameterList SetupTimeFuzzy = new FuzzyParameterList();
        public FuzzyParameterList TardinessFuzzy = new FuzzyParameterList();
        public FuzzyParameterList RemainingHourFuzzy = new FuzzyParameterList();
        private string source;
        /// <summary>
        /// The saved records of the schedule, of all operations.
        /// </summary>
        internal List<JobScheduleInfo> Records = new List<JobScheduleInfo>();
        private readonly MachineList machineList = new MachineList();
        private readonly SortScriptObjectList sortScriptObjects = new SortScriptObjectList();

        public static ScheduleData Load(string path)
        {
            string source = File.ReadAllText(path);
            ScheduleData data = JsonConvert.DeserializeObject<ScheduleData>(source);
            data.source = source;
            data.Prepare();
            return data;
        }

        private void Prepare()
        {
            machineList.Clear();
            sortScriptObjects.Clear();
            Products.ForEach(x => x.Prepare(UserDefinedFieldNames));
            ProdResources.ForEach(x => x.Prepare(this));
            Machines.ForEach(x => x.Prepare(this));
            machineList.AddRange(Machines.Select(x => new Machine(x, null, null)));
            Jobs.ForEach(x => x.Prepare(this));
            foreach (EditedOperation edited in EditedOperations)
            {
                edited.JobItem = Jobs.First(x => x.Number == edited.Order);
                edited.OperationItem = edited.JobItem.Operations.First(x => x.Code == edited.OperationCode);
            }
        }

        internal Product Product(string code)
        {
            Product product = Products.FirstOrDefault(x => x.Code == code);
            if (product == null)
            {
                product = new Product { Code = code };
                product.Prepare(UserDefinedFieldNames);
                Products.Add(product);
            }
            return product;
        }

        /// <summary>
        /// The product the engine hands over with the option list, for the titles of the options
        /// that name user-defined fields.
        /// </summary>
        public IProduct SampleItem { get { return Products.FirstOrDefault() ?? Product(""); } }
        public IJobList JobList { get { return Jobs; } }
        public IMachineList MachineList { get { return machineList; } }
        public ISpecialParameterList SpecialParameterList { get { return SpecialParameters; } }
        public bool IsEdited { get { return EditedOperations.Count > 0; } }
        public IEditedOperationList EditedJobOperationList { get { return EditedOperations; } }
        public IScheduleInfo ScheduleInfo { get { return new ScheduleInfo { ScheduleStartDate = StartDate }; } }
        public ISortScriptObjectList SortScriptObjectList { get { return sortScriptObjects; } }

        public IFuzzyParameterList SetupTimeFuzzyParameterList { get { return SetupTimeFuzzy; } }
        public IFuzzyParameterList TardinessFuzzyParameterList { get { return TardinessFuzzy; } }
        public IFuzzyParameterList RemainingHourFuzzyParameterList { get { return RemainingHourFuzzy; } }

        /// <summary>
        /// Builds the fuzzy scales from the operations scheduled so far (their setup minutes, hours
        /// late and hours left), then sets the jobs, machines and stock back to the input file's.
        /// </summary>
        public void CalculateStandartDeviationsAndReset()
        {
            List<Operation> scheduled = Jobs.SelectMany(x => x.Operations).Where(x => x.Records.Any(r => r.ScheduleInfoType != TScheduleInfoType.sitSetupTime)).ToList();
            SetupTimeFuzzy = FuzzyParameterList.LessThan(scheduled.Select(x => x.SetupTimeAsSecond / 60).ToList());
            TardinessFuzzy = FuzzyParameterList.GreaterThan(scheduled.Select(x => Math.Max(0, (x.CompletionTime - x.DueDate).TotalHours)).ToList());
            RemainingHourFuzzy = FuzzyParameterList.LessThan(scheduled.Select(x => Math.Max(0, (x.DueDate - x.CompletionTime).TotalHours)).ToList());
            ScheduleData fresh = JsonConvert.DeserializeObject<ScheduleData>(source);
            WorkCenters = fresh.WorkCenters;
            Machines = fresh.Machines;
            Products = fresh.Products;
            ProdResources = fresh.ProdResources;
            Jobs = fresh.Jobs;
            EditedOperations = fresh.EditedOperations;
            Records = new List<JobScheduleInfo>();
            Prepare();
        }

        public bool AnyRule(TRuleType RuleType)
        {
            return Rules.Any(x => x.Type == RuleType);
        }

        private double Minutes(TSetupTimeType type, string kind, string machine, string from, string to)
        {
            SetupTime row = SetupTimes.FirstOrDefault(x => x.Type == type && x.Kind == kind && (string.IsNullOrEmpty(x.Machine) || x.Machine == machine) && (x.From ?? "") == from && x.To == to);
            return row == null ? 0 : row.Minutes;
        }

        /// <summary>
        /// Setup seconds of one type for changing on a machine from one operation to the next (from
        /// none when before is null), combined as the policy says; an operation's own setup is
        /// attached. The engine's setup script is not rebuilt: that policy takes the sum.
        /// </summary>
        private double SetupSeconds(ISetupTimeParams p, string machine, JobScheduleInfo before, Operation after, List<string> afterResources)
        {
            TSetupTimeType type = p.SetupTimeType;
            double own = 0;
            if (type == TSetupTimeType.sttAttached)
            {
                after.SetupMinutes.TryGetValue(machine, out own);
            }
            List<string> beforeResources = before == null ? new List<string>() : before.Usages.Select(x => x.Resource.Code).ToList();
            double product = Minutes(type, "Product", machine, before == null ? "" : before.Operation.Job.Item, after.Job.Item);
            double operation = Minutes(type, "Operation", machine, before == null ? "" : before.Operation.Code, after.Code);
            double resource = afterResources.Where(x => !beforeResources.Contains(x))
                .Select(to => beforeResources.Select(from => Minutes(type, "ProdResource", machine, from, to)).DefaultIfEmpty(Minutes(type, "ProdResource", machine, "", to)).Max())
                .DefaultIfEmpty(0).Sum();
            double[] parts = { own, product, resource, operation };
            double minutes;
            switch (p.CalculationPolicy)
            {
                case TSetuptimeCalculationPolicy.stcpNone: minutes = 0; break;
                case TSetuptimeCalculationPolicy.stcpMin: minutes = parts.Where(x => x > 0).DefaultIfEmpty(0).Min(); break;
                case TSetuptimeCalculationPolicy.stcpMax: minutes = parts.Max(); break;
                case TSetuptimeCalculationPolicy.stcpOnlyOwn: minutes = own; break;
                case TSetuptimeCalculationPolicy.stcpOnlyProductChange: minutes = product; break;
                case TSetuptimeCalculationPolicy.stcpOnlyProdResourceChange: minutes = resource; break;
                case TSetuptimeCalculationPolicy.stcpOnlyOperationChange: minutes = operation; break;
                default: minutes = parts.Sum(); break;
            }
            return minutes * 60;
        }

        private IEnumerable<JobScheduleInfo> OthersOn(string machine, Operation operation)
        {
            return Records.Where(x => x.MachineCode == machine && x.Operation != operation && x.ScheduleInfoType != TScheduleInfoType.sitSetupTime);
        }

        /// <summary>
        /// Setup seconds of the operation when it starts on the machine at the given time, after
        /// the work that ends there last before it.
        /// </summary>
        public double CalculateSetUpTime(ISetupTimeParams SetupTimeParams)
        {
            SetupTimeParams p = (SetupTimeParams)SetupTimeParams;
            JobScheduleInfo before = OthersOn(p.MachineCode, p.Operation).Where(x => x.EndDate <= p.StartTime).OrderBy(x => x.EndDate).LastOrDefault();
            return SetupSeconds(p, p.MachineCode, before, p.Operation, p.ProdResourceCodes);
        }

        /// <summary>
        /// Setup seconds of the work that next starts on the machine after the given time, if the
        /// operation is put in before it.
        /// </summary>
        public double CalculateSetUpTimeForNextOperation(ISetupTimeParams SetupTimeParams)
        {
            SetupTimeParams p = (SetupTimeParams)SetupTimeParams;
            JobScheduleInfo next = OthersOn(p.MachineCode, p.Operation).Where(x => x.StartDate >= p.StartTime).OrderBy(x => x.StartDate).FirstOrDefault();
            if (next == null)
            {
                return 0;
            }
            JobScheduleInfo mine = new JobScheduleInfo { Operation = p.Operation };
            p.ProdResourceCodes.ForEach(x => mine.Usages.Add(new ProdResourceUsage { Resource = ProdResources.First(r => r.Code == x) }));
            return SetupSeconds(p, p.MachineCode, mine, next.Operation, next.Usages.Select(x => x.Resource.Code).ToList());
        }

        public void AddSortScriptObject(string ProdOrderNumber, string OperationCode, int OperationNo, string MachineCode, int OrginalListIndex, double SetupTime, double RemainingTime, double Tardiness, int Priority, double RunTime, int RemainingOperationCount)
        {
            SortScriptObject item = new SortScriptObject { OrginalListIndex = OrginalListIndex };
            item.Values["SetupTime"] = SetupTime;
            item.Values["RemainingTime"] = RemainingTime;
            item.Values["Tardiness"] = Tardiness;
            item.Values["Priority"] = Priority;
            item.Values["RunTime"] = RunTime;
            item.Values["RemainingOperationCount"] = RemainingOperationCount;
            sortScriptObjects.Add(item);
        }

        public void RunAlgorithmSortScript(ISortScriptObjectList SortScriptObjectList)
        {
            SortScriptObjectList list = (SortScriptObjectList)SortScriptObjectList;
            IOrderedEnumerable<SortScriptObject> sorted = list.OrderBy(x => 0);
            foreach (string term in SortScript.Split(',').Select(x => x.Trim().TrimStart('.')).Where(x => x.Length > 0))
            {
                string[] words = term.Split(' ');
                sorted = words.Length > 1 && words[1] == "desc" ? sorted.ThenByDescending(x => x.Values[words[0]]) : sorted.ThenBy(x => x.Values[words[0]]);
            }
            List<SortScriptObject> result = sorted.ToList();
            list.Clear();
            list.AddRange(result);
        }
    }
}
