using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Linq;

namespace GarviTec.Behaviors
{
    /// <summary>
    /// Numeric Validation Behavior
    /// </summary>
    [Preserve (AllMembers = true)]
    public class NumericValidationBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Max length for entry field
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(NumericValidationBehavior), 0);

        /// <summary>
        /// Check special character property
        /// </summary>
        public static readonly BindableProperty IsCheckSpecialCharactersProperty = BindableProperty.Create(nameof(IsCheckSpecialCharacters), typeof(bool), typeof(NumericValidationBehavior), false);

        /// <summary>
        /// Is check numeric digits property
        /// </summary>
        public static readonly BindableProperty IsCheckNumericDigitsProperty = BindableProperty.Create(nameof(IsCheckNumericDigits), typeof(bool), typeof(NumericValidationBehavior), false);


        /// <summary>
        /// To check max length.
        /// </summary>
        /// <value>The length of the max.</value>
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:GarviTec.Behaviors.NumericValidationBehavior"/> is check special characters.
        /// </summary>
        /// <value><c>true</c> if is check special characters; otherwise, <c>false</c>.</value>
        public bool IsCheckSpecialCharacters
        {
            get { return (bool)GetValue(IsCheckSpecialCharactersProperty); }
            set { SetValue(IsCheckSpecialCharactersProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:GarviTec.Behaviors.NumericValidationBehavior"/> is check numeric digits.
        /// </summary>
        /// <value><c>true</c> if is check numeric digits; otherwise, <c>false</c>.</value>
        public bool IsCheckNumericDigits
        {
            get { return (bool)GetValue(IsCheckNumericDigitsProperty); }
            set { SetValue(IsCheckNumericDigitsProperty, value); }
        }

        /// <summary>
        /// Raises the attached to event.
        /// </summary>
        /// <param name="entry">Entry.</param>
        protected override void OnAttachedTo(Entry entry)
        {
            // Setting entry.Text inside the handler raises TextChanged again, so every trim reruns
            // these checks on the shorter text.
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        /// <summary>
        /// Raises the detaching from event.
        /// </summary>
        /// <param name="entry">Entry.</param>
        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }


        /// <summary>
        /// Raises the entry text changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            Entry entry = sender as Entry;
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                // When both flags are set, only this wider check applies (digits plus '+', '(',
                // ')' and '-'); the digits-only check is skipped.
                if (IsCheckSpecialCharacters && entry.Text != null && entry.Text.Length > 0)
                {
                    char[] specialChar = {'+', '(', ')', '-' };
                    // Only the last character is removed, on the premise that the invalid one was
                    // just typed at the end; for example, "12a" becomes "12".
                    if (!args.NewTextValue.ToCharArray().All(x => char.IsDigit(x) || specialChar.Contains(x)))
                        entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }
                else if (IsCheckNumericDigits)
                {
                    if (!args.NewTextValue.ToCharArray().All(x => char.IsDigit(x)))
                        entry.Text = entry.Text.Remove(entry.Text.Length - 1);
                }

                // Text longer than MaxLength is cut to MaxLength characters. MaxLength defaults to
                // 0, which cuts any text to empty, so it must be set.
                if (entry.Text != null && entry.Text.Length > 0)
                    if (entry.Text.Length > MaxLength)
                        entry.Text = entry.Text.Substring(0, MaxLength);
            }
            else
            {
                // Null, empty or whitespace-only input always ends up as an empty string.
                entry.Text = string.Empty;
            }
        }
    }
}
