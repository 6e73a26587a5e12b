namespace obdavio.entity.products
{
    /// <summary>
    /// User row returned by SPUSERSELECTALL: the columns of USER.
    /// </summary>
    public partial class SPUSERSELECTALL_Result : USER
    {
    }
}
