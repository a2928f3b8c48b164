/*
 * Records which candidate documents are in use. AddUsedCandidateDocument and
 * RemoveUsedCandidateDocument take the same six arguments. GetUsedCandidateDocument, with
 * UsedCandidateDocumentCount, returns entries as memberless IUsedCandidateDocument objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("7493DEB9-DEA3-4B21-B4C3-AA432091B5F2")]
    public interface IUsedCandidateDocumentList
    {
        /// <summary>
        /// The two string pairs are bound by position: DocumentType and DocNumber first, then
        /// MachineCode and OperationCode. Swapping them compiles without error.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void AddUsedCandidateDocument([In] [MarshalAs(UnmanagedType.BStr)] string DocumentType, [In] [MarshalAs(UnmanagedType.BStr)] string DocNumber, [In] int DocCont, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode);
        /// <summary>
        /// Removal identifies the entry by the same six values used for adding, not by index, so a
        /// caller must keep those values to undo an add.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        void RemoveUsedCandidateDocument([In] [MarshalAs(UnmanagedType.BStr)] string DocumentType, [In] [MarshalAs(UnmanagedType.BStr)] string DocNumber, [In] int DocCont, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IUsedCandidateDocument GetUsedCandidateDocument([In] int index);
        [DispId(204)]
        int UsedCandidateDocumentCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
    }
}
