/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Syncfusion.DataSource;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class SourceView : ContentView
    {
        public SourceView()
        {
            // Builds the view's elements from the XAML; any x:Name fields stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
