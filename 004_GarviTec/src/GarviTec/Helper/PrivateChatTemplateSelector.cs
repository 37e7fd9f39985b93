/*
 * Chooses chat message templates: image or text, and outgoing when the author equals the chat's
 * current user, otherwise incoming.
 */
using Syncfusion.XForms.Chat;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarviTec.Helper
{
	[Preserve(AllMembers = true)]
	public class PrivateChatTemplateSelector : DataTemplateSelector
	{
		public SfChat Chat { get; set; }
		public DataTemplate IncomingTemplate { get; set; }
		public DataTemplate OutgoingTemplate { get; set; }
		public DataTemplate IncomingImageTemplate { get; set; }
		public DataTemplate OutgoingImageTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// Image messages are tested first. Chat must be set before selection, and items that
			// are neither image nor text get null.
			if (item is IImageMessage imageMessage)
			{
				if (imageMessage.Author == Chat.CurrentUser)
					return OutgoingImageTemplate;
				return IncomingImageTemplate;
			}
			else if (item is ITextMessage textMessage)
			{
				if (textMessage.Author == Chat.CurrentUser)
					return OutgoingTemplate;
				return IncomingTemplate;
			}
			return null;
		}
	}
}
