/*
 * Gives read-only, indexed access to IProdResourcePair items, each fetched by position with
 * GetProdResourcePair after ProdResourcePairCount is read.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("A4EC784C-D542-4D90-8B24-4A86028D94EC")]
    public interface IProdResourcePairList
    {
        /// <summary>
        /// The index goes to the engine unchanged, and no range check is made on this side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IProdResourcePair GetProdResourcePair([In] int index);
        [DispId(202)]
        int ProdResourcePairCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
