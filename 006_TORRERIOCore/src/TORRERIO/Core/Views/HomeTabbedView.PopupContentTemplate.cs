using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORRERIO.Core.Views
{
    public partial class HomeTabbedView : ContentPage
    {
        /// <summary>
        /// Makes the content of the "Comment IC" popup: HomeTabbedView.xaml holds only that content.
        /// </summary>
        private sealed class PopupContentTemplate
        {
            internal object[] parentValues;

            internal HomeTabbedView root;

            /// <summary>
            /// The content is detached from the throwaway page so the popup can become its parent,
            /// since a view has only one parent.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var page = new ContentPage().LoadFromXaml(typeof(HomeTabbedView));
                var content = page.Content;
                page.Content = null;
                return content;
            }
        }
    }
}
