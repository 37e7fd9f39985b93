/*
 * Code-behind for the desktop brief list: the constructor builds the layout, and a checkbox
 * handler turns each check or uncheck into an edit/delete button-state message. The same handler
 * also clears the selection of one other item. The isSelected flag makes the handler ignore state
 * changes it triggers itself while it is running.
 */
using GarviTec.Extensions;
using GarviTec.Resx;
using GarviTec.Services;
using GarviTec.Styles;
using GarviTec.ViewModels;
using ZaltaTo.Captin.Models.Brief;
using Syncfusion.DataSource.Extensions;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ImageEditor;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Color = System.Drawing.Color;
using View = Xamarin.Forms.View;
using ZaltaTo.Captin.Models.WorkPackages;
using GarviTec.CaptinControls;
using GarviTec.Controls.Cells;
using GarviTec.Utilities;
using ZaltaTo.Captin.Models.Projects;
using GarviTec.Views.Shared;
using static GarviTec.Styles.Converters;
using GarviTec.Views.Mobile;
using ZaltaTo.Captin.Models;
using GarviTec.CaptinControls.Cells;

namespace GarviTec.Views.Desktop
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BriefViewDesktopTemplate : Grid
    {
        /// <summary>
        /// True only while the handler is working, so a StateChanged raised by its own change to
        /// another item's IsSelected returns without doing anything.
        /// </summary>
        private bool isSelected = false;
        public BriefViewDesktopTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Acts only when the list's BindingContext is a BriefViewModel, IsChecked is not null
        /// (indeterminate) and the sender is an SfCheckBox whose BindingContext is a BriefUpdate;
        /// in any other case nothing happens.
        /// </summary>
        private void SfCheckBox_StateChanged(object sender, StateChangedEventArgs e)
        {
            // The view model comes from the list, because the checkbox's own BindingContext is a
            // single item.
            var briefBindingCtx = listview.BindingContext as BriefViewModel;

            if (briefBindingCtx != null)
            {
                if (briefBindingCtx != null && !isSelected)
                {
                    if (e.IsChecked != null)
                    {
                        var sfCheckBox = sender as SfCheckBox;

                        if (sfCheckBox != null)
                        {
                            var bindingCtx = sfCheckBox.BindingContext;

                            var viewModel = bindingCtx as BriefUpdate;

                            if (viewModel != null)
                            {
                                if (viewModel != null)
                                {
                                    isSelected = true;

                                    // Parent briefs send the Digital Briefing edit/delete
                                    // permissions and updates send the Digital Briefing Update
                                    // ones; the array is always ordered [canEdit, canDelete].
                                    if (viewModel.IsParentBrief == true)
                                    {
                                        if ((bool)e.IsChecked)
                                        {
                                            MessagingCenter.Send<object, bool[]>(this, "UpdateBriefButtonsStatus", new bool[] { briefBindingCtx.Permissions.CanEditDigitalBriefing, briefBindingCtx.Permissions.CanDeleteDigitalBriefing });
                                        }
                                        else
                                        {
                                            // Unchecking sends two false values, reporting both
                                            // edit and delete as unavailable.
                                            MessagingCenter.Send<object, bool[]>(this, "UpdateBriefButtonsStatus", new bool[2]);
                                        }
                                    }
                                    else
                                    {
                                        if ((bool)e.IsChecked)
                                        {
                                            MessagingCenter.Send<object, bool[]>(this, "UpdateBriefButtonsStatus", new bool[] { briefBindingCtx.Permissions.CanEditDigitalBriefingUpdate, briefBindingCtx.Permissions.CanDeleteDigitalBriefingUpdate });
                                        }
                                        else
                                        {
                                            MessagingCenter.Send<object, bool[]>(this, "UpdateBriefButtonsStatus", new bool[2]);
                                        }
                                    }

                                    if (briefBindingCtx.FilterBriefUpdates != null)
                                    {
                                        // Only the first other selected item is cleared; for
                                        // example, checking item 5 while item 2 is selected
                                        // unselects item 2.
                                        if (briefBindingCtx.FilterBriefUpdates.Any(s => s.Id != viewModel.Id && s.IsSelected))
                                        {
                                            var otherSelectedBrief = briefBindingCtx.FilterBriefUpdates.FirstOrDefault(s => s.Id != viewModel.Id && s.IsSelected);

                                            if (otherSelectedBrief != null)
                                            {
                                                otherSelectedBrief.IsSelected = false;
                                            }
                                        }
                                    }

                                    // Cleared again so that the next user click is handled.
                                    isSelected = false;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
