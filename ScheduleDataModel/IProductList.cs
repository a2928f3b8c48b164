/*
 * Gives read-only, indexed access to IProduct objects. ProductCount gives the size and GetProduct
 * returns the product at a position. IProdResourceProductPair.ProductList returns this type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("59729F0A-045A-4781-93A3-04099CC3D0B5")]
    public interface IProductList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IProduct GetProduct([In] int index);
        [DispId(202)]
        int ProductCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
