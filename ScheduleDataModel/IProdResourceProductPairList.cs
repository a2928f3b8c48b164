/*
 * Gives read-only, indexed access to IProdResourceProductPair entries. A caller reads
 * ProdResourceProductPairCount and then requests each entry by position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("F2B64AD4-D2E4-49FD-978D-F6985E34E7E3")]
    public interface IProdResourceProductPairList
    {
        /// <summary>
        /// The engine returns an interface pointer, which the runtime wraps for managed use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IProdResourceProductPair GetProdResourceProductPair([In] int index);
        [DispId(202)]
        int ProdResourceProductPairCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
