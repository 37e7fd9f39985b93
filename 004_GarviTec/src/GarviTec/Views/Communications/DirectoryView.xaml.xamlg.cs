/*
 * Binds the view to a DirectoryViewModel and responds to user input. The search box filters the
 * model's Members by name into SelectedIncidentAgents. The agency and status combo boxes reload
 * agents for the chosen status. After either combo box changes while the model's IsInitialized is
 * false, the selected agency id and status are stored in Application.Properties and saved, so they
 * survive an app restart.
 */
using System.Collections.Generic;
using System.Linq;
using GarviTec.Helper;

namespace GarviTec.Views.Communications
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	[global::Xamarin.Forms.Internals.Preserve(AllMembers = true)]
	public partial class DirectoryView : global::Xamarin.Forms.ContentView
	{
		public DirectoryView(bool isCallDirectory = false)
		{
			InitializeComponent();
			this.BindingContext = new ViewModels.Communications.DirectoryViewModel(isCallDirectory, Navigation);
		}

		void BackButton_Tapped(object sender, System.EventArgs e)
		{
		    Navigation.PopAsync();
        }

		void searchDirectory_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
		{
			if (this.BindingContext != null)
			{
				if (this.BindingContext is ViewModels.Communications.DirectoryViewModel directoryViewModel)
				{
					if (!string.IsNullOrWhiteSpace(e.NewTextValue))
					{
						// The match is a case-insensitive substring test, since both sides are
						// lowercased; for example, typing "AN" matches "Dana". A null Members
						// gives an empty list, which shows the empty message.
						List<ZaltaTo.Captin.Models.Agency.Agent> memberItemsSource = directoryViewModel.Members == null ? new List<ZaltaTo.Captin.Models.Agency.Agent>() : directoryViewModel.Members.Where(a => a.Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();
						if (memberItemsSource.Count > 0)
						{
							emptyMessageLabel.IsVisible = false;
							// Only a non-empty result replaces SelectedIncidentAgents. When
							// nothing matches, the previous list stays bound and only the empty
							// label appears.
							directoryViewModel.SelectedIncidentAgents = new System.Collections.ObjectModel.ObservableCollection<ZaltaTo.Captin.Models.Agency.Agent>(memberItemsSource);
						}
						else
						{
							emptyMessageLabel.IsVisible = true;
						}
					}
					else
					{
						// Blank or whitespace-only text restores the full Members list as a new
						// collection.
						emptyMessageLabel.IsVisible = false;
						directoryViewModel.SelectedIncidentAgents = directoryViewModel.Members == null ? new System.Collections.ObjectModel.ObservableCollection<ZaltaTo.Captin.Models.Agency.Agent>() : new System.Collections.ObjectModel.ObservableCollection<ZaltaTo.Captin.Models.Agency.Agent>(directoryViewModel.Members);
					}
				}
			}
		}

		async void agencyComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
		{
			if (this.BindingContext != null)
			{
				if (this.BindingContext is ViewModels.Communications.DirectoryViewModel directoryViewModel)
				{
					// The status comes from the model's SelectedStatus and is compared with each
					// OfficerStatus description. If the status matches none of them, nothing is
					// reloaded, but the save step below still runs.
					if (directoryViewModel.SelectedStatus == ZaltaTo.Captin.Models.Directory.OfficerStatus.Active.GetDescription())
					{
						await directoryViewModel.SetActiveAgents();
					}
					else if (directoryViewModel.SelectedStatus == ZaltaTo.Captin.Models.Directory.OfficerStatus.Deactivated.GetDescription())
					{
						await directoryViewModel.SetDeactivatedAgents();
					}
					else if (directoryViewModel.SelectedStatus == ZaltaTo.Captin.Models.Directory.OfficerStatus.All.GetDescription())
					{
						await directoryViewModel.SetAllAgents();
					}

					// SelectedAgency must be non-null here because its Id is read.
					if (!directoryViewModel.IsInitialized)
					{
						Xamarin.Forms.Application.Current.Properties["Directory_SelectedAgency"] = directoryViewModel.SelectedAgency.Id;
						Xamarin.Forms.Application.Current.Properties["Directory_SelectedStatus"] = directoryViewModel.SelectedStatus;
						await Xamarin.Forms.Application.Current.SavePropertiesAsync();
					}
				}
			}
		}

		async void agentStatusComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
		{
			if (this.BindingContext != null)
			{
				if (this.BindingContext is ViewModels.Communications.DirectoryViewModel directoryViewModel)
				{
					// This handler compares e.Value.ToString(), the newly selected item, instead
					// of the model's SelectedStatus.
					if (e.Value.ToString() == ZaltaTo.Captin.Models.Directory.OfficerStatus.Active.GetDescription())
					{
						await directoryViewModel.SetActiveAgents();
					}
					else if (e.Value.ToString() == ZaltaTo.Captin.Models.Directory.OfficerStatus.Deactivated.GetDescription())
					{
						await directoryViewModel.SetDeactivatedAgents();
					}
					else if (e.Value.ToString() == ZaltaTo.Captin.Models.Directory.OfficerStatus.All.GetDescription())
					{
						await directoryViewModel.SetAllAgents();
					}

					if (!directoryViewModel.IsInitialized)
					{
						// Stores the same two keys as the agency handler, so the last change from
						// either combo box wins.
						Xamarin.Forms.Application.Current.Properties["Directory_SelectedAgency"] = directoryViewModel.SelectedAgency.Id;
						Xamarin.Forms.Application.Current.Properties["Directory_SelectedStatus"] = directoryViewModel.SelectedStatus;
						await Xamarin.Forms.Application.Current.SavePropertiesAsync();
					}
				}
			}
		}
	}
}
