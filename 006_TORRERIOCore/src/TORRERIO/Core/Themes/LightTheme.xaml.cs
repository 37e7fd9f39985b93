/*
 * Resource dictionary whose entries come from its paired XAML, compiled at build time and
 * protected from linker stripping.
 */
using Xamarin.Forms;
using Syncfusion.XForms.TabView;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace TORRERIO.Core.Themes
{
	[Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class LightTheme : ResourceDictionary
	{
		public LightTheme()
		{
			// Loads the XAML-defined entries; without this call the dictionary stays empty.
			this.InitializeComponent();
		}
	}
}
