/*
 * Declares the COM interface for a machine record holding a code, a DateTime purchasing date and a
 * double unit cost, each readable and writable.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// DispIds are scoped per interface, so 203 and 208 here are unrelated to the same numbers on
    /// IMachine.
    /// </summary>
    [ComImport, Guid("FC0F81E5-C860-4796-9A2D-7125E7A7C79B")]
    public interface IMachineInfo
    {
        [DispId(203)]
        string Code { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(208)]
        DateTime PurchasingDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] [param: In] set; }
        [DispId(210)]
        double UnitCost { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] [param: In] set; }

    }
}
