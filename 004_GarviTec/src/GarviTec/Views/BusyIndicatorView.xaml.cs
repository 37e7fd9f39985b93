/*
 * A Xamarin.Forms content view whose layout is declared in its XAML, compiled ahead of time, with
 * all members kept from linker trimming.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    /// <summary>
    /// Busy Indicator View.
    /// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class BusyIndicatorView : ContentView
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public BusyIndicatorView()
        {
            // Builds the controls declared in the XAML; without this call the view shows nothing.
            InitializeComponent();
        }

        #endregion
    }
}
