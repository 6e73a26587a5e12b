/*
 * Holds an id, a name and a check state for one filter entry. Every real change to a property
 * raises the changing and changed notifications of the Entity Framework EntityObject base, so
 * bound views refresh.
 */
using System;
using System.Data.SqlTypes;
using System.Windows.Threading;
using OrderingSystem.Commands;
using OrderingSystem.Compares;
using OrderingSystem.Globals;
using OrderingSystem.Models;
using TeltaTec;
using OrderingSystem.Services;
using OrderingSystem.Services.Interfaces;
using System.Runtime.CompilerServices;
using OrderingSystem.Properties;
using System.Data.Entity.Core.Objects.DataClasses;

namespace OrderingSystem.ViewModels
{
    public class FilterDisplay : EntityObject
    {
        private int _id;
        private string _name;
        private bool _isChecked;

        /// <summary>
        /// The constructor writes the fields directly, so no notifications fire and IsChecked
        /// starts false.
        /// </summary>
        public FilterDisplay(int id, string name)
        {
            _id = id;
            _name = name;
        }


        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    OnPropertyChanging("Id");
                    _id = value;
                    OnPropertyChanged("Id");
                    // The change is announced under both "Id" and "ID", so bindings that use
                    // either spelling refresh.
                    OnPropertyChanged("ID");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // The comparison is ordinal, so a change in letter case alone still counts as a
                // change and notifies.
                if (!string.Equals(_name, value, StringComparison.Ordinal))
                {
                    OnPropertyChanging("Name");
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    OnPropertyChanging("IsChecked");
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
    }
}
