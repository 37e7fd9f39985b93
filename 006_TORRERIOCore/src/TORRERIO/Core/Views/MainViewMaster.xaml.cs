using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using TORRERIO.Core.Views.Search;
using TORRERIO.Core.ViewModels;


namespace TORRERIO.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class MainViewMaster : ContentPage
	{

		public MainViewMaster()
		{
			this.InitializeComponent();
			// Each page gets its own view model, which OnAppearing reads back from BindingContext.
			this.BindingContext = new MainViewMasterViewModel();
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (this.BindingContext is MainViewMasterViewModel viewModel)
			{
				// While the page is shown, every "Activate" message from a HomeTabbedViewModel
				// copies its bool into IsActivate.
				MessagingCenter.Subscribe<HomeTabbedViewModel, bool>(this, "Activate", (sender, args) => viewModel.IsActivate = args);
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			if (Application.Current.MainPage.Navigation.NavigationStack.Count >= 0)
			{
				// Removes the OnAppearing subscription, so a hidden page stops receiving
				// "Activate" messages.
				MessagingCenter.Unsubscribe<HomeTabbedViewModel, bool>(this, "Activate");
			}
		}
	}
}
