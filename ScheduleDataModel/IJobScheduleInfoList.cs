/*
 * Declares the COM list returned by IOperation.ScheduleInfoList and
 * IOperation.GetMachineBasedScheduleInfoList. Records are read by index up to
 * JobScheduleInfoCount.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of the schedule records of an operation.
    /// </summary>
    [ComImport, Guid("539620B1-8AAC-4F74-88BC-60659B76F4FB")]
    public interface IJobScheduleInfoList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IJobScheduleInfo GetScheduleInfo([In] int index);
        [DispId(202)]
        int JobScheduleInfoCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        /// <summary>
        /// Takes no arguments; the returned record's fields are filled afterwards through its
        /// setters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IJobScheduleInfo NewJobScheduleInfo();
        /// <summary>
        /// After a removal, re-read JobScheduleInfoCount instead of reusing a cached count, because
        /// the count is the only bound the interface offers for indexing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        void RemoveScheduleInfoAt([In] int index);
    }
}
