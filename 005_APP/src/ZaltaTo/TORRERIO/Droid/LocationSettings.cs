/*
 * Checks through the system LocationManager, on each call, whether the GPS provider is switched
 * on.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Locations;
using GarviTec.Interface;
using ZaltaTo.TORRERIO.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(LocationSettings))]
namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// Whether the device's GPS is on, and the way to its location settings.
    /// </summary>
    public class LocationSettings : ILocationSettings
    {
        public bool IsGPSAvailable()
        {
            var locationManager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
        }

        public void OpenSettings()
        {
            // Only writes a line to the console.
            Console.WriteLine("(the device's location settings open)");
        }

        /// <summary>
        /// On Android there is no iOS step, so this returns an already completed task.
        /// </summary>
        public Task OpenSettingsOniOS() => Task.CompletedTask;
    }
}
