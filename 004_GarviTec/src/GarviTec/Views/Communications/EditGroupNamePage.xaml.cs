/*
 * Shows a XAML page for renaming a chat group, with its bindings served by a view model.
 */
using GarviTec.ViewModels.Communications;
using GarviTec.Models;
using Xamarin.Forms.Xaml;

using Xamarin.Forms;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditGroupNamePage : ContentPage
    {
        public EditGroupNamePage(Chat chat)
        {
            InitializeComponent();
            // The view model receives the chat to rename and this page's own navigation stack.
            BindingContext = new EditGroupNameViewModel(chat, Navigation);
        }
    }
}
