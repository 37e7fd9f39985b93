// Stand-in for Xamarin.Forms.GoogleMaps (not served here): Map keeps the region MoveToRegion asks for as its VisibleRegion; nothing is drawn.
namespace Xamarin.Forms.GoogleMaps
{
    public class Map : View
    {
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            VisibleRegion = mapSpan;
            OnPropertyChanged(nameof(VisibleRegion));
        }
    }
}
