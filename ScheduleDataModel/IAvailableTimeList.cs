/*
 * Declares the COM methods that step through a calendar of IAvailableTime periods.
 * GetNextAvailableTime takes no time argument, while the other three search forward or backward
 * from a BaseTime passed in as a DateTime.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of a machine's calendar: the periods in which it can work.
    /// </summary>
    [ComImport, Guid("4AD1F13C-0162-442B-90A8-5E003BA2AA67")]
    public interface IAvailableTimeList
    {
        /// <summary>
        /// Each method returns its period as a COM interface pointer, marshaled to an
        /// IAvailableTime.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAvailableTime GetNextAvailableTime();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAvailableTime GetNextAvailableTimeAfterTime([In] DateTime BaseTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAvailableTime GetNextAvailableTimeAfterTimeOnClean([In] DateTime BaseTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IAvailableTime GetPrevAvailableTimeBeforeTime([In] DateTime BaseTime);
    }
}
