/*
 * Describes one set of resource pairs: the pairs themselves plus the integers SetNo and
 * SetPriorityNumber, all read-only values supplied by the engine.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("390D7AEC-A71C-48BF-B30B-2705915AA0E7")]
    public interface IProdResourceSet
    {
        [DispId(201)]
        IProdResourcePairList ProdResourcePairList { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(202)]
        int SetNo { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        /// <summary>
        /// Only the integer comes back, and how priorities rank against each other is decided by
        /// the engine.
        /// </summary>
        [DispId(203)]
        int SetPriorityNumber { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
    }
}
