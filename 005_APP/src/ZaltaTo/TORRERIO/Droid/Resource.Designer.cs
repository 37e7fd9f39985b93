#pragma warning disable 1591

namespace ZaltaTo.TORRERIO.Droid {
	
	
	/// <summary>Auto-generated for a Xamarin.Android code-behind file. Updated by Build Actions.</summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591
