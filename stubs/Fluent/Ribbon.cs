// Stand-in for Fluent.Ribbon (assembly Fluent): the ribbon, its tabs and groups and the ribbon
// controls that the XAML and code of TCS, OrderingSystem and SelreRen use, built on the plain WPF controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:fluent-ribbon", "Fluent")]
[assembly: XmlnsPrefix("urn:fluent-ribbon", "Fluent")]

namespace Fluent
{
    /// <summary>The ribbon: a tab strip whose tabs are RibbonTabItems.</summary>
    public class Ribbon : TabControl
    {
        public event SelectionChangedEventHandler SelectedTabChanged;

        public int SelectedTabIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedTabChanged?.Invoke(this, e);
        }
    }

    /// <summary>A ribbon tab: its groups, side by side, are the tab's content.</summary>
    [ContentProperty("Groups")]
    public class RibbonTabItem : TabItem
    {
        private readonly ItemsControl _groups = new ItemsControl { ItemsPanel = RibbonGroupBox.Row() };

        public RibbonTabItem()
        {
            Content = _groups;
        }

        public ItemCollection Groups => _groups.Items;
    }

    /// <summary>A captioned group of ribbon controls laid out in a row.</summary>
    public class RibbonGroupBox : HeaderedItemsControl
    {
        static RibbonGroupBox()
        {
            ItemsPanelProperty.OverrideMetadata(typeof(RibbonGroupBox), new FrameworkPropertyMetadata(Row()));
        }

        internal static ItemsPanelTemplate Row()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsPanelTemplate(panel);
        }
    }

    /// <summary>Header, Icon, LargeIcon and SizeDefinition that the ribbon buttons carry; the
    /// header is what the button shows.</summary>
    internal static class RibbonProperties
    {
        internal static DependencyProperty Header<T>() where T : ContentControl
        {
            return DependencyProperty.Register("Header", typeof(object), typeof(T),
                new PropertyMetadata(null, (d, e) => ((ContentControl)d).Content = e.NewValue));
        }

        internal static DependencyProperty Register<T>(string name, System.Type type)
        {
            return DependencyProperty.Register(name, type, typeof(T));
        }
    }

    public class Button : System.Windows.Controls.Button
    {
        /// <summary>
        /// Setting Header overwrites Content. Icon and LargeIcon are stored but never drawn here,
        /// unlike Fluent, whose buttons show them.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = RibbonProperties.Header<Button>();
        public static readonly DependencyProperty IconProperty = RibbonProperties.Register<Button>("Icon", typeof(object));
        public static readonly DependencyProperty LargeIconProperty = RibbonProperties.Register<Button>("LargeIcon", typeof(object));
        public static readonly DependencyProperty SizeDefinitionProperty = RibbonProperties.Register<Button>("SizeDefinition", typeof(string));

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public object Icon { get { return GetValue(IconProperty); } set { SetValue(IconProperty, value); } }
        public object LargeIcon { get { return GetValue(LargeIconProperty); } set { SetValue(LargeIconProperty, value); } }
        public string SizeDefinition { get { return (string)GetValue(SizeDefinitionProperty); } set { SetValue(SizeDefinitionProperty, value); } }
    }

    public class ToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        public static readonly DependencyProperty HeaderProperty = RibbonProperties.Header<ToggleButton>();
        public static readonly DependencyProperty IconProperty = RibbonProperties.Register<ToggleButton>("Icon", typeof(object));
        public static readonly DependencyProperty LargeIconProperty = RibbonProperties.Register<ToggleButton>("LargeIcon", typeof(object));

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public object Icon { get { return GetValue(IconProperty); } set { SetValue(IconProperty, value); } }
        public object LargeIcon { get { return GetValue(LargeIconProperty); } set { SetValue(LargeIconProperty, value); } }
    }

    public class CheckBox : System.Windows.Controls.CheckBox
    {
        public static readonly DependencyProperty HeaderProperty = RibbonProperties.Header<CheckBox>();

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
    }

    public class RadioButton : System.Windows.Controls.RadioButton
    {
        public static readonly DependencyProperty HeaderProperty = RibbonProperties.Header<RadioButton>();

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
    }

    /// <summary>
    /// This is a plain WPF text box with no Header, Icon or InputWidth, all of which Fluent's
    /// TextBox carries.
    /// </summary>
    public class TextBox : System.Windows.Controls.TextBox
    {
    }
}
