/*
 * Carries what a renderer needs to draw one chart: the response object that decides the output
 * format, the target size, the chart state as bytes, the virtual and physical temporary
 * directories, the subscribed events and a postback template. All values are fixed in the
 * constructor and exposed through read-only properties. SVGResponse.EmbedInHtmlRemote, for
 * example, reads ChartSize and PhysicalTempDirectory from it. The Serializable attribute allows
 * binary serialization.
 */
using System;
using System.Drawing;
using Xceed.Chart.GraphicsCore;

namespace Xceed.Chart.Server.Service
{
	[Serializable]
	public class ChartRenderRequest
	{
		public ChartRenderRequest(Response response, Size szChartSize, byte[] arrChartState, string sVirtualTempDirectory, string sPhysicalTempDirectory, ChartElement subscribedEvents, string sPostbackEventTemplate)
		{
			m_Response = response;
			m_szChartSize = szChartSize;
			m_arrChartState = arrChartState;
			m_sVirtualTempDirectory = sVirtualTempDirectory;
			m_sPhysicalTempDirectory = sPhysicalTempDirectory;
			m_SubscribedEvents = subscribedEvents;
			m_sPostbackEventTemplate = sPostbackEventTemplate;
		}

		public Size ChartSize
		{
			get{return m_szChartSize;}
		}
		public byte[] ChartState
		{
			get{return m_arrChartState;}
		}
		public Response Response
		{
			get{return m_Response;}
		}
		public string VirtualTempDirectory
		{
			get{return m_sVirtualTempDirectory;}
		}
		public string PhysicalTempDirectory
		{
			get{return m_sPhysicalTempDirectory;}
		}
		public ChartElement SubscribedEvents
		{
			get{return m_SubscribedEvents;}
		}
		public string PostbackEventTemplate
		{
			get{return m_sPostbackEventTemplate;}
		}
		
		protected Response			m_Response;
		protected Size				m_szChartSize;
		protected byte[]			m_arrChartState;
		protected string			m_sVirtualTempDirectory;
		protected string			m_sPhysicalTempDirectory;
		protected ChartElement		m_SubscribedEvents;
		protected string			m_sPostbackEventTemplate;
	}	
}
