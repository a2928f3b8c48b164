/*
 * Tracks candidate jobs in use. The add and remove calls take an identical eight-argument
 * description of a job. Indexed reads return memberless IUsedCandidateJob objects, counted by
 * UsedCadidateJobCount.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("7BC5DA6A-F897-4328-A955-A0CFF864EFFF")]
    public interface IUsedCandidateJobList
    {
        /// <summary>
        /// The machine codes and operation codes come in adjacent pairs: CandidateMachineCode then
        /// MachineCode, and CandidateOperationCode then OperationCode. They are bound by position,
        /// so swapping a pair compiles and passes unnoticed.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void AddUsedCandidateJob([In] [MarshalAs(UnmanagedType.BStr)] string ProdOrderNumber, [In] DateTime StartDate, [In] DateTime EndDate, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string CandidateMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string CandidateOperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode);
        /// <summary>
        /// Removal takes the same eight values as adding, so a caller must keep them to undo an
        /// addition.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        void RemoveUsedCandidateJob([In] [MarshalAs(UnmanagedType.BStr)] string ProdOrderNumber, [In] DateTime StartDate, [In] DateTime EndDate, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string CandidateMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string CandidateOperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IUsedCandidateJob GetUsedCandidateJob([In] int index);
        [DispId(204)]
        int UsedCadidateJobCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
    }
}
