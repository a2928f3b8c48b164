/*
 * Declares an indexed COM list of IPreRequirement items that also exposes an IJob through its Job
 * property. A caller holding only the list can therefore reach that job without a separate
 * reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("A13DAA65-E3CC-407E-86CC-B7D02017D52B")]
    public interface IPreRequirementList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IPreRequirement GetPreRequirement([In] int index);
        [DispId(202)]
        int PreRequirementCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        IJob Job { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
