/*
 * Builds the desktop sign-in screen in code, binding its fields, links and login button by
 * property name to the inherited binding context. While the busy indicator runs, triggers make the
 * entries read-only and disable the links.
 */
using GarviTec.Helpers;
using GarviTec.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.XForms.Graphics;
using Syncfusion.XForms.TextInputLayout;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace GarviTec.Views.Desktop
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class LoginView : ContentView
    {
        private ActivityIndicator activityIndicator;
        private Button loginButton;

        public LoginView()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(new Styles());

            var gradientBrush = new SfLinearGradientBrush();
            gradientBrush.GradientStops.Add(new SfGradientStop { Offset = 1, Color = Color.FromHex("#3092FE") });
            gradientBrush.GradientStops.Add(new SfGradientStop { Offset = 0, Color = Color.FromHex("#5F49FF") });
            var gradientView = new SfGradientView { BackgroundBrush = gradientBrush };

            var contentGrid = new Grid
            {
                Padding = new Thickness(40),
                BackgroundColor = (Color)FindResource("AppBackgroundColor"),
                HeightRequest = 548,
                WidthRequest = 468,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            //------ Busy indicator ------//
            activityIndicator = new ActivityIndicator
            {
                StyleId = "activityIndicator",
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Color = (Color)FindResource("ButtonBackgroundColor")
            };
            Grid.SetRow(activityIndicator, 0);
            Grid.SetRowSpan(activityIndicator, 8);
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            contentGrid.Children.Add(activityIndicator);

            //------ Logo and title ------//
            var logoImage = new Image
            {
                HeightRequest = 55,
                Style = (Style)FindResource("LoginLogo")
            };
            Grid.SetRow(logoImage, 0);
            contentGrid.Children.Add(logoImage);

            var titleLabel = new Label
            {
                Margin = new Thickness(0, 40),
                FontSize = 24,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "Sign in to your Account",
                TextColor = (Color)FindResource("ContentTextColor")
            };
            Grid.SetRow(titleLabel, 1);
            contentGrid.Children.Add(titleLabel);

            //------ Email ------//
            var emailLayout = new SfTextInputLayout
            {
                Margin = new Thickness(0),
                ErrorColor = (Color)FindResource("ErrorOutlineColor"),
                HeightRequest = 48,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindResource("LoginEnrtyLayout")
            };
            Grid.SetRow(emailLayout, 2);
            emailLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "IsLoginEmailInvalid");
            emailLayout.LeadingView = new Label
            {
                FontFamily = (string)FindResource("Icons"),
                Text = (string)FindResource("EmailIcon"),
                TextColor = (Color)FindResource("ContentTextColor"),
                VerticalTextAlignment = TextAlignment.Center
            };

            var emailEntry = new Entry
            {
                IsSpellCheckEnabled = false,
                Placeholder = "Email",
                Style = (Style)FindResource("LoginEntry")
            };
            emailEntry.Focused += Entry_Focused;
            emailEntry.SetBinding(Entry.TextProperty, "LoginEmail", BindingMode.TwoWay);
            emailEntry.TextChanged += LoginEmail_TextChanged;
            emailEntry.Unfocused += LoginEmail_Unfocused;
            var emailBusyTrigger = new DataTrigger(typeof(Entry))
            {
                Binding = new Binding("IsRunning", source: activityIndicator),
                Value = true
            };
            emailBusyTrigger.Setters.Add(new Setter { Property = InputView.IsReadOnlyProperty, Value = true });
            emailEntry.Triggers.Add(emailBusyTrigger);
            emailLayout.InputView = emailEntry;
            contentGrid.Children.Add(emailLayout);

            var emailErrorLabel = new Label
            {
                Margin = new Thickness(0, 4, 0, 0),
                FontSize = 12,
                Text = "Enter valid email address ",
                TextColor = (Color)FindResource("ErrorTextColor")
            };
            Grid.SetRow(emailErrorLabel, 3);
            emailErrorLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLoginEmailInvalid");
            contentGrid.Children.Add(emailErrorLabel);

            //------ Password ------//
            var passwordLayout = new SfTextInputLayout
            {
                Margin = new Thickness(0, 24, 0, 0),
                ErrorColor = (Color)FindResource("ErrorOutlineColor"),
                HeightRequest = 48,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Style = (Style)FindResource("LoginEnrtyLayout")
            };
            Grid.SetRow(passwordLayout, 4);
            passwordLayout.LeadingView = new Label
            {
                FontFamily = (string)FindResource("Icons"),
                Text = (string)FindResource("PasswordIcon"),
                TextColor = (Color)FindResource("ContentTextColor"),
                VerticalTextAlignment = TextAlignment.Center
            };

            var togglePasswordLabel = new Label
            {
                Margin = new Thickness(0, 0, 16, 0),
                FontSize = 14,
                TextColor = (Color)FindResource("ForgotPasswordColor"),
                VerticalTextAlignment = TextAlignment.Center
            };
            togglePasswordLabel.SetBinding(Label.TextProperty, "TogglePasswordVisibilityText");
            var togglePasswordTap = new TapGestureRecognizer();
            togglePasswordTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowPasswordCommand");
            togglePasswordLabel.GestureRecognizers.Add(togglePasswordTap);
            passwordLayout.TrailingView = togglePasswordLabel;

            var passwordEntry = new Entry
            {
                IsSpellCheckEnabled = false,
                Placeholder = "Password",
                Style = (Style)FindResource("LoginEntry")
            };
            passwordEntry.SetBinding(Entry.IsPasswordProperty, "IsPassword");
            passwordEntry.SetBinding(Entry.TextProperty, "LoginPassword", BindingMode.TwoWay);
            passwordEntry.TextChanged += LoginPassword_TextChanged;
            var passwordBusyTrigger = new DataTrigger(typeof(Entry))
            {
                Binding = new Binding("IsRunning", source: activityIndicator),
                Value = true
            };
            passwordBusyTrigger.Setters.Add(new Setter { Property = InputView.IsReadOnlyProperty, Value = true });
            passwordEntry.Triggers.Add(passwordBusyTrigger);
            passwordLayout.InputView = passwordEntry;
            contentGrid.Children.Add(passwordLayout);

            var passwordErrorLabel = new Label
            {
                Margin = new Thickness(0, 4, 0, 0),
                FontSize = 12,
                IsVisible = false,
                Text = "Incorrect Password",
                TextColor = (Color)FindResource("ErrorTextColor")
            };
            Grid.SetRow(passwordErrorLabel, 5);
            contentGrid.Children.Add(passwordErrorLabel);

            //------ Forgot password ------//
            var forgotPasswordLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                Text = "Forgot password?",
                TextColor = (Color)FindResource("ForgotPasswordColor"),
                TextDecorations = TextDecorations.Underline
            };
            Grid.SetRow(forgotPasswordLabel, 6);
            var forgotPasswordTap = new TapGestureRecognizer();
            forgotPasswordTap.SetBinding(TapGestureRecognizer.CommandProperty, "ForgotPasswordCommand");
            forgotPasswordLabel.GestureRecognizers.Add(forgotPasswordTap);
            var forgotPasswordBusyTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsRunning", source: activityIndicator),
                Value = true
            };
            forgotPasswordBusyTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
            forgotPasswordLabel.Triggers.Add(forgotPasswordBusyTrigger);
            contentGrid.Children.Add(forgotPasswordLabel);

            //------ Login button ------//
            loginButton = new Button
            {
                StyleId = "loginButton",
                Margin = new Thickness(0, 24),
                Style = (Style)FindResource("LoginButton"),
                Text = "Login"
            };
            Grid.SetRow(loginButton, 7);
            loginButton.SetBinding(Button.CommandProperty, "LoginCommand");
            loginButton.SetBinding(VisualElement.IsEnabledProperty, "IsLoginButtonEnabled");
            var loginDisabledTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsEnabled", source: loginButton),
                Value = false
            };
            loginDisabledTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.LightGray });
            loginDisabledTrigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Gray });
            loginButton.Triggers.Add(loginDisabledTrigger);
            contentGrid.Children.Add(loginButton);

            //------ Sign up ------//
            var signUpLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                IsVisible = false
            };
            Grid.SetRow(signUpLabel, 8);
            var signUpText = new FormattedString();
            signUpText.Spans.Add(new Span
            {
                FontSize = 16,
                Text = "Don't have an account? ",
                TextColor = (Color)FindResource("ContentTextColor")
            });
            var signUpSpan = new Span
            {
                FontSize = 16,
                Text = "Sign up",
                TextColor = (Color)FindResource("ForgotPasswordColor")
            };
            var signUpTap = new TapGestureRecognizer();
            signUpTap.SetBinding(TapGestureRecognizer.CommandProperty, "SignupCommand");
            signUpSpan.GestureRecognizers.Add(signUpTap);
            signUpText.Spans.Add(signUpSpan);
            signUpLabel.FormattedText = signUpText;
            var signUpBusyTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsRunning", source: activityIndicator),
                Value = true
            };
            signUpBusyTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
            signUpLabel.Triggers.Add(signUpBusyTrigger);
            contentGrid.Children.Add(signUpLabel);

            //------ Server info ------//
            var serverLabel = new Label
            {
                FontSize = 12,
                TextColor = (Color)FindResource("VersionTextColor")
            };
            Grid.SetRow(serverLabel, 9);
            serverLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDebugVersion");
            var serverText = new FormattedString();
            serverText.Spans.Add(new Span { Text = "Server: ", FontAttributes = FontAttributes.Bold });
            var serverNameSpan = new Span();
            serverNameSpan.SetBinding(Span.TextProperty, "ServerName");
            serverText.Spans.Add(serverNameSpan);
            serverLabel.FormattedText = serverText;
            contentGrid.Children.Add(serverLabel);

            var frame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 8,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = contentGrid
            };

            var rootGrid = new Grid();
            rootGrid.Children.Add(gradientView);
            rootGrid.Children.Add(frame);

            var scrollView = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = rootGrid
            };

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("activityIndicator", activityIndicator);
            nameScope.RegisterName("loginButton", loginButton);

            Content = scrollView;
        }

        /// <summary>
        /// Checks this view's resources, including the merged Styles, before the application's
        /// resources, and returns null if neither has the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
