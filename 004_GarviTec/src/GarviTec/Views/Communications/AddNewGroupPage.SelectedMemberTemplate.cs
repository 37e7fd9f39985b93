/*
 * Builds, in code, the view for one selected member of the new group: a single grid cell that
 * stacks two avatars and a remove button, with the member's full name below it. Bindings and data
 * triggers on the member's ProfileImageUri decide which avatar is visible. The remove button takes
 * its command from the binding context of the element named "NewGroup" and passes the member
 * itself as the parameter. Styles, colors, fonts and converters come from FindStaticResource,
 * which checks the page's resources first and then the application's.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using GarviTec.ViewModels;
using Plugin.Media.Abstractions;
using Syncfusion.XForms.AvatarView;

namespace GarviTec.Views.Communications
{
    /// <summary>
    /// Add new group page.
    /// </summary>
    public partial class AddNewGroupPage : ContentPage
    {
        /// <summary>
        /// Creates the view shown for each selected member of the new group.
        /// </summary>
        private object LoadSelectedMemberTemplate()
        {
            // Each call builds a new view tree, so no controls are shared between members.
            var layout = new StackLayout();

            // The avatars and the button all go in row 0, column 0, so they overlap. The button's
            // left margin and end alignment move it off the centre of the avatar.
            var profileImageStack = new Grid { StyleId = "profileImageStack" };

            // Avatar shown when the member has no profile image.
            var defaultAvatar = new SfAvatarView();
            Grid.SetRow(defaultAvatar, 0);
            Grid.SetColumn(defaultAvatar, 0);
            defaultAvatar.SetValue(SfAvatarView.CornerRadiusProperty, new Thickness(25));
            defaultAvatar.SetValue(SfAvatarView.HeightRequestProperty, 65d);
            // The avatar starts hidden and only its trigger shows it. When the trigger's condition
            // stops holding, IsVisible goes back to false.
            defaultAvatar.IsVisible = false;
            defaultAvatar.Style = (Style)FindStaticResource("AvatarViewStyle");
            defaultAvatar.VerticalOptions = LayoutOptions.Start;
            defaultAvatar.SetValue(SfAvatarView.WidthRequestProperty, 65d);

            // The trigger fires when the converter's result for ProfileImageUri matches "True".
            var defaultAvatarTrigger = new DataTrigger(typeof(SfAvatarView))
            {
                Binding = new Binding("ProfileImageUri", converter: (IValueConverter)FindStaticResource("NullToVisibilityConverter")),
                Value = "True"
            };
            defaultAvatarTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            defaultAvatar.Triggers.Add(defaultAvatarTrigger);
            profileImageStack.Children.Add(defaultAvatar);

            // Avatar showing the member's profile image.
            var imageAvatar = new SfAvatarView();
            Grid.SetRow(imageAvatar, 0);
            Grid.SetColumn(imageAvatar, 0);
            // The Custom content type makes the avatar draw the ImageSource set below instead of
            // its default content.
            imageAvatar.SetValue(SfAvatarView.ContentTypeProperty, ContentType.Custom);
            imageAvatar.SetValue(SfAvatarView.CornerRadiusProperty, new Thickness(25));
            imageAvatar.SetValue(SfAvatarView.HeightRequestProperty, 65d);
            imageAvatar.HorizontalOptions = LayoutOptions.Center;
            imageAvatar.IsVisible = false;
            imageAvatar.VerticalOptions = LayoutOptions.Start;
            imageAvatar.SetValue(SfAvatarView.WidthRequestProperty, 65d);

            var profileImageSource = new UriImageSource();
            // The image's Uri is bound to the same ProfileImageUri property that both triggers
            // test.
            profileImageSource.SetBinding(UriImageSource.UriProperty, "ProfileImageUri");
            imageAvatar.SetValue(SfAvatarView.ImageSourceProperty, profileImageSource);

            var imageAvatarTrigger = new DataTrigger(typeof(SfAvatarView))
            {
                Binding = new Binding("ProfileImageUri", converter: (IValueConverter)FindStaticResource("NullToVisibilityConverter")),
                Value = "False"
            };
            imageAvatarTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            imageAvatar.Triggers.Add(imageAvatarTrigger);
            profileImageStack.Children.Add(imageAvatar);

            // Button removing the member from the selection.
            var removeButton = new Button
            {
                Margin = new Thickness(24, 0, 0, 0),
                Padding = new Thickness(0),
                BackgroundColor = (Color)FindStaticResource("ButtonBackgroundColor"),
                BorderColor = (Color)FindStaticResource("ButtonTextColor"),
                BorderWidth = 1,
                CornerRadius = 15,
                FontFamily = (string)FindStaticResource("Icons"),
                FontSize = 8,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.Center,
                Text = (string)FindStaticResource("CloseIcon"),
                TextColor = (Color)FindStaticResource("ButtonTextColor"),
                VerticalOptions = LayoutOptions.End,
                WidthRequest = 25
            };
            Grid.SetRow(removeButton, 0);
            Grid.SetColumn(removeButton, 0);
            // The binding source is the element named "NewGroup", not the member item. The command
            // therefore comes from that element's binding context.
            removeButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.RemoveSelectedMemberCommand", source: this.FindByName<Element>("NewGroup")));
            // The "." path passes the member (the current binding context) to the remove command.
            removeButton.SetBinding(Button.CommandParameterProperty, ".");
            profileImageStack.Children.Add(removeButton);

            layout.Children.Add(profileImageStack);

            // Member's full name.
            var fullName = new FormattedString();
            var firstNameSpan = new Span();
            firstNameSpan.SetBinding(Span.TextProperty, "FirstName");
            fullName.Spans.Add(firstNameSpan);
            // A literal space span separates the two bound name spans, as in "Ann Lee".
            fullName.Spans.Add(new Span { Text = " " });
            var lastNameSpan = new Span();
            lastNameSpan.SetBinding(Span.TextProperty, "LastName");
            fullName.Spans.Add(lastNameSpan);

            var nameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.MiddleTruncation,
                MaxLines = 1,
                FormattedText = fullName
            };
            layout.Children.Add(nameLabel);

            return layout;
        }

        /// <summary>
        /// Looks up a resource on the page, then in the application resources.
        /// </summary>
        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a page-level key overrides an application key
            // with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // If the key is in neither dictionary, the ResourceDictionary indexer throws
            // KeyNotFoundException. The casts at the call sites fail if the stored value has a
            // different type.
            return Application.Current.Resources[key];
        }
    }
}
