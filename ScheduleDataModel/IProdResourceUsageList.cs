/*
 * Gives read-only, indexed access to IProdResourceUsage records. ProdResourceUsageCount gives the
 * size and GetProdResourceUsage returns the record at a position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("96ACD85D-3E47-4076-B6F0-40188C95371D")]
    public interface IProdResourceUsageList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IProdResourceUsage GetProdResourceUsage([In] int index);
        [DispId(202)]
        int ProdResourceUsageCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
