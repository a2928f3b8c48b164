/*
 * Declares the COM view of a document: a number, an integer DocCont, a type, a delivery date and a
 * quantity, plus the parents' prerequisite list. Only DocumentQuantity has a setter, so it is the
 * one value a caller can change through this interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("39C6FCFE-D127-48AA-891D-601C27D3FD4D")]
    public interface IDocument
    {
        [DispId(201)]
        string DocNumber { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(202)]
        int DocCont { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        string DocumentType { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(204)]
        double DocumentQuantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] [param: In] set; }
        [DispId(205)]
        DateTime DeliveryDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] get; }
        /// <summary>
        /// This is the same IParentsPreRequirementList type that IJob exposes, so one routine can
        /// walk prerequisites starting from either a document or a job.
        /// </summary>
        [DispId(206)]
        IParentsPreRequirementList ParentsPreRequirementList { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
