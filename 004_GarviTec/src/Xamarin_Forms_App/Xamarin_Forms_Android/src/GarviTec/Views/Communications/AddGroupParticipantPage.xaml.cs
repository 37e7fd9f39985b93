/*
 * Shows a page for adding participants to a group, building its view model from the participant
 * details, group name and local user id and binding the page to it. While the page is visible it
 * listens for "DisplayShareLocationMenu" messages from that view model type and passes the string
 * on to DisplayShareLocationMenu. It also builds, in code, a row template for a participant: an
 * avatar (placeholder or photo), the name, and a tick icon.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarviTec.Views.Generic;
using GarviTec.ViewModels;
using GarviTec.Services;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.AvatarView;

namespace GarviTec.Views.Communications
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddGroupParticipantPage 
	{
		/// <summary>
		/// The same instance is also the page's BindingContext, so XAML bindings and this field
		/// refer to one view model.
		/// </summary>
		private AddGroupParticipantPageModel viewModel;
		public AddGroupParticipantPage(ParticipantDetails addUser, string GroupName,string LocalUserId)
		{
			InitializeComponent();
			Title = "Create Group"; 
			this.viewModel = new AddGroupParticipantPageModel(addUser, GroupName,LocalUserId);
			this.BindingContext = this.viewModel;
		}

    protected override void OnAppearing()
    {
      base.OnAppearing();
      // Subscribing here and unsubscribing in OnDisappearing limits the handler to the time the
      // page is shown, so repeated appearances do not pile up duplicate handlers.
      MessagingCenter.Subscribe<AddGroupParticipantPageModel, string>(this, "DisplayShareLocationMenu", async (sender, arg) =>
      {
        DisplayShareLocationMenu(arg.ToString());
      });
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      // The type arguments and message name must match the Subscribe call exactly, or the
      // subscription is left in place.
      MessagingCenter.Unsubscribe<AddGroupParticipantPageModel, string>(this, "DisplayShareLocationMenu");
    }

    /// <summary>
    /// Looks in the page's resources first and then in the application's; returns null when neither
    /// has the key, so the Color casts below need their keys to exist.
    /// </summary>
    private object GetResource(string key)
    {
      if (Resources != null && Resources.TryGetValue(key, out var value))
        return value;
      if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        return value;
      return null;
    }

    /// <summary>
    /// The factory runs once per item, so each row gets its own grid and controls.
    /// </summary>
    private DataTemplate CreateParticipantTemplate()
    {
      return new DataTemplate(() =>
      {
        var grid = new Grid
        {
          Margin = new Thickness(0, 4, 0, 4),
          VerticalOptions = LayoutOptions.CenterAndExpand
        };
        // Auto, Star, Auto: the avatar and tick take only their own width and the name fills the
        // rest.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

        // Default avatar, shown when the participant has no profile image
        var defaultAvatar = new SfAvatarView
        {
          HeightRequest = 35,
          IsVisible = false,
          Style = (Style)GetResource("AvatarViewStyle"),
          VerticalOptions = LayoutOptions.Start,
          WidthRequest = 35
        };
        defaultAvatar.SetValue(SfAvatarView.CornerRadiusProperty, new Thickness(25));
        Grid.SetColumn(defaultAvatar, 0);
        // Both avatars start hidden; the converter's result for ProfileImageUri is compared with
        // "True" here and "False" below, so a "True" result shows this placeholder and a "False"
        // result shows the photo.
        var defaultTrigger = new DataTrigger(typeof(SfAvatarView))
        {
          Binding = new Binding("ProfileImageUri", converter: (IValueConverter)GetResource("NullToVisibilityConverter")),
          Value = "True"
        };
        defaultTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
        defaultAvatar.Triggers.Add(defaultTrigger);
        grid.Children.Add(defaultAvatar);

        // Avatar with the participant's profile image
        var photoAvatar = new SfAvatarView
        {
          ContentType = ContentType.Custom,
          HeightRequest = 35,
          HorizontalOptions = LayoutOptions.Center,
          IsVisible = false,
          VerticalOptions = LayoutOptions.Start,
          WidthRequest = 35
        };
        photoAvatar.SetValue(SfAvatarView.CornerRadiusProperty, new Thickness(25));
        Grid.SetColumn(photoAvatar, 0);
        var imageSource = new UriImageSource();
        imageSource.SetBinding(UriImageSource.UriProperty, "ProfileImageUri");
        photoAvatar.ImageSource = imageSource;
        var photoTrigger = new DataTrigger(typeof(SfAvatarView))
        {
          Binding = new Binding("ProfileImageUri", converter: (IValueConverter)GetResource("NullToVisibilityConverter")),
          Value = "False"
        };
        photoTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
        photoAvatar.Triggers.Add(photoTrigger);
        grid.Children.Add(photoAvatar);

        var nameLabel = new Label
        {
          FontSize = 16,
          TextColor = (Color)GetResource("ProfileNameColor"),
          VerticalOptions = LayoutOptions.CenterAndExpand,
          VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetColumn(nameLabel, 1);
        nameLabel.SetBinding(Label.TextProperty, "Name");
        grid.Children.Add(nameLabel);

        // The text is a fixed glyph from the "Icons" font rather than a binding, so it appears on
        // every row.
        var tickLabel = new Label
        {
          Margin = new Thickness(0, 0, 20, 0),
          FontFamily = (string)GetResource("Icons"),
          FontSize = 16,
          HorizontalOptions = LayoutOptions.EndAndExpand,
          HorizontalTextAlignment = TextAlignment.End,
          Text = (string)GetResource("TickIcon"),
          TextColor = (Color)GetResource("SelectionTickMarkColor"),
          VerticalOptions = LayoutOptions.CenterAndExpand,
          VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetColumn(tickLabel, 2);
        grid.Children.Add(tickLabel);

        return grid;
      });
    }
  }

}
