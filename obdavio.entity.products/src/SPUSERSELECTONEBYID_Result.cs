namespace obdavio.entity.products
{
    /// <summary>
    /// User row returned by SPUSERSELECTONEBYID: the columns of USER.
    /// </summary>
    public partial class SPUSERSELECTONEBYID_Result : USER
    {
    }
}
