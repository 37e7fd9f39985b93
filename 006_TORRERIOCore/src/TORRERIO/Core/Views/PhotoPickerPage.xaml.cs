/*
 * Shows a photo-picking list whose view model is built from the private-chat flag, and shows or
 * hides one OK toolbar button in response to messages. While the page is visible it listens for
 * "AddToolBarItem" and "RemoveToolBarItem", and adding binds the button to the view model's
 * OkCommand. List selection changes ask the view model to validate.
 */
using System;

using Syncfusion.ListView.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using View = Xamarin.Forms.View;

using TORRERIO.Core.ViewModels;

namespace TORRERIO.Core.Views
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   [Preserve(AllMembers = true)]
   public partial class PhotoPickerPage : ContentPage
	{
		public PhotoPickerPage(bool isPrivateChat)
        {
            InitializeComponent();
            BindingContext = new PhotoPickerViewModel(isPrivateChat);

            // Built once and reused, so every add message reattaches this same item.
            toolbarItem = new ToolbarItem
            {
                Text = "OK",
                Order = ToolbarItemOrder.Primary,
                Priority = 0
            };
        }

        private ToolbarItem toolbarItem;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<object>(this, "AddToolBarItem", (sender) =>
            {
                // Clearing first keeps a single OK item even when the add message arrives
                // repeatedly.
                ToolbarItems.Clear();
                ToolbarItems.Add(toolbarItem);

                var vm = BindingContext as PhotoPickerViewModel;
                if (vm != null)
                {
                    toolbarItem.Command = vm.OkCommand;
                }
            });

            MessagingCenter.Subscribe<object>(this, "RemoveToolBarItem", (sender) =>
            {
                ToolbarItems.Clear();
            });
        }

        private void SfListView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var vm = BindingContext as PhotoPickerViewModel;
            if (vm != null) vm.Validate();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Pairs with OnAppearing, so each appearance holds one subscription per message.
            MessagingCenter.Unsubscribe<object>(this, "AddToolBarItem");
            MessagingCenter.Unsubscribe<object>(this, "RemoveToolBarItem");
        }
    }
}
