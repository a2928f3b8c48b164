/*
 * Gives a read-only record that pairs a single IProdResource with two integers, ProdResourceCount
 * and SetNo, all fetched from the engine on each read.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("3EB8BBDD-6FFD-4177-88A4-AA52514EFADD")]
    public interface IProdResourceUsage
    {
        [DispId(201)]
        IProdResource ProdResource { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(202)]
        int ProdResourceCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        int SetNo { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
    }
}
