/*
 * Declares a read-only indexed COM list. Items are fetched by index through GetFuzzyParameter,
 * bounded by FuzzyParameterCount, and each is returned as an IFuzzyParameter interface pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("8820C20B-E4D1-47DD-805F-894B772F266E")]
    public interface IFuzzyParameterList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IFuzzyParameter GetFuzzyParameter([In] int index);
        [DispId(202)]
        int FuzzyParameterCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
