using Xamarin.Forms.Internals;

namespace GarviTec.Enums
{
    /// <summary>
    /// The pages from which officers are added to a conversation.
    /// </summary>
    [Preserve(AllMembers = true)]
    public enum PageName
    {
        EditGroup,
        GroupChat,
        PrivateChat,
        PrivateMessage
    }
}
