using System.Data;
using System.Linq;
using System.Windows.Controls;

namespace OBDAVIO
{
    /// <summary>
    /// The practitioner list of the System view: the users the signed-in user may see
    /// (Data.DataCache.PractitionerTable, all of the account for an admin).
    /// </summary>
    public partial class UsersListExpanderControl : UserControl
    {
        private readonly ObservableCollectionEx<TreeViewUserData> _users = new ObservableCollectionEx<TreeViewUserData>();

        public UsersListExpanderControl()
        {
            InitializeComponent();
            myPractitionerTreeView.ItemsSource = _users;
        }

        public void SetTreeView()
        {
            Data.DataCache.RefreshPractitionerTable(Data.Globals.User);
            _users.Clear();
            if (Data.DataCache.PractitionerTable == null)
                return;
            foreach (DataRow row in Data.DataCache.PractitionerTable.Rows)
                _users.Add(new TreeViewUserData(row["UserId"].ToString().Trim(), (row["LastName"] + ", " + row["FirstName"]).Trim() + " (" + row["UserName"].ToString().Trim() + ")"));
        }

        /// <summary>
        /// The System view turns the account buttons off (MainWindow.SystemClick); choosing a
        /// practitioner turns them on again.
        /// </summary>
        private void myPractitionerTreeView_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            var ribbon = MyApp.AppMainWindow.ribbon;
            ribbon.btnEditAccount.IsEnabled = ribbon.btnDeleteAccount.IsEnabled = ribbon.btnChangeUserName.IsEnabled = ribbon.btnChangePassword.IsEnabled = e.NewValue != null;
        }

        public void RemoveUser(string userId)
        {
            var user = _users.FirstOrDefault(u => u.UserId == userId);
            if (user != null)
                _users.Remove(user);
        }

        public void Dispose()
        {
            _users.Clear();
            myPractitionerTreeView.ItemsSource = null;
        }
    }
}
