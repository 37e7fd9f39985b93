using Xamarin.Forms;

namespace GarviTec.Views.Communications
{
    public partial class AddNewGroupPage : ContentPage
    {
        /// <summary>
        /// Loads the view of each selected member of the new group.
        /// </summary>
        private sealed class ItemTemplateLoader
        {
            internal object[] parentValues;

            internal AddNewGroupPage root;

            /// <summary>
            /// Called by the DataTemplate for each list item, so every call builds a separate view
            /// through the page.
            /// </summary>
            internal object LoadDataTemplate()
            {
                return root.LoadSelectedMemberTemplate();
            }
        }
    }
}
