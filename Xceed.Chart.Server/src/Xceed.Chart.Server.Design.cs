/*
 * Provides design-time support for ChartServerControl. ChartServerDesigner adds editor verbs to
 * the control. After an edit it copies the control's serialized state into the control's
 * StringHolderCollection and raises a change on that collection, so the designer persists the
 * collection. For the design surface it renders the chart to a temporary bitmap file and keeps
 * only the latest such file. ChartEventBinder is a reflection Binder that picks the first
 * candidate member whose parameters the arguments can be converted to. StringHolder and
 * StringHolderCount are small holders for one string and one count.
 */
namespace Xceed.Chart.Server
{
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Xceed.Chart.Core;
using Xceed.Chart.GraphicsCore;
using WinForms = System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Holds one string; the parameterless constructor leaves Data null.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public class StringHolder
{
  [EditorBrowsable(EditorBrowsableState.Never)]        
  public StringHolder()
  {
  }
  
  [EditorBrowsable(EditorBrowsableState.Never)]        
  public StringHolder(string sData)
  {
    m_sData = sData;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]      
  public string Data
  {
    get
    {
      return m_sData;
    }
    
    set
    {
      m_sData = value;
    }
  }
  
  private string m_sData;
}

/// <summary>
/// Calling Licenser.Unlock here turns off license checks for the whole process as soon as any
/// designer instance is created.
/// </summary>
public class ChartServerDesigner : ControlDesigner, IDisposable
{
  public ChartServerDesigner()
  {
    Xceed.Chart.Server.Licenser.Unlock();
  }

  /// <summary>
  /// The finalizer and Dispose do the same cleanup, so temporary preview images are removed
  /// whichever runs.
  /// </summary>
  ~ChartServerDesigner()
  {
    DisposeRenderSurface();
    
    DeleteLastFiles();
  }

  public new void Dispose() 
  {
    DisposeRenderSurface();

    DeleteLastFiles();

    base.Dispose();
  }

  public override void Initialize(IComponent component)
  {
    base.Initialize(component);

    IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
  }

  protected void DisposeRenderSurface()
  {
    // Component can be null before Initialize, so both it and its scene are checked before the
    // scene is disposed.
    ChartServerControl Control = (ChartServerControl)Component;

    if (Control != null && Control.ChartControlScene != null)
    {
      Control.ChartControlScene.Dispose();
    }
  }

  /// <summary>
  /// Pushes the control's current state into its StringHolderCollection and reports a change on
  /// that collection, so edits made outside the property grid still get persisted.
  /// </summary>
  protected void  InternalOnComponentChanged()
  {
    PropertyDescriptorCollection pdCollection = TypeDescriptor.GetProperties(Component);
    PropertyDescriptor CollectionDescriptor = pdCollection.Find("StringHolderCollection", false);
    StringHolderCollection StrCollection = ((ChartServerControl)Component).StringHolderCollection;

    MemoryStream tempMemoryStream = new MemoryStream();
    ((ChartServerControl)Component).State.SaveToStream(tempMemoryStream);            
    // SaveToStream leaves the position at the end, so the stream is rewound before the collection
    // reads it back.
    tempMemoryStream.Seek(0, SeekOrigin.Begin);
    StrCollection.LoadFromStream(tempMemoryStream);
    tempMemoryStream.Close();          

    StringHolderCollection StrCollectionNew = ((ChartServerControl)Component).StringHolderCollection;
    // The old value is passed as null and the new value is the control's StringHolderCollection,
    // described by the "StringHolderCollection" property descriptor.
    ComponentChangedEventArgs e = new ComponentChangedEventArgs(Component, CollectionDescriptor, null, StrCollectionNew);
    OnComponentChanged(this, e);
  }
    
