/*
 * Declares a memberless interface, so a caller can obtain it but read nothing through it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    [ComImport, Guid("91479AE6-7A57-46A1-95F1-CFA9ECB4D7A3")]
    public interface IUsedCandidateDocument
    {
    }
}
