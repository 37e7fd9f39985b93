using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Tips
{
    /// <summary>
    /// Class Keyword.
    /// Implements the <see cref="ZaltaTo.Captin.Models.BaseModel" />
    /// </summary>
    /// <seealso cref="ZaltaTo.Captin.Models.BaseModel" />
    [Preserve(AllMembers = true)]
    public class Keyword : BaseModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the agency id.
        /// </summary>
        /// <value>The agency id.</value>
        public Guid AgencyId { get; set; }

        #region Name Property

        /// <summary>
        /// The name.
        /// </summary>
        private string name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name 
        { 
            // Name, SuggestionText and CreatorName raise PropertyChanged through nameof, so
            // renames stay in sync. AgencyId raises nothing.
            get=> this.name;
            set
            {
                // No trimming or null check is done, so null or empty names are stored as given
                // and still notify.
                this.name = value;
                this.OnPropertyChanged(nameof(Name));
            }
        }

        #endregion

        #region Suggestion Property

        /// <summary>
        /// The suggestion text.
        /// </summary>
        private string suggestionText;

        /// <summary>
        /// Gets or sets the suggestion text.
        /// </summary>
        /// <value>The suggestion text.</value>
        public string SuggestionText
        {
            get => this.suggestionText;
            set
            {
                // SuggestionText is independent of Name, and setting one never updates the other.
                this.suggestionText = value;
                this.OnPropertyChanged(nameof(SuggestionText));
            }
        }

        #endregion

        #region CreatorName

        /// <summary>
        /// The creator's name.
        /// </summary>
        private string creatorName;

        /// <summary>
        /// Gets or sets the creator's name.
        /// </summary>
        /// <value>The creator's name.</value>
        public string CreatorName
        {
            get => this.creatorName;
            set
            {
                // CreatorName is stored separately from BaseModel.CreatorAgentId, and nothing here
                // keeps them consistent.
                this.creatorName = value;
                this.OnPropertyChanged(nameof(CreatorName));
            }
        }
        #endregion

        #endregion

    }
}
