/*
 * Code-behind for the footwear control; the constructor only loads its XAML-defined content and
 * holds no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using Fluent;
using OrderingSystem.Models;
using OrderingSystem.ViewModels;

namespace OrderingSystem.Views
{
    public partial class FootwearView : UserControl
    {
        public FootwearView()
        {
            InitializeComponent();
        }
    }
}
