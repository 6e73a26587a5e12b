namespace GaitPlate.Model
{
    /// <summary>
    /// The possible states of GaitAnalyzer
    /// </summary>
    public enum GaitAnalyzerModeEnum
    {
        Undefined,
        ImportOldGs,
        Client,
        Server
    }
}
