/*
 * Holds web chart settings (general settings, a default response and an ordered list of
 * browser-to-response pairs) and persists them as a custom section inside an XML configuration
 * file. Saving merges into any existing file: it makes sure a configuration root exists and
 * registers the section name and handler type under configSections. It then serializes this object
 * with XmlSerializer into the section element. Loading reverses that and reads the serialized
 * object from the section's first child. GetBrowserSensitiveResponse then picks the response for a
 * given browser from the list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Xml;
using System.Xml.Serialization;
using Xceed.Chart.Utilities;

namespace Xceed.Chart.Server
{
	[Serializable]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class ServerConfiguration
	{
		/// <summary>
		/// Element name of the section and the name attribute written under configSections; saving
		/// and loading both depend on it.
		/// </summary>
		internal const string c_sNServerConfiguration = "XceedChartWebForms";

		public ServerConfiguration()
		{
			m_GeneralSettings = new GeneralSettings();
			// A new configuration answers every browser with an image response, since the pair
			// list starts empty.
			m_DefaultResponse = new ImageResponse();
			m_Responses = new System.Collections.ArrayList();
		}

		public GeneralSettings GeneralSettings
		{
			get{return m_GeneralSettings;}
			set{m_GeneralSettings = value;}
		}
     
		public Response DefaultResponse
		{
			get{return m_DefaultResponse;}
			set{m_DefaultResponse = value;}
		}

		/// <summary>
		/// Tells XmlSerializer that the untyped list holds BrowserResponsePair items, each written
		/// as its own element.
		/// </summary>
		[System.Xml.Serialization.XmlElement(Type = typeof(BrowserResponsePair))]
		public System.Collections.ArrayList Responses
		{
			get{return m_Responses;}
			set{m_Responses = value;}
		}

		public static void SaveToFile(string sFile, ServerConfiguration serverConfiguration)
		{
			//must be able to handle an existing configuration file

			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			// A null resolver keeps the load from fetching external DTDs or entities.
			document.XmlResolver = null;

			try
			{
				// Only a missing file is tolerated; any other load error, such as malformed XML,
				// escapes before anything is saved.
				document.Load(sFile);
			}
			catch(System.IO.FileNotFoundException)
			{
				//if the file is not found, we will create a new one below
			}

			System.Xml.XmlNode configurationSection = document.SelectSingleNode("configuration");

			if(configurationSection == null)
			{
				configurationSection = document.CreateElement("configuration");
				document.AppendChild(configurationSection);
			}

			// Must run before the section element is placed, because the returned configSections
			// node is the anchor it is inserted after; the configuration format expects
			// configSections as the first child.
			XmlNode configSections = ServerConfiguration.RegisterInConfigSections(document, configurationSection);

			System.Xml.XmlNode configurationNode = configurationSection.SelectSingleNode(ServerConfiguration.c_sNServerConfiguration);

			if(configurationNode == null)
			{
				configurationNode = document.CreateElement(ServerConfiguration.c_sNServerConfiguration);
				configurationSection.InsertAfter(configurationNode, configSections);
			}

			XmlSerializer serializer = new XmlSerializer(typeof(ServerConfiguration));
			XmlNodeWriter writer = new XmlNodeWriter((XmlElement)configurationNode, true);
			// The serializer writes the object's element inside the section node, where
			// LoadFromFile reads it back as that node's first child.
			serializer.Serialize(writer, serverConfiguration);

			//if all went well, save the document
			document.Save(sFile);
		}

		public static ServerConfiguration LoadFromFile(string sFile)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			
			// A missing or malformed file throws here; only the deserialization step below falls
			// back to defaults.
			document.Load(sFile);

			XmlNode configurationSection = document.SelectSingleNode("configuration");

			if(configurationSection == null)
			{
				throw new Exception("Missing \"configuration\" section");
			}
			
			configurationSection = configurationSection.SelectSingleNode(ServerConfiguration.c_sNServerConfiguration);
			
			if(configurationSection == null)
			{
				throw new Exception("Missing \"XceedChartWebForms\" section");
			}

			ServerConfiguration serverConfiguration = null;

			// Any exception from reading or deserializing inside this block is swallowed, so a
			// damaged section silently becomes a default configuration.
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(ServerConfiguration));
				XmlNodeReader reader = new XmlNodeReader(configurationSection.FirstChild);
				serverConfiguration = (ServerConfiguration)serializer.Deserialize(reader);
			}
			catch(Exception)
			{
				//creates configuration object if file is corrupted
				serverConfiguration = new ServerConfiguration();
			}

			return serverConfiguration;
		}

     
		/// Creates a new ServerConfiguration object that is a copy of current instance. 
		/// IN  - no parameter
		/// OUT - Hard copy reference of current server configuration
		public Object Clone() 
		{
			ReflectorReplicator replicator = new ReflectorReplicator();
			return replicator.Replicate(this);
		}

		/// <summary>
		/// Finds or creates the entry under configSections and rewrites its name and type
		/// attributes either way, so an existing entry with another type is overwritten. It returns
		/// the configSections node for the caller to use as the insertion anchor.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		private static System.Xml.XmlNode RegisterInConfigSections(System.Xml.XmlDocument document, System.Xml.XmlNode configurationSection)
		{
			System.Xml.XmlNode currentSection = null;
			System.Xml.XmlNode configSections = configurationSection.SelectSingleNode("configSections");

			if(configSections == null)
			{
				configSections = document.CreateElement("configSections");
				// Inserted as the very first child of configuration, ahead of any existing
				// elements.
				configurationSection.InsertBefore(configSections, configurationSection.FirstChild);
			}

			// look for existing config section
			foreach(System.Xml.XmlNode section in configSections)
			{
				// Nodes without attributes, such as comments or text, and entries lacking a name
				// are skipped.
				if(section.Attributes != null && section.Attributes.GetNamedItem("name") != null)
				{
					if(section.Attributes["name"].Value.ToString() == ServerConfiguration.c_sNServerConfiguration)
					{
						currentSection = section;
						break;
					}
				}
			}

			if(currentSection == null)
			{
				// file doesn't exist yet, so we create an element for it
				currentSection = document.CreateElement("section");
				configSections.AppendChild(currentSection);
			}

			// set new or existing node's values
			XmlSupport.SetStringAttribute("name", ServerConfiguration.c_sNServerConfiguration, currentSection.Attributes, document);
			XmlSupport.SetStringAttribute("type", "Xceed.Chart.Server.XceedChartWebFormsHandler, Xceed.Chart.Server", currentSection.Attributes, document);

			// return a reference to it
			return configSections;
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void ConfigureServerDependendProperties(HttpServerUtility server)
		{
			m_GeneralSettings.ConfigureServerDependendProperties(server);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public Response GetBrowserSensitiveResponse(HttpBrowserCapabilities BrowserCaps)
		{
			// Pairs are tried in list order and the first match wins, so specific browser rules
			// must precede general ones; with no match or an empty list, the default response is
			// used.
			foreach(BrowserResponsePair pair in m_Responses)
			{

				if(pair.Browser.MatchRequiredBrowserCapabilities(BrowserCaps))
				{
					return pair.Response;
				}
			}

			return m_DefaultResponse;
		}

		protected GeneralSettings m_GeneralSettings;
		protected Response m_DefaultResponse;                                                   
		protected System.Collections.ArrayList m_Responses;
	}
}
