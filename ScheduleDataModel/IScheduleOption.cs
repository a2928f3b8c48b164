using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of one option; its value list holds the choices of a combo box, or the chosen value when the algorithm runs.
    /// </summary>
    [ComImport, Guid("6DBCF8B0-E351-4407-A747-349BF7E7DAA9")]
    public interface IScheduleOption
    {
        [DispId(201)]
        IScheduleOptionValueList ScheduleOptionValueList { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(202)]
        TValueType ValueType { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
