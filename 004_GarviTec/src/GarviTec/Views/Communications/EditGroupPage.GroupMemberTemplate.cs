/*
 * Builds one row of a group-member list in code: a three-column grid holding an avatar slot, the
 * member's full name and a "Group Admin" badge, all bound to properties of the row's binding
 * context. LoadDataTemplate creates every view, and it gets styles, colors and the converter
 * through FindResource. FindResource searches the elements in parentValues first and then the
 * application's resources. parentValues must be set before LoadDataTemplate runs. Two avatar views
 * share column 0 and both start hidden, and data triggers on ProfileImageUri decide which of them
 * becomes visible.
 */
using System;
using Syncfusion.XForms.AvatarView;
using Xamarin.Forms;

namespace GarviTec.Views.Communications
{
    public partial class EditGroupPage : global::Xamarin.Forms.ContentPage {

        private sealed partial class GroupMemberTemplate {

            /// <summary>
            /// FindResource searches these objects in array order. The array must be non-null
            /// whenever a lookup happens, or the foreach throws NullReferenceException.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call returns a new Grid, so every row gets its own view tree. Any resource key
            /// that cannot be found makes the whole call throw from FindResource.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(grid, new global::Xamarin.Forms.Internals.NameScope());
                grid.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 4);
                grid.ColumnSpacing = 16;
                grid.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
                // There are two Auto columns, for the avatar and the name. The star column added
                // next takes all remaining width and holds the admin button.
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto });
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Auto });
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(1, global::Xamarin.Forms.GridUnitType.Star) });

                global::Syncfusion.XForms.AvatarView.SfAvatarView profileAvatar = new global::Syncfusion.XForms.AvatarView.SfAvatarView();
                profileAvatar.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                profileAvatar.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 0);
                profileAvatar.SetValue(global::Syncfusion.XForms.AvatarView.SfAvatarView.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(25));
                profileAvatar.SetValue(global::Syncfusion.XForms.AvatarView.SfAvatarView.HeightRequestProperty, 35d);
                // The view starts hidden. Only the trigger below sets IsVisible to true, and when
                // its condition stops matching, the trigger restores this false value.
                profileAvatar.IsVisible = false;
                profileAvatar.Style = (global::Xamarin.Forms.Style)FindResource("AvatarViewStyle");
                profileAvatar.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start;
                profileAvatar.SetValue(global::Syncfusion.XForms.AvatarView.SfAvatarView.WidthRequestProperty, 35d);
                {
                    global::Xamarin.Forms.DataTrigger hasImageTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Syncfusion.XForms.AvatarView.SfAvatarView));
                    // The converter's result for ProfileImageUri is compared with the trigger's
                    // Value "True". On a match the setter shows this avatar.
                    hasImageTrigger.Binding = new global::Xamarin.Forms.Binding("ProfileImageUri", converter: (global::Xamarin.Forms.IValueConverter)FindResource("NullToVisibilityConverter"));
                    hasImageTrigger.Value = "True";
                    hasImageTrigger.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty, Value = true });
                    profileAvatar.Triggers.Add(hasImageTrigger);
                }

                grid.Children.Add(profileAvatar);

                // This second avatar sits in the same column 0 as profileAvatar, so the two
                // overlap and their visibility decides what the row shows.
                global::Syncfusion.XForms.AvatarView.SfAvatarView iconAvatar = new global::Syncfusion.XForms.AvatarView.SfAvatarView();
                iconAvatar.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
                iconAvatar.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 0);
                iconAvatar.SetValue(global::Syncfusion.XForms.AvatarView.SfAvatarView.ContentTypeProperty, global::Syncfusion.XForms.AvatarView.ContentType.Default);
                iconAvatar.SetValue(global::Syncfusion.XForms.AvatarView.SfAvatarView.CornerRadiusProperty, new global::Xamarin.Forms.Thickness(25));
                iconAvatar.SetValue(global::Syncfusion.XForms.AvatarView.SfAvatarView.HeightRequestProperty, 35d);
                iconAvatar.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                iconAvatar.IsVisible = false;
                iconAvatar.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start;
                iconAvatar.SetValue(global::Syncfusion.XForms.AvatarView.SfAvatarView.WidthRequestProperty, 35d);
                {
                    global::Xamarin.Forms.UriImageSource imageSource = new global::Xamarin.Forms.UriImageSource();
                    // The avatar's image is fetched from the ProfileImageUri value of the row's
                    // binding context.
                    imageSource.SetBinding(global::Xamarin.Forms.UriImageSource.UriProperty, new global::Xamarin.Forms.Binding("ProfileImageUri"));
                    iconAvatar.SetValue(global::Syncfusion.XForms.AvatarView.SfAvatarView.ImageSourceProperty, imageSource);
                }

                {
                    global::Xamarin.Forms.DataTrigger noImageTrigger = new global::Xamarin.Forms.DataTrigger(typeof(global::Syncfusion.XForms.AvatarView.SfAvatarView));
                    noImageTrigger.Binding = new global::Xamarin.Forms.Binding("ProfileImageUri", converter: (global::Xamarin.Forms.IValueConverter)FindResource("NullToVisibilityConverter"));
                    // This is the opposite condition of the first trigger: the icon avatar shows
                    // when the converted value matches "False".
                    noImageTrigger.Value = "False";
                    noImageTrigger.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.VisualElement.IsVisibleProperty, Value = true });
                    iconAvatar.Triggers.Add(noImageTrigger);
                }

                grid.Children.Add(iconAvatar);

                global::Xamarin.Forms.Label nameLabel = new global::Xamarin.Forms.Label();
                nameLabel.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
                nameLabel.FontSize = 16;
                nameLabel.TextColor = (global::Xamarin.Forms.Color)FindResource("ProfileNameColor");
                nameLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
                nameLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
                {
                    // The name is built from three spans: FirstName, a literal space and LastName.
                    // For example, "Ana" and "Ruiz" render as "Ana Ruiz", and each part updates on
                    // its own when its property changes.
                    global::Xamarin.Forms.FormattedString formattedName = new global::Xamarin.Forms.FormattedString();
                    global::Xamarin.Forms.Span firstNameSpan = new global::Xamarin.Forms.Span();
                    firstNameSpan.SetBinding(global::Xamarin.Forms.Span.TextProperty, new global::Xamarin.Forms.Binding("FirstName"));
                    formattedName.Spans.Add(firstNameSpan);
                    formattedName.Spans.Add(new global::Xamarin.Forms.Span { Text = " " });
                    global::Xamarin.Forms.Span lastNameSpan = new global::Xamarin.Forms.Span();
                    lastNameSpan.SetBinding(global::Xamarin.Forms.Span.TextProperty, new global::Xamarin.Forms.Binding("LastName"));
                    formattedName.Spans.Add(lastNameSpan);
                    nameLabel.FormattedText = formattedName;
                }

                grid.Children.Add(nameLabel);

                global::Xamarin.Forms.Button adminButton = new global::Xamarin.Forms.Button();
                adminButton.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
                adminButton.SetValue(global::Xamarin.Forms.Button.PaddingProperty, new global::Xamarin.Forms.Thickness(0));
                adminButton.BackgroundColor = (global::Xamarin.Forms.Color)FindResource("AdminButtonBackgroundColor");
                adminButton.BorderColor = (global::Xamarin.Forms.Color)FindResource("AdminButtonTextColor");
                adminButton.BorderWidth = 1;
                adminButton.CornerRadius = 5;
                adminButton.FontSize = 10;
                adminButton.HeightRequest = 24;
                adminButton.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
                // Badge visibility follows IsGroupAdmin. Because the mode is TwoWay, any change
                // made to the button's IsVisible is also written back to IsGroupAdmin on the
                // context.
                adminButton.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding { Mode = global::Xamarin.Forms.BindingMode.TwoWay, Path = "IsGroupAdmin" });
                adminButton.Text = "Group Admin";
                adminButton.TextColor = (global::Xamarin.Forms.Color)FindResource("AdminButtonTextColor");
                adminButton.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
                // The width is chosen once, when the row is built, from the device idiom: 120 on
                // tablets and 75 on every other idiom.
                adminButton.WidthRequest = global::Xamarin.Forms.Device.Idiom == global::Xamarin.Forms.TargetIdiom.Tablet ? 120 : 75;

                grid.Children.Add(adminButton);

                return grid;
            }

            /// <summary>
            /// The first match wins. Entries in parentValues that are not VisualElements, or whose
            /// Resources is null, are skipped, and the application's dictionary is checked only
            /// after all of them. Callers cast the result, so a value of the wrong type fails there
            /// with InvalidCastException.
            /// </summary>
            private object FindResource(string key) {
                object value;
                foreach (object parent in parentValues) {
                    global::Xamarin.Forms.VisualElement element = parent as global::Xamarin.Forms.VisualElement;
                    if (element != null && element.Resources != null && element.Resources.TryGetValue(key, out value))
                        return value;
                }

                if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources != null
                    && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                    return value;

                // A key found in neither place ends the lookup with an exception that names the
                // key. This stops the template from being built.
                throw new InvalidOperationException("StaticResource not found for key " + key);
            }
        }
    }
}
