/*
 * Loads the page's XAML markup at runtime, binds named elements to fields, and supplies data
 * templates that build image views for incoming and outgoing messages. Each template creates a
 * fresh view with its own name scope.
 */
namespace GarviTec.Views.Communications
{
    public partial class PrivateMessagePage
    {
        private void __InitComponentRuntime()
        {
            // This must run before the lookups below, since element names are registered while the
            // markup is parsed.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PrivateMessagePage));
            // Each string must match an x:Name in the markup, or the field is not bound to that
            // element.
            privateMessage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "privateMessage");
            activityIndicator = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ActivityIndicator>(this, "activityIndicator");
            busyindicator = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator>(this, "busyindicator");
            sfChat = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Chat.SfChat>(this, "sfChat");
            textMessage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::GarviTec.CustomControl.BorderlessEditor>(this, "textMessage");
            sendButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "sendButton");
        }
    }
}
namespace GarviTec.Views.Communications
{
    using GarviTec.Views.Templates;
    using Xamarin.Forms;

    public partial class PrivateMessagePage : ContentPage
    {
        public DataTemplate GetIncomingImageTemplate()
        {
            // The factory runs each time a view is needed, so every message gets its own instance.
            return new DataTemplate(() =>
            {
                var newView = new IncomingImageTemplate();
                // A separate name scope keeps names inside repeated views from clashing.
                Xamarin.Forms.Internals.NameScope.SetNameScope(newView, new Xamarin.Forms.Internals.NameScope());
                return newView;
            });
        }

        public DataTemplate GetOutgoingImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var newView = new OutgoingImageTemplate();
                Xamarin.Forms.Internals.NameScope.SetNameScope(newView, new Xamarin.Forms.Internals.NameScope());
                return newView;
            });
        }
    }
}