  protected void DeleteLastFiles()
  {
    // Entries are removed only after a successful delete, so the index is stepped back to avoid
    // skipping the next entry; for example, with files A and B, deleting A removes index 0 and i
    // returns to 0 for B.
    for (int i = 0; i < m_arrLastFiles.Count; i++)
    {
      string sFile = (string)m_arrLastFiles[i];
      
      if (sFile != null)
      {
        try
        {
          File.Delete(sFile);
          FileInfo info = new FileInfo(sFile);

          m_arrLastFiles.RemoveAt(i--);
        }
        catch (IOException) 
        {
        }
      }
    }
  }

  /// <summary>
  /// A new collection with four verbs is built each time the property is read.
  /// </summary>
  public override DesignerVerbCollection Verbs
  {
    get
    {
      DesignerVerb newVerb;
      EventHandler newClickEvent;

      DesignerVerbCollection RetColl = new DesignerVerbCollection();   
      newClickEvent = new EventHandler(OnShowChartEditor);
      newVerb = new DesignerVerb("Chart Editor...", newClickEvent);
      RetColl.Add(newVerb);

      newClickEvent = new EventHandler(OnClearVerb);
      newVerb = new DesignerVerb("Clear Chart Control", newClickEvent);
      RetColl.Add(newVerb);

      newClickEvent = new EventHandler(OnShowImageExportDialog);
      newVerb = new DesignerVerb("Image Export Dialog...", newClickEvent);
      RetColl.Add(newVerb);

      newClickEvent = new EventHandler(OnShowDBDialog);
      newVerb = new DesignerVerb("DataBinding Wizard...", newClickEvent);
      RetColl.Add(newVerb);
      
      return(RetColl);
    }
  }

  public void OnShowImageExportDialog(object sender, EventArgs e)
  {
    ChartServerControl Control = (ChartServerControl)Component;
    Control.ImageExport.ShowDialog();
  }
 
  public void OnShowDBDialog(object sender, EventArgs e)
  {
    ChartServerControl   Control = (ChartServerControl)Component;
    DataBindingWizardForm Wizard  = new DataBindingWizardForm(Control.m_Chart, Component.Site); 
   
    // The wizard runs modally and is disposed before the state is pushed, so the pushed state
    // reflects whatever the wizard changed.
    Wizard.ShowDialog();
    Wizard.Dispose();

    InternalOnComponentChanged();
  }

  public void OnClearVerb(object sender, EventArgs e)
  {   
    ChartServerControl   Control = (ChartServerControl)Component;
    // Clearing always counts as a change, so the cleared state is pushed at once.
    Control.Clear();

    InternalOnComponentChanged();
  }

  public void OnShowChartEditor(object sender, EventArgs e)
  {
    ChartServerControl Control = (ChartServerControl)Component;
    
    // The state is pushed only when ShowEditor returns true; otherwise nothing is reported.
    if (Control.ShowEditor())
      InternalOnComponentChanged();
  }
  
  public override void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
  {
    // Changes whose member is not a property descriptor, including a null member, are passed to
    // the base first.
    if (!(ce.Member is System.ComponentModel.PropertyDescriptor))
    {
      base.OnComponentChanged(sender, ce);
    }

    BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance;
    Type ControlType = typeof(ChartServerControl);
    PropertyInfo[] Properties = ControlType.GetProperties(Flags);
    bool fDatasetChanged = false;
    
    //Check the member attribute
    foreach (PropertyInfo cPropInfo in Properties)
    {
      if (ce.Member != null && cPropInfo.Name == ce.Member.Name)
      {
        object[] Attributes = cPropInfo.GetCustomAttributes(typeof(BinarySerializationPropertyAttribute), false);
        if (Attributes.Length > 0) 
        {
            fDatasetChanged = true;
            break;
        }
      }
    }

    // A change to such a property is reported as a change to StringHolderCollection instead; for
    // other properties the original event goes to the base unchanged.
    if (fDatasetChanged)
    {
      PropertyDescriptorCollection pdCollection = TypeDescriptor.GetProperties(Component);
      PropertyDescriptor CollectionDescriptor = pdCollection.Find("StringHolderCollection", false);
      ComponentChangedEventArgs e = new ComponentChangedEventArgs(ce.Component, CollectionDescriptor, null, ((ChartServerControl)Component).StringHolderCollection);
      base.OnComponentChanged(sender, e);
    }
    else
      base.OnComponentChanged(sender, ce);
  }
 
