/*
 * Declares the COM list that IJob.ConsumingJobList returns. Entries are added and removed with the
 * same eight arguments in the same order, and they are read back by index, up to
 * ConsumingJobCount, as IConsumingJob items.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("CD2EE63B-B6AE-4D82-A599-DC9208543785")]
    public interface IConsumingJobList
    {
        /// <summary>
        /// The machine codes (MachineCode, ConsumerMachineCode) and the operation codes
        /// (OperationCode, ConsumerOperationCode) are separate string arguments of the same BSTR
        /// type. Swapping them still compiles but sends different values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void AddConsumingJob([In] [MarshalAs(UnmanagedType.BStr)] string ConsumerProdOrderNumber, [In] DateTime StartDate, [In] DateTime EndDate, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConsumerMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConsumerOperationCode);
        /// <summary>
        /// There is no index argument: the entry is described by the same eight values
        /// AddConsumingJob takes, whereas GetConsumingJob reads by index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        void RemoveConsumingJob([In] [MarshalAs(UnmanagedType.BStr)] string ConsumerProdOrderNumber, [In] DateTime StartDate, [In] DateTime EndDate, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConsumerMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConsumerOperationCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IConsumingJob GetConsumingJob([In] int index);
        [DispId(204)]
        int ConsumingJobCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
    }
}
