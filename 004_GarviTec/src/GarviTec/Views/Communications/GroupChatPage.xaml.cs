/*
 * Shows a group chat screen: the constructor loads the XAML layout, then binds it to a view model
 * built from the chat, an optional group id and a multi-window flag.
 */
using System;
using GarviTec.Models;
using GarviTec.ViewModels.Communications;
using GarviTec.Views.Templates;
using Xamarin.Forms;

namespace GarviTec.Views.Communications
{
    public partial class GroupChatPage : ContentPage
    {
        private readonly DataTemplate incomingGroupImageTemplate = new DataTemplate(() => new IncomingGroupImageTemplate());

        private readonly DataTemplate outgoingImageTemplate = new DataTemplate(() => new OutgoingImageTemplate());

        public GroupChatPage(Chat chat, Guid? groupId = null, bool isOpenMultipleWindow = false)
        {
            InitializeComponent();
            // The page's Navigation is passed so the view model can move between pages itself.
            BindingContext = new GroupChatViewModel(chat, groupId, Navigation, isOpenMultipleWindow);
        }
    }
}
