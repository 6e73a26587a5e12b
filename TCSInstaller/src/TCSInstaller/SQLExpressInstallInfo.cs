/*
 * Holds the settings shared by the installer's database classes: connection strings, instance
 * name, credentials, previous database names, install-state flags and a TCP port, each behind a
 * read-write property. Derived classes such as SQLExpressInstallDAC read these properties when
 * they build their calls, so the object must be filled before use. The protected constructor
 * records the current Windows account as SysAdminAccount, while the copy constructor instead takes
 * every property from another instance through reflection. GetParentUser is a standalone WMI
 * lookup of the account behind a process's siblings.
 */
using System.Linq;
using System.Management;

using welvario.logger;

namespace TCSInstaller
{
    public class SQLExpressInstallInfo
    {
        #region Instance Variables

        /// <summary>
        /// Default database name, used by the DAC methods that take no name until a caller sets
        /// InstanceName.
        /// </summary>
        private string _instanceName = @"TCS";
        private string _username = @"sa";
        private string _password = @"<SA_PASSWORD>";

        private string _scriptInstance;
        private string _connectionString;
        private string _tcsupgradeconnectionString;
        private string _sysAdminAccount;

        private bool _integratedAuthentication;              
        private bool _databaseEngineInstalled;
        private bool _databaseInstalled;        
        private bool _softwareInstalled;
        
        /// <summary>
        /// Empty until set; MigrateDataBase refuses to run while PreviousDbName is empty.
        /// </summary>
        private string _previousDbName = "";
        private string _previousInstalledDatabaseName = "";
        private int _tcpPort = 49180;

        #endregion

        #region Constructors
        /// <summary>
        /// Only derived classes can call this constructor. It falls back to "Unknown" when no
        /// identity or name is available, so SysAdminAccount is not null or empty once it finishes.
        /// </summary>
        protected SQLExpressInstallInfo()
        {

            var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            if (identity != null) _sysAdminAccount = identity.Name;

            _sysAdminAccount = string.IsNullOrEmpty(_sysAdminAccount) ? @"Unknown" : _sysAdminAccount;

            LoggerAsync.Current.LogDebug(string.Format(@"current user is {0}", _sysAdminAccount));

        }

        /// <summary>
        /// Finds the logged-on user behind the processes that share pid's parent, through chained
        /// WMI queries. It gets pid's parent id, then the handles of all that parent's children,
        /// then each handle's Win32_LogonSession, then the accounts tied to each session. Every
        /// match overwrites name, so the last one found wins, formatted as Domain\Name; null means
        /// nothing matched. For pid 1200 with parent 800, every child of 800, including 1200
        /// itself, is checked.
        /// </summary>
        public static string GetParentUser(int pid)
        {
            string name = null;

            // Select Parent
            using (var searcher = new ManagementObjectSearcher(new SelectQuery(string.Format(@"select ParentProcessId from win32_process where ProcessId={0}", pid))))
            {
                var parentIds = searcher.Get()
                    .Cast<ManagementObject>()
                    .Select(mo => (uint) mo.Properties[@"ParentProcessId"].Value);

                foreach (var parentId in parentIds)
                {
                    // Select the processes started by the parent
                    using (var searcher1 = new ManagementObjectSearcher(new SelectQuery(string.Format(@"select Handle from win32_process where ParentProcessId = {0}", parentId))))
                    {
                        var handles = searcher1.Get()
                            .Cast<ManagementObject>()
                            .Select(mo1 => (string) mo1.Properties[@"Handle"].Value);

                        // Doubled braces produce literal braces, giving for example associators of
                        // {Win32_Process.Handle="1200"}, limited to Win32_LogonSession.
                        var exeQueries = handles.Select(handle => new RelatedObjectQuery(string.Format(@"associators of {{Win32_Process.Handle=""{0}""}}", handle)) {RelatedClass = @"Win32_LogonSession"});

                        foreach (var exeQuery in exeQueries)
                        using (var searcher2 = new ManagementObjectSearcher(exeQuery))
                        {
                            var queries = searcher2.Get()
                                .Cast<ManagementObject>()
                                .Select(mo2 => new RelatedObjectQuery(string.Format(@"associators of {{Win32_LogonSession.LogonId='{0}'}}", mo2[@"LogonId"])));

                            foreach (var query in queries)
                            {
                                // Restricting the association to Win32_LoggedOnUser returns
                                // Win32_Account objects, whose Domain and Name form the result.
                                query.RelationshipClass = @"win32_LoggedonUser";

                                using (var searcher3 = new ManagementObjectSearcher(query))
                                {
                                    foreach (var envVar in searcher3.Get())
                                    {
                                        name = string.Format(@"{0}\{1}", envVar[@"Domain"], envVar[@"Name"]);
                                    }
                                }
                            }
                        
                        }
                    }
                }
            }

            return name;
        }
        //this constructor creates a copy of the given settings object.
        public SQLExpressInstallInfo(SQLExpressInstallInfo info)
        {
            // Skips the protected constructor, so no identity lookup or log entry happens; field
            // defaults are set first and then overwritten by Clone.
            this.Clone(info);
        }

        //uses reflection to copy each public property value of the given settings object
        //into the public properties of this class.
        public void Clone(SQLExpressInstallInfo info)
        {
            // Values come from every public property of this object's runtime type, Password and
            // SysAdminAccount included, because each one here has a setter.
            foreach (var prop in this.GetType().GetProperties())
                prop.SetValue(this, prop.GetValue(info, null), null);
        }

        #endregion

        #region Public Fields

        public string ConnectionString
        {
            get
            {
                return _connectionString; 
            }
            set
            {
                _connectionString = value; 
            }
        }

        public string TCSUpgradeConnectionString
        {
            get { return _tcsupgradeconnectionString; }
            set { _tcsupgradeconnectionString = value; }
        }
        public string SysAdminAccount
        {
            get { return _sysAdminAccount; }
            set { _sysAdminAccount = value; }
        }

        public bool DatabaseInstalled
        {
            get { return this._databaseInstalled; }
            set { this._databaseInstalled = value; }
        }

        public bool DatabaseEngineInstalled
        {
            get { return this._databaseEngineInstalled; }
            set { this._databaseEngineInstalled = value; }
        }

        public bool SoftwareInstalled
        {
            get { return this._softwareInstalled; }
            set { this._softwareInstalled = value; }
        }
        public string InstanceName
        {
            get { return this._instanceName; }
            set { this._instanceName = value; }
        }

        
        public string PreviousDbName
        {
            get { return this._previousDbName; }
            set { this._previousDbName = value; }
        }

        public string PreviousInstalledDatabaseName
        {
            get { return this._previousInstalledDatabaseName; }
            set { this._previousInstalledDatabaseName = value; }
        }

        public string Username
        {
            get { return this._username; }
            set { this._username = value; }
        }

        public string Password
        {
            get { return this._password; }
            set { this._password = value; }
        }

        public bool IntegratedAuthentication
        {
            get { return this._integratedAuthentication; }
            set
            {
                
                this._integratedAuthentication = value;                
            }
        }

        public string ScriptInstance
        {
            get { return this._scriptInstance; }
            set { this._scriptInstance = value; }
        }

        public int TcpPort
        {
            get { return this._tcpPort; }
            set { this._tcpPort = value; }
        }



        #endregion
    }
}
