namespace obdavio.entity.products
{
    /// <summary>
    /// User row returned by SPUSERSELECTONE: the columns of USER.
    /// </summary>
    public partial class SPUSERSELECTONE_Result : USER
    {
    }
}
