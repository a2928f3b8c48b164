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
}
