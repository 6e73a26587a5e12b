using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TortaZa.OrderingSystem.Services;

namespace OrderingSystem.ViewModels
{
    /// <summary>
    /// Base of the ordering view models: change notification, the shared service registry, and
    /// routing of the property changes of registered items to OnControlPropertyChanged.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public static ServiceLocator ServiceLocator { get; } = new ServiceLocator();

        public virtual string DisplayName { get; set; }

        public T GetService<T>()
        {
            return ServiceLocator.GetService<T>();
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnControlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected void RegisterControls(IList controls)
        {
            if (controls == null) return;
            foreach (INotifyPropertyChanged control in controls)
                control.PropertyChanged += OnControlPropertyChanged;
        }
    }
}
