/*
 * Declares the COM view of an on-hand stock quantity. Callers can read the free remainder, or the
 * amount reserved for an order identified by its order number and an integer control value. The
 * remainder is changed through a decrease call and an increase call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("A43E4900-4FB8-46F9-BFF1-CA5440554350")]
    public interface IInventoryOnhandInfo
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        double GetRemainingFreeInventoryOnhandInfoQuantity();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        double GetReservedInventoryOnhandQuantity([In] [MarshalAs(UnmanagedType.BStr)] string OrderNo, [In] int OrderControl);
        /// <summary>
        /// The decrease and increase calls take the same four arguments in the same order: a double
        /// quantity, the Reserved flag, the order number and the control value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        void DecreaseRemainingQuantitiy([In] double Quantity, [In] bool Reserved, [In] [MarshalAs(UnmanagedType.BStr)] string OrderNo, [In] int OrderControl);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        void IncreaseRemainingQuantitiy([In] double Quantity, [In] bool Reserved, [In] [MarshalAs(UnmanagedType.BStr)] string OrderNo, [In] int OrderControl);
    }
}
