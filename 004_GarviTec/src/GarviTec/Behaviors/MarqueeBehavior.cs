/*
 * Fills a StackLayout with one coloured button per BriefUpdate from a bound BriefViewModel and
 * slides the layout left as a ticker. When the binding context changes, it subscribes to the view
 * model's BriefUpdates CollectionChanged event. Each change appends buttons for updates past the
 * current child count, clearing them first when isRefresh is set, and starts the scrolling timer
 * if no start has been recorded yet. The timer moves TranslationX by 5 units every 100 ms and
 * wraps it with the width properties, and it keeps running while isStartTimer stays true. Tapping
 * a button sends that update's index through MessagingCenter and scrolls and selects the matching
 * row in ContentList.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using GarviTec.ViewModels;
using Syncfusion.ListView.XForms;
using ZaltaTo.Captin.Models.Brief;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Device = Xamarin.Forms.Device;

namespace GarviTec.Behaviors
{
    /// <summary>
    /// Extension Class for Layouts to show marquee
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MarqueeBehavior : Behavior<StackLayout>
    {
        /// <summary>
        /// Bindable Property for PageWidth
        /// </summary>
        public static readonly BindableProperty PageWidthProperty = BindableProperty.Create(nameof(PageWidth), typeof(double), typeof(MarqueeBehavior), null);

        /// <summary>
        /// Bindable Property for SfListView Items
        /// </summary>
        public static readonly BindableProperty ContentListProperty = BindableProperty.Create(nameof(ContentList), typeof(SfListView), typeof(MarqueeBehavior), null, BindingMode.OneWay);

        /// <summary>
        /// Bindable property for ContenPageWidth
        /// </summary>
        public static readonly BindableProperty ContentPageWidthProperty
           = BindableProperty.Create(nameof(ContentPageWidth), typeof(double), typeof(MarqueeBehavior), null);

        /// <summary>
        /// Gets or sets the stack.
        /// </summary>
        /// <value>The stack.</value>
        private StackLayout stack { get; set; }

        /// <summary>
        /// Gets or sets the current page width
        /// </summary>
        public double PageWidth
        {
            // On platforms other than UWP this is the position the strip jumps back to once it has
            // scrolled off; on UWP it is the leftward limit that triggers a reset.
            get { return (double)GetValue(PageWidthProperty); }
            set { SetValue(PageWidthProperty, value); }
        }

        /// <summary>
        /// Sets the content list
        /// </summary>
        /// <value>The content list.</value>
        public SfListView ContentList
        {
            // Used only by the button click handler to scroll to and select the tapped update;
            // when it is null, only the MessagingCenter message is sent.
            get { return (SfListView)GetValue(ContentListProperty); }
            set { SetValue(ContentListProperty, value); }
        }
        /// <summary>
        /// Gets or sets the width of the page.
        /// </summary>
        /// <value>The width of the content page.</value>
        public double ContentPageWidth
        {
            // Only the UWP branch of the timer uses this, as the position the strip restarts from.
            get { return (double)GetValue(ContentPageWidthProperty); }
            set { SetValue(ContentPageWidthProperty, value); }
        }

        /// <summary>
        /// <para>If true, marquee will start at specified interval | false, stop</para>
        /// </summary>
        private bool isStartTimer;

        /// <summary>
        /// If true, animation is started.
        /// </summary>
        private bool isAnimationStarted;

        /// <summary>
        /// Method invoked when behavior is attached
        /// </summary>
        /// <param name="stackLayout">Stack layout.</param>
        protected override void OnAttachedTo(StackLayout stackLayout)
        {
            base.OnAttachedTo(stackLayout);
            // Kept so the collection handler, the timer callback and the button click handlers can
            // reach the layout after attach.
            this.stack = stackLayout;
            // The timer callback returns this flag, so it must be true before any animation starts
            // or the timer would stop after its first tick.
            this.isStartTimer = true;
            stackLayout.BindingContextChanged += StackLayout_BindingContextChanged;
        }

        /// <summary>
        /// Method invoked when behavior is detached
        /// </summary>
        /// <param name="stackLayout">Stack layout.</param>
        protected override void OnDetachingFrom(StackLayout stackLayout)
        {
            stackLayout.BindingContextChanged -= StackLayout_BindingContextChanged;
            // The running timer reads this on its next tick and returns false, which ends the
            // Device.StartTimer loop.
            this.isStartTimer = false;
            base.OnDetachingFrom(stackLayout);
        }

        /// <summary>
        /// If Binding context is found, start marquee
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void StackLayout_BindingContextChanged(object sender, EventArgs e)
        {
            StackLayout layout = sender as StackLayout;

            // A BriefViewModel context only subscribes and returns; scrolling then waits until the
            // collection handler sees items. Any other context, including null, starts the
            // animation at once.
            if (layout.BindingContext != null)
            {

                var viewModel = layout.BindingContext as BriefViewModel;
                if (viewModel != null && viewModel != null)
                {
                    viewModel.BriefUpdates.CollectionChanged += BriefUpdates_CollectionChanged;
                    return;
                }
            }

            this.StartAnimation();
        }

        /// <summary>
        /// Event invokes when the collection has changes like new items are added or removed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void BriefUpdates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Returns early while no layout is attached or the context is not yet set.
            if (stack != null && stack.BindingContext != null)
            {
                var viewModel = stack.BindingContext as BriefViewModel;
                // When the button count already equals the update count, the change is ignored, so
                // a replace or move that keeps the count the same adds no button.
                if (viewModel != null && viewModel != null && stack.Children.Count != viewModel.BriefUpdates.Count)
                {
                    // A refresh removes every button, so the loop below rebuilds the strip from
                    // index 0 in the current collection order.
                    if (viewModel.isRefresh)
                    {
                        this.stack.Children.Clear();
                    }

                    if (viewModel.BriefUpdates != null && viewModel.BriefUpdates.Count > 0)
                    {
                        foreach (BriefUpdate item in viewModel.BriefUpdates)
                        {
                            // High maps to 1 and Normal to 2; any other priority becomes 3, which
                            // GetPriorityColor shows with the low-priority colour.
                            int priority;
                            if (item.BriefingPriority == BriefingPriority.HighPriority)
                            {
                                priority = 1;
                            }
                            else if (item.BriefingPriority == BriefingPriority.NormalPriority)
                            {
                                priority = 2;
                            }
                            else
                            {
                                priority = 3;
                            }

                            // Only items whose index is at or past the current child count get a
                            // button, so existing buttons stay. Example: 3 buttons and 5 updates
                            // add buttons for indexes 3 and 4.
                            if (stack.Children.Count == 0 || stack.Children.Count <= viewModel.BriefUpdates.IndexOf(item))
                            {
                                this.stack.Children.Add(this.GetNewButton(item.Title, priority));
                            }
                        }

                        // This guard allows only one StartAnimation call from this handler; a
                        // second call would start a second timer and double the scroll speed.
                        if (!this.isAnimationStarted)
                        {
                            this.StartAnimation();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Starts marquee animation
        /// </summary>
        private void StartAnimation()
        {
            // Set before the timer starts so later collection changes see that animation is
            // already running.
            this.isAnimationStarted = true;
            // Captured by this timer's callback only, so the one-time UWP jump happens once per
            // StartAnimation call.
            var isFirstTimeLoaded = false;
            // The callback repeats while it returns true. At 5 units per 100 ms tick, the strip
            // moves 50 units per second.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                //Marquee
                this.stack.TranslationX = this.stack.TranslationX - 5;

                // Example for non-UWP: with Width 600 and a start at 0, tick 121 gives
                // TranslationX −605, and 605 > 600 resets it to PageWidth so it re-enters from the
                // right.
                if (Device.RuntimePlatform != Device.UWP)
                {
                    if (Math.Abs(this.stack.TranslationX) > this.stack.Width)
                    {
                        this.stack.TranslationX = this.PageWidth;
                    }
                }
                else
                {
                    // On UWP the first tick that finds the strip within PageWidth moves it to
                    // ContentPageWidth. After that, it resets only once it has moved past
                    // −PageWidth.
                    if (Math.Abs(this.stack.TranslationX) < this.PageWidth && !isFirstTimeLoaded)
                    {
                        this.stack.TranslationX = this.ContentPageWidth;
                        isFirstTimeLoaded = true;
                    }
                    else if (this.stack.TranslationX < -this.PageWidth)
                    {
                        this.stack.TranslationX = this.ContentPageWidth;
                    }
                }

                // Read on every tick; OnDetachingFrom sets it to false, which ends the timer.
                return this.isStartTimer;
            });
        }

        /// <summary>
        /// Prepares the button.
        /// </summary>
        /// <returns>The new button.</returns>
        /// <param name="content">Content.</param>
        /// <param name="PriorityId">Priority id.</param>
        private Button GetNewButton(string content, int PriorityId)
        {
            // Each button shows one update's title, and its background comes from the priority
            // code through GetPriorityColor.
            var button = new Button()
            {
                FontSize = 16,
                Text = content,
                HeightRequest = 45,
                Margin = new Thickness(0, 0, 8, 0),
                Padding = new Thickness(12, 0, 18, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = (Color)Application.Current.Resources["ContentTextColor"],
                BackgroundColor = GetPriorityColor(PriorityId),
                VerticalOptions = LayoutOptions.Center
            };

            button.Clicked += (sender, args) =>
            {
                if (this.stack != null && this.stack.BindingContext != null)
                {
                    var viewModel = this.stack.BindingContext as BriefViewModel;
                    if (viewModel != null && viewModel != null)
                    {
                        // The update is found again by comparing titles, so when two updates share
                        // a title, the first one in the collection is used.
                        var itemBrief = viewModel.BriefUpdates.Where(a => a.Title == (sender as Button).Text).FirstOrDefault();

                        if (itemBrief != null)
                        {
                            // The same position drives the carousel message and the list row, so
                            // both are addressed by the update's index in BriefUpdates.
                            var carouselPosition = viewModel.BriefUpdates.IndexOf(itemBrief);

                            if (carouselPosition >= 0)
                            {
                                // The sender is this behavior and the payload is an int index;
                                // subscribers must use the same message name and types.
                                MessagingCenter.Send(this, "CarouselImageIndex", carouselPosition);

                                if (ContentList != null)
                                {
                                    // Scrolls to the row with animation first, then selects the
                                    // update object itself.
                                    ContentList.LayoutManager.ScrollToRowIndex(carouselPosition, Syncfusion.ListView.XForms.ScrollToPosition.MakeVisible, true);
                                    ContentList.SelectedItem = itemBrief;
                                }
                            }
                        }
                    }
                }
            };

            return button;
        }

        /// <summary>
        /// Gets the priority color.
        /// </summary>
        /// <returns>The priority color.</returns>
        /// <param name="id">Identifier.</param>
        private Color GetPriorityColor(int id)
        {
            // The codes match those made in BriefUpdates_CollectionChanged: 1 is high, 2 is
            // normal, and any other value falls through to low.
            if (id == 1) //Priority High
            {
                return (Color)Application.Current.Resources["HighPriorityBackgroundColor"];
            }
            else if (id == 2) //Priority Normal
            {
                return (Color)Application.Current.Resources["NormalPriorityBackgroundColor"];
            }
            else //Priority Low
            {
                return (Color)Application.Current.Resources["LowPriorityBackgroundColor"];
            }
        }
    }
}
