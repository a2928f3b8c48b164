/*
 * Exposes the products linked to one resource entry through a single read-only ProductList, which
 * a caller walks with IProductList's count and getter.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("0F88F3B4-CD75-4B25-AD10-B06DA8C2D2DF")]
    public interface IProdResourceProductPair
    {
        [DispId(201)]
        IProductList ProductList { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
