/*
 * Minimal change-notification base for view-facing models such as MapShapeFileLayer;
 * CallerMemberName fills in the property name when callers pass none.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GarviTec.Models
{
    public class ModifiableViewBase : INotifyPropertyChanged
    {
        // Public Events
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this,new PropertyChangedEventArgs(propertyName));
        }
    }
}
