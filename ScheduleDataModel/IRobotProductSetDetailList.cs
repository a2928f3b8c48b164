/*
 * Gives indexed access to IRobotProductSetDetail lines, read by position through
 * GetRobotProductSetDetail.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("03A64AAF-A4AB-40DD-8F4A-94030293E194")]
    public interface IRobotProductSetDetailList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IRobotProductSetDetail GetRobotProductSetDetail([In] int index);
        /// <summary>
        /// This property shares its name with the count on IRobotProductSetList, but it belongs to
        /// this interface's own dispatch and vtable slot.
        /// </summary>
        [DispId(202)]
        int RobotProductSetCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
