/*
 * Builds, in code, the view for one selected member row: a three-column grid with an avatar in
 * column 0, the bound Name in column 1 and a tick icon in column 2. Two avatars overlap in column
 * 0, both hidden by default, and data triggers on ProfileImageUri decide which one becomes
 * visible. Styles, colours, fonts and converters come from FindResource, which searches
 * parentValues and then the application resources, so parentValues must be set before
 * LoadDataTemplate runs.
 */
using Syncfusion.XForms.AvatarView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    public partial class NewGroupDirectoryPage : ContentPage
    {
        private sealed partial class SelectedMemberTemplate
        {
            /// <summary>
            /// Searched in array order by FindResource, so an earlier element's resource wins over
            /// a later one with the same key; a null array makes the foreach throw.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Margin = new Thickness(0, 4, 0, 4),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The Auto columns size to the avatar and the tick, and the Star column gives all
                // remaining width to the name.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // This avatar and the image avatar below sit in the same cell and both start
                // hidden, so the cell shows only what a matching trigger makes visible.
                var styledAvatar = new SfAvatarView();
                Grid.SetColumn(styledAvatar, 0);
                styledAvatar.SetValue(SfAvatarView.CornerRadiusProperty, new Thickness(25));
                styledAvatar.SetValue(SfAvatarView.HeightRequestProperty, 35d);
                styledAvatar.IsVisible = false;
                styledAvatar.Style = (Style)FindResource("AvatarViewStyle");
                styledAvatar.VerticalOptions = LayoutOptions.Start;
                styledAvatar.SetValue(SfAvatarView.WidthRequestProperty, 35d);

                // Shows this avatar when the converter's result for ProfileImageUri matches
                // "True"; the image avatar's trigger matches "False", so at most one of the two is
                // meant to appear.
                var styledAvatarTrigger = new DataTrigger(typeof(SfAvatarView))
                {
                    Binding = new Binding("ProfileImageUri", converter: (IValueConverter)FindResource("NullToVisibilityConverter")),
                    Value = "True"
                };
                styledAvatarTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                styledAvatar.Triggers.Add(styledAvatarTrigger);
                grid.Children.Add(styledAvatar);

                var imageAvatar = new SfAvatarView();
                Grid.SetColumn(imageAvatar, 0);
                imageAvatar.SetValue(SfAvatarView.ContentTypeProperty, ContentType.Custom);
                imageAvatar.SetValue(SfAvatarView.CornerRadiusProperty, new Thickness(25));
                imageAvatar.SetValue(SfAvatarView.HeightRequestProperty, 35d);
                imageAvatar.HorizontalOptions = LayoutOptions.Center;
                imageAvatar.IsVisible = false;
                imageAvatar.VerticalOptions = LayoutOptions.Start;
                imageAvatar.SetValue(SfAvatarView.WidthRequestProperty, 35d);

                // The Uri is bound to the row's binding context, so each row's avatar loads that
                // member's ProfileImageUri.
                var profileImage = new UriImageSource();
                profileImage.SetBinding(UriImageSource.UriProperty, "ProfileImageUri");
                imageAvatar.SetValue(SfAvatarView.ImageSourceProperty, profileImage);

                var imageAvatarTrigger = new DataTrigger(typeof(SfAvatarView))
                {
                    Binding = new Binding("ProfileImageUri", converter: (IValueConverter)FindResource("NullToVisibilityConverter")),
                    Value = "False"
                };
                imageAvatarTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                imageAvatar.Triggers.Add(imageAvatarTrigger);
                grid.Children.Add(imageAvatar);

                var nameLabel = new Label();
                Grid.SetColumn(nameLabel, 1);
                nameLabel.FontSize = 16;
                nameLabel.SetBinding(Label.TextProperty, "Name");
                // FindResource returns null for a missing key, and unboxing null to Color throws,
                // so the ProfileNameColor and SelectionTickMarkColor resources must exist; the
                // Style and string casts just give null instead.
                nameLabel.TextColor = (Color)FindResource("ProfileNameColor");
                nameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                nameLabel.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(nameLabel);

                var tickLabel = new Label();
                Grid.SetColumn(tickLabel, 2);
                tickLabel.Margin = new Thickness(0, 0, 20, 0);
                tickLabel.FontFamily = (string)FindResource("Icons");
                tickLabel.FontSize = 16;
                tickLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                tickLabel.HorizontalTextAlignment = TextAlignment.End;
                tickLabel.Text = (string)FindResource("TickIcon");
                tickLabel.TextColor = (Color)FindResource("SelectionTickMarkColor");
                tickLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                tickLabel.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(tickLabel);

                return grid;
            }

            private object FindResource(string key)
            {
                // Entries that are not VisualElements or have no resource dictionary are skipped
                // rather than ending the search.
                foreach (object parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        return value;
                }

                // Falls back to application-wide resources only when no parent had the key, and
                // returns null when there is no current application or no match.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object applicationValue))
                    return applicationValue;

                return null;
            }
        }
    }
}
