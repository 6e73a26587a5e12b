/*
 * Account states with fixed values 0 to 3; Undefined, value 0, is the default of an unset field.
 */
namespace Data.Enum
{
    public enum AccountStatus
    {
        Undefined = 0,
        Enabled = 1,
        Disabled = 2,
        InactiveWithLock = 3
    }
}
