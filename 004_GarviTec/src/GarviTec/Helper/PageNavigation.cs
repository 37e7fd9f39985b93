/*
 * Pushes a page onto the given navigation stack or, when none is given, onto the main page's
 * stack.
 */
using GarviTec.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Helper
{
	[Preserve(AllMembers = true)]
	public class PageNavigation
	{
		public static async Task NavigationAsync(ContentPage page, bool isLoadBusyIndicator = false, int delay = 0, bool isAnimation = true, INavigation navigation = null)
		{
			// Shows a busy indicator as the page content during the push and the optional delay,
			// then restores the original content wrapped in a new Grid. This branch ignores
			// isAnimation and always pushes with animation.
			if (isLoadBusyIndicator)
			{
				var previousContent = page.Content;
				var indeicator = new BusyIndicatorView();
				indeicator.IsVisible = true;
				page.Content = indeicator;
				if (navigation == null)
					await Application.Current.MainPage.Navigation.PushAsync(page);
				else
					await navigation.PushAsync(page);
				if (delay > 0) await Task.Delay(delay);
				indeicator.IsVisible = false;
				Grid grid = new Grid();
				page.Content = grid;
				grid.Children.Add(previousContent);
			}
			else
			{
				if (navigation == null)
					await Application.Current.MainPage.Navigation.PushAsync(page, isAnimation);
				else
					await navigation.PushAsync(page, isAnimation);
			}
		}
	}
}
