using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of one point of a fuzzy scale: the score (Alpha) at a value.
    /// </summary>
    [ComImport, Guid("69FAC7CC-EE75-47EA-97BC-78585308D775")]
    public interface IFuzzyParameter
    {
        [DispId(201)]
        double Value { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; }
        [DispId(202)]
        double Alpha { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
