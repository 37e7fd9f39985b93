/*
 * Shows an officer welfare check page whose popup is opened by message and whose unexpected
 * closing ends the session. Each time the page appears it builds a new
 * OfficerWelfareCheckViewModel from the id and status given at construction. While the page is
 * shown, an "OpenWelfarePopup" message opens filterPopUp. If the popup closes while the view
 * model's manual-close flag is false, recording stops and the top modal page is popped.
 */
using System;
using TORRERIO.Core.ViewModels;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using Syncfusion.XForms.Core;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfficerWelfareCheckMainPage : ContentPage
    {
        #region Fields

        /// <summary>
        /// Kept only to rebuild the view model on each appearance; null when not supplied.
        /// </summary>
        private Guid? officerWelfareCheckId;
        private OfficerWelfareStatus? officerWelfareStatus;

        #endregion

        #region Constructor

        public OfficerWelfareCheckMainPage(Guid? officerWelfareCheckId = null,
            OfficerWelfareStatus? officerWelfareStatus = null)
        {
            InitializeComponent();
            this.officerWelfareCheckId = officerWelfareCheckId;
            this.officerWelfareStatus = officerWelfareStatus;
        }

        #endregion

        #region Override Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A fresh view model per appearance, so state from an earlier visit is not reused.
            BindingContext = new OfficerWelfareCheckViewModel(officerWelfareCheckId, officerWelfareStatus);

            MessagingCenter.Subscribe<object>(this, "OpenWelfarePopup", (sender) =>
            {
                filterPopUp.IsOpen = true;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Matches the Subscribe in OnAppearing, so the popup opens only while this page is
            // shown.
            MessagingCenter.Unsubscribe<object>(this, "OpenWelfarePopup");
        }

        #endregion

        #region SfPopupEvents

        private async void filterPopUp_Closing(object sender, CancelEventArgs e)
        {
            if (BindingContext is OfficerWelfareCheckViewModel viewModel)
            {
                // A close flagged as manual skips stopping the recording and leaves the modal
                // stack alone.
                if (!viewModel.IsPopClosedManually)
                {
                    viewModel.StopRecording();
                    // Skips popping when no modal page is open.
                    if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                    {
                        await Application.Current.MainPage.Navigation.PopModalAsync();
                    }
                }
            }
        }

        #endregion
    }
}
