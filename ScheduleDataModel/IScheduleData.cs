/*
 * Serves as the central object the algorithm reads from the engine. It holds the planning window,
 * the job, machine and special-parameter lists, edit state, schedule info and three fuzzy
 * parameter lists. It also offers calls that compute setup times and work with sort scripts.
 * AddSortScriptObject records a candidate together with an OrginalListIndex, and ISortScriptObject
 * exposes that index again, so entries read back from a sort script object list can be mapped to
 * the caller's own list. Members are bound by vtable position, so they must stay in this
 * declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of the engine's schedule data: the jobs, machines, resources and calendars of one scheduling run.
    /// </summary>
    [ComImport, Guid("AD9D0174-6D07-4AD0-95E6-298EB069CAF6")]
    public interface IScheduleData
    {
        [DispId(201)]
        DateTime StartDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; }
        [DispId(202)]
        DateTime EndDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        IJobList JobList { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(204)]
        IMachineList MachineList { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(205)]
        ISpecialParameterList SpecialParameterList { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(206)]
        TProdOrderSourceType ProdOrderSourceType { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] get; }
        [DispId(207)]
        bool IsEdited { [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] get; }
        [DispId(208)]
        IEditedOperationList EditedJobOperationList { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(209)]
        IScheduleInfo ScheduleInfo { [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(210)]
        string SortScript { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(211)]
        ISortScriptObjectList SortScriptObjectList { [MethodImpl(MethodImplOptions.InternalCall), DispId(211)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The rule type goes in as an enum, and the bool comes back marshalled as a VARIANT_BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(212)]
        bool AnyRule([In] TRuleType RuleType);
        /// <summary>
        /// Both setup-time methods take the same ISetupTimeParams object. The caller fills it first
        /// through CalculationPolicy, SetupTimeType and AddProdResource. The two methods differ
        /// only in which engine routine they invoke, DispId 213 or 214.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(213)]
        double CalculateSetUpTime([In] [MarshalAs(UnmanagedType.Interface)] ISetupTimeParams SetupTimeParams);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(214)]
        double CalculateSetUpTimeForNextOperation([In] [MarshalAs(UnmanagedType.Interface)] ISetupTimeParams SetupTimeParams);
        /// <summary>
        /// The eleven arguments are bound strictly by position, and several share a type:
        /// SetupTime, RemainingTime and Tardiness are three doubles in a row. Swapping two of them
        /// compiles and passes unnoticed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(215)]
        void AddSortScriptObject([In] [MarshalAs(UnmanagedType.BStr)] string ProdOrderNumber, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode, [In] int OperationNo, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] int OrginalListIndex, [In] double SetupTime, [In] double RemainingTime, [In] double Tardiness, [In] int Priority, [In] double RunTime, [In] int RemainingOperationCount);
        /// <summary>
        /// SortScriptObjectList returns an ISortScriptObjectList, the same type this method
        /// accepts, so that list can be passed straight back here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(216)]
        void RunAlgorithmSortScript([In] [MarshalAs(UnmanagedType.Interface)] ISortScriptObjectList SortScriptObjectList);
        /// <summary>
        /// The three fuzzy parameter lists share the IFuzzyParameterList type and differ only by
        /// slot, so the compiler does not catch a mix-up between them.
        /// </summary>
        [DispId(217)]
        IFuzzyParameterList SetupTimeFuzzyParameterList { [MethodImpl(MethodImplOptions.InternalCall), DispId(217)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(218)]
        IFuzzyParameterList TardinessFuzzyParameterList { [MethodImpl(MethodImplOptions.InternalCall), DispId(218)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(219)]
        IFuzzyParameterList RemainingHourFuzzyParameterList { [MethodImpl(MethodImplOptions.InternalCall), DispId(219)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The method takes no arguments and returns nothing, so its effect can only be seen
        /// through other members or inside the engine.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(220)]
        void CalculateStandartDeviationsAndReset();
    }
}
