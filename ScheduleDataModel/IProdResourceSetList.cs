/*
 * Gives read-only, indexed access to IProdResourceSet objects, sized by ProdResourceSetCount and
 * read one element at a time with GetProdResourceSet.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("9FC52ABC-7D0E-4355-91F1-456151C652EE")]
    public interface IProdResourceSetList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IProdResourceSet GetProdResourceSet([In] int index);
        [DispId(202)]
        int ProdResourceSetCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
