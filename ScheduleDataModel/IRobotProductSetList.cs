/*
 * Gives read-only, indexed access to IRobotProductSet objects. RobotProductSetCount gives the
 * size, and each set's details are reached through RobotProductSetDetailList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("DB510F81-BFE8-4BAE-9C1B-724A0C6AAEC9")]
    public interface IRobotProductSetList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRobotProductSet GetRobotProductSet([In] int index);
        [DispId(202)]
        int RobotProductSetCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
