/*
 * Gives read-only, indexed access to ISubcontractorLogistic entries, sized by
 * SubcontractorLogisticCount. It is also the type of each entry's
 * ReverseSubcontractorLogisticList, so the two interfaces can nest as deep as the engine's data
 * goes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("D79CDC61-B0B1-47C3-8665-E4F17A498A3C")]
    public interface ISubcontractorLogisticList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISubcontractorLogistic GetSubcontractorLogistic([In] int index);
        [DispId(202)]
        int SubcontractorLogisticCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
