/*
 * Declares an empty COM interface, so items of this type expose no members through it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("B75CB5C5-0F83-48E8-9280-9DEE12271B33")]
    public interface IConsumingOperation
    {
    }
}
