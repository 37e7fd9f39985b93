using System.ComponentModel;

namespace GarviTec.Interface
{
    /// <summary>
    /// An item that scrolls through the brief's marquee.
    /// </summary>
    public interface IMarqueeItem : INotifyPropertyChanged
    {
    }
}
