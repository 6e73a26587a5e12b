/*
 * Maps an XMLProduct element with ProductId, QTYSTATUS and CRSCOLORDESC string children to and
 * from XmlSerializer.
 */
using System.Xml;
using System.Xml.Serialization;
namespace OrderingSystem.Models
{
    [XmlRoot("XMLProduct")]
    public class XMLProduct
    {

        [XmlElement("ProductId")]
        public string ProductId { get; set; }


        [XmlElement("QTYSTATUS")]
        public string QtyStatus { get; set; }


        [XmlElement("CRSCOLORDESC")]
        public string CRSColorDesc { get; set; }
    }
    
}
