/*
 * Represents one robot product set: a GroupingOption enum and a detail list whose entries carry a
 * config code, a production quantity and a product value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("2B92B739-64BC-41B5-BCEE-FCF854444446")]
    public interface IRobotProductSet
    {
        [DispId(201)]
        TGroupingOptionOnRobotProductSet GroupingOption { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] get; }
        [DispId(202)]
        IRobotProductSetDetailList RobotProductSetDetailList { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
