// Stand-in for the host scheduling engine's production resources (the engine is a desktop program
// that is not here): tools, moulds and employee groups with a count, a calendar, a lifetime and
// maintenance, and the resource sets that operations and machines need. What a resource is busy
// with is read from the schedule records the algorithm saves.
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleEngine
{
    public class ProdResourceProductSet : IProdResourceProductSet
    {
        /// <summary>
        /// Each pair: the codes of products the resource is paired with.
        /// </summary>
        public List<List<string>> Pairs = new List<List<string>>();
        internal ProdResourceProductPairList PairList = new ProdResourceProductPairList();
        public IProdResourceProductPairList ProdResourceProductPairList { get { return PairList; } }
    }

    public class ProdResourceProductPair : IProdResourceProductPair
    {
        internal ProductList Products = new ProductList();
        public IProductList ProductList { get { return Products; } }
    }

    public class ProdResourceProductPairList : List<ProdResourceProductPair>, IProdResourceProductPairList
    {
        public IProdResourceProductPair GetProdResourceProductPair(int index) { return this[index]; }
        public int ProdResourceProductPairCount { get { return Count; } }
    }

    public class ProdResourceProductSetList : List<ProdResourceProductSet>, IProdResourceProductSetList
    {
        public IProdResourceProductSet GetProdResourceProductSet(int index) { return this[index]; }
        public int ProdResourceProductSetCount { get { return Count; } }
    }

    /// <summary>
    /// Machines that one employee can run at the same time: up to MachineCount of them.
    /// </summary>
    public class WorkingSet
    {
        public string Code;
        public List<string> Machines = new List<string>();
        public int MachineCount;
    }

    /// <summary>
    /// A production resource: Count of it stand ready in its calendar (all day without shifts).
    /// </summary>
    public class ProdResource : IProdResource, IProductionResourceInfo
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string GroupCode { get; set; }
        /// <summary>
        /// For an employee: the sets of machines that one can run at the same time.
        /// </summary>
        public List<WorkingSet> WorkingSets = new List<WorkingSet>();
        /// <summary>
        /// What the algorithm reports of employees working on several machines at once.
        /// </summary>
        public List<string> SimultaneousWork = new List<string>();
        public TProdResourceType ProdResourceType { get; set; } = TProdResourceType.prtTool;
        public int Count = 1;
        public List<Shift> Shifts = new List<Shift>();
        public List<Period> Off = new List<Period>();
        /// <summary>
        /// Lifetime in the units of the pairs' LifetimeConsumption; 0: no lifetime.
        /// </summary>
        public double Lifetime;
        public bool Maintainable { get; set; }
        public double MaintenanceMinutes = 60;
        public int MaxMaintenanceCount { get; set; }
        public DateTime ExpirationDate { get; set; } = DateTime.MaxValue;
        public ProdResourceProductSetList ProductSets = new ProdResourceProductSetList();
        internal List<Period> Maintenances = new List<Period>();
        private ScheduleData data;
        private Calendar calendar;

        public IProductionResourceInfo ProductionResourceInfo { get { return this; } }
        public int AvailableProductionResourceCount { get { return Count; } }
        public bool HasLifetime { get { return Lifetime > 0; } }
        public int MaintenancePlanCount { get { return Maintenances.Count; } }
        public IProdResourceProductSetList ProdResourceProductSetList { get { return ProductSets; } }

        internal void Prepare(ScheduleData pData)
        {
            data = pData;
            calendar = new Calendar { Shifts = Shifts.Count > 0 ? Shifts : new List<Shift> { new Shift() }, Off = Off, Origin = data.StartDate };
            foreach (ProdResourceProductSet set in ProductSets)
            {
                foreach (List<string> codes in set.Pairs)
                {
                    ProdResourceProductPair pair = new ProdResourceProductPair();
                    pair.Products.AddRange(codes.Select(x => data.Product(x)));
                    set.PairList.Add(pair);
                }
            }
        }

        private IEnumerable<KeyValuePair<Period, double>> Usages()
        {
            foreach (JobScheduleInfo jsi in data.Records)
            {
                foreach (ProdResourceUsage usage in jsi.Usages.Where(x => x.Resource == this))
                {
                    yield return new KeyValuePair<Period, double>(new Period { Start = jsi.StartDate, End = jsi.EndDate }, usage.Count);
                }
            }
            foreach (Period maintenance in Maintenances)
            {
                yield return new KeyValuePair<Period, double>(maintenance, Count);
            }
        }

        /// <summary>
        /// How many of this resource are in use, in each stretch of [start, end) between the starts
        /// and ends of its usages.
        /// </summary>
        private IEnumerable<KeyValuePair<Period, double>> InUse(DateTime start, DateTime end)
        {
            return Calendar.InUse(Usages(), start, end);
        }

        public IAvailableTimeList AvailableTimesForQuantity(double Quantity)
        {
            return calendar.With((s, e) => InUse(s, e).Where(x => Count - x.Value < Quantity).Select(x => x.Key).ToList());
        }

        /// <summary>
        /// How many of this resource are free through all of [StartTime, EndTime); none outside its
        /// calendar.
        /// </summary>
        public int HowManyAvailableBetween(DateTime StartTime, DateTime EndTime)
        {
            IAvailableTime period = calendar.GetNextAvailableTimeAfterTime(StartTime);
            if (period == null || period.StartTime > StartTime || period.EndTime < EndTime)
            {
                return 0;
            }
            return (int)Math.Max(0, Count - InUse(StartTime, EndTime).Select(x => x.Value).DefaultIfEmpty(0).Max());
        }

        /// <summary>
        /// The working sets that hold the machine, as "set=machine count" pairs joined by commas;
        /// null when none does.
        /// </summary>
        public string GetCandidateEmployeesSimultaneouslyWorkingSets(string MachineCode, string MachineGroupCode, string ProdResourceCode, string ProdResourceGroupCode)
        {
            List<string> sets = WorkingSets.Where(x => x.Machines.Contains(MachineCode)).Select(x => x.Code + "=" + x.MachineCount).ToList();
            return sets.Count == 0 ? null : string.Join(",", sets);
        }

        public void AddEmployeesSimultaneouslyWorkSet(int LoopCounter, string MachineCode, string ProdResourceCode, string OperationCode, string ProdOrderNumber, DateTime Time, DateTime MinDate)
        {
            SimultaneousWork.Add(LoopCounter + ": " + MachineCode + " " + ProdResourceCode + " " + ProdOrderNumber + "/" + OperationCode + " " + Time.ToString("s") + " - " + MinDate.ToString("s"));
        }

        /// <summary>
        /// Lifetime left since the last maintenance.
        /// </summary>
        public double RemainingLifetime()
        {
            DateTime since = Maintenances.Count > 0 ? Maintenances.Last().End : DateTime.MinValue;
            double used = data.Records.Where(x => x.StartDate >= since).SelectMany(x => x.Usages).Where(x => x.Resource == this).Sum(x => x.LifetimeConsumption);
            return Math.Max(0, Lifetime - used);
        }

        /// <summary>
        /// Plans a maintenance at the first time after BaseTime at which the resource is free; it
        /// renews the lifetime. Returns when the resource is ready again.
        /// </summary>
        public DateTime AddMaintenancePlan(DateTime BaseTime)
        {
            IAvailableTime free = AvailableTimesForQuantity(Count).GetNextAvailableTimeAfterTime(BaseTime);
            DateTime start = free == null ? BaseTime : free.StartTime;
            Period maintenance = new Period { Start = start, End = start.AddMinutes(MaintenanceMinutes) };
            Maintenances.Add(maintenance);
            return maintenance.End;
        }
    }

    public class ProdResourceList : List<ProdResource>, IProdResourceList
    {
        public IProdResource GetProdResource(int index) { return this[index]; }
        public int ProdResourceCount { get { return Count; } }
    }

    /// <summary>
    /// One need of a set: RequiredProdResourceCount of any of the listed resources.
    /// </summary>
    public class ProdResourcePair : IProdResourcePair
    {
        public List<string> Resources = new List<string>();
        public int RequiredProdResourceCount { get; set; } = 1;
        public double LifetimeConsumption { get; set; }
        public bool JustForSetupTime { get; set; }
        internal ProdResourceList List = new ProdResourceList();
        public IProdResourceList ProdResourceList { get { return List; } }
    }

    public class ProdResourcePairList : List<ProdResourcePair>, IProdResourcePairList
    {
        public IProdResourcePair GetProdResourcePair(int index) { return this[index]; }
        public int ProdResourcePairCount { get { return Count; } }
    }

    /// <summary>
    /// One way to equip an operation: all of its pairs together.
    /// </summary>
    public class ProdResourceSet : IProdResourceSet
    {
        public int SetNo { get; set; }
        public int SetPriorityNumber { get; set; }
        public ProdResourcePairList Pairs = new ProdResourcePairList();
        public IProdResourcePairList ProdResourcePairList { get { return Pairs; } }
    }

    public class ProdResourceSetList : List<ProdResourceSet>, IProdResourceSetList
    {
        public IProdResourceSet GetProdResourceSet(int index) { return this[index]; }
        public int ProdResourceSetCount { get { return Count; } }

        internal void Prepare(ScheduleData data)
        {
            foreach (ProdResourcePair pair in this.SelectMany(x => x.Pairs))
            {
                pair.List.Clear();
                pair.List.AddRange(pair.Resources.Select(x => data.ProdResources.First(r => r.Code == x)));
            }
        }
    }

    public class ProdResourceUsage : IProdResourceUsage
    {
        public ProdResource Resource;
        public double Count;
        public int SetNo { get; set; }
        public double LifetimeConsumption;
        public IProdResource ProdResource { get { return Resource; } }
        public int ProdResourceCount { get { return (int)Math.Ceiling(Count); } }
    }

    public class ProdResourceUsageList : List<ProdResourceUsage>, IProdResourceUsageList
    {
        public IProdResourceUsage GetProdResourceUsage(int index) { return this[index]; }
        public int ProdResourceUsageCount { get { return Count; } }
    }
}
