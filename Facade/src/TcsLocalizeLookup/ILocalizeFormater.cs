/*
 * Reshapes a found, non-empty localized value before the extension methods return it.
 */
namespace Facade.TcsLocalizeLookup
{
    public interface ILocalizeFormater
    {
        string FormatToString(string value);
    }
}
