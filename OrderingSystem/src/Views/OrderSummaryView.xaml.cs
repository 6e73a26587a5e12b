/*
 * Code-behind for the order summary control; its constructor only loads the XAML-defined content,
 * and no other logic lives here.
 */
using OrderingSystem.ViewModels;
using System.Windows.Controls;
using OrderingSystem.Models;
using OrderingSystem.Services;
using System.Windows;
using System.Linq.Expressions;
using System.Runtime.Remoting.Contexts;

namespace OrderingSystem.Views
{
    public partial class OrderSummaryView : UserControl
    {

        public OrderSummaryView()
        {
            InitializeComponent();
        }
    }
}
