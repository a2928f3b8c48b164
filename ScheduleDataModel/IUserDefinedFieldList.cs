/*
 * Gives access to user-defined fields by position: a single COM call takes an integer index and
 * returns that entry as an IUserDefinedField interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("D1A49399-972F-4F37-8EB1-B7E2737ECB3E")]
    public interface IUserDefinedFieldList
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(201)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IUserDefinedField GetUserDefinedField([In] int index);
    }
}
