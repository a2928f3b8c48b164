/*
 * Declares a read-only indexed COM list of IOperation items, as returned by IJob.OperationList,
 * read through OperationCount and GetOperation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("A24F6C88-BF67-4251-ACF2-971C44A01B4A")]
    public interface IOperationList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IOperation GetOperation([In] int index);
        [DispId(202)]
        int OperationCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
