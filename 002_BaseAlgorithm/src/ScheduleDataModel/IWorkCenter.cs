using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("3B57C6F7-E8BC-469C-A2E9-853F895A578D")]
    public interface IWorkCenter
    {
    }
}
