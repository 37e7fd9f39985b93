/*
 * Supplies the chat page with data templates that build the incoming and outgoing image message
 * views.
 */
using Xamarin.Forms;
using GarviTec.Views.Templates;

namespace GarviTec.Views.Communications
{
    public partial class PrivateChatPage : ContentPage
    {
        #region DataTemplates

        /// <summary>
        /// Each read creates a new template, since this is an expression-bodied property rather
        /// than a stored field.
        /// </summary>
        DataTemplate _incomingImageTemplate => new DataTemplate(() => new IncomingImageTemplate());

        DataTemplate _OutGoingImageTemplate => new DataTemplate(() => new OutgoingImageTemplate());
        #endregion
    }
}
