/*
 * Declares a read-only indexed COM list of ICandidateDocument items. Callers read
 * CandidateDocumentCount and pass an index to GetCandidateDocument; nothing can be added or
 * removed here.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("CBDF00D8-BF0E-49B5-95EF-13B1BC8B512F")]
    public interface ICandidateDocumentList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ICandidateDocument GetCandidateDocument([In] int index);
        [DispId(202)]
        int CandidateDocumentCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
