/*
 * Declares the managed view of a COM machine object in the scheduling model. It covers the
 * machine's code, timing, quantities and capacity settings, read-only links to related lists and
 * objects, and queries by time or by another machine's code. Every member is InternalCall with no
 * managed body, so each call passes through the runtime-callable wrapper into the COM
 * implementation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScheduleDataModel
{
    /// <summary>
    /// ComImport with no InterfaceType attribute makes the runtime treat this as a dual interface,
    /// so calls bind by vtable slot in declaration order. Adding, removing or reordering members
    /// shifts later slots and sends calls to the wrong COM method. The Guid must match the
    /// interface ID the COM object accepts, or casting to this interface fails.
    /// </summary>
    [ComImport, Guid("2F9869D6-824F-409C-A6FC-13B38926CABD")]
    public interface IMachine
    {
        /// <summary>
        /// Getter and setter share DispId 201 because IDispatch callers address a property by one
        /// ID with get or put flags. BStr marshalling passes the string as a COM BSTR in both
        /// directions.
        /// </summary>
        [DispId(201)]
        string Code { [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(201)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// A bare double whose unit comes from CycleTimeUnit; RunTime, ProductionQuantity and
        /// QuantityToNextOperation follow the same value-plus-unit pairing.
        /// </summary>
        [DispId(203)]
        double CycleTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(203)] [param: In] set; }
        [DispId(204)]
        TTimeUnit CycleTimeUnit { [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(204)] [param: In] set; }
        [DispId(205)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(205)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(207)]
        string GroupCode { [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(207)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(208)]
        int PriorityNumber { [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(208)] [param: In] set; }
        [DispId(209)]
        double ProductionQuantity { [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(209)] [param: In] set; }
        [DispId(210)]
        TQuantityUnit ProductionQuantityUnit { [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(210)] [param: In] set; }
        [DispId(211)]
        double RunTime { [MethodImpl(MethodImplOptions.InternalCall), DispId(211)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(211)] [param: In] set; }
        [DispId(212)]
        TTimeUnit RunTimeUnit { [MethodImpl(MethodImplOptions.InternalCall), DispId(212)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(212)] [param: In] set; }
        [DispId(213)]
        TMachineType Type { [MethodImpl(MethodImplOptions.InternalCall), DispId(213)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(213)] [param: In] set; }
        /// <summary>
        /// Get-only, and returned as a COM interface pointer wrapped for managed use;
        /// ProdResourceSetList, MachineInfo, WorkCenter and RobotProductSetList work the same way.
        /// </summary>
        [DispId(215)]
        IAvailableTimeList AvailableTimes { [MethodImpl(MethodImplOptions.InternalCall), DispId(215)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// The DateTime argument crosses as an OLE Automation DATE; this method,
        /// OperationBeforeTime and OperationOnTime each take one base time and return an
        /// IOperation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(220)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IOperation OperationAfterTime([In] DateTime BaseTime);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(221)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IOperation OperationBeforeTime([In] DateTime BaseTime);
        [DispId(222)]
        IProdResourceSetList ProdResourceSetList { [MethodImpl(MethodImplOptions.InternalCall), DispId(222)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(224)]
        double QuantityToNextOperation { [MethodImpl(MethodImplOptions.InternalCall), DispId(224)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(224)] [param: In] set; }
        [DispId(225)]
        TQuantityUnit QuantityToNextOperationUnit { [MethodImpl(MethodImplOptions.InternalCall), DispId(225)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(225)] [param: In] set; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(226)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IOperation OperationOnTime([In] DateTime BaseTime);
        /// <summary>
        /// Typed double, unlike the int MinProdResourceCount and MaxProdResourceCount, so
        /// fractional values pass through.
        /// </summary>
        [DispId(227)]
        double ProcessorCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(227)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(227)] [param: In] set; }
        [DispId(241)]
        IMachineInfo MachineInfo { [MethodImpl(MethodImplOptions.InternalCall), DispId(241)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(242)]
        IWorkCenter WorkCenter { [MethodImpl(MethodImplOptions.InternalCall), DispId(242)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall), DispId(244)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISubcontractorLogisticList GetDepatureSubcontractorLogisticList();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(245)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ISubcontractorLogisticList GetArrivalSubcontractorLogisticList();
        /// <summary>
        /// Bool members default to VARIANT_BOOL marshalling on COM interfaces, so true crosses as
        /// -1 and false as 0.
        /// </summary>
        [DispId(246)]
        bool InfinityCapacity { [MethodImpl(MethodImplOptions.InternalCall), DispId(246)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(246)] [param: In] set; }
        /// <summary>
        /// Get-only, like GroupingOptionOnBoilerType, so these boiler settings can be read but not
        /// set through this interface.
        /// </summary>
        [DispId(247)]
        bool WorkDifferentProductOnBoiler { [MethodImpl(MethodImplOptions.InternalCall), DispId(247)] get; }
        [DispId(248)]
        double MinOccupancyRate { [MethodImpl(MethodImplOptions.InternalCall), DispId(248)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(248)] [param: In] set; }
        [DispId(249)]
        int MinProdResourceCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(249)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(249)] [param: In] set; }
        [DispId(250)]
        int MaxProdResourceCount { [MethodImpl(MethodImplOptions.InternalCall), DispId(250)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(250)] [param: In] set; }
        /// <summary>
        /// A method, separate from the ProdResourceSetList property, that returns its own
        /// IProdResourceSetList built on the COM side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(251)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IProdResourceSetList ProdResourceSetListMergedWithOperation();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(252)]
        bool CheckOtomaticByProdResource([In] [MarshalAs(UnmanagedType.BStr)] string pProdResourceCode);
        [DispId(255)]
        TGroupingOptionOnBoilerType GroupingOptionOnBoilerType { [MethodImpl(MethodImplOptions.InternalCall), DispId(255)] get; }
        /// <summary>
        /// The move time and its unit come from two calls; pass the same next-machine code to both
        /// to read the number correctly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(256)]
        double GetMoveTimeForNextMachine([In] [MarshalAs(UnmanagedType.BStr)] string pNextMachineCode);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(257)]
        TTimeUnit GetMoveTimeUnitForNextMachine([In] [MarshalAs(UnmanagedType.BStr)] string pNextMachineCode);
        [DispId(258)]
        IRobotProductSetList RobotProductSetList { [MethodImpl(MethodImplOptions.InternalCall), DispId(258)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// pDate crosses as an OLE Automation DATE, and the result is a VARIANT_BOOL for that
        /// single moment.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(259)]
        bool IsOnBreakAt([In] DateTime pDate);
    }
}
