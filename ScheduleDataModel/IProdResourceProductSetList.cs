/*
 * Forms the top of the resource-product hierarchy exposed by IProductionResourceInfo: each set
 * fetched here leads to a pair list, and each pair leads to an IProductList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("327D592B-8236-4F7A-AC68-1001DCDF55D2")]
    public interface IProdResourceProductSetList
    {
        /// <summary>
        /// If the engine returns a failure HRESULT, the runtime throws it as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IProdResourceProductSet GetProdResourceProductSet([In] int index);
        [DispId(202)]
        int ProdResourceProductSetCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
