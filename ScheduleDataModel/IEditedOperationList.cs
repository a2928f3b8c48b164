/*
 * Declares a read-only indexed COM list of IEditedOperation records, read through
 * EditedOperationCount and GetEditedOperation. It offers no way to add or remove entries.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("94A6AB77-DAA7-49B1-8AF1-1D892140A93D")]
    public interface IEditedOperationList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IEditedOperation GetEditedOperation([In] int index);
        [DispId(202)]
        int EditedOperationCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
    }
}
