/*
 * Generic base for entities keyed by an Id of type T, with audit fields for creation, editing and
 * soft deletion, each tied to an agent Guid.
 */
namespace ZaltaTo.Captin.Domain
{
    using System;

    public class BaseEntity<T>
    {
        /// <summary>
        /// Stamps creation and edit times in UTC; derived constructors may overwrite them.
        /// </summary>
        public BaseEntity()
        {
            this.CreatedDateTime = DateTime.UtcNow;
            this.EditedDateTime = DateTime.UtcNow;
        }

        public T Id { get; set; }

        public DateTime? CreatedDateTime { get; set; }

        public Guid? CreatorAgentId { get; set; }

        public DateTime? EditedDateTime { get; set; }

        public Guid? EditedAgentId { get; set; }

        public DateTime? DeletedDateTime { get; set; }

        public Guid? DeletedAgentId { get; set; }

        public Boolean IsDeleted { get; set; }
    }
}
