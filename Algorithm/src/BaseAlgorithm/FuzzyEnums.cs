namespace BaseAlgorithm
{
    /// <summary>
    /// What a fuzzy score rates, as OperationProdResourceMachineInfo.CalculateFuzzyValues lists it.
    /// </summary>
    public enum TFuzzyValueFor
    {
        fvfLessThanPriority, fvfLessThanSetupTime, fvfGreaterThanTardiness, fvfLessThanForRemainingHours,
        fvfLessThanQueueOperatorTime, fvfEquallerThanMachineUnit, fvfLessThanTardiness
    }

    /// <summary>
    /// Whether a fuzzy score falls (fftLessThan) or rises (fftGreaterThan) with its input.
    /// </summary>
    public enum TFuzzyFunctionType
    {
        fftLessThan, fftGreaterThan
    }
}
