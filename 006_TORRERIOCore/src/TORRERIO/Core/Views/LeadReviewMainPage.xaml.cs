/*
 * Shows a review screen for one lead. The constructor stores the lead, and each appearance builds
 * a view model from it and listens for a message that opens a popup. The listener is removed when
 * the page disappears.
 */
using TORRERIO.Core.ViewModels;
using Models.Lead;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeadReviewMainPage : ContentPage
    {
        InvestigativeLead InvestigativeLead;

        public LeadReviewMainPage(InvestigativeLead investigativeLead)
        {
            InitializeComponent();
            InvestigativeLead = investigativeLead;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new view model is made on every appearance, so state from an earlier one is not
            // kept.
            BindingContext = new LeadReviewViewModel(InvestigativeLead);

            MessagingCenter.Subscribe<object>(this, "OpenReviewPopup", (sender) =>
            {
                popupLayout.IsOpen = true;
                // A main page 400 wide gives a popup 350 wide.
                popupView.WidthRequest = Xamarin.Forms.Application.Current.MainPage.Width - 50;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscribe in OnAppearing, so a hidden page does not open its popup.
            MessagingCenter.Unsubscribe<object>(this, "OpenReviewPopup");
        }

        protected override bool OnBackButtonPressed()
        {
            popupLayout.IsOpen = false;
            return base.OnBackButtonPressed();
        }
    }
}
