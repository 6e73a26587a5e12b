/*
 * Defines a WPF user control whose layout and named elements come from its markup, loaded when the
 * constructor runs.
 */
using welvario.logger;
using DataAccess;
using System.Windows.Controls;
using System.Windows.Threading;
using TeltaTec.Resources;

namespace OBDAVIO {
    public partial class SystemLogViewControl : UserControl {
        #region Events and Methods
        public SystemLogViewControl() {
            // Elements declared in the markup exist only after this call, so any constructor code
            // touching them must follow it.
            InitializeComponent();
        }
        private void mySystemLogViewControl_Loaded(object sender, System.Windows.RoutedEventArgs e) {
        }
        #endregion Events and Methods
    }
}
