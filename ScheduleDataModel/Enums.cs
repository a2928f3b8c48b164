/*
 * Declares the enumerations used across the scheduling COM interfaces. None of the members has an
 * explicit value, so each takes its position from zero as its number, and that number is what
 * crosses the COM boundary. Reordering or inserting members therefore changes the meaning of every
 * stored or passed value. TScheduleInfoType and TFixedJobDelayReasonType appear directly as
 * property and parameter types in the interfaces of this namespace.
 */
namespace ScheduleDataModel
{
    public enum TValueType
    {
        vtCheckBox,
        vtComboBox,
        vtInteger,
        vtRadioButton
    }

    public enum TTimeUnit
    {
        tuSecond,
        tuMinute,
        tuHour
    }

    public enum TQuantityUnit
    {
        quQuantityUnit1,
        quQuantityUnit2,
        quQuantityUnit3
    }

    public enum TMachineType
    {
        mtSingleProcessor,
        mtMultipleProcessor,
        mtBoiler,
        mtOven,
        mtContinuousOven,
        mtAssemblyLine,
        mtManuelAssembly,
        mtRobot,
        mtSubcontractor
    }

    public enum TGroupingOptionOnBoilerType
    {
        goProductionTime,
        goProductGroup,
        goGroupCode,
        goCode1,
        goCode2,
        goCode3,
        goCode4,
        goCode5
    }

    public enum TGroupingOptionOnRobotProductSet
    {
        grpsProduct,
        grpsProductGroup,
        grpsGroupCode,
        grpsCode1,
        grpsCode2,
        grpsCode3,
        grpsCode4,
        grpsCode5
    }

    /// <summary>
    /// IOperation.AddFixedJobDelayedInfo receives these as numbers: frtAlgorithmic is 0,
    /// frtPreRequirement is 4 and frtSchedulingStartDate is 6.
    /// </summary>
    public enum TFixedJobDelayReasonType
    {
        frtAlgorithmic,
        frtCanNotProducibleTogether,
        frtMachineSchedulePlan,
        frtMachineShiftPlan,
        frtPreRequirement,
        frtProdResourcesAvailablity,
        frtSchedulingStartDate
    }

    public enum TJobSortCriteria
    {
        jscDeliveryDate,
        jscRuntime,
        jscWeightedRunTime
    }

    public enum TMachineSelectionPriority
    {
        mspPriorityDefOnMachine,
        mspCost,
        mspOldNew,
        mspShortLong
    }

    public enum TPreReqType
    {
        prtJob,
        prtOperation
    }

    public enum TProdOrderSourceType
    {
        prstManual,
        prstMRP
    }

    public enum TProdResourceType
    {
        prtEmployee,
        prtTool
    }

    public enum TRuleType
    {
        rtCanNotProducedTogether,
        rtCanNotProducedConsecutive
    }

    /// <summary>
    /// IJobScheduleInfo.ScheduleInfoType reads and writes these as 0 to 3, from sitSchedule to
    /// sitCalculate.
    /// </summary>
    public enum TScheduleInfoType
    {
        sitSchedule,
        sitSetupTime,
        sitScheduleInfo,
        sitCalculate
    }

    public enum TSetupTimeType
    {
        sttAttached,
        sttDetached
    }

    /// <summary>
    /// The values follow ESetupTimePolicy of the algorithms, which cast it to this type.
    /// </summary>
    public enum TSetuptimeCalculationPolicy
    {
        /// <summary>
        /// stcpNone is 0 and stcpOnlyScript is 8. The cast only keeps its meaning while both enums
        /// list their members in the same order, so add or move a member in both together.
        /// </summary>
        stcpNone,
        stcpSum,
        stcpMin,
        stcpMax,
        stcpOnlyOwn,
        stcpOnlyProductChange,
        stcpOnlyProdResourceChange,
        stcpOnlyOperationChange,
        stcpOnlyScript
    }

    public enum TUserDefinedValueType
    {
        uvtText,
        uvtNumeric
    }
}
