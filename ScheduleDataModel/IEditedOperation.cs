/*
 * Declares a read-only COM record that ties an IJob and an IOperation to a machine code, a new
 * start time and an IProdResourceUsageList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("9A9F0770-7501-4606-AE8C-1917FD20D62E")]
    public interface IEditedOperation
    {
        [DispId(201)]
        IJob Job { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(202)]
        IOperation Operation { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(203)]
        string MachineCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// NewStartTime is only read here; no member of this interface applies it to the operation
        /// or to its schedule records.
        /// </summary>
        [DispId(204)]
        DateTime NewStartTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
        [DispId(205)]
        IProdResourceUsageList ProdResourceUsageList { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
