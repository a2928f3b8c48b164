/*
 * Presents a work center to managed code as four read-only COM properties: a BSTR code, a
 * flow-shop flag, a flow-shop start machine code that is an int rather than a string, and the
 * machine selection priority.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("3B57C6F7-E8BC-469C-A2E9-853F895A578D")]
    public interface IWorkCenter
    {
        [DispId(201)]
        string Code { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(202)]
        int FlowShopStartMachineCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        bool FlowShopWorkCenter { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
        [DispId(204)]
        TMachineSelectionPriority MachineSelectionPriority { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
    }
}
