/*
 * Code-behind for a two-tab view that shows the leads and team tab headers only when each child
 * view's model grants list permission; the click handlers switch the selected tab by index.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using TORRERIO.Core.ViewModels;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class TeamTabbedView : ContentView
    {
        public TeamTabbedView()
        {
            InitializeComponent();
            // If either child's BindingContext is missing or of another type, that tab keeps its
            // XAML-defined visibility.
            var leadModel = leadView.BindingContext as LeadViewModel;

            if(leadModel!=null)
            leadstab.IsVisible = leadModel.Permissions.CanViewLeadsList;

            var teamModel = teamView.BindingContext as TeamViewModel;

            if (teamModel != null)
                teamtab.IsVisible = teamModel.Permissions.CanViewInvestigativeTeamsList;
        }

        private void lead_Clicked(object sender, EventArgs e)
        {
            // Index 0 is the leads tab.
            tabView.SelectedIndex = 0;
        }

        private void team_Clicked(object sender, EventArgs e)
        {
            var teamModel = teamView.BindingContext as TeamViewModel;

            // When the model is missing or denies permission, the selection stays unchanged.
            if (teamModel != null && teamModel.Permissions.CanViewInvestigativeTeamsList)
                tabView.SelectedIndex = 1;
        }
    }
}
