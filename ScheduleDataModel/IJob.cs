/*
 * Declares the read-only COM view of a job. It links the job to its production order, product and
 * operations, to two kinds of prerequisite list, and to lists of consuming jobs, used candidate
 * jobs, used candidate documents and used on-hand stock. Every member is a getter, so anything
 * that changes does so through the returned lists, such as IConsumingJobList. Top returns another
 * IJob of the same interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of a job: one production order's item with its operations and prerequisites.
    /// </summary>
    [ComImport, Guid("C7A17DF1-6FCE-4615-83A6-B3278E5C6C2A")]
    public interface IJob
    {
        [DispId(201)]
        IProductionOrder ProductionOrder { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(202)]
        IProduct Product { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(203)]
        IOperationList OperationList { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// PreRequirementList and ParentsPreRequirementList have different types: the first also
        /// exposes an IJob through its Job property, while the second only counts and indexes
        /// IPreRequirement items.
        /// </summary>
        [DispId(204)]
        IPreRequirementList PreRequirementList { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(205)]
        IParentsPreRequirementList ParentsPreRequirementList { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// IsScheduled is read-only here, whereas IOperation.IsScheduled has a setter, so these
        /// interfaces write the flag per operation only.
        /// </summary>
        [DispId(206)]
        bool IsScheduled { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] get; }
        [DispId(207)]
        IConsumingJobList ConsumingJobList { [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The used-candidate lists (IUsedCandidateJobList, IUsedCandidateDocumentList,
        /// IUsedInventoryOnhandList) are types of their own, separate from the ICandidateJobList
        /// and ICandidateDocumentList that IPreRequirement offers.
        /// </summary>
        [DispId(208)]
        IUsedCandidateJobList UsedCandidateJobList { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(209)]
        IUsedCandidateDocumentList UsedCandidateDocumentList { [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(210)]
        IUsedInventoryOnhandList UsedInventoryOnhandList { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(211)]
        IJob Top { [MethodImpl(MethodImplOptions.InternalCall), DispId(211)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
