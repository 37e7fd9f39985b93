// Stand-in for Syncfusion Xamarin controls (not served here): SfAvatarView (holds its image or initials; nothing is drawn).
using Xamarin.Forms;

namespace Syncfusion.XForms.AvatarView
{
    public enum ContentType { Default, Initials, Image, Custom }
    /// <summary>
    /// Only Circle is declared here, whereas the Syncfusion control also offers square avatars.
    /// </summary>
    public enum AvatarShape { Circle }
    public enum AvatarSize { Large, Medium, Small }

    /// <summary>
    /// Only stores its bindable values: unlike the Syncfusion control, it renders no image or
    /// initials.
    /// </summary>
    public class SfAvatarView : View
    {
        public static readonly BindableProperty ContentTypeProperty = Bindable.Property<SfAvatarView>(nameof(ContentType), typeof(ContentType), ContentType.Default);
        public static readonly BindableProperty ImageSourceProperty = Bindable.Property<SfAvatarView>(nameof(ImageSource), typeof(ImageSource));
        public static readonly BindableProperty AvatarNameProperty = Bindable.Property<SfAvatarView>(nameof(AvatarName), typeof(string));
        public static readonly BindableProperty AvatarShapeProperty = Bindable.Property<SfAvatarView>(nameof(AvatarShape), typeof(AvatarShape), AvatarShape.Circle);
        public static readonly BindableProperty AvatarSizeProperty = Bindable.Property<SfAvatarView>(nameof(AvatarSize), typeof(AvatarSize), AvatarSize.Medium);
        public static readonly BindableProperty CornerRadiusProperty = Bindable.Property<SfAvatarView>(nameof(CornerRadius), typeof(Thickness), default(Thickness));

        public ContentType ContentType { get => (ContentType)GetValue(ContentTypeProperty); set => SetValue(ContentTypeProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public string AvatarName { get => (string)GetValue(AvatarNameProperty); set => SetValue(AvatarNameProperty, value); }
        public AvatarShape AvatarShape { get => (AvatarShape)GetValue(AvatarShapeProperty); set => SetValue(AvatarShapeProperty, value); }
        public AvatarSize AvatarSize { get => (AvatarSize)GetValue(AvatarSizeProperty); set => SetValue(AvatarSizeProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }
}
