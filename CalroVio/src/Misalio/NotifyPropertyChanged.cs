using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Misalio
{
    /// <summary>
    /// Base of the view models the XAML pages bind to.
    /// </summary>
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Stores the value and tells the bindings, when it differs.
        /// </summary>
        protected void Setter<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            RaiseChanged(propertyName);
        }

        protected void RaiseChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
