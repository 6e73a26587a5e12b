namespace GaitPlate
{
    /// <summary>
    /// Possible values for progress of the validation process
    /// </summary>
    public enum ImageGenerationResult
    {
        Undefined,
        Success,
        MelrorelDllError,
        OtherError,
        MissingLeftFootData,
        MissingRightFootData,
        MissingStaticData
    }
}
