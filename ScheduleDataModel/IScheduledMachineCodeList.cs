/*
 * Lists machine codes as plain strings rather than objects. ScheduledMachineCodeCount gives the
 * number, and GetScheduledMachineCode returns each code as a BSTR converted to a managed string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("9B9A7258-0DE2-4094-B1BB-6F074B16865C")]
    public interface IScheduledMachineCodeList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetScheduledMachineCode([In] int index);
        [DispId(202)]
        int ScheduledMachineCodeCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
