/*
 * Holds one special parameter's string Value, returned as a BSTR and looked up through
 * ISpecialParameterList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("961FE4BA-767F-47F4-A2C4-F1722EDE95C8")]
    public interface ISpecialParameter
    {
        [DispId(201)]
        string Value { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
