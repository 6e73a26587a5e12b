/*
 * Builds a ServerConfiguration from a configuration-file section by XML-deserializing the
 * section's content. Unreadable content yields a default-constructed configuration instead of an
 * exception.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Web.Configuration;
using System.Configuration;

namespace Xceed.Chart.Server
{
  public class ChartWebFormsHandler : IConfigurationSectionHandler
  {
    public ChartWebFormsHandler()
    {
    }

    public object Create( object parent, object configContext, XmlNode section )
    {
      ServerConfiguration config;

      // deserialize config file xml section content at runtime
      try
      {
        // Only the section's first child node is read, so the serialized ServerConfiguration
        // element must come first inside the section element.
        XmlNodeReader nodeReader = new XmlNodeReader( section.FirstChild );
        XmlSerializer serializer = new XmlSerializer( typeof( ServerConfiguration ) );

        config = (ServerConfiguration)serializer.Deserialize( nodeReader );
      }
      catch( System.Exception )
      {
        // invalid config
        config = new ServerConfiguration();
      }

      // When deserialization throws for any reason, such as a missing child or malformed XML, this
      // holds a default ServerConfiguration.
      return config;
    }
  }
}
