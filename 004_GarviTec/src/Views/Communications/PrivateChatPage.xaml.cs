using Xamarin.Forms;
using GarviTec.Views.Templates;

namespace GarviTec.Views.Communications
{
    public partial class PrivateChatPage : ContentPage
    {
        #region DataTemplates

        DataTemplate _incomingImageTemplate => new DataTemplate(() =>
        {
            var incomingImageTemplate = new IncomingImageTemplate();
            return incomingImageTemplate;
        });

        DataTemplate _OutGoingImageTemplate => new DataTemplate(() =>
        {
            var outgoingImageTemplate = new OutgoingImageTemplate();
            return outgoingImageTemplate;
        });
        #endregion
    }
}
