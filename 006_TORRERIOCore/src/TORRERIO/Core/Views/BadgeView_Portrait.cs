/*
 * Builds a Xamarin.Forms content view bound to a new view model, then shows or hides each
 * communication button from that view model's permission flags, once, at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using TORRERIO.Core.ViewModels;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class CommunicationView : ContentView
    {
        CommunicationViewModel communicationViewModel;
        #region Constructor

        public CommunicationView()
        {
            // This must run first so the named buttons exist before their visibility is set below.
            InitializeComponent();
            communicationViewModel = new CommunicationViewModel();
            BindingContext = communicationViewModel;
            // These are one-time assignments, not bindings, so later permission changes won't
            // update the buttons.
            bugreportbutton.IsVisible = communicationViewModel.Permissions.CanBugReport;
            notesAndDocsbutton.IsVisible = communicationViewModel.Permissions.CanNotesAndDocs;
            MessageButton.IsVisible = communicationViewModel.Permissions.CanViewMessageList;
            DirectoryButton.IsVisible = communicationViewModel.Permissions.CanViewDirectory;
            CallButton.IsVisible = communicationViewModel.Permissions.CanPlacePhoneCallViaDirectory;
            ChatButton.IsVisible = communicationViewModel.Permissions.CanChat;
            MessageICButton.IsVisible = communicationViewModel.Permissions.CanMessageIC;
        }
        #endregion
    }
}
