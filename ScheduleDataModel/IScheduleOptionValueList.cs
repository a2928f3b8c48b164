/*
 * Collects chosen option values. AddScheduleOptionValue appends a Name, Title and Value, and
 * GetScheduleOptionValue reads them back by position within ScheduleOptionValueCount.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("3CED3E76-5407-46CD-9602-C29A65613B5B")]
    public interface IScheduleOptionValueList
    {
        /// <summary>
        /// Title is accepted here, but IScheduleOptionValue exposes only Name and Value, so Title
        /// cannot be read back through these interfaces.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void AddScheduleOptionValue([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] [MarshalAs(UnmanagedType.BStr)] string Title, [In] [MarshalAs(UnmanagedType.BStr)] string Value);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IScheduleOptionValue GetScheduleOptionValue([In] int index);
        [DispId(203)]
        int ScheduleOptionValueCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
    }
}
