/*
 * Processor architectures GetPlatform can report, with Unknown for every other native value.
 */
namespace BelleRoEx.Classes
{
    public enum Platform
    {
        X86,
        X64,
        Unknown
    }
}
