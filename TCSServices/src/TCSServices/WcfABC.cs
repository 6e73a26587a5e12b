/*
 * Holds the three parts of a WCF endpoint: address, binding and contract name.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;


namespace TCSServices
{
    public class WcfABC
    {
        public EndpointAddress Address { get; set; }
        public Binding Binding { get; set; }
        public string Contract { get; set; }
    }
}
