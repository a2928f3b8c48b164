/*
 * Follows the same shape as the candidate job list, but for operations. AddUsedCandidateOperation
 * and RemoveUsedCandidateOperation share an eight-argument signature. Entries are read back by
 * index as memberless IUsedCandidateOperation objects within UsedCandidateOperationCount.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("707477B8-891A-46E9-87C4-9DBFE077586A")]
    public interface IUsedCandidateOperationList
    {
        /// <summary>
        /// StartDate and EndDate are marshalled as OLE Automation DATE values. Nothing here checks
        /// that StartDate comes before EndDate or that Quantity is positive, so those checks belong
        /// to the caller or the engine.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        void AddUsedCandidateOperation([In] [MarshalAs(UnmanagedType.BStr)] string ProdOrderNumber, [In] DateTime StartDate, [In] DateTime EndDate, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string CandidateMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string CandidateOperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode);
        /// <summary>
        /// Undoing an add means calling remove with the same eight values, because there is no
        /// removal by index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(202)]
        void RemoveUsedCandidateOperation([In] [MarshalAs(UnmanagedType.BStr)] string ProdOrderNumber, [In] DateTime StartDate, [In] DateTime EndDate, [In] double Quantity, [In] [MarshalAs(UnmanagedType.BStr)] string CandidateMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string CandidateOperationCode, [In] [MarshalAs(UnmanagedType.BStr)] string OperationCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IUsedCandidateOperation GetUsedCandidateOperation([In] int index);
        [DispId(204)]
        int UsedCandidateOperationCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
    }
}
