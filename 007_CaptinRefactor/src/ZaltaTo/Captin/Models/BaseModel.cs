namespace ZaltaTo.Captin.Models
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms.Internals;

    /// <summary>
    /// The model base.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class BaseModel :  INotifyPropertyChanged
    {
        /// <summary>
        /// The edited date time.
        /// </summary>
        private DateTime? editedDateTime;

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the created date time.
        /// </summary>
        /// <value>The created date time.</value>
        public DateTime? CreatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the creator agent id.
        /// </summary>
        /// <value>The creator agent id.</value>
        public Guid? CreatorAgentId { get; set; }

        /// <summary>
        /// Gets or sets the edited date time.
        /// </summary>
        /// <value>The edited date time.</value>
        public DateTime? EditedDateTime
        {
            // EditedDateTime is the only base property that raises PropertyChanged; the others are
            // plain auto-properties. Id is Guid.Empty unless a subclass or caller sets it.
            get
            {
                return this.editedDateTime;
            }
            set
            {
                this.editedDateTime = value;
                this.OnPropertyChanged("EditedDateTime");
            }
        }

        /// <summary>
        /// Gets or sets the editor agent id.
        /// </summary>
        /// <value>The editor agent id.</value>
        public Guid? EditedAgentId { get; set; }

        /// <summary>
        /// Gets or sets the deleted date time.
        /// </summary>
        /// <value>The deleted date time.</value>
        public DateTime? DeletedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the deleted agent id.
        /// </summary>
        /// <value>The remover agent id.</value>
        public Guid? DeletedAgentId {get;set;}

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when the argument is omitted.
        /// Subclasses passing a literal must match the property name exactly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // Copying to a local means an unsubscribe between the null check and the call cannot
            // cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler == null)
                return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
