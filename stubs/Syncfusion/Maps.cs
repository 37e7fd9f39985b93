// Stand-in for Syncfusion Xamarin controls (not served here): SfMaps with imagery and shape layers and markers (values held, no map is drawn or tiles fetched).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Syncfusion.SfMaps.XForms
{
    public enum ShapeType { Point, Polygon }
    /// <summary>
    /// Only OSM exists here, whereas the library also offers Bing imagery, which uses BingMapKey;
    /// this stub fetches no imagery of either kind.
    /// </summary>
    public enum LayerType { OSM }

    public class MapMarker : INotifyPropertyChanged
    {
        string _latitude;
        string _longitude;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Latitude
        {
            get => _latitude;
            set
            {
                _latitude = value;
                OnPropertyChanged();
            }
        }

        public string Longitude
        {
            get => _longitude;
            set
            {
                _longitude = value;
                OnPropertyChanged();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public class TileUriArgs : EventArgs
    {
        internal TileUriArgs(int x, int y, int zoomLevel)
        {
            X = x;
            Y = y;
            ZoomLevel = zoomLevel;
        }

        public int X { get; }
        public int Y { get; }
        public int ZoomLevel { get; }
        public string Uri { get; set; }
    }

    public class ShapeSetting
    {
        public Color ShapeFill { get; set; }
        public double ShapeStrokeThickness { get; set; }
    }

    public abstract class MapLayer : View
    {
    }

    public class ShapeFileLayer : MapLayer
    {
        public static readonly BindableProperty ShapeTypeProperty = Bindable.Property<ShapeFileLayer>(nameof(ShapeType), typeof(ShapeType), ShapeType.Polygon);
        public static readonly BindableProperty ShapeIDPathProperty = Bindable.Property<ShapeFileLayer>(nameof(ShapeIDPath), typeof(string));

        public ShapeType ShapeType { get => (ShapeType)GetValue(ShapeTypeProperty); set => SetValue(ShapeTypeProperty, value); }
        public string ShapeIDPath { get => (string)GetValue(ShapeIDPathProperty); set => SetValue(ShapeIDPathProperty, value); }
        public ObservableCollection<Point> Points { get; set; } = new ObservableCollection<Point>();
        public ShapeSetting ShapeSettings { get; } = new ShapeSetting();
    }

    // Sublayers are logical children of the layer; markers stay data (MarkerItemsSource).
    public class ImageryLayer : MapLayer
    {
        public static readonly BindableProperty GeoCoordinatesProperty = Bindable.Property<ImageryLayer>(nameof(GeoCoordinates), typeof(Point), default(Point), null, BindingMode.TwoWay);
        public static readonly BindableProperty MarkerItemsSourceProperty = Bindable.Property<ImageryLayer>(nameof(MarkerItemsSource), typeof(IEnumerable));
        public static readonly BindableProperty MarkerTemplateProperty = Bindable.Property<ImageryLayer>(nameof(MarkerTemplate), typeof(DataTemplate));
        public static readonly BindableProperty BingMapKeyProperty = Bindable.Property<ImageryLayer>(nameof(BingMapKey), typeof(string));
        public static readonly BindableProperty LayerTypeProperty = Bindable.Property<ImageryLayer>(nameof(LayerType), typeof(LayerType), LayerType.OSM);
        public static readonly BindableProperty ResetOnDoubleTapProperty = Bindable.Property<ImageryLayer>(nameof(ResetOnDoubleTap), typeof(bool), true);

        public ImageryLayer()
        {
            Sublayers.CollectionChanged += (s, e) =>
            {
                foreach (ShapeFileLayer layer in e.OldItems ?? new ShapeFileLayer[0])
                    RemoveLogicalChild(layer);
                foreach (ShapeFileLayer layer in e.NewItems ?? new ShapeFileLayer[0])
                    AddLogicalChild(layer);
            };
        }

        // No tiles are fetched headless, so this is never raised.
#pragma warning disable CS0067
        public event EventHandler<TileUriArgs> RequestTileUri;
#pragma warning restore CS0067

        public ObservableCollection<ShapeFileLayer> Sublayers { get; } = new ObservableCollection<ShapeFileLayer>();
        public Point GeoCoordinates { get => (Point)GetValue(GeoCoordinatesProperty); set => SetValue(GeoCoordinatesProperty, value); }
        public IEnumerable MarkerItemsSource { get => (IEnumerable)GetValue(MarkerItemsSourceProperty); set => SetValue(MarkerItemsSourceProperty, value); }
        public DataTemplate MarkerTemplate { get => (DataTemplate)GetValue(MarkerTemplateProperty); set => SetValue(MarkerTemplateProperty, value); }
        public string BingMapKey { get => (string)GetValue(BingMapKeyProperty); set => SetValue(BingMapKeyProperty, value); }
        public LayerType LayerType { get => (LayerType)GetValue(LayerTypeProperty); set => SetValue(LayerTypeProperty, value); }
        public bool ResetOnDoubleTap { get => (bool)GetValue(ResetOnDoubleTapProperty); set => SetValue(ResetOnDoubleTapProperty, value); }

        readonly Dictionary<object, View> _markerViews = new Dictionary<object, View>();
        List<(MapMarker, View)> _drawnMarkers = new List<(MapMarker, View)>();

        // For the screen stand-in: each marker of MarkerItemsSource with the view MarkerTemplate makes for it (kept while the marker stays).
        public IReadOnlyList<(MapMarker Marker, View View)> MarkerViews
        {
            get
            {
                List<object> items;
                try
                {
                    items = SfTemplates.List(MarkerItemsSource);
                }
                catch (InvalidOperationException)
                {
                    return _drawnMarkers; // changed while read: the last drawing stays until the next one
                }
                foreach (object gone in _markerViews.Keys.Except(items).ToList())
                    _markerViews.Remove(gone);
                var drawn = new List<(MapMarker, View)>();
                foreach (MapMarker marker in items.OfType<MapMarker>())
                {
                    if (!_markerViews.TryGetValue(marker, out View view))
                    {
                        view = SfTemplates.Create(MarkerTemplate, marker, this) ?? new Label();
                        view.BindingContext = marker;
                        _markerViews[marker] = view;
                    }
                    drawn.Add((marker, view));
                }
                return _drawnMarkers = drawn;
            }
        }
    }

    public class SfMaps : View
    {
        public static readonly BindableProperty ZoomLevelProperty = Bindable.Property<SfMaps>(nameof(ZoomLevel), typeof(double), 1d, null, BindingMode.TwoWay);
        public static readonly BindableProperty MinZoomProperty = Bindable.Property<SfMaps>(nameof(MinZoom), typeof(double), 1d);
        public static readonly BindableProperty MaxZoomProperty = Bindable.Property<SfMaps>(nameof(MaxZoom), typeof(double), 20d);
        /// <summary>
        /// EnableZooming and EnablePanning, like ResetOnDoubleTap on the layer, are only stored
        /// because no gesture moves or zooms this stub, so ZoomLevel and GeoCoordinates change only
        /// when set, whereas the library updates them from pinch, pan and double tap.
        /// </summary>
        public static readonly BindableProperty EnableZoomingProperty = Bindable.Property<SfMaps>(nameof(EnableZooming), typeof(bool), true);
        public static readonly BindableProperty EnablePanningProperty = Bindable.Property<SfMaps>(nameof(EnablePanning), typeof(bool), true);

        public SfMaps()
        {
            Layers.CollectionChanged += (s, e) =>
            {
                foreach (MapLayer layer in e.OldItems ?? new MapLayer[0])
                    RemoveLogicalChild(layer);
                foreach (MapLayer layer in e.NewItems ?? new MapLayer[0])
                    AddLogicalChild(layer);
            };
        }

        public ObservableCollection<MapLayer> Layers { get; } = new ObservableCollection<MapLayer>();
        public double ZoomLevel { get => (double)GetValue(ZoomLevelProperty); set => SetValue(ZoomLevelProperty, value); }
        public double MinZoom { get => (double)GetValue(MinZoomProperty); set => SetValue(MinZoomProperty, value); }
        public double MaxZoom { get => (double)GetValue(MaxZoomProperty); set => SetValue(MaxZoomProperty, value); }
        public bool EnableZooming { get => (bool)GetValue(EnableZoomingProperty); set => SetValue(EnableZoomingProperty, value); }
        public bool EnablePanning { get => (bool)GetValue(EnablePanningProperty); set => SetValue(EnablePanningProperty, value); }
    }
}
