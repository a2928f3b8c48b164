/*
 * Declares the COM view of an operation. It holds identity and quantity values and links to the
 * job, neighbouring operations, a containing operation and the active product, along with
 * candidate machines, resource sets and schedule records. Schedule records come either all
 * together through ScheduleInfoList or for one machine code through
 * GetMachineBasedScheduleInfoList. Setup time parameters are created per machine and start time,
 * optionally with a resource. The rule checks return booleans, and delay info is added or cleared
 * through a method pair.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// COM import of an operation of a job.
    /// </summary>
    [ComImport, Guid("1120D68D-968E-4E2F-919A-C39400158E6A")]
    public interface IOperation
    {
        [DispId(201)]
        string Code { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(202)]
        int OperationNo { [MethodImpl(MethodImplOptions.InternalCall), DispId(202)] get; }
        [DispId(203)]
        int JobIndex { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; }
        [DispId(204)]
        double OperationQuantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; }
        /// <summary>
        /// DueDate and IsScheduled are the only settable properties; CompletionTime,
        /// SetupTimeAsSecond and the other timing values are read-only.
        /// </summary>
        [DispId(205)]
        DateTime DueDate { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [param: In] set; }
        [DispId(206)]
        bool IsScheduled { [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(206)] [param: In] set; }
        [DispId(207)]
        DateTime CompletionTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] get; }
        [DispId(208)]
        double SetupTimeAsSecond { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] get; }
        /// <summary>
        /// SubOperationOf, GetNextOperation and GetPrevOperation all return IOperation, so a caller
        /// can move between operations without going through IOperationList.
        /// </summary>
        [DispId(209)]
        IOperation SubOperationOf { [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(210)]
        IProduct ActiveProduct { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(211)]
        double UakUsableQuantityAsCandidate { [MethodImpl(MethodImplOptions.InternalCall), DispId(211)] get; }
        [DispId(212)]
        int RemainingUnScheduledOperationCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(212)] get; }
        [DispId(213)]
        IMachineList MachineList { [MethodImpl(MethodImplOptions.InternalCall), DispId(213)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(214)]
        IProdResourceSetList ProdResourceSetList { [MethodImpl(MethodImplOptions.InternalCall), DispId(214)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// ScheduleInfoList and GetMachineBasedScheduleInfoList return the same list type, so the
        /// same code can handle either result.
        /// </summary>
        [DispId(215)]
        IJobScheduleInfoList ScheduleInfoList { [MethodImpl(MethodImplOptions.InternalCall), DispId(215)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(216)]
        IConsumingOperationList ConsumingOperationList { [MethodImpl(MethodImplOptions.InternalCall), DispId(216)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(217)]
        IUsedCandidateOperationList UsedCandidateOperationList { [MethodImpl(MethodImplOptions.InternalCall), DispId(217)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(218)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IJob GetJob();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(219)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IOperation GetNextOperation();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(220)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IOperation GetPrevOperation();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(221)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IJobScheduleInfoList GetMachineBasedScheduleInfoList([In] [MarshalAs(UnmanagedType.BStr)] string MachineCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(222)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IScheduledMachineCodeList GetScheduledMachineCodeList();
        /// <summary>
        /// Both setup time factories take a machine code string and a start time; the second also
        /// takes a production resource code.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(223)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISetupTimeParams NewSetupTimeParams([In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] DateTime StartTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(224)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISetupTimeParams NewSetupTimeParamsWithProdResource([In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] DateTime StartTime, [In] [MarshalAs(UnmanagedType.BStr)] string ProdResourceCode);
        /// <summary>
        /// The machine arguments here are ints, while the other operation, product and config are
        /// strings. CanProducedConsecutive takes its machine code as a string, so callers need both
        /// forms of a machine.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(225)]
        bool CanProducedTogether([In] int MachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OtherOperationCode, [In] int OtherMachineCode, [In] [MarshalAs(UnmanagedType.BStr)] string OtherProductCode, [In] [MarshalAs(UnmanagedType.BStr)] string OtherConfigCode);
        /// <summary>
        /// The reason crosses COM as its position in TFixedJobDelayReasonType, for example
        /// frtPreRequirement as 4; the description is a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(226)]
        void AddFixedJobDelayedInfo([In] DateTime PlannedTime, [In] DateTime ScheduledTime, [In] TFixedJobDelayReasonType ReasonType, [In] [MarshalAs(UnmanagedType.BStr)] string Description);
        /// <summary>
        /// Takes no arguments, so it cannot pick out one of several infos added through
        /// AddFixedJobDelayedInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(227)]
        void RemoveFixedJobDelayedInfo();
        /// <summary>
        /// Takes a machine code string and a base time and returns only a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(228)]
        bool CanProducedConsecutive([In] [MarshalAs(UnmanagedType.BStr)] string MachineCode, [In] DateTime BaseDateTime);
    }
}
