/*
 * Exposes one user-defined field through three read-only COM properties: its name and value, both
 * returned as BSTR strings, and a TUserDefinedValueType that comes with the value, which stays a
 * string whatever type it reports.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("1534BC70-4FC5-4E74-93B9-C4392FBBE1DF")]
    public interface IUserDefinedField
    {
        [DispId(201)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(202)]
        string Value { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(203)]
        TUserDefinedValueType ValueType { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
    }
}
