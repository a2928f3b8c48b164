/*
 * Declares the COM list behind IOperation.ConsumingOperationList. It has the same shape as
 * IConsumingJobList: entries are added and removed by eight values and read by index up to
 * ConsumingOperationCount.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("A9312371-26A0-4C62-9E66-3D4B17718BDA")]
    public interface IConsumingOperationList
    {
        /// <summary>
        /// The arguments come in the same order as in AddConsumingJob: order number, start and end
        /// dates, a double quantity, then the machine code pair and the operation code pair as
        /// BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void AddConsumingOperation([In] [MarshalAs(UnmanagedType.BStr)] string ConsumerProdOrderNumber, [In] DateTime StartDate, [In] DateTime EndDate, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConsumerMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConsumerOperationCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        void RemoveConsumingOperation([In] [MarshalAs(UnmanagedType.BStr)] string ConsumerProdOrderNumber, [In] DateTime StartDate, [In] DateTime EndDate, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConsumerMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConsumerOperationCode);
        /// <summary>
        /// Returns an IConsumingOperation, which declares no members, so nothing added here can be
        /// read back through the returned items.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IConsumingOperation GetConsumingOperation([In] int index);
        [DispId(204)]
        int ConsumingOperationCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
    }
}
