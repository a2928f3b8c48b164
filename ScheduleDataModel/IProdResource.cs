/*
 * Declares the COM view of a production resource. It exposes an info object and a maintenance plan
 * count, availability queries, a remaining lifetime, maintenance plan creation, and the recording
 * and reading of employee work sets. Availability comes either as an IAvailableTimeList for a
 * given quantity, stepped through with that list's own methods, or as an int count between two
 * times.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of a production resource (a tool, a mould, an employee group).
    /// </summary>
    [ComImport, Guid("3A620372-8C34-4D11-A276-2FC9629B13D0")]
    public interface IProdResource
    {
        [DispId(201)]
        IProductionResourceInfo ProductionResourceInfo { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(202)]
        int MaintenancePlanCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAvailableTimeList AvailableTimesForQuantity([In] double Quantity);
        /// <summary>
        /// Returns an int count, whereas AvailableTimesForQuantity takes its quantity as a double.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        int HowManyAvailableBetween([In] DateTime StartTime, [In] DateTime EndTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(205)]
        double RemainingLifetime();
        /// <summary>
        /// Takes a base time and returns a DateTime produced by the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(206)]
        DateTime AddMaintenancePlan([In] DateTime BaseTime);
        /// <summary>
        /// Takes a loop counter plus machine, resource, operation and order codes, a time and a
        /// minimum date; it returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(207)]
        void AddEmployeesSimultaneouslyWorkSet([In] int LoopCounter, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string ProdResourceCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string ProdOrderNumber, [In] DateTime Time, [In] DateTime MinDate);
        /// <summary>
        /// Returns a single BSTR rather than a list, looked up by machine and resource codes and
        /// their group codes, so callers must split out any sets themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(208)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCandidateEmployeesSimultaneouslyWorkingSets([In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string MachineGroupCode, [In] [MarshalAs(UnmanagedType.BStr)] string ProdResourceCode, [In] [MarshalAs(UnmanagedType.BStr)] string ProdResourceGroupCode);
    }
}
