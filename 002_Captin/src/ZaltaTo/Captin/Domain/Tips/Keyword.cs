/*
 * Agency-owned keyword with suggestion text and the creator's name stored as plain text.
 */
namespace ZaltaTo.Captin.Domain.Tips
{
    using System;
    using ZaltaTo.Captin.Models.Agency;

    public class Keyword : BaseEntity<Guid>
    {
        public Keyword()
        {
            this.CreatedDateTime = DateTime.UtcNow;
            // Clears the edit time the base constructor set, so a new keyword shows no edit.
            this.EditedDateTime = null;
        }

        public Agency Agency { get; set; }

        public Guid AgencyId { get; set; }

        public string Name { get; set; }

        public string SuggestionText { get; set; }

        public string CreatorName { get; set; }
    }
}
