/*
 * Gives a view of a production order: identifying strings, dates, a priority, an OrderControl
 * integer and a quantity. Clc_DeliveryDate is the only writable member, so it is the only place
 * where a caller can push a value back into the engine's order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("BE0EF578-3C3C-4664-AE4F-B09D81E1AA0C")]
    public interface IProductionOrder
    {
        [DispId(201)]
        string Number { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// DateTime crosses the COM boundary as an OLE Automation DATE, so values are limited to
        /// that type's range and precision.
        /// </summary>
        [DispId(202)]
        DateTime DeliveryDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        /// <summary>
        /// The getter and setter share DispId 203, the usual COM pattern for a read-write property.
        /// In the vtable the getter slot comes before the setter slot, matching their order here.
        /// </summary>
        [DispId(203)]
        DateTime Clc_DeliveryDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [param: In] set; }
        [DispId(204)]
        DateTime ReleaseDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
        [DispId(205)]
        int Priority { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] get; }
        [DispId(206)]
        string ItemCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(207)]
        string ConfigCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(208)]
        string OrderNo { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(209)]
        int OrderControl { [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] get; }
        [DispId(210)]
        double Quantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] get; }
    }
}
