/*
 * Holds a read-only name and value pair of strings for one chosen schedule option, both marshalled
 * as BSTR.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("8BBE676C-8556-407E-A9AD-ED8F046664E8")]
    public interface IScheduleOptionValue
    {
        [DispId(201)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(202)]
        string Value { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
