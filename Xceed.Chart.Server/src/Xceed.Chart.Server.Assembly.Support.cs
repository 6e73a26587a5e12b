/*
 * Contains server-side support types for the chart web control. Licenser holds the license state
 * for the whole process and decides when a license object must be created. Browser is an
 * XML-attributed rule that tests a request's browser name against two regular expressions and a
 * version window. ChartServerControlState saves and reloads a control's chart content as six
 * serialized objects in a fixed order. ThrowException wraps the construction of three framework
 * exceptions, and _XceedVersionInfo holds version constants.
 */
namespace Xceed.Chart.Server
{
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xceed.Chart.Core;
using Xceed.Chart.GraphicsCore;
using Xceed.Chart.Standard;
using Xceed.Utils.Licensing;
using Xceed.Utils.Exceptions;

/// <summary>
/// All members are static, so the license, the key and the unlock flag are shared by every control
/// in the process.
/// </summary>
public static class Licenser
{
  public static string LicenseKey
  {
    set
    {
      if ( value == null )
      {
        throw new ArgumentNullException("LicenseKey");
      }

      // A key cannot replace a license that was already read from the registry; setting it then
      // throws a LicenseException.
      if ( ( _license != null ) && _license.IsFromRegistry )
      {
        ThrowException.ThrowLicenseException( null, null, "Xceed.Chart.Server.Licenser.LicenseKey must be set to a valid license key before InitializeComponent is called.  Please refer to the Licensing topic in the documentation for specific instructions on how to avoid this exception." );
      }

      // The license is created before the key is stored, so if CreateLicense throws, the previous
      // key and license stay in place.
      _license    = ChartLicense.CreateLicense( value, typeof( Licenser ) );
      _licenseKey = value;
    }

    get
    {
      return _licenseKey;
    }
  }

  [ StrongNameIdentityPermissionAttribute( SecurityAction.LinkDemand, PublicKey = @"002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2" ),
    StrongNameIdentityPermissionAttribute( SecurityAction.InheritanceDemand, PublicKey = @"002400000480000094000000060200000024000052534131000400000100010071E9D3E8FB4B521B04EA8F76D94C5FE657793FF51E88DD9DD1AD6D056525454770A74B63478A1B63ED2AD979E65BEE25DE44BA686242CE430F0C7DF1475C18BEB5467555F740961A969E5E411CA4567C73B471F32815041356C9A106309D46EF9F232CB4BB0B0746475B5DB8CE1D4FCF17D99A80A0F7205DFD03D43B109583C2" ),
    EditorBrowsable( EditorBrowsableState.Never ),
    Browsable( false )]
  public static void Unlock()
  {
    // After this call both VerifyLicense overloads return at once for the rest of the process;
    // ChartServerDesigner calls it from its constructor.
    m_fullyUnlock = true;
  }

  internal static void VerifyLicense()
  {
    if( m_fullyUnlock )
      return;
      
    // A license is created only when none exists yet and the code is not running in design mode;
    // it is built from an empty key, so one set through LicenseKey earlier is kept.
    if( ( _license == null ) && ( System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime ) )
    {
      _license = ChartLicense.CreateLicense( string.Empty, typeof( Licenser ) );
    }
  }

  internal static void VerifyLicense( FeatureID featureId )
  {
    if( m_fullyUnlock )
      return;
    
    // The feature ID is not consulted; the check is the same as the general one.
    VerifyLicense();
  }

  internal static XceedLicense License
  {
    get
    {
      return _license;
    }
  }

  static bool           m_fullyUnlock = false;
  static XceedLicense   _license = (XceedLicense)null;
  static string         _licenseKey = String.Empty;
}

public class Browser
{
  public Browser()
  {
    m_sMatchExpression    = s_sDefaultMatchExpression;
    m_sNoMatchExpression  = s_sDefaultNoMatchExpression;  

    // With these defaults the rule accepts any browser whose name contains MSIE, at any version
    // from 0.0 upward.
    m_bMatchIfBiggerVersion = true;
    m_nFromMajorVersion     = 0;
    m_fFromMinorVersion     = 0f;
    
    m_nToMajorVersion       = 0;
    m_fToMinorVersion       = 0f;
  }

