/*
 * A message hierarchy separate from the args types: Message records its runtime type, a string Id,
 * a username and a UTC timestamp, and two subclasses each add a time.
 */
namespace ZaltaTo.Captin.Messages
{
using System;

    public class Message
    {
        public Type TypeInfo { get; set; }

        public string Id { get; set; }
        public string Username { get; set; }
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Leaves every property unset; both subclass constructors chain here, so their Id,
        /// TypeInfo and Timestamp stay empty until set.
        /// </summary>
        public Message() { }

        public Message(string username)
        {
            this.Id = Guid.NewGuid().ToString();
            // GetType returns the runtime type, so a subclass reaching this constructor records
            // itself rather than Message.
            this.TypeInfo = this.GetType();
            this.Username = username;
            this.Timestamp = DateTime.UtcNow;
        }
    }

    public class TorrerioAcknowledgementMessage : Message
    {
        public DateTime AcknowledgementTime { get; set; }

        public TorrerioAcknowledgementMessage()
        {
        }
    }

    public class TorrerioActivationMessage : Message
    {
        public DateTime ActivationTime { get; set; }

        public TorrerioActivationMessage()
        {
        }
    }
}