  public override string GetDesignTimeHtml()
  {
    ChartServerControl ControlObject = (ChartServerControl)Component;


    // On the first render with a non-empty collection, the control is restored from the
    // collection, and the flag keeps later renders from reloading over newer edits.
    if (m_bNeedReloadCollection && ControlObject.StringHolderCollection.Count > 0)
    {
      ControlObject.LoadCollection(ControlObject.StringHolderCollection);
      m_bNeedReloadCollection = false;
    }   

    StringWriter swOutput = new StringWriter();
    HtmlTextWriter htmlTxtWrt = new HtmlTextWriter(swOutput);
    Size SizeNeeded = ControlObject.GetControlDimensions();
    // The style size is set even when a dimension is zero; in that case no image is rendered and
    // the returned HTML is empty.
    ControlObject.Style.Add("WIDTH", SizeNeeded.Width.ToString() + "px");
    ControlObject.Style.Add("HEIGHT", SizeNeeded.Height.ToString() + "px");

    if (SizeNeeded.Width > 0 && SizeNeeded.Height > 0)
    {
      System.Web.UI.WebControls.Image imgControl = new System.Web.UI.WebControls.Image();   
      // Path.GetTempFileName creates an empty file with a unique name, which the bitmap then
      // overwrites.
      string sImage = Path.GetTempFileName();

      // Creates Bitmap with same format as rendering surface (to avoid size of temporary files)
      Bitmap imgBitmap = new Bitmap(SizeNeeded.Width, SizeNeeded.Height, PixelFormat.Format32bppRgb);

      ControlObject.ChartControlScene.RenderToBitmapAndLeaveSurface(imgBitmap);
      imgBitmap.Save(sImage);
      imgBitmap.Dispose();

      // The image URL is the local path of the temporary file.
      imgControl.ImageUrl = sImage;
      imgControl.RenderControl(htmlTxtWrt);

      // Earlier previews are deleted before the new path is recorded, so normally only the latest
      // image is left on disk.
      DeleteLastFiles();
      m_arrLastFiles.Add(sImage);
    }

    return(swOutput.ToString());
  }                                                                 

  /// <summary>
  /// True until the first reload from StringHolderCollection in GetDesignTimeHtml.
  /// </summary>
  bool m_bNeedReloadCollection = true;

  /// <summary>
  /// Paths of temporary preview images not yet deleted; DeleteLastFiles empties it as deletes
  /// succeed.
  /// </summary>
  ArrayList  m_arrLastFiles = new ArrayList();
}

[EditorBrowsable(EditorBrowsableState.Never)]
public class ChartEventBinder : Binder
{
  public ChartEventBinder()
  {
  }

  class BinderState 
  { 
    /// <summary>
    /// Copy of the caller's arguments in their original order, used by ReorderArgumentArray to
    /// restore them.
    /// </summary>
    public object[] args;
  }  
  
  public override FieldInfo BindToField(BindingFlags bindingAttr, FieldInfo[] match, object value, CultureInfo culture)
  {
    if (match == null)
      throw new ArgumentNullException("match");

    for (int i = 0; i < match.Length; i++)
    {
      // Returns the first field whose type the value converts to, or null when none does.
      if (CanChangeType(value, match[i].FieldType, culture))
        return match[i];
    }

    return null;
  }

