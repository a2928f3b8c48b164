/*
 * Declares a COM collection of machines that can be read by count and index or searched by code,
 * with each result returned as an IMachine.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("5F30F466-4F8A-4DE3-A045-9DF035021100")]
    public interface IMachineList
    {
        /// <summary>
        /// Get-only, because this interface offers no way to add or remove machines.
        /// </summary>
        [DispId(201)]
        int MachineCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IMachine GetMachine([In] int index);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IMachine GetMachineByCode([In] [MarshalAs(UnmanagedType.BStr)] string Code);
    }
}
