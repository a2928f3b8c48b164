/*
 * Gives read-only, indexed access to a list of IProdResource objects held by the engine. A caller
 * reads ProdResourceCount and then fetches each element with GetProdResource.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("8627EA7B-EEBA-4C64-A787-A59681E0B5AB")]
    public interface IProdResourceList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IProdResource GetProdResource([In] int index);
        [DispId(202)]
        int ProdResourceCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
