/*
 * Holds a UIElement extension that makes WPF finish pending rendering by synchronously running an
 * empty delegate, and a serializable FlatbedImage record. The record can copy another instance's
 * properties and insert its direction, image and id through a stored procedure in a named
 * database.
 */
using System;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Threading;

namespace TCSInstaller
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// One shared no-op delegate, reused by every Refresh call.
        /// </summary>
        private static Action EmptyDelegate = delegate () {  };

        public static void Refresh(this UIElement uiElement)
        {
            // Invoke blocks until the dispatcher runs the delegate at Render priority, so queued
            // work of that priority or higher is processed first.
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
    }

    #region Custom classes

    [Serializable]
    public class FlatbedImage
    {
        private string _ScanId;
        private string _Id;
        private string _Direction;
        private string _Format;
        private string _ConnectionString;
        private byte[] _Image;
        private DateTime _CreatedDate;

        public FlatbedImage() { }

        public FlatbedImage(FlatbedImage info)
        {
            Clone(info);
        }

        /// <summary>
        /// With shallow copy of Image object property.
        /// </summary>
        /// <param name="info"></param>
        public void Clone(FlatbedImage info)
        {
            // Copies every public property by reflection. The Image array reference is shared, not
            // duplicated, and a null info makes GetValue fail.
            foreach (var p in this.GetType().GetProperties())
            {
                p.SetValue(this, p.GetValue(info, null), null);
            }
        }

        public string ConnectionString
        {
            get { return _ConnectionString; }
            set { _ConnectionString = value; }
        }

        public string ScanId
        {
            get { return _ScanId;  }
            set { _ScanId = value; }
        }

        public string Format
        {
            get { return _Format;  }
            set { _Format = value; }
        }

        public string Id
        {
            get { return _Id;  }
            set { _Id = value; }
        }

        public string Direction
        {
            get { return _Direction;  }
            set { _Direction = value; }
        }

        public DateTime CreatedDate
        {
            get { return _CreatedDate;  }
            set { _CreatedDate = value; }
        }

        public byte[] Image
        {
            get { return _Image; }
            set { _Image = value; }
        }

        public bool InsertOne(string instanceName)
        {
            // Allows only word characters, brackets, dots, hyphens, $, # and @, so "TCS_Db" passes
            // and "db; x" returns false. A null name skips the check and concatenates as empty,
            // giving ".dbo.sp…".
            if (instanceName != null && !System.Text.RegularExpressions.Regex.IsMatch(instanceName, @"^[\w\[\]\.\-\$#@]*$"))
                return false;

            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();

            HelperDAC.CreateCommand(cmd, instanceName + ".dbo.spFlatbedOptimalImageInsertOne", this.ConnectionString);

            cmd.Parameters.Add("@Direction", System.Data.SqlDbType.NVarChar, 10).Value = this.Direction;
            cmd.Parameters.Add("@Image", System.Data.SqlDbType.Image).Value = this.Image;
            cmd.Parameters.Add("@Id", System.Data.SqlDbType.NVarChar, 50).Value = this.Id;

            try
            {
                cmd.Connection.Open();
                // True only when at least one row is affected. Any exception gives false, and
                // finally closes the connection either way.
                return cmd.ExecuteNonQuery() > 0 ? true : false;
            }
            catch
            {
                return false;
            }
            finally
            {
                cmd.Connection.Close();
            }

        }
    }

    #endregion Custom classes
}
