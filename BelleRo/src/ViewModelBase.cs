using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelleRo
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region Common Implementation
        /// <summary>
        /// Invoke the PropertyChanged event for the specified property name.
        /// </summary>
        /// <param name="propName"></param>
        protected void OnPropertyChanged([CallerMemberName]string propName = null)
        {
            // The handler is copied to a local so an unsubscribe on another thread between the
            // check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Set the field to the specified value and raise the property change
        /// notification event when appropriate.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="storage"></param>
        /// <param name="value"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName]string propertyName = null)
        {
            // object.Equals handles null on both sides and value-type equality, so an unchanged
            // value raises no notification.
            if(object.Equals(storage,value))
                return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion Common Implementation

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
