/*
 * Declares a writable COM schedule record: almost every property has both a getter and a setter.
 * Records come from IJobScheduleInfoList, either existing ones by index or new ones from
 * NewJobScheduleInfo. They are filled through the setters and AddProductionResourceUsage. Save
 * takes no arguments and acts on the record as it stands when called.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of one schedule record: an operation's quantity on a machine between two times.
    /// </summary>
    [ComImport, Guid("D5A58095-1315-4704-A691-41BF3C5BE606")]
    public interface IJobScheduleInfo
    {
        /// <summary>
        /// TScheduleInfoType crosses COM as its position number, 0 for sitSchedule up to 3 for
        /// sitCalculate.
        /// </summary>
        [DispId(201)]
        TScheduleInfoType ScheduleInfoType { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [param: In] set; }
        [DispId(202)]
        string MachineCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(203)]
        DateTime StartDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [param: In] set; }
        [DispId(204)]
        DateTime EndDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] [param: In] set; }
        /// <summary>
        /// The availability pair is a separate settable pair of dates, next to StartDate and
        /// EndDate; together with the UseForAvailability flag, it is set independently of the main
        /// span.
        /// </summary>
        [DispId(205)]
        DateTime StartDateForAvailability { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [param: In] set; }
        [DispId(206)]
        DateTime EndDateForAvailability { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] [param: In] set; }
        [DispId(207)]
        double OperationQuantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] [param: In] set; }
        /// <summary>
        /// UsingProcessorCount is a double, not an int, so fractional values such as 1.5 can be
        /// stored.
        /// </summary>
        [DispId(208)]
        double UsingProcessorCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] [param: In] set; }
        [DispId(209)]
        bool UseForAvailability { [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] [param: In] set; }
        [DispId(210)]
        bool IsSimultaneously { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] [param: In] set; }
        [DispId(211)]
        bool ContinuedJobScheduleInfo { [MethodImpl(MethodImplOptions.InternalCall), DispId(211)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(211)] [param: In] set; }
        /// <summary>
        /// IsUAKRecord and UakContinues have only getters, unlike the flags above them, so they
        /// cannot be set through this interface.
        /// </summary>
        [DispId(212)]
        bool IsUAKRecord { [MethodImpl(MethodImplOptions.InternalCall), DispId(212)] get; }
        [DispId(213)]
        bool UakContinues { [MethodImpl(MethodImplOptions.InternalCall), DispId(213)] get; }
        /// <summary>
        /// The usage list is read-only here; AddProductionResourceUsage is this interface's only
        /// way to add an entry.
        /// </summary>
        [DispId(214)]
        IProdResourceUsageList ProdResourceUsageList { [MethodImpl(MethodImplOptions.InternalCall), DispId(214)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Takes a resource code, a count as a double, an integer set number and a lifetime
        /// consumption as a double.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(215)]
        void AddProductionResourceUsage([In] [MarshalAs(UnmanagedType.BStr)] string ProdResourceCode, [In] double ProdResourceCount, [In] int SetNo, [In] double LifetimeConsumption);
        /// <summary>
        /// Save returns nothing; as with every method here, a failing HRESULT is turned into a .NET
        /// exception by COM interop.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(216)]
        void Save();
    }
}
