using System.Windows.Controls;
using OrderingSystem.Services;
using Fluent;
using OrderingSystem.Models;
using System.Windows;

namespace OrderingSystem.Views
{
    public partial class NewOrderView : UserControl
    {
        /// <summary>
        /// Only loads the markup; no logic lives here.
        /// </summary>
        public NewOrderView()
        {
            InitializeComponent();
        }
    }
}
