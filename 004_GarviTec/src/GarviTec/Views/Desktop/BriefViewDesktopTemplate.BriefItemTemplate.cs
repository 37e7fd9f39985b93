/*
 * Builds, in code, the per-item data template for a desktop list of briefs: a framed card with a
 * selection checkbox, a header showing who updated the brief, when, and its title, a horizontal
 * strip of digital artifacts, and a description. GetStaticResource is the single lookup the
 * template uses for colors, converters and the artifact item template, checking the grid's own
 * resources before the application's. Every time the template is realized, the factory lambda
 * builds a fresh control tree with its own name scope. Each card binds to its item for content,
 * while the checkbox's enabled state is bound through the briefView element instead.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using GarviTec.ViewModels;
using GarviTec.Resources;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.Buttons;
using Captin.FileStreams;
using GarviTec.CustomControl;
using GarviTec.Forms;
using System.Linq.Expressions;
using Syncfusion.ListView.XForms;
using GarviTec.Models;
using GarviTec.Views.Desktop;
using GarviTec.ViewModels.Desktop;
using GarviTec.Models.Desktop;

namespace GarviTec.Views.Desktop
{
    public partial class BriefViewDesktopTemplate : Grid
    {
        /// <summary>
        /// Looks in this grid's Resources first, so a local entry overrides an application-wide one
        /// with the same key; otherwise it falls back to Application.Current.Resources, whose
        /// indexer throws if the key is in neither dictionary. Callers cast the result directly, so
        /// a resource of the wrong type fails with an InvalidCastException.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // Resources can be null on a grid with no resources assigned, so it is checked before
            // the lookup.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        private DataTemplate CreateBriefItemTemplate()
        {
            // The factory runs once per realized item container, so each card gets its own
            // controls; only resources and the checkbox handler are shared between cards.
            return new DataTemplate(() =>
            {
                var rootGrid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                // A single star row lets the card fill the height the list gives each item.
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // Each card gets its own scope so that registering the name "carouselView" below
                // does not collide across items, since registering the same name twice in one
                // scope throws.
                var nameScope = new NameScope();
                NameScope.SetNameScope(rootGrid, nameScope);

                // The 8-unit bottom margin spaces consecutive cards in the list.
                var outerFrame = new Frame
                {
                    Margin = new Thickness(0, 0, 0, 8),
                    Padding = new Thickness(8),
                    BackgroundColor = (Color)GetStaticResource("AppBackgroundColor"),
                    BorderColor = (Color)GetStaticResource("BriefPageLineColor"),
                    CornerRadius = 1f,
                    HasShadow = true
                };
                Grid.SetRow(outerFrame, 0);

                var innerFrame = new Frame
                {
                    Padding = new Thickness(8),
                    BackgroundColor = (Color)GetStaticResource("AppBackgroundColor"),
                    BorderColor = Color.Transparent,
                    CornerRadius = 0f,
                    HasShadow = true
                };

                var cardGrid = new Grid
                {
                    Padding = new Thickness(0),
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // One star column and one fixed 95-unit column.
                cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(95) });

                var selectCheckBox = new SfCheckBox
                {
                    Padding = new Thickness(0),
                    BorderWidth = 1,
                    CheckedColor = (Color)GetStaticResource("CheckBoxCheckedColor"),
                    ControlSize = 4,
                    HorizontalOptions = LayoutOptions.Start
                };
                // The checkbox and the content grid share row 0, column 0. The content grid's
                // 32-unit left margin keeps its text clear of the checkbox drawn beneath it.
                Grid.SetRow(selectCheckBox, 0);
                Grid.SetColumn(selectCheckBox, 0);
                // Two-way, so ticking the box writes IsSelected back to the bound item.
                selectCheckBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                // With source set to briefView, the path resolves against that element's
                // BindingContext rather than the item. Through the inverse converter, the checkbox
                // is enabled only while IsMultipleWindow is false.
                selectCheckBox.SetBinding(VisualElement.IsEnabledProperty, new Binding(
                    "BindingContext.IsMultipleWindow",
                    converter: (IValueConverter)GetStaticResource("InverseBooleanConverter"),
                    source: briefView));
                // The handler is attached to every card's checkbox as it is created.
                selectCheckBox.StateChanged += SfCheckBox_StateChanged;
                selectCheckBox.UncheckedColor = (Color)GetStaticResource("CheckBoxUnCheckedColor");
                cardGrid.Children.Add(selectCheckBox);

                var contentGrid = new Grid
                {
                    Margin = new Thickness(32, 0, 0, 0),
                    Padding = new Thickness(0),
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                // Spans the card grid's columns so the header, artifacts and description use the
                // full card width.
                Grid.SetRow(contentGrid, 0);
                Grid.SetColumn(contentGrid, 0);
                Grid.SetColumnSpan(contentGrid, 3);
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

                var headerLayout = new StackLayout
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(headerLayout, 0);
                Grid.SetColumnSpan(headerLayout, 2);

                var updatedByLabel = new Label
                {
                    FontSize = 16,
                    TextColor = (Color)GetStaticResource("DigitalArtifactUserTextColor")
                };
                var updatedByText = new FormattedString();
                // Each header label pairs a bold fixed caption span with a smaller span bound to
                // the item.
                updatedByText.Spans.Add(new Span { FontFamily = "Inter-SemiBold", Text = "Updated By : " });
                var authorSpan = new Span { FontSize = 14 };
                authorSpan.SetBinding(Span.TextProperty, new Binding("BriefUpdateAuthor.Name"));
                updatedByText.Spans.Add(authorSpan);
                updatedByLabel.FormattedText = updatedByText;
                headerLayout.Children.Add(updatedByLabel);

                var updatedOnLabel = new Label
                {
                    FontSize = 16,
                    TextColor = (Color)GetStaticResource("DigitalArtifactUserTextColor")
                };
                var updatedOnText = new FormattedString();
                updatedOnText.Spans.Add(new Span { FontFamily = "Inter-SemiBold", Text = "Updated on : " });
                var createdSpan = new Span { FontSize = 14 };
                // Created is turned into text by DateTimeToStringConverter with the parameter "2",
                // which selects how the converter formats the value.
                createdSpan.SetBinding(Span.TextProperty, new Binding(
                    "Created",
                    converter: (IValueConverter)GetStaticResource("DateTimeToStringConverter"),
                    converterParameter: "2"));
                updatedOnText.Spans.Add(createdSpan);
                updatedOnLabel.FormattedText = updatedOnText;
                headerLayout.Children.Add(updatedOnLabel);

                var titleLabel = new Label
                {
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = (Color)GetStaticResource("DigitalArtifactUserTextColor")
                };
                // Title is tail-truncated in the label, so the tooltip bound to the same Title
                // lets the full text be seen.
                titleLabel.SetValue(TooltipEffect.PositionProperty, TooltipPosition.Right);
                titleLabel.SetBinding(TooltipEffect.TextProperty, new Binding("Title"));
                var titleText = new FormattedString();
                titleText.Spans.Add(new Span { FontFamily = "Inter-SemiBold", Text = "Title : " });
                var titleSpan = new Span { FontSize = 14 };
                titleSpan.SetBinding(Span.TextProperty, new Binding("Title"));
                titleText.Spans.Add(titleSpan);
                titleLabel.FormattedText = titleText;
                headerLayout.Children.Add(titleLabel);

                contentGrid.Children.Add(headerLayout);

                // The StyleId and the name registered in this card's scope let the collection view
                // be found by name within its own card.
                var carouselView = new CollectionView
                {
                    StyleId = "carouselView",
                    Margin = new Thickness(0, 8, 0, 0),
                    HeightRequest = 160,
                    ItemTemplate = (DataTemplate)GetStaticResource("BriefImageDataTemplate"),
                    ItemsLayout = LinearItemsLayout.Horizontal,
                    IsVisible = true
                };
                ((INameScope)nameScope).RegisterName("carouselView", carouselView);
                Grid.SetRow(carouselView, 1);
                Grid.SetColumnSpan(carouselView, 2);
                // Artifacts come from the item's DigitalArtifacts collection and are rendered with
                // the BriefImageDataTemplate resource.
                carouselView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("DigitalArtifacts"));

                // The strip is hidden while the bound Count matches the trigger value "0". When
                // the trigger is not active, IsVisible returns to the initial true. If
                // DigitalArtifacts is null, the Count path yields no value, the trigger does not
                // match, and the strip stays visible.
                var noArtifactsTrigger = new DataTrigger(typeof(CollectionView))
                {
                    Binding = new Binding("DigitalArtifacts.Count"),
                    Value = "0"
                };
                noArtifactsTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                carouselView.Triggers.Add(noArtifactsTrigger);
                contentGrid.Children.Add(carouselView);

                var descriptionCaption = new Label
                {
                    FontSize = 16,
                    Text = "Description",
                    TextColor = (Color)GetStaticResource("DigitalArtifactUserTextColor")
                };
                // Rows 2 and 3 hold the description caption and text beneath the artifact strip.
                Grid.SetRow(descriptionCaption, 2);
                Grid.SetColumnSpan(descriptionCaption, 2);
                contentGrid.Children.Add(descriptionCaption);

                var descriptionLabel = new Label
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    FontSize = 12,
                    TextColor = Color.FromHex("#3A435E")
                };
                // The description text uses a fixed hex color rather than a resource, so theme
                // resources do not affect it.
                Grid.SetRow(descriptionLabel, 3);
                Grid.SetColumnSpan(descriptionLabel, 2);
                // Bound to the item's Text property.
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Text"));
                contentGrid.Children.Add(descriptionLabel);

                // The tree is nested inside out: content grid into card grid, card grid into the
                // inner frame, inner frame into the outer frame, and the outer frame into the root
                // grid.
                cardGrid.Children.Add(contentGrid);
                innerFrame.Content = cardGrid;
                outerFrame.Content = innerFrame;
                rootGrid.Children.Add(outerFrame);

                // The returned root is the view whose BindingContext becomes the list item, so
                // every relative binding above resolves against that item.
                return rootGrid;
            });
        }
    }
}
