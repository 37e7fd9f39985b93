/*
 * Reports a change to one map area, with the kind of change given by the nested enum.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System;

    public class MapAreaArgs
    {
        public Guid MapAreaId { get; set; }
        public MessageType Message { get; set; }

        /// <summary>
        /// Add is the first member and so the default value, meaning a new MapAreaArgs reports Add
        /// until Message is set.
        /// </summary>
        public enum MessageType
        {
            Add,
            Delete,
            Update,
            DeleteAndUpdate
        }
    }
}
