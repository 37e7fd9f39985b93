/*
 * A Xamarin.Forms view whose XAML is compiled at build time and whose members are kept from linker
 * trimming; its code only loads that markup.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Color;
using Client;
using Domain;
using Messages;
using GarviTec;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class EventView : ContentView
    {
        public EventView()
        {
            // Builds the controls declared in the paired XAML; without this call the view renders
            // empty.
            InitializeComponent();
        }
    }
}
