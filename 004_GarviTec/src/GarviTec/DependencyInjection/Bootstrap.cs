/*
 * Builds the service container with every service registered as a singleton, then writes the given
 * base URL into the connection manager of the resolved Captin client. Helpers such as
 * CheckOfficerRole read the static container, so Start must run before they do.
 */
using GarviTec.Helper;
using Microsoft.Extensions.DependencyInjection;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Geolocator;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services;
using ZaltaTo.Captin.Client.Services.Interface;
using ZaltaTo.Captin.Infrastructure.Utility;
using ZaltaTo.Captin.Models.SideMenuItem;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.DependencyInjection
{
	[Preserve(AllMembers = true)]
	public class Bootstrap
	{		

		/// <summary>
		/// Null until Start runs; each later call to Start replaces it.
		/// </summary>
		public static IServiceProvider container;
		public static void Start(string baseURL = null)
		{
			container = new ServiceCollection()
					.AddSingleton<ICaptinClientHost, TORRERIOXamarinCaptinClientHost>()
					.AddSingleton<AppPermission>()
					.AddSingleton<Services.GoogleMapsApiService>()
		   .AddSingleton<CaptinClientXamarinForms>()
		   .AddSingleton<ICaptinConnectionManager, CaptinConnectionManager>()
				   .AddSingleton<IHttpRepository, HttpRepository>()
				   .AddSingleton<IRestClient, RestClient>()
				   .BuildServiceProvider();
			// Resolving here creates the singleton, so later lookups share this instance and its
			// BaseURL; a null baseURL is stored as is.
			if(container.GetService(typeof(CaptinClientXamarinForms)) is CaptinClientXamarinForms captinClient)
			{
				captinClient.connectionManager.BaseURL = baseURL;
			}
			
		}
	}
}
