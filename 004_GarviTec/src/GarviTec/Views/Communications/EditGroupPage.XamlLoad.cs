/*
 * Loads the page's XAML at runtime, then finds the popup layout, its popup view and the avatar by
 * name and stores them in the page's fields.
 */
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Communications
{
    public partial class EditGroupPage : ContentPage
    {
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::GarviTec.Views.Communications.EditGroupPage));
            // These lookups come after LoadFromXaml because the named elements exist only once the
            // XAML has been loaded.
            popupLayout = this.FindByName<global::Syncfusion.XForms.PopupLayout.SfPopupLayout>("popupLayout");
            popupView = this.FindByName<global::Syncfusion.XForms.PopupLayout.PopupView>("popupView");
            avatar = this.FindByName<global::Syncfusion.XForms.AvatarView.SfAvatarView>("avatar");
        }
    }
}