	[XmlAttribute] 
	public string MatchExpression
	{
		get    
		{
      return m_sMatchExpression;
    }
		set    
		{
      m_sMatchExpression = value; 
    }
	}
  
	[XmlAttribute] 
	public string NoMatchExpression
	{
		get    
		{
      return m_sNoMatchExpression;
    }
		set    
		{
      m_sNoMatchExpression = value; 
    }
	}

	[XmlAttribute] 
	public int FromMajorVersion
	{
		get    
		{
     return m_nFromMajorVersion;
    }
		set    
		{
      m_nFromMajorVersion = value; 
    }
	}
  
	[XmlAttribute] 
	public double FromMinorVersion
	{
		get    
		{
     return m_fFromMinorVersion;
    }
		set    
		{
      m_fFromMinorVersion = value; 
    }
	}
  
	[XmlAttribute] 
	public int ToMajorVersion
	{
    get    
		{
     return m_nToMajorVersion;
    }
		set    
		{
      m_nToMajorVersion = value; 
    }
	}
  
	[XmlAttribute] 
	public double ToMinorVersion
	{
		get    
		{
     return m_fToMinorVersion;
    }
		set    
		{
      m_fToMinorVersion = value; 
    }
  }
  
  [XmlAttribute]
  public bool MatchIfBiggerVersion
  {
    get
    {
      return m_bMatchIfBiggerVersion;
    }
    set
    {
    	m_bMatchIfBiggerVersion = value;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public string GetBrowserDescription()
  {      
    System.Text.StringBuilder   Builder = new System.Text.StringBuilder();

    Builder.Append(MatchExpression);
    // With MSIE rules, From 5 / 0.5 and MatchIfBiggerVersion true, this yields ".*MSIE.* from [5,
    // 0.5]  and above".
    Builder.AppendFormat(" from [{0}, {1}] ", m_nFromMajorVersion, m_fFromMinorVersion);

    if (m_bMatchIfBiggerVersion)
    {
      Builder.AppendFormat(" and above");
    }
    else
    {
      Builder.AppendFormat(" to [{0}, {1}]", m_nToMajorVersion, m_fToMinorVersion);
    }

    return Builder.ToString();
  }
  
  [EditorBrowsable(EditorBrowsableState.Never)]    
  public virtual bool MatchRequiredBrowserCapabilities(HttpBrowserCapabilities BrowserCaps)
  {
    // Check Expression
    if (m_sMatchExpression.Length > 0)
    {
      Regex r = new Regex(m_sMatchExpression);
      if (!r.Match(BrowserCaps.Browser).Success)
        return false;
    }

    // Check No Match Expression
    if (m_sNoMatchExpression.Length > 0)
    {
      Regex r = new Regex(m_sNoMatchExpression);
      if (r.Match(BrowserCaps.Browser).Success)
        return false;
    }

    // The lower bound is inclusive: with From 5 / 0.0, browser 5.0 gives VerCheck 0 and passes,
    // while 4.5 gives 1 and is rejected.
    if (VerCheck(m_nFromMajorVersion, m_fFromMinorVersion, BrowserCaps.MajorVersion, BrowserCaps.MinorVersion) > 0)
      return false;

    if (m_bMatchIfBiggerVersion) // For all version from after the first
    {
      return true;
    }
    else
    {
      // The upper bound is exclusive: with To 7 / 0.0, browser 6.5 gives VerCheck(7,0,6,0.5) = 1
      // and matches, but 7.0 gives 0 and falls through to false.
      if (VerCheck(m_nToMajorVersion, m_fToMinorVersion, BrowserCaps.MajorVersion, BrowserCaps.MinorVersion) > 0)
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Compares majors first and minors only when the majors are equal; it returns 1 when the first
  /// version is higher, -1 when it is lower and 0 when they are equal, so (6, 0.9) against (7, 0.0)
  /// gives -1.
  /// </summary>
  protected int VerCheck(int nMajor, double fMinor, int nMajor2, double fMinor2)
  {
    if (nMajor == nMajor2)
    {
      if (fMinor == fMinor2)
        return 0;
      else if (fMinor > fMinor2)
        return 1;
      else
        return -1;
    }
    else if (nMajor > nMajor2)
      return 1;

    return -1;
  }

  protected string m_sMatchExpression;
  protected string m_sNoMatchExpression;
  protected int    m_nFromMajorVersion;
  protected double m_fFromMinorVersion;
  protected int    m_nToMajorVersion;
  protected double m_fToMinorVersion;
  protected bool   m_bMatchIfBiggerVersion;  


  protected static string s_sDefaultMatchExpression = ".*MSIE.*";
  protected static string s_sDefaultNoMatchExpression = "";
}

/// <summary>
/// Saves and reloads the content of the ChartControlBase that belongs to the ChartServerControl
/// passed to the constructor.
/// </summary>
[Serializable, ClassInterface(ClassInterfaceType.AutoDual)]
public class ChartServerControlState : ChartControlStateBase
{
  internal ChartControlBase m_BaseControl;

  public ChartServerControlState(ChartServerControl control)
  {
    m_BaseControl = control.m_Chart;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public override void OnLoadFromStream(IFormatter formatter, Stream stream)
  {
    // The six objects must be read in the same order OnSaveToStream writes them; reordering either
    // method breaks round trips of saved state.
    m_BaseControl.Charts      = (ChartCollection)formatter.Deserialize(stream);
    m_BaseControl.Legends     = (LegendCollection)formatter.Deserialize(stream);
    m_BaseControl.Labels      = (ChartLabelCollection)formatter.Deserialize(stream);
    m_BaseControl.Watermarks  = (WatermarkCollection)formatter.Deserialize(stream);
    m_BaseControl.Background  = (Background)formatter.Deserialize(stream);
    m_BaseControl.Settings    = (Settings)formatter.Deserialize(stream);    
  }

  [EditorBrowsable(EditorBrowsableState.Never)]  
  public override void OnSaveToStream(IFormatter formatter, Stream stream)
  {
    formatter.Serialize(stream, m_BaseControl.Charts);
    formatter.Serialize(stream, m_BaseControl.Legends);
    formatter.Serialize(stream, m_BaseControl.Labels);
    formatter.Serialize(stream, m_BaseControl.Watermarks);
    formatter.Serialize(stream, m_BaseControl.Background);
    formatter.Serialize(stream, m_BaseControl.Settings);
  }
}
}//namespace Xceed.Chart.Server

namespace Xceed.Utils.Exceptions
{
  using System;
  using System.Windows.Forms;
  
  /// <summary>
  /// The private constructor keeps this class from being instantiated; each method always throws
  /// the exception it names.
  /// </summary>
  class ThrowException
  {
    private ThrowException()
    { 
    }
    
    public static void ThrowArgumentException( string message, string paramName, Exception innerExcept )
    {
      throw new System.ArgumentException( message, paramName, innerExcept );
    }

    public static void ThrowArgumentOutOfRangeException( string paramName, object value, string message )
    {
      throw new System.ArgumentOutOfRangeException( paramName, value, message );
    }

    public static void ThrowLicenseException( Type type, object instance, string message )
    {
      throw new System.ComponentModel.LicenseException( type, instance, message );
    }
  }
}

/// <summary>
/// Holds the assembly's base and full version strings as compile-time constants.
/// </summary>
internal class _XceedVersionInfo
{
  public const string BaseVersion = "4.3";
  public const string Version = "4.3.10522.00000";
}
