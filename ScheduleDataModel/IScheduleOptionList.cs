/*
 * Options can be reached both by position and by name, so a caller can add entries with
 * AddScheduleOption and later look one up with the same Name string. NetVersiyonNoBuyukIkili takes
 * three integers and returns a bool computed by the engine.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of the engine's option list, which the algorithm fills with its options and later reads the chosen values from.
    /// </summary>
    [ComImport, Guid("312C5424-D85F-40D2-AEF9-E676959D47B5")]
    public interface IScheduleOptionList
    {
        /// <summary>
        /// DefaultValue is always a string, and ValueType is passed beside it as a separate enum.
        /// The caller must keep the string and its declared type consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void AddScheduleOption([In] [MarshalAs(UnmanagedType.BStr)] string Name, [In] [MarshalAs(UnmanagedType.BStr)] string Title, [In] [MarshalAs(UnmanagedType.BStr)] string DefaultValue, [In] TValueType ValueType);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IScheduleOption GetScheduleOption([In] int index);
        /// <summary>
        /// What comes back for a name that was never added depends on the engine. A null interface
        /// pointer would arrive as null, and a failure HRESULT would be thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IScheduleOption GetScheduleOptionByName([In] [MarshalAs(UnmanagedType.BStr)] string Name);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(204)]
        bool NetVersiyonNoBuyukIkili([In] int Major, [In] int Minor, [In] int Build);
        [DispId(205)]
        int ScheduleOptionCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] get; }
    }
}
