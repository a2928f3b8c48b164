/*
 * Holds one subcontractor logistic entry: an integer DayOfWeek, a Time, a WeekIndex and a
 * ReverseSubcontractorLogisticList. That list holds entries of the same type, so entries can point
 * to further entries.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("D529A879-1851-4086-81D9-088A40C652ED")]
    public interface ISubcontractorLogistic
    {
        /// <summary>
        /// This is a plain int, not System.DayOfWeek, so its numbering comes from the engine and
        /// should not be cast without checking.
        /// </summary>
        [DispId(201)]
        int DayOfWeek { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; }
        [DispId(202)]
        DateTime Time { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        int WeekIndex { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
        [DispId(204)]
        ISubcontractorLogisticList ReverseSubcontractorLogisticList { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
