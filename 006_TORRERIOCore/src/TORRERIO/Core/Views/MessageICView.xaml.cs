/*
 * Content view that builds its XAML, removes focus from the text editor when its view model sends
 * "UnfocusEditor", and binds itself to a new view model.
 */
using TORRERIO.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
	public partial class MessageICView : ContentView
    {
        public MessageICView()
        {
            InitializeComponent();

            // The bool payload is ignored, and subscribing before the view model is created
            // catches any message it sends while being constructed.
            MessagingCenter.Subscribe<MessageICViewModel, bool>(this, "UnfocusEditor", (sender, args) =>
            {                
                textEditor.Unfocus();
            });

            BindingContext = new MessageICViewModel();
        }
    }
}
