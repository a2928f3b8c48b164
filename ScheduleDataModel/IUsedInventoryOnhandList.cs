/*
 * Declares a COM-imported interface whose two calls take the same five arguments and reach the COM
 * object by DispId. Four arguments are BSTR codes for product, configuration, machine and
 * operation, and the fifth is a double quantity.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("98F4F6A1-BC66-4E38-8335-BA3F7F99CB15")]
    public interface IUsedInventoryOnhandList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void AddUsedInventoryOnhand([In] [MarshalAs(UnmanagedType.BStr)] string ProductCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConfigCode, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode);
        /// <summary>
        /// Takes the same arguments in the same order as the add call; only DispId 202 tells the
        /// two apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        void RemoveUsedInventoryOnhand([In] [MarshalAs(UnmanagedType.BStr)] string ProductCode, [In] [MarshalAs(UnmanagedType.BStr)] string ConfigCode, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode);
    }
}
