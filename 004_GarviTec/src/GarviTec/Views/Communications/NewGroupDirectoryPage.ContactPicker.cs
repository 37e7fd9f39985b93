using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using GarviTec.ViewModels.Communications;

using Syncfusion.XForms.PopupLayout;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.ComboBox;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Models;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class NewGroupDirectoryPage : ContentPage
    {
        public NewGroupDirectoryPage()
        {
            InitializeComponent();
            viewModel = new NewGroupDirectoryPageViewModel();

            BindingContext = viewModel; 
            
            SfListView.SelectionChanged += OnSelectionChanged;
        }  

        //
        // This event is raised when a selection changes.
        //
        void OnSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            if (e.ReferenceList != null)
            {
                foreach (ContactsInfo item in e.ReferenceList)
                {
                    if (viewModel.SelectedContacts!=null&&viewModel.SelectedContacts.Contains(item))
                    {
                        viewModel.SelectedContacts.Remove(item);
                    }
                }
                viewModel.ContactsInfo = new ObservableCollection<ContactsInfo>(viewModel.ContactsInfo.Where(contact => contact.IsChecked == false));
            }
        }


        /// <summary>
        /// Invoked when the cancel button of the contact selection is tapped.
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="arg">The instance containing the event data.</param>
        void OnEmailTapped(object sender, EventArgs arg)
        {
            viewModel.EmailComposer.BestEmail = "";
        }

        /// <summary>
        /// Invoked when the cancel button of the recipients view is tapped.
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="arg">The instance containing the event data.</param>
        void OnRecipientsCrossTapped(object sender, EventArgs arg)
        {
            viewModel.LogicalLayout.ParentMessagePage.CancelReceipientClicked();
        }

        /// <summary>
        /// Invoked when the searchbar is edited.
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="e">The instance containing the event data.</param>
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            viewModel.UserMailIds.Clear();
            viewModel.FirstLetter = text;
            if (text.Length >= 2)
            {
                viewModel.SearchUser();
            }
        }


        /// <summary>
        /// Invoke when btnContacts_Clicked is called.
        /// </summary>
        /// <param name="sender">The Object instance where event is being triggered</param>
        /// <param name="e">The instance containing the event data.</param>
        void btnContacts_Clicked(object sender, System.EventArgs e)
        {
            gridIntialView.IsVisible = false;
            SelectContactsGrid.IsVisible = true;
            viewModel.ContactsInfo.Clear();
            viewModel.ShowContacts();
        }


        /// <summary>
        /// Invoked when a property of the list view changes; searches the contacts when the selected items change.
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void SfListView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItems")
            {
                viewModel.ContactsSearching();
            }
        }

        /// <summary>
        /// method to deselect tapped list view item
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void SfListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            SfListView.SelectedIndex = -1;




        }

        /// <summary>
        /// Invoked when the SfComboBox's SelectedItem property is changed.
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            viewModel.Selectedmembers.Clear();
            viewModel.Selectedmembers = (comboBox.SelectedItems as IEnumerable<object>)?.ToList() ?? new List<object>();
        }

        /// <summary>
        /// Invoked when the combo box needs items for the typed text.
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="e">The instance containing the event data.</param>
        private async void ComboBox_ItemsSourceNeeded(object sender, Syncfusion.XForms.ComboBox.ItemsSourceNeededEventArgs e)
        {
            if (e.Text.Length > 2 && triggerCount == 1)
            {
                triggerCount = 0;
                viewModel.FirstLetter = e.Text;
                viewModel.SearchUser();
            }

            await Task.Delay(1000);
            {
                if (e.Text.Length > 2)
                {
                    viewModel.FirstLetter = e.Text;
                    triggerCount = 0;
                    viewModel.SearchUser();
                }
            }

            comboBox.ItemsSource = viewModel.UserMailIds;
        }

        /// <summary>
        /// Invoked when the drop-down text changes.
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="e">The instance containing the event data.</param>
        public void ComboBox_DropDownTextChanged(object sender, Syncfusion.XForms.ComboBox.DropDownTextChangedEventArgs e)
        {
            triggerCount = 1;
        }

        /// <summary>
        /// Invoked when a token of the recipients box is being removed.
        /// </summary>
        /// <param name="sender">The object instance where the event is being triggered.</param>
        /// <param name="e">The instanceocntaining the event data.</param>
        private void SfComboBox_RemovingToken1(object sender, Syncfusion.XForms.ComboBox.MultiItemSelectionChangingEventArgs e)
        {
            comboBox.RemovingToken -= SfComboBox_RemovingToken1;
        }
    }
}