  public override MethodBase BindToMethod(BindingFlags bindingAttr, MethodBase[] match, ref object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] names, out object state)
  {
    // Store Binder State
    BinderState BinderState = new BinderState();

    // The copy is saved before any named reordering rewrites args in place, so
    // ReorderArgumentArray can put the original order back.
    object[] tempArgs = new object[args.Length];
    args.CopyTo(tempArgs, 0);
    BinderState.args = tempArgs;    
    state = BinderState;

    // SelectMethod
    if (match == null)
      throw new ArgumentNullException();

    for (int i = 0; i < match.Length; i++)
    {
      int Match = 0;
      Type[] Types = new Type[args.Length];
      ParameterInfo[] ParamInfo = match[i].GetParameters();
      if (args.Length == ParamInfo.Length)
      {
        for (int j = 0; j < args.Length; j++)
        {
          // For named arguments, parameter j takes the saved argument whose name equals that
          // parameter's name; a later duplicate name overwrites an earlier one.
          if (names != null)
          {
            if (names.Length != args.Length)
              throw new ArgumentException("names and args must have the same number of elements");
            for (int k = 0; k < names.Length; k++)
            {
              if (String.Compare(ParamInfo[j].Name, names[k].ToString()) == 0)
              {
                args[j] = BinderState.args[k];
              }
            }
          }
        
          // A null argument never matches, because converting null either throws
          // InvalidCastException or returns null, and both count as failure.
          if (!CanChangeType(args[j], ParamInfo[j].ParameterType, culture))
             break;

           Match++;
        }
        // Got through all params of this signature?
        if (Match == args.Length)
          return match[i];        
      }
    }

    return null;
  }

  public override Object ChangeType(Object value, Type myChangeType, CultureInfo culture)
  {
    // The culture is not passed, so Convert.ChangeType(value, type) converts with the current
    // thread culture.
    return Convert.ChangeType(value, myChangeType);
  }

  private bool CanChangeType(object value, Type type, CultureInfo culture)
  {
    try
    {
      // For example "12" to Int32 succeeds, "abc" gives FormatException and 300 to Byte gives
      // OverflowException, and both of those return false; other exception types propagate.
      return ChangeType(value, type, culture) != null;
    }
    catch (InvalidCastException)
    {
      return false;
    }
    catch (FormatException)
    {
      return false;
    }
    catch (OverflowException)
    {
      return false;
    }
  }

  public override void ReorderArgumentArray(ref object[] args, object state)
  {
    ((BinderState)state).args.CopyTo(args, 0);
  }

  public override MethodBase SelectMethod(BindingFlags bindingAttr, MethodBase[] match, Type[] types, ParameterModifier[] modifiers)
  {
    if (match == null)
      throw new ArgumentNullException("match");

    for (int i = 0; i < match.Length; i++)
    {
      int Match = 0;
      
      ParameterInfo[] ParamInfo = match[i].GetParameters();
      if (types.Length == ParamInfo.Length)
      {
        for (int j = 0; j < types.Length; j++)
        {          
          // Candidates are matched on parameter count and on every argument type converting to its
          // parameter type, and the first match in array order wins.
          if ( !CanConvertFrom(types[j], ParamInfo[j].ParameterType) )
            break;

          Match++;
        }
        // Got through all params of this signature?
        if (Match == types.Length)
          return match[i];        
      }
    }

    return null;
  }

  public override PropertyInfo SelectProperty( BindingFlags bindingAttr, PropertyInfo[] match, Type returnType, Type[] indexes, ParameterModifier[] modifiers)
  {
    if (match == null)
      throw new ArgumentNullException("match");

    for (int i = 0; i < match.Length; i++)
    {
      int Match = 0;
      ParameterInfo[] ParamInfo = match[i].GetIndexParameters();
      if (indexes.Length == ParamInfo.Length)
      {
        for (int j = 0; j < indexes.Length;j++)
        {          
          if ( !CanConvertFrom(indexes[j], ParamInfo[j].ParameterType))
            break;

          Match++;
        }
        // Got through all params of this signature?
        if ((Match == indexes.Length) && (returnType == null || CanConvertFrom(returnType, match[i].PropertyType)))
            return match[i];            
      }
    }

    return null;
  }

