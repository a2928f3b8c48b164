namespace BaseAlgorithm
{
    /// <summary>
    /// Sort criteria of the candidate operations, titled in Utility.prepareAlgorithmSortTypeEnumTitle.
    /// </summary>
    public enum TAlgorithmSortType
    {
        alEDD, alLDD, alMINSETUP, alMAXSETUP, alSPT, alLPT, alPRODORPRIASC, alPRODORPRIDESC, alScript,
        alREMOPASC, alREMOPDESC,
        alItemCode1ASC, alItemCode1DESC, alItemCode2ASC, alItemCode2DESC, alItemCode3ASC, alItemCode3DESC,
        alItemCode4ASC, alItemCode4DESC, alItemCode5ASC, alItemCode5DESC,
        alItemGroupCodeASC, alItemGroupCodeDESC, alItemProductGroupASC, alItemProductGroupDESC,
        alItemUserDefField1ASC, alItemUserDefField1DESC, alItemUserDefField2ASC, alItemUserDefField2DESC,
        alItemUserDefField3ASC, alItemUserDefField3DESC, alItemUserDefField4ASC, alItemUserDefField4DESC,
        alItemUserDefField5ASC, alItemUserDefField5DESC, alItemUserDefField6ASC, alItemUserDefField6DESC,
        alItemUserDefField7ASC, alItemUserDefField7DESC, alItemUserDefField8ASC, alItemUserDefField8DESC,
        alItemUserDefField9ASC, alItemUserDefField9DESC, alItemUserDefField10ASC, alItemUserDefField10DESC,
        alItemUserDefField11ASC, alItemUserDefField11DESC, alItemUserDefField12ASC, alItemUserDefField12DESC,
        alItemUserDefField13ASC, alItemUserDefField13DESC, alItemUserDefField14ASC, alItemUserDefField14DESC,
        alItemUserDefField15ASC, alItemUserDefField15DESC, alItemUserDefField16ASC, alItemUserDefField16DESC
    }

    /// <summary>
    /// Setup-time calculation policy, titled in Utility.prepareSetupTimePolicyTypeEnumTitle; H leaves
    /// setup times out.
    /// </summary>
    public enum ESetupTimePolicy
    {
        H, E, stpMin, stpMax, stpOnlyOwn, stpOnlyProductChange, stpOnlyProdResourceChange, stpOnlyOperationChange, sptOnlyScript
    }

    /// <summary>
    /// Production resource policy, titled in Utility.prepareProdResourcePolicyTypeEnumTitle; H leaves
    /// resources out.
    /// </summary>
    public enum EProdResourcePolicy
    {
        H, E, prpMachineProdResourcePairs, prpMergedPairs
    }

    /// <summary>
    /// Transfer lot policy, titled in Utility.prepareLotValuePolicyTypeEnumTitle.
    /// </summary>
    public enum ELotValuePolicy
    {
        lvDisable, lvEnable, lvAuto
    }

    /// <summary>
    /// Job splitting policy, titled in Utility.prepareJobSplittingPolicyTypeEnumTitle.
    /// </summary>
    public enum EJobSplittingPolicy
    {
        jsDisable, jsSplittingAuto, jsSplittingToAllAlternative
    }

    /// <summary>
    /// State of an operation that was started on the shop floor.
    /// </summary>
    public enum EProductionStates
    {
        Continued, Finished
    }

    /// <summary>
    /// Kind of candidate that covers a prerequisite: another job, an operation, a document or stock.
    /// </summary>
    public enum TCandidateType
    {
        ctJob, ctOperation, ctDocument, ctInventoryOnHand
    }
}
