/*
 * Declares the read-only COM view of one available period: a start time, an end time and a Count
 * held as a double. All three values are read through getters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("71036715-9BB2-4092-8C7E-C0DC4D5DEF5B")]
    public interface IAvailableTime
    {
        [DispId(201)]
        double Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; }
        [DispId(202)]
        DateTime StartTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        DateTime EndTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
    }
}
