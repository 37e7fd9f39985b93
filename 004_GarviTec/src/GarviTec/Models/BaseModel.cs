/*
 * Base class that raises PropertyChanged for bindings; because of CallerMemberName, calling
 * OnPropertyChanged() from a setter supplies that property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace GarviTec.Models
{
    [Preserve(AllMembers = true)]
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName="")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
