/*
 * Exposes the engine's job collection over COM, so a caller reads the job count, fetches each job
 * by its index and can reorder the list by a sort criterion.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of the engine's jobs (production order items to schedule).
    /// </summary>
    [ComImport, Guid("A03E7535-AC10-4DC9-AA22-69C40166664A")]
    public interface IJobList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IJob GetJob([In] int index);
        /// <summary>
        /// Read together with GetJob to walk the jobs by index from zero up to one less than this
        /// count.
        /// </summary>
        [DispId(202)]
        int JobCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(203)]
        void Sort([In] TJobSortCriteria SortCriteria);
    }
}
