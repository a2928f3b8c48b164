/*
 * Gives a read-only detail line of a robot product set: a ConfigCode string, a ProductionQuantity
 * double and a ProductValue string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("EC0652A6-97F9-4FE7-9335-ED36BD0739AA")]
    public interface IRobotProductSetDetail
    {
        [DispId(201)]
        string ConfigCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// The quantity is a double, so fractional amounts pass through without rounding.
        /// </summary>
        [DispId(202)]
        double ProductionQuantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        string ProductValue { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
