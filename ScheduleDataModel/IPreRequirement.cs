/*
 * Declares the read-only COM view of a prerequisite: the required product, a per-unit quantity, a
 * cap on usable on-hand stock, and lists of candidate jobs and documents. Its PreRequirementList
 * returns further IPreRequirement items, so visiting every prerequisite means recursing through
 * that property.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("93E20891-DBA6-42A1-B684-AEC4314071FD")]
    public interface IPreRequirement
    {
        [DispId(201)]
        IProduct Product { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Both quantities are doubles without setters, so they cannot be changed through this
        /// interface.
        /// </summary>
        [DispId(202)]
        double UnitPreRequirementQuantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        double UsableMaxInventoryOnhandQuantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
        [DispId(204)]
        ICandidateJobList CandidateJobList { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(205)]
        ICandidateDocumentList CandidateDocList { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(206)]
        IPreRequirementList PreRequirementList { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
