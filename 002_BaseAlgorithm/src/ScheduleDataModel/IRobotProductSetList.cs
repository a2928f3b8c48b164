using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("DB510F81-BFE8-4BAE-9C1B-724A0C6AAEC9")]
    public interface IRobotProductSetList
    {
    }
}
