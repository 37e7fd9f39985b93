/*
 * Shows a map whose tiles come from a Google tile server and keeps polygon sublayers in step with
 * the view model's MapAreas collection. The constructor creates the view model, makes it the
 * binding context, hooks the collection's change event and subscribes to messenger notifications.
 * Each added area becomes a translucent polygon, and the view model gets a marker at its center. A
 * removed area's polygon and marker are found again by matching its Id against each sublayer's
 * ShapeIDPath. A "ShowLocation" message sets the geo coordinates of the first imagery layer.
 */
using GarviTec;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.MapAreas;

using Syncfusion.SfMaps.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ZaltaTo.Captin.Infrastructure.Geospatial;
using ZaltaTo.Captin.Models.Location;
using TORRERIO.Core.ViewModels;
using GarviTec.Models;

namespace TORRERIO.Core.Views.Maps
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class MapView : ContentView
    {
        /// <summary>
        /// Read on every tile request, so only tiles requested after a change use the new value.
        /// </summary>
        public char GoogleMapDesignator { get; private set; } = 'm'; //Roads

        private MapViewModel viewModel;

        public MapView()
        {
            InitializeComponent();
            viewModel = new MapViewModel();
            BindingContext = viewModel;
            // The handler reads BindingContext rather than this field, so the two have to stay the
            // same object.
            viewModel.MapAreas.CollectionChanged += MapAreas_CollectionChanged;

            MessagingCenter.Subscribe<object, GeoPosition>(
                this,
                "ShowLocation",
                OnShowLocation);

            MessagingCenter.Subscribe<object, bool>(
                this,
                "MoveRegion",
                new Action<object, bool>((sender, args) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                    });
                }));

        }

        private void MapAreas_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MapViewModel model = BindingContext as MapViewModel;

            // Only Add and Remove are handled; Reset, Replace and Move leave the sublayers as they
            // are.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (MapArea item in e.NewItems)
                {
                    // The area Id, as a string, goes into ShapeIDPath, which is the key the Remove
                    // branch uses to find this layer again.
                    ShapeFileLayer shape = new ShapeFileLayer
                    {
                        ShapeType = Syncfusion.SfMaps.XForms.ShapeType.Polygon,
                        Points = new ObservableCollection<Point>(),
                        ShapeIDPath = item.Id.ToString(),
                    };

                    foreach (var point in item.Points)
                    {
                        // Longitude goes in as X and latitude as Y; Value throws if either
                        // coordinate is null.
                        shape.Points.Add(new Point(point.Longitude.Value, point.Latitude.Value));
                    }

                    var rgbColor =  MapShapeFileLayer.DefaultColor;
                    // Keeps the default color but sets alpha to 0.1, so the fill is mostly
                    // transparent and has no outline.
                    shape.ShapeSettings.ShapeFill = new Color(rgbColor.R, rgbColor.G, rgbColor.B, 0.1);
                    shape.ShapeSettings.ShapeStrokeThickness = 0;

                    //Adding the polygon to the shape layer.
                    MapImageLayer.Sublayers.Add(shape);
                    model.SetShapeMarker(new Point(item.CenterPoint.Longitude.Value, item.CenterPoint.Latitude.Value), item.Name, item.Id);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // The lookup uses only the first removed item, so one polygon and one marker go
                // per change event.
                ShapeFileLayer shapeLayer = MapImageLayer.Sublayers.Where(a => a.ShapeIDPath == (e.OldItems[0] as MapArea).Id.ToString()).FirstOrDefault();
                if (shapeLayer != null)
                {
                    if (e.OldItems.Count > 0)
                    {
                        object removedItem = e.OldItems[0];

                        if (removedItem is MapArea mapArea)
                        {
                            // Clearing is queued to the main thread, so it may run after the layer
                            // has already been removed below.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                shapeLayer.Points.Clear();
                            });

                            MapImageLayer.Sublayers.Remove(shapeLayer);
                            model.RemoveShapeMarkerByID(mapArea.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For designator 'm', X=3, Y=5 and zoom 4, the query becomes
        /// lyrs=m&amp;x=3&amp;y=5&amp;z=4.
        /// </summary>
        private void ImageryLayer_RequestTileUri(object sender, TileUriArgs e)
        {
            // With the z, x, y parameters, build a URL and pass it to
            // the e.Uri property. The returns required tiles corresponding to
            // the specified zoom level.
            e.Uri = "http://mt1.google.com/vt/lyrs=" + GoogleMapDesignator + "&x=" + e.X.ToString() + "&y=" + e.Y.ToString() + "&z=" + e.ZoomLevel.ToString();
        }

        private void HomeTapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            viewModel?.CenterScreen();
        }

        /// <summary>
        /// The message is ignored unless the first map layer is an ImageryLayer and both latitude
        /// and longitude have values.
        /// </summary>
        private void OnShowLocation(object sender, GeoPosition location)
        {
            if (map?.Layers?.Count > 0)
            {
                if (map.Layers[0] is ImageryLayer layer)
                {
                    //Setting the geo coordinates for association of map latitude and longitude.
                    if (location != null)
                    {
                        if (location.Latitude.HasValue && location != null)
                        {
                            if (location.Longitude.HasValue)
                            {
                                // Here latitude is passed as X and longitude as Y, the reverse of
                                // the order used for the polygon points.
                                layer.GeoCoordinates = new Point(location.Latitude.Value, location.Longitude.Value);
                            }
                        }
                    }
                }
            }
        }
    }
}
