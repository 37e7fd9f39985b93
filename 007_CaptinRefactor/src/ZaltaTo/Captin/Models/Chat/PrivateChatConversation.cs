/*
 * Holds the agents taking part in a private chat; the constructor starts the list empty, so it is
 * not null on a new instance.
 */
using ZaltaTo.Captin.Models.Agency;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Chat
{
    [Preserve (AllMembers = true)]
    public class PrivateChatConversation
    {
        public List<Agent> Participants { get; set; }

        public PrivateChatConversation ()
        {
            Participants = new List<Agent> ();
        }
    }
}
