namespace OBDAVIO.Functions
{
    /// <summary>
    /// ORDER.ADDITIONALORDERINFO values for which OrderFunctions offers the label print: the sums
    /// the ordering system stores for its shipped extras (OrderInfos: foam box 2, shoes 4).
    /// </summary>
    public enum SuspendOrder
    {
        Special = 2,
        MedicalNecessity = 4,
        Other = 6
    }
}
