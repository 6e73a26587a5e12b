/*
 * Adds persistence to SettingsInfo through a new SettingsDAC built from this object on each call.
 * Add, Modify and Remove succeed only when the DAC's result is above zero. Load copies the DAC's
 * values back only after a successful select, while LoadAll returns a DataSet and leaves this
 * object unchanged.
 */
using Model;
using DataAccess;
using System.Data;

namespace Facade
{
    public class Settings : SettingsInfo
    {
        public Settings()
        { }

        public Settings(SettingsInfo info)
        {
            Clone(info);
        }

        public bool Add()
        {
            SettingsDAC settinginfo = new SettingsDAC(this);
            int value = settinginfo.InsertOne();
            if (value > 0)
            {
                return true;
            }
            else
            { return false; }
        }

        public bool Modify()
        {
            SettingsDAC settinginfo = new SettingsDAC(this);
            int value = settinginfo.UpdateOne();
            if (value > 0)
            {
                return true;
            }
            else
            { return false; }
        }

        public bool Remove()
        {
            SettingsDAC settinginfo = new SettingsDAC(this);
            int value = settinginfo.DeleteOne();
            if (value > 0)
            {
                return true;
            }
            else
            { return false; }
        }

        /// <summary>
        /// When the select fails, false is returned and this object keeps its current values.
        /// </summary>
        public bool Load()
        {
            SettingsDAC settinginfo = new SettingsDAC(this);
            if (settinginfo.SelectOne())
            {
                Clone(settinginfo);
                return true;
            }
            else
            { return false; }
        }

        public DataSet LoadAll()
        {
            SettingsDAC settinginfo = new SettingsDAC(this);
            return settinginfo.SelectAll();
        }
    }
}
