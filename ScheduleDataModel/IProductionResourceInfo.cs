/*
 * Describes one production resource: code, name, type, AvailableProductionResourceCount,
 * expiration, lifetime and maintenance settings, and group code. It is also the entry into the
 * resource-product hierarchy through ProdResourceProductSetList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("E0D0AA1F-7459-4AA3-9C9E-8F58A62F6C89")]
    public interface IProductionResourceInfo
    {
        [DispId(201)]
        string Code { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(202)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// The enum arrives as its underlying integer. An engine value with no matching member
        /// still converts without error, so switches over it need a default branch.
        /// </summary>
        [DispId(203)]
        TProdResourceType ProdResourceType { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
        [DispId(204)]
        int AvailableProductionResourceCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
        [DispId(205)]
        DateTime ExpirationDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] get; }
        /// <summary>
        /// HasLifetime and Maintainable are marshalled as VARIANT_BOOL by default.
        /// </summary>
        [DispId(206)]
        bool HasLifetime { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] get; }
        [DispId(207)]
        bool Maintainable { [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] get; }
        [DispId(208)]
        int MaxMaintenanceCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] get; }
        /// <summary>
        /// From here a caller walks set list, set, pair list, pair and product list to reach
        /// individual IProduct objects.
        /// </summary>
        [DispId(209)]
        IProdResourceProductSetList ProdResourceProductSetList { [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(210)]
        string GroupCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
