/*
 * Code-behind for a page whose layout is declared in XAML; its only logic is building that layout
 * when the page is constructed.
 */
using TORRERIO.Core.ViewModels.Base;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace TORRERIO.Core.Views
{
  /// <summary>
  /// Xaml Cs logic for the HomeTabbedView.xaml View
  /// </summary>
  [XamlCompilation(XamlCompilationOptions.Compile)]
  [Preserve(AllMembers = true)]
  public partial class HomeTabbedView : ContentPage
  {
    public HomeTabbedView()
    {
      // Builds the controls declared in the XAML, so fields for named elements stay unset until
      // this call runs.
      InitializeComponent();
    }
  }
}
