/*
 * Shows a selected investigative lead on a tabbed page and keeps the view model's narrative name
 * in step with the chosen tab: tab 0 maps to the lead narrative, tab 1 to event and tab 2 to
 * disposition.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Models.Lead;
using GarviTec.Helper;
using ZaltaTo.Captin.Models.Lead;
using TORRERIO.Core.ViewModels;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class LeadDetailTabbedPage : ContentPage
    {
        public LeadDetailTabbedPage(InvestigativeLead selectedLead)
        {
            InitializeComponent();
            // Each page builds its own view model; the narrative name then starts at the lead
            // description, the same value tab 0 sets.
            BindingContext = new LeadDetailViewModel(selectedLead);
            (this.BindingContext as LeadDetailViewModel).narrativeName = (NarrativeType.Lead).GetDescription();
        }

        private void tabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            LeadDetailViewModel viewModel = this.BindingContext as LeadDetailViewModel;
            // Skips the update if the binding context is not a LeadDetailViewModel.
            if (viewModel != null)
            {
                // Any index outside 0–2 leaves the previous narrative name in place.
                if (e.Index == 0)
                {
                    viewModel.narrativeName = (NarrativeType.Lead).GetDescription();
                }
                if (e.Index == 1)
                {
                    viewModel.narrativeName = (NarrativeType.Event).GetDescription();
                }
                if (e.Index == 2)
                {
                    viewModel.narrativeName = (NarrativeType.Disposition).GetDescription();
                }
            }
        }
    }
}
