/*
 * Declares a COM item that exposes a single read-only IDocument, as returned by
 * ICandidateDocumentList.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("025DD906-9226-4757-8858-68C7139EAB72")]
    public interface ICandidateDocument
    {
        [DispId(201)]
        IDocument Document { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
