using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Diagnostics.Shared.ViewModel
{
    /// <summary>
    /// Base of every view model: property change notification.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value differs; returns whether it did.
        /// </summary>
        protected bool ChangeAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for a derived or computed property.
        /// </summary>
        protected void OnNamedPropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
