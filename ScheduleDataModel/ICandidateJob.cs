/*
 * Declares a read-only COM pair of an IJob and a UsableQuantity double, handed out by
 * ICandidateJobList, which in turn comes from IPreRequirement.CandidateJobList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("48C509CA-33D2-4B10-8B55-3E4E6E64ADF9")]
    public interface ICandidateJob
    {
        [DispId(201)]
        IJob Job { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(202)]
        double UsableQuantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
