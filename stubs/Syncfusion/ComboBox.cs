// Stand-in for Syncfusion Xamarin controls (not served here): SfComboBox (DataSource, selection, text and their events).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public enum TokensWrapMode { None, Wrap }

    public class SelectionChangedEventArgs : EventArgs
    {
        internal SelectionChangedEventArgs(object value, IList<object> addedItems, IList<object> removedItems)
        {
            Value = value;
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public object Value { get; }
        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    public class DropDownTextChangedEventArgs : EventArgs
    {
        internal DropDownTextChangedEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public class ItemsSourceNeededEventArgs : EventArgs
    {
        internal ItemsSourceNeededEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    public class MultiItemSelectionChangingEventArgs : EventArgs
    {
        internal MultiItemSelectionChangingEventArgs(object removingItem)
        {
            RemovingItem = removingItem;
        }

        public object RemovingItem { get; }
        public bool Cancel { get; set; }
    }

    public class DropDownButtonSettings
    {
        public Color FontColor { get; set; }
        public string FontFamily { get; set; }
        public string FontIcon { get; set; }
    }

    public class SfComboBox : View
    {
        /// <summary>
        /// The appearance properties declared below (clear button, border, text and font sizes,
        /// colours, drop-down radius and width, button settings) only hold their values here and
        /// nothing is drawn with them, whereas the Syncfusion control renders with them.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty = Bindable.Property<SfComboBox>(nameof(DataSource), typeof(IEnumerable), null, (c, o, n) => c.OnDataSourceChanged());
        public static readonly BindableProperty DisplayMemberPathProperty = Bindable.Property<SfComboBox>(nameof(DisplayMemberPath), typeof(string));
        public static readonly BindableProperty TextMemberPathProperty = Bindable.Property<SfComboBox>(nameof(TextMemberPath), typeof(string));
        public static readonly BindableProperty ValueMemberPathProperty = Bindable.Property<SfComboBox>(nameof(ValueMemberPath), typeof(string));
        public static readonly BindableProperty SelectedItemProperty = Bindable.Property<SfComboBox>(nameof(SelectedItem), typeof(object), null, (c, o, n) => c.OnSelectedItemChanged(o, n), BindingMode.TwoWay);
        public static readonly BindableProperty SelectedIndexProperty = Bindable.Property<SfComboBox>(nameof(SelectedIndex), typeof(int), -1, (c, o, n) => c.OnSelectedIndexChanged(), BindingMode.TwoWay);
        public static readonly BindableProperty TextProperty = Bindable.Property<SfComboBox>(nameof(Text), typeof(string), string.Empty, (c, o, n) => c.OnTextChanged((string)o, (string)n), BindingMode.TwoWay);
        public static readonly BindableProperty MultiItemSelectionProperty = Bindable.Property<SfComboBox>(nameof(MultiItemSelection), typeof(bool), false);
        public static readonly BindableProperty IsEditableModeProperty = Bindable.Property<SfComboBox>(nameof(IsEditableMode), typeof(bool), false);
        public static readonly BindableProperty ShowClearButtonProperty = Bindable.Property<SfComboBox>(nameof(ShowClearButton), typeof(bool), true);
        public static readonly BindableProperty ShowBorderProperty = Bindable.Property<SfComboBox>(nameof(ShowBorder), typeof(bool), true);
        public static readonly BindableProperty TextSizeProperty = Bindable.Property<SfComboBox>(nameof(TextSize), typeof(double), 14d);
        public static readonly BindableProperty FontSizeProperty = Bindable.Property<SfComboBox>(nameof(FontSize), typeof(double), 14d);
        public static readonly BindableProperty TextColorProperty = Bindable.Property<SfComboBox>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BorderColorProperty = Bindable.Property<SfComboBox>(nameof(BorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty CommandParameterProperty = Bindable.Property<SfComboBox>(nameof(CommandParameter), typeof(object));
        public static readonly BindableProperty DropDownCornerRadiusProperty = Bindable.Property<SfComboBox>(nameof(DropDownCornerRadius), typeof(double), 0d);
        public static readonly BindableProperty DropDownMinWidthProperty = Bindable.Property<SfComboBox>(nameof(DropDownMinWidth), typeof(double), 0d);
        public static readonly BindableProperty TextMemberModeProperty = Bindable.Property<SfComboBox>(nameof(TextMemberMode), typeof(string));
        public static readonly BindableProperty TokensWrapModeProperty = Bindable.Property<SfComboBox>(nameof(TokensWrapMode), typeof(TokensWrapMode), TokensWrapMode.None);
        public static readonly BindableProperty DropDownButtonSettingsProperty = Bindable.Property<SfComboBox>(nameof(DropDownButtonSettings), typeof(DropDownButtonSettings));

        readonly List<object> _selectedItems = new List<object>();
        bool _selecting;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<DropDownTextChangedEventArgs> DropDownTextChanged;
        public event EventHandler<ItemsSourceNeededEventArgs> ItemsSourceNeeded;
        public event EventHandler<MultiItemSelectionChangingEventArgs> RemovingToken;

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        // The app sets ItemsSource for the items found for typed text: the same list as DataSource.
        public IEnumerable ItemsSource { get => DataSource; set => DataSource = value; }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public string TextMemberPath { get => (string)GetValue(TextMemberPathProperty); set => SetValue(TextMemberPathProperty, value); }
        public string ValueMemberPath { get => (string)GetValue(ValueMemberPathProperty); set => SetValue(ValueMemberPathProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public IEnumerable<object> SelectedItems => _selectedItems.ToList();
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool MultiItemSelection { get => (bool)GetValue(MultiItemSelectionProperty); set => SetValue(MultiItemSelectionProperty, value); }
        public bool IsEditableMode { get => (bool)GetValue(IsEditableModeProperty); set => SetValue(IsEditableModeProperty, value); }
        public bool ShowClearButton { get => (bool)GetValue(ShowClearButtonProperty); set => SetValue(ShowClearButtonProperty, value); }
        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
        public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public double DropDownCornerRadius { get => (double)GetValue(DropDownCornerRadiusProperty); set => SetValue(DropDownCornerRadiusProperty, value); }
        public double DropDownMinWidth { get => (double)GetValue(DropDownMinWidthProperty); set => SetValue(DropDownMinWidthProperty, value); }
        public string TextMemberMode { get => (string)GetValue(TextMemberModeProperty); set => SetValue(TextMemberModeProperty, value); }
        public TokensWrapMode TokensWrapMode { get => (TokensWrapMode)GetValue(TokensWrapModeProperty); set => SetValue(TokensWrapModeProperty, value); }
        public DropDownButtonSettings DropDownButtonSettings { get => (DropDownButtonSettings)GetValue(DropDownButtonSettingsProperty); set => SetValue(DropDownButtonSettingsProperty, value); }

        // ---- for the screen stand-in ----

        // The drop-down entries as shown (DisplayMemberPath of each DataSource item).
        public IReadOnlyList<string> ItemTexts => SfTemplates.List(DataSource).Select(DisplayText).ToList();

        // A pick in the drop-down: selects that DataSource item (with MultiItemSelection, adds or removes its token).
        public void Pick(int index)
        {
            List<object> items = SfTemplates.List(DataSource);
            if (index < 0 || index >= items.Count)
                return;
            object item = items[index];
            if (!MultiItemSelection)
            {
                SelectedItem = item;
                return;
            }
            bool remove = _selectedItems.Contains(item);
            if (remove)
            {
                var removing = new MultiItemSelectionChangingEventArgs(item);
                RemovingToken?.Invoke(this, removing);
                if (removing.Cancel)
                    return;
                _selectedItems.Remove(item);
            }
            else
            {
                _selectedItems.Add(item);
            }
            var one = new List<object> { item };
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(_selectedItems.ToList(), remove ? new List<object>() : one, remove ? one : new List<object>()));
        }

        // ---- selection and text ----

        string DisplayText(object item) => SfTemplates.Text(item, DisplayMemberPath);

        void OnDataSourceChanged()
        {
            List<object> items = SfTemplates.List(DataSource);
            if (SelectedItem == null && SelectedIndex >= 0 && SelectedIndex < items.Count)
                SelectedItem = items[SelectedIndex];
            else if (SelectedItem != null && items.Contains(SelectedItem))
                SelectedIndex = items.IndexOf(SelectedItem);
        }

        void OnSelectedIndexChanged()
        {
            List<object> items = SfTemplates.List(DataSource);
            if (!_selecting && SelectedIndex >= 0 && SelectedIndex < items.Count)
                SelectedItem = items[SelectedIndex];
        }

        // Raised for every change of the selected item, as the control does (also when set from code or a binding).
        void OnSelectedItemChanged(object oldItem, object newItem)
        {
            _selecting = true;
            List<object> items = SfTemplates.List(DataSource);
            if (newItem != null && items.Contains(newItem))
                SelectedIndex = items.IndexOf(newItem);
            else if (newItem == null)
                SelectedIndex = -1;
            if (!MultiItemSelection)
                Text = DisplayText(newItem) ?? string.Empty;
            _selecting = false;
            var added = newItem == null ? new List<object>() : new List<object> { newItem };
            var removed = oldItem == null ? new List<object>() : new List<object> { oldItem };
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(newItem, added, removed));
        }

        // Typed text (not text written by a selection) also asks for items in editable mode.
        void OnTextChanged(string oldText, string newText)
        {
            TextChanged?.Invoke(this, new TextChangedEventArgs(oldText, newText));
            if (_selecting || !IsEditableMode)
                return;
            DropDownTextChanged?.Invoke(this, new DropDownTextChangedEventArgs(newText));
            ItemsSourceNeeded?.Invoke(this, new ItemsSourceNeededEventArgs(newText ?? string.Empty));
        }
    }
}
