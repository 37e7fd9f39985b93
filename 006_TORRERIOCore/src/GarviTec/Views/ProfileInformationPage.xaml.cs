/*
 * Fills the profile page once from the four constructor values; nothing here changes it later.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views
{
    /// <summary>
    /// The signed-in officer's own profile: picture, name, phone and e-mail.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ProfileInformationPage : ContentPage
    {
        public ProfileInformationPage(string profileImagePath, string name, string phone, string emailId)
        {
            InitializeComponent();
            // The string converts implicitly to an ImageSource: an absolute non-file URI loads
            // from that address, and anything else is read as a file.
            profileImage.Source = profileImagePath;
            nameLabel.Text = name;
            phoneLabel.Text = phone;
            emailLabel.Text = emailId;
        }
    }
}
