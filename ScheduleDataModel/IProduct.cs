/*
 * Gives a read-only view of a product record: nine string codes, two numerator and denominator
 * double pairs, on-hand inventory data and user-defined fields. Each property read is a separate
 * call into the engine, so values are not cached on the managed side. Members are bound by vtable
 * position in declaration order, so adding, removing or reordering any of them would send calls to
 * the wrong slot. The DispId values matter only to late-bound IDispatch callers. Strings come back
 * as BSTRs, which the marshaller converts to managed strings and frees.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of a product (item) of the engine.
    /// </summary>
    [ComImport, Guid("C2112E2C-C376-4E3D-9901-8553FA249164")]
    public interface IProduct
    {
        /// <summary>
        /// A null BSTR from the engine arrives as a null string, so callers should not assume that
        /// Code or the other string properties are non-null.
        /// </summary>
        [DispId(201)]
        string Code { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(202)]
        string ConfigCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(203)]
        string GroupCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(204)]
        string Code1 { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(205)]
        string Code2 { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(206)]
        string Code3 { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(207)]
        string Code4 { [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(208)]
        string Code5 { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(209)]
        string ProductionGroup { [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Nothing here checks these values. If a caller divides Numerator_1 by Denominator_1 and
        /// the denominator is zero, double arithmetic gives infinity or NaN rather than an
        /// exception.
        /// </summary>
        [DispId(210)]
        double Numerator_1 { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] get; }
        [DispId(211)]
        double Denominator_1 { [MethodImpl(MethodImplOptions.InternalCall), DispId(211)] get; }
        [DispId(212)]
        double Numerator_2 { [MethodImpl(MethodImplOptions.InternalCall), DispId(212)] get; }
        [DispId(213)]
        double Denominator_2 { [MethodImpl(MethodImplOptions.InternalCall), DispId(213)] get; }
        /// <summary>
        /// Nested engine objects come back as wrapped interface pointers, so a caller can chain
        /// from a product to its inventory and user-defined field data.
        /// </summary>
        [DispId(214)]
        IInventoryOnhandInfo InventoryOnhandInfo { [MethodImpl(MethodImplOptions.InternalCall), DispId(214)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(215)]
        IUserDefinedFieldList UserDefinedFields { [MethodImpl(MethodImplOptions.InternalCall), DispId(215)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
