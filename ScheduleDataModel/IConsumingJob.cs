/*
 * Declares a read-only COM record with a machine code, a start date and a quantity, read back
 * through IConsumingJobList.GetConsumingJob. AddConsumingJob takes more values than this record
 * exposes, so the consumer order number, the end date and the operation codes cannot be read back
 * through it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("477BD0C1-4BC0-474F-A2D8-8584E139E5D5")]
    public interface IConsumingJob
    {
        [DispId(201)]
        string MachineCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(202)]
        DateTime StartDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        double Quantitiy { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
    }
}
