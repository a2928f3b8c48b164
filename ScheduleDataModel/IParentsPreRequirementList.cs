/*
 * Declares a read-only indexed COM list of IPreRequirement items, returned by both IJob and
 * IDocument. Unlike IPreRequirementList, it has no Job property.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("0CBA0AA6-3452-4565-B1CC-EEDD3AFEDDC5")]
    public interface IParentsPreRequirementList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IPreRequirement GetParentsPreRequirement([In] int index);
        [DispId(202)]
        int ParentsPreRequirementCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
