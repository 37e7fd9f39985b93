/*
 * Sends the agent's current position to the Captin back end while the app marks the agent active,
 * after making sure location permission is granted and GPS is on. UpdateAgentLocation takes the
 * position passed to the constructor or asks Xamarin.Essentials for one. It posts that position
 * only when it lies farther than the threshold from the last position the server accepted, which
 * is held in a static field shared by all instances. Denied permission or GPS being off leads to
 * popups, may open the settings page, and may re-run the method, with denycount capping the
 * retries. CheckLocationStatus runs the same permission and GPS checks once and returns the result
 * as a bool.
 */
using GarviTec.DependencyInjection;
using GarviTec.Interface;
using GarviTec.ViewModels;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Infrastructure.Geospatial;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace GarviTec.Helper
{
    [Preserve(AllMembers = true)]
    public class AgentLocation
    {
        /// <summary>
        /// Sent as TimestampUTC with every update from this instance; it is fixed at construction,
        /// so retries send the same time again.
        /// </summary>
        DateTime CurrentTime;
        /// <summary>
        /// Optional position supplied by the caller; when it is null the method asks the device for
        /// a location instead.
        /// </summary>
        Position position;
        /// <summary>
        /// Lives on the instance, so a value built by an earlier run on the same object stays set
        /// if a later device lookup returns null.
        /// </summary>
        LocationArgs locationArgs;

        /// <summary>
        /// Counts denials across this instance's recursive retries; it is reset to zero as soon as
        /// permission is granted.
        /// </summary>
        public int denycount = 0;
        /// <summary>
        /// Shared by all instances: true while the user has been sent to the location settings
        /// page, which stops the automatic retry when GPS is still off.
        /// </summary>
        public static bool IsOpenLocationSettingPage = false;

        /// <summary>
        /// Last position the server accepted, with X holding latitude and Y holding longitude. It
        /// starts at (0,0) until the first successful post, so the first fix is measured against
        /// that origin.
        /// </summary>
        private static Point lastLocationPoint;
        /// <summary>
        /// Minimum move before a new position is posted: a 20 m step (0.02 km) is skipped, while a
        /// 40 m step (0.04 km) is sent.
        /// </summary>
        private const double MINDISTANCETOSHOWCHANGEINKILOMETERS = 0.03048; //100 feets;

        public AgentLocation(DateTime _currentTime, Position _position = null)
        {
            this.CurrentTime = _currentTime;
            this.position = _position;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe failures; every exception
        /// inside is caught and written to the console. Retries work by the method calling itself
        /// again.
        /// </summary>
        public async void UpdateAgentLocation()
        {
            try
            {
                // Does nothing unless the app property IsAgentActive exists and is true; a
                // non-bool value there makes the cast throw into the catch below.
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("IsAgentActive"))
                {
                    if ((bool)Xamarin.Forms.Application.Current.Properties["IsAgentActive"])
                    {
                        // Prompts through the platform-specific API first, then reads the
                        // resulting status through the shared BaseViewModel helper.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
                        }
                        else
                        {
                            await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>();
                        }
                        // Check Location permissions
                        var locationStatus = await BaseViewModel.RequestandCheckPermission(Permission.Location, true);

                        if (locationStatus == PermissionStatus.Granted)
                        {
                            denycount = 0;
                            // GPS is off but permission is granted: the flag is set before the
                            // user is sent to settings, and GPS is checked again below in case it
                            // is now on.
                            if (!DependencyService.Get<ILocationSettings>().IsGPSAvailable())
                            {
                                IsOpenLocationSettingPage = true;
                                DependencyService.Get<ILocationSettings>().OpenSettings();
                            }

                            if (DependencyService.Get<ILocationSettings>().IsGPSAvailable())
                            {
                                IsOpenLocationSettingPage = false;

                                if (position != null)
                                {
                                    locationArgs = new LocationArgs
                                    {
                                        AgentId = TorrerioData.AgentId,
                                        Latitude = position.Latitude,
                                        Longitude = position.Longitude,
                                        TimestampUTC = CurrentTime
                                    };
                                }
                                else
                                {
                                    //get the location using xamarin essentials.
                                    var xamarinEssentialsLocation = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Default, TimeSpan.FromSeconds(10)));
                                    // The lookup above waits up to 10 seconds at default accuracy;
                                    // when it returns null, nothing new is built here.
                                    if (xamarinEssentialsLocation != null)
                                    {
                                        locationArgs = new LocationArgs
                                        {
                                            AgentId = TorrerioData.AgentId,
                                            Latitude = xamarinEssentialsLocation.Latitude,
                                            Longitude = xamarinEssentialsLocation.Longitude,
                                            TimestampUTC = CurrentTime
                                        };
                                    }
                                }


                                // Posting needs both a position and a non-empty auth token;
                                // without them the run ends silently.
                                if (locationArgs != null && !string.IsNullOrEmpty(TorrerioData.AuthToken))
                                {
                                    // Latitude is compared with X and longitude with Y, matching
                                    // how the point is stored after a successful post.
                                    var distanceBetweenPoints = Geospatial.DistanceInKilometers(locationArgs.Latitude, locationArgs.Longitude, lastLocationPoint.X, lastLocationPoint.Y);
                                    if (distanceBetweenPoints > MINDISTANCETOSHOWCHANGEINKILOMETERS)
                                    {
                                        CancellationTokenSource sourceToken = new CancellationTokenSource();
                                        // The client is resolved from the Bootstrap container on
                                        // every call; the token source is never cancelled here.
                                        var apiResult = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).UpdateAgentCurrentLocation(locationArgs, TorrerioData.AuthToken, sourceToken.Token);

                                        // On failure the last point stays unchanged, so the next
                                        // call measures from the same place and tries again.
                                        if (!apiResult.Success)
                                        {
                                            await BaseViewModel.ShowPopup("Alert", apiResult.Message);
                                        }
                                        else
                                        {
                                            // record last location point
                                            lastLocationPoint.X = locationArgs.Latitude;
                                            lastLocationPoint.Y = locationArgs.Longitude;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Retries only when the settings page was not opened; the branch
                                // above sets the flag whenever the first GPS check failed, so this
                                // runs only if GPS turned off between the two checks.
                                if (!IsOpenLocationSettingPage)
                                    await Device.InvokeOnMainThreadAsync(() => UpdateAgentLocation());
                            }
                        }
                        else
                        {
                            // Denied path: each round adds one, and on Android a second denial
                            // within the same round adds another.
                            denycount = denycount + 1;
                            await BaseViewModel.ShowPopup("Location Denied", AppResource.LocationDeniedMessage);

                            await Device.InvokeOnMainThreadAsync(async () =>
                            {
                                if (Device.RuntimePlatform == "Android")
                                {
                                    // Asks again on Android, this time with the second argument
                                    // false, unlike the first check.
                                    locationStatus = await BaseViewModel.RequestandCheckPermission(Permission.Location, false);
                                    if (locationStatus == PermissionStatus.Denied)
                                    {
                                        denycount = denycount + 1;
                                        await BaseViewModel.ShowPopup("Location Denied", AppResource.LocationDeniedMessage);
                                    }
                                }

                                // On iOS with GPS off, the user is sent to the system settings
                                // page instead.
                                if (Device.RuntimePlatform == "iOS" && !DependencyService.Get<ILocationSettings>().IsGPSAvailable())
                                {
                                    IsOpenLocationSettingPage = true;
                                    await DependencyService.Get<ILocationSettings>().OpenSettingsOniOS();
                                }

                                // Retrying stops at four denials: on Android two denials per round
                                // reach that after two rounds, on iOS after four rounds.
                                if (denycount >= 4)
                                {
                                    await BaseViewModel.ShowPopup("Alert", AppResource.LocationRestrictionMessage);
                                }
                                else
                                    UpdateAgentLocation();
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown " + ex.ToString());
            }
        }

        /// <summary>
        /// Runs the same checks as UpdateAgentLocation once, without retries, denial counting or
        /// the settings-page flag. It returns true only when permission is granted and GPS is on,
        /// possibly after opening settings; every other path returns false.
        /// </summary>
        public static async Task<bool> CheckLocationStatus()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>();
            }
            else
            {
                await CrossPermissions.Current.RequestPermissionAsync<LocationPermission>();
            }

            // Check Location permissions
            var locationStatus = await BaseViewModel.RequestandCheckPermission(Permission.Location, true);

            if (locationStatus == PermissionStatus.Granted)
            {
                if (!DependencyService.Get<ILocationSettings>().IsGPSAvailable())
                {
                    DependencyService.Get<ILocationSettings>().OpenSettings();
                }

                if (DependencyService.Get<ILocationSettings>().IsGPSAvailable())
                {
                    return true;
                }
                else
                    return false;
            }
            else
            {
                // Not granted: Android shows a popup asking for permission, and iOS opens settings
                // only when GPS is off.
                if (Device.RuntimePlatform == "Android")
                {
                    await BaseViewModel.ShowPopup("Alert", AppResource.LocationGrantPermissionMessage);
                }
                if (Device.RuntimePlatform == "iOS" && !DependencyService.Get<ILocationSettings>().IsGPSAvailable())
                {
                    await DependencyService.Get<ILocationSettings>().OpenSettingsOniOS();
                }
            }
            return false;
        }

    }
}
