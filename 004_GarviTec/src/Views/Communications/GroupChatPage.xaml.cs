using GarviTec.Views.Templates;
using Xamarin.Forms;

namespace GarviTec.Views.Communications
{
    public partial class GroupChatPage : ContentPage
    {
        private readonly DataTemplate incomingGroupImageTemplate = new DataTemplate(() => new IncomingGroupImageTemplate());

        private readonly DataTemplate outgoingImageTemplate = new DataTemplate(() => new OutgoingImageTemplate());
    }
}
