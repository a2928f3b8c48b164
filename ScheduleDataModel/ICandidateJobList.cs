/*
 * Declares a read-only indexed COM list of ICandidateJob entries. Callers read CandidateJobCount
 * and fetch each entry by index through GetCandidateJob.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("17A81E37-EDCC-4584-9C98-27077D600C08")]
    public interface ICandidateJobList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ICandidateJob GetCandidateJob([In] int index);
        [DispId(202)]
        int CandidateJobCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
