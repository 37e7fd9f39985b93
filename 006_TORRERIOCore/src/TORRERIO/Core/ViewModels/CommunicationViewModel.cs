/*
 * Backs the communication screen with commands that each open another page. Most push onto the
 * main page's navigation stack, and chat goes through PageNavigation. The notes-and-docs page and
 * the Message IC page both need an IsAgentActive flag from the application Properties store.
 * Message IC also needs the messaging permission. When a check fails, a popup is shown in place of
 * the page. All commands are created once, in the constructor.
 */
using System;
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.ViewModels;
using Plugin.Permissions.Abstractions;
using ZaltaTo.Captin.Models.Resources;
using ZaltaTo.TORRERIO;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static GarviTec.Commands.DelegateCommand;
using PopupLayout = Syncfusion.XForms.PopupLayout.PopupLayout;
using GarviTec.Communication;
using ZaltaTo.Captin.Client;
using GarviTec.Views.Communications;
using TORRERIO.Core.Views;
using GarviTec.ViewModels.Communications;

namespace TORRERIO.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class CommunicationViewModel : BaseViewModel
    {
        public CommunicationViewModel()
        {
            InitialiseCommands();
        }

        public DelegateCommand DirectoryCommand { get; set; }
        public DelegateCommand MessagesCommand { get; set; }
        public DelegateCommand CallCommand { get; set; }
        public DelegateCommand ChatCommand { get; set; }
        public DelegateCommand MessageICCommand { get; set; }
        public DelegateCommand BugReportCommand { set; get; }
        public DelegateCommand NotesAndDocsCommand { set; get; }

        /// <summary>
        /// This is to initialise the commands
        /// </summary>
        void InitialiseCommands()
        {
            BugReportCommand = new DelegateCommand(NavigateToBugReportPage);
            NotesAndDocsCommand = new DelegateCommand(NavigateToNotesAndDocsPage);

            // Directory and Call open the same page and differ only in the boolean passed to
            // DirectoryPage.
            DirectoryCommand = new DelegateCommand(NavigateToDirectoryPage);
            ChatCommand = new DelegateCommand(ShowChatPage);
            MessagesCommand = new DelegateCommand(NavigateToMessageTabbedPage);
            CallCommand = new DelegateCommand(NavigateToDirectory);
            MessageICCommand = new DelegateCommand(NavigateToMessageICPage);
        }


        private async void ShowChatPage(object obj)
        {
            // Chat does not push directly: it hands the tabbed page and its two extra arguments to
            // PageNavigation.NavigationAsync.
            await PageNavigation.NavigationAsync(new ChatTabbedPage(), true, 0);
        }
        private async void NavigateToBugReportPage(object obj) => await Application.Current.MainPage.Navigation.PushAsync(new TORRERIO.Core.Views.BugReportPage());

        private async void NavigateToNotesAndDocsPage(object obj)
        {
            // A missing IsAgentActive key counts as inactive. A key that is present is cast to
            // bool, so it must hold a bool value.
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Xamarin.Forms.Application.Current.Properties["IsAgentActive"] : false)
                await Application.Current.MainPage.Navigation.PushAsync(new TORRERIO.Core.Views.NotesAndDocsPage());
            else
                await ShowPopup("Alert", AppResource.ActivateToAccessNotesPageMessage, "Ok");
        }
        private async void NavigateToDirectoryPage(object obj) => await Application.Current.MainPage.Navigation.PushAsync(new DirectoryPage(false));
        private async void NavigateToMessageTabbedPage(object obj) => await Application.Current.MainPage.Navigation.PushAsync(new MessageTabbedPage());
        private async void NavigateToDirectory(object obj) => await Application.Current.MainPage.Navigation.PushAsync(new DirectoryPage(true));
        private async void NavigateToMessageICPage(object obj)
        {
            // Both an active agent and Permissions.CanMessageIC are needed. The popup text depends
            // on which check failed: the activation message when messaging is allowed, otherwise
            // the no-access message.
            if ((Xamarin.Forms.Application.Current.Properties.ContainsKey("IsAgentActive") ? (bool)Xamarin.Forms.Application.Current.Properties["IsAgentActive"] : false) && Permissions.CanMessageIC)
                await Application.Current.MainPage.Navigation.PushAsync(new ContentPage { Title = "MESSAGE IC", Content = new TORRERIO.Core.Views.MessageICView()});
            else
                await ShowPopup("Alert", Permissions.CanMessageIC ? AppResource.ActivateToAccessMessageICPageMessage : AppResource.NoAccessSendMessageICMessage, "Ok");
        }
    }
}
