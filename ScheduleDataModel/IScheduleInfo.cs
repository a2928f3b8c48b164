/*
 * Exposes only ScheduleStartDate, read through the object that IScheduleData.ScheduleInfo returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("F2EBC60E-5293-4764-A67D-B4E153A93EE4")]
    public interface IScheduleInfo
    {
        [DispId(201)]
        DateTime ScheduleStartDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; }
    }
}