  /// <summary>
  /// Tests whether a value of type1 can be widened to type2. If type2 is not assignable from type1,
  /// a table of widenings between primitives is used; for example Int32 to Int64 is true, Int64 to
  /// Int32 is false and Byte to Char is true.
  /// </summary>
  private bool CanConvertFrom(Type type1, Type type2)
  {
    if (type2.IsAssignableFrom(type1))
      return true;

    if( type1.IsPrimitive && type2.IsPrimitive )
    {
      TypeCode parm_tc = Type.GetTypeCode(type1);
      TypeCode value_tc = Type.GetTypeCode(type2);
      
      // if they're the same, return
      if(parm_tc == value_tc)
        return true;
          
      // parm_tc is the source type's code and value_tc the target's; source types missing from
      // this switch, such as Double or Boolean, convert only to their own type.
      switch(parm_tc) 
      {
        case TypeCode.Char :
          switch (value_tc) 
          {
            case TypeCode.UInt16:
            case TypeCode.UInt32:
            case TypeCode.Int32:
            case TypeCode.UInt64:
            case TypeCode.Int64:
            case TypeCode.Single:
            case TypeCode.Double:
              return true;
            default:
              return false;
          }
          case TypeCode.Byte :
            switch(value_tc) 
            {
              case TypeCode.Char:
              case TypeCode.UInt16:
              case TypeCode.Int16:
              case TypeCode.UInt32:
              case TypeCode.Int32:
              case TypeCode.UInt64:
              case TypeCode.Int64:
              case TypeCode.Single:
              case TypeCode.Double:
                return true;
              default:
                return false;
            }
          case TypeCode.SByte:
            switch(value_tc) 
            {
              case TypeCode.Int16:
              case TypeCode.Int32:
              case TypeCode.Int64:
              case TypeCode.Single:
              case TypeCode.Double:
                return true;
              default:
                return false;
            }
          case TypeCode.UInt16:
            switch(value_tc) 
            {
              case TypeCode.UInt32:
              case TypeCode.Int32:
              case TypeCode.UInt64:
              case TypeCode.Int64:
              case TypeCode.Single:
              case TypeCode.Double:
                return true;
              default:
                return false;
            }
          case TypeCode.Int16:
            switch(value_tc) 
            {
              case TypeCode.Int32:
              case TypeCode.Int64:
              case TypeCode.Single:
              case TypeCode.Double:
                return true;
              default:
                return false;
            }
          case TypeCode.UInt32:
            switch(value_tc) 
            {
              case TypeCode.UInt64:
              case TypeCode.Int64:
              case TypeCode.Single:
              case TypeCode.Double:
                return true;
              default:
                return false;
            }

          case TypeCode.Int32:
            switch(value_tc) 
            {
              case TypeCode.Int64:
              case TypeCode.Single:
              case TypeCode.Double:
                return true;
              default:
                return false;
            }

          case TypeCode.UInt64:
            switch(value_tc) 
            {
              case TypeCode.Single:
              case TypeCode.Double:
                return true;
              default:
                return false;
            }

          case TypeCode.Int64:
            switch(value_tc) 
            {
              case TypeCode.Single:
              case TypeCode.Double:
                return true;
              default:
                return false;
            }

          case TypeCode.Single:
            switch(value_tc) 
            {
              case TypeCode.Double:
                return true;
              default:
                return false;              
            }
      }
    }
      
    return false;
    }
}

[EditorBrowsable(EditorBrowsableState.Never)]
public class StringHolderCount
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public StringHolderCount()
  {
    m_nCount = 0;
  }
  
  [EditorBrowsable(EditorBrowsableState.Never)]
  public StringHolderCount(int nCount)
  {
    m_nCount = nCount;
  }

  [EditorBrowsable(EditorBrowsableState.Never)]
  public int Count
  {
    get
    {
      return m_nCount;
    }
    
    set
    {
      m_nCount = value;
    }
  }
  
  private int m_nCount;
}
}//namespace Xceed.Chart.Server
