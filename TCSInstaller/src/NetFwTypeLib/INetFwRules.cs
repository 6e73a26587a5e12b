namespace NetFwTypeLib
{
    using System.Collections;
    using System.Runtime.InteropServices;

    // The firewall rule collection behind INetFwPolicy2.Rules; only enumerated (as INetFwRule).
    [ComImport, Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009"), TypeIdentifier]
    public interface INetFwRules : IEnumerable
    {
    }
}
