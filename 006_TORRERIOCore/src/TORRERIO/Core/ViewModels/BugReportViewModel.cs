/*
 * Collects a bug report and submits it. The report holds the details text, one of three fixed
 * report types, and photos picked from the device. Picking a photo first checks platform
 * permissions, then adds a DigitalArtifact whose Uri is the local file path. Sending checks the
 * form and uploads each attachment in turn. It then swaps each local Uri for the returned blob URL
 * by position and fills in the reporter, device and type. Finally it calls CreateBugReport and
 * pops the page on success. The canSendBugReport flag keeps a second send from starting while one
 * is running.
 */
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.ViewModels;
using GarviTec.ViewModels.Communications;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZaltaTo.Captin.Models.Feedback;
using Xamarin.Forms.Internals;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using DevicePlatform = Xamarin.Essentials.DevicePlatform;
using FileResult = Xamarin.Essentials.FileResult;
using MediaPicker = Xamarin.Essentials.MediaPicker;
using MediaPickerOptions = Xamarin.Essentials.MediaPickerOptions;
using PermissionStatus = Xamarin.Essentials.PermissionStatus;
using ZaltaTo.Captin.Models.Resources;
using ZaltaTo.TORRERIO;
using Models.Brief;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Infrastructure.Helper;

namespace TORRERIO.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class BugReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Gate for SendBugReport: it is cleared when a send starts and set again in its finally
        /// block. Taps during an upload or request are dropped, not queued.
        /// </summary>
        private bool canSendBugReport = true;

        public BugReportViewModel()
        {
            BugReport = new BugReport();
            DataArray = new double[2] { 3, 4 };
            // The three types are added in this fixed order. SendBugReport refuses to run until
            // one of them is selected.
            BugReportTypes = new ObservableCollection<BugReportType>();
            BugReportTypes.Add(new BugReportType { BugTypeName = BugTypes.Bug });
            BugReportTypes.Add(new BugReportType { BugTypeName = BugTypes.Problem });
            BugReportTypes.Add(new BugReportType { BugTypeName = BugTypes.Feedback });
            InitializeCommands();
        }

        private double[] dataArray;
        public double[] DataArray
        {
            get => dataArray;
            set
            {
                dataArray = value;
                OnPropertyChanged(nameof(DataArray));
            }
        }

        ImageSource selectedImageSource;
        public ImageSource SelectedImageSource
        {
            get
            {
                return selectedImageSource;
            }
            set
            {
                selectedImageSource = value;
                OnPropertyChanged(nameof(SelectedImageSource));
            }
        }

        private BugReport bugReport;
        public BugReport BugReport
        {
            get => bugReport;
            set
            {
                bugReport = value;
                OnPropertyChanged(nameof(BugReport));
            }
        }

        private ObservableCollection<BugReportType> bugReportTypes;
        public ObservableCollection<BugReportType> BugReportTypes
        {
            get => bugReportTypes;
            set
            {
                bugReportTypes = value;
                OnPropertyChanged(nameof(BugReportTypes));
            }
        }

        private BugReportType selectedBugReportType;
        public BugReportType SelectedBugReportType
        {
            get => selectedBugReportType;
            set
            {
                selectedBugReportType = value;
                OnPropertyChanged(nameof(SelectedBugReportType));
            }
        }

        /// <summary>
        /// A new source is created for every send, and its token is passed to CreateBugReport.
        /// </summary>
        public CancellationTokenSource cancelToken { get; set; }

        public ICommand SelectImageCommand { get; set; }

        public DelegateCommand BackCommand { get; set; }

        public ICommand RemoveAttachmentCommand { get; set; }

        public ICommand SendCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }

        /// <summary>
        /// Shared by Back, Cancel and a successful send. The optional parameter lets it serve as a
        /// DelegateCommand action and also be called with no arguments.
        /// </summary>
        private async void PopPage(object obj = null) => await Application.Current.MainPage.Navigation.PopAsync();

        /// <summary>
        /// Back and Cancel both just pop the page. Remove uses Command&lt;object&gt; so the tapped
        /// attachment arrives as the command parameter.
        /// </summary>
        public void InitializeCommands()
        {
            BackCommand = new DelegateCommand(PopPage);

            SelectImageCommand = new Command(SelectImageFromGallery);
            RemoveAttachmentCommand = new Command<object>(RemoveAttachmentFromList);
            CancelCommand = new DelegateCommand(PopPage);
            SendCommand = new Command(SendBugReport);
        }

        /// <summary>
        /// This is async void, so every failure has to be handled here. Any exception ends in a
        /// popup showing its message, and nothing is added.
        /// </summary>
        private async void SelectImageFromGallery()
        {
            try
            {
                await CrossMedia.Current.Initialize();
                // Stops early with a popup when the media plugin reports that picking photos is
                // not supported.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await ShowPopup("Not supported", AppResource.DeviceNotPickImageSupportMessage, "Ok");
                    return;
                }

                // Starts as Denied, so the picker opens only after an explicit grant in one of the
                // branches below.
                Plugin.Permissions.Abstractions.PermissionStatus storageStatus = Plugin.Permissions.Abstractions.PermissionStatus.Denied;
                // On Android with major version 13 or above, permission goes through
                // IReadImagesVideoPermission, which returns an Essentials status. That status is
                // mapped to the Plugin.Permissions enum so both branches feed the same check at
                // the end.
                if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Version.Major >= 13)
                {
                    var permissionService = DependencyService.Get<IReadImagesVideoPermission>();
                    var granted = await permissionService.CheckStatusAsync();
                    // The user is asked only when the current status is not already Granted.
                    if (granted != PermissionStatus.Granted)
                    {
                        granted = await permissionService.RequestAsync();
                    }
                    storageStatus = granted == PermissionStatus.Granted ? Plugin.Permissions.Abstractions.PermissionStatus.Granted : Plugin.Permissions.Abstractions.PermissionStatus.Denied;
                }
                else
                {
                    // Other platforms ask for Photos, then Storage. A Photos refusal only shows
                    // its status text. The Storage result alone decides whether the picker opens.
                    Plugin.Permissions.Abstractions.PermissionStatus StorageStatus = await RequestandCheckPermission(Permission.Photos, false);
                    if (!StorageStatus.Equals(Plugin.Permissions.Abstractions.PermissionStatus.Granted))
                    {
                        await ShowPopup("Alert", StorageStatus.ToString(), "OK");
                    }
                    storageStatus = await RequestandCheckPermission(Permission.Storage, false);
                    if (!storageStatus.Equals(Plugin.Permissions.Abstractions.PermissionStatus.Granted))
                    {
                        await ShowPopup("Alert", storageStatus.ToString(), "OK");
                    }
                }

                if (storageStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    FileResult photo = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                    {
                        Title = "TORRERIO"
                    });

                    // A null result, such as after the user backs out of the picker, shows an
                    // error and adds no attachment.
                    if (photo == null)
                    {
                        await ShowPopup("Error", AppResource.ImageGettingErrorMessage, "Ok");
                        return;
                    }

                    // Name and Caption both take the file name, and Size is read from the file on
                    // disk. Uri keeps the local path until SendBugReport replaces it with the
                    // uploaded URL.
                    DigitalArtifact digitalArtifact = new DigitalArtifact
                    {
                        Id = Guid.NewGuid(),
                        CreatedUTC = DateTime.UtcNow,
                        Name = Path.GetFileName(photo.FullPath),
                        Caption = Path.GetFileName(photo.FullPath),
                        Size = new FileInfo(photo.FullPath).Length,
                        Uri = photo.FullPath
                    };
                    BugReport.DigitalArtifacts.Add(digitalArtifact);
                }
                else
                {
                    await ShowPopup("Alert", AppResource.RequiredStoragePermissionMessage, "OK");
                }
            }
            catch (Exception e)
            {
                await ShowPopup("Alert", e.Message, "Ok");
            }
        }

        private async void SendBugReport()
        {
            if (canSendBugReport == true)
            {
                canSendBugReport = false;
                try
                {
                    // Details that are null, empty or only whitespace, or a missing type, stop the
                    // send with a popup before anything is uploaded.
                    if (string.IsNullOrEmpty(BugReport.BugDetails) || string.IsNullOrWhiteSpace(BugReport.BugDetails) || SelectedBugReportType == null)
                    {
                        canSendBugReport = true;
                        await ShowPopup("Alert", AppResource.FillReportMessage, "Ok");
                        return;
                    }

                    IsBusy = true;

                    List<string> blobImagepaths = new List<string>();
                    // Uploads run one at a time in list order. A null URL from any upload ends the
                    // whole send. The report is then not created, and every artifact keeps its
                    // local Uri.
                    foreach (var item in BugReport.DigitalArtifacts)
                    {

                            var blobUrl = await UploadFileInAzure(new AzureOperationHelper
                            {
                                srcPath = item.Uri
                            },false);
                            if (blobUrl == null)
                            {
                                IsBusy = false;

                                await ShowPopup("Alert", AppResource.AzureImageUploadErrorMessage, "Ok");
                                return;
                            }
                            else
                            {
                                blobImagepaths.Add(blobUrl);
                            }
                    }
                    

                    // blobImagepaths holds one URL per artifact, in the same order, so index i
                    // maps each URL back to its artifact. With two photos, for example, URL 0 goes
                    // to artifact 0 and URL 1 to artifact 1. This rewrite runs only after every
                    // upload has returned a URL.
                    var i = 0;
                    foreach (var item in blobImagepaths)
                    {
                        BugReport.DigitalArtifacts[i].Uri = item;
                        i++;
                    }

                    BugReport.ReporterId = App.AgentId;

                    // Any runtime platform other than Android is reported as iOS.
                    BugReport.Device = Device.RuntimePlatform == "Android" ? "Android" : "iOS";
                    BugReport.BugType = SelectedBugReportType.BugTypeName;

                    cancelToken = new CancellationTokenSource();
                    // The client is resolved from the Bootstrap container on every send.
                    var captinClient = Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms;
                    var response = await captinClient.CreateBugReport(BugReport, App.AgentId, App.AuthToken, cancelToken.Token);
                    // On success the busy state is cleared and the page is popped. On failure the
                    // server's message is shown and the page stays open, so the user can try
                    // again.
                    if (response != null && response.Success)
                    {
                        IsBusy = false;
                        PopPage();
                    }
                    else if (!response.Success)
                    {
                        IsBusy = false;
                        await ShowPopup("Alert", response.Message, "Ok");
                    }

                }
                catch (Exception e)
                {
                    // Any exception from an upload or the request clears the busy state and shows
                    // its message.
                    IsBusy = false;
                    await ShowPopup("Alert", e.Message, "Ok");
                }
                finally
                {
                    // Reopens the gate on every way out of the try block, including the early
                    // returns.
                    canSendBugReport = true;
                }
            }
        }
        /// <summary>
        /// Removes the bound attachment from the report. A parameter of any other type is ignored.
        /// </summary>
        private void RemoveAttachmentFromList(object obj)
        {
            if (obj is DigitalArtifact)
            {
                var attachment = (DigitalArtifact)obj;
                if (BugReport.DigitalArtifacts.Count > 0 && attachment != null)
                {
                    BugReport.DigitalArtifacts.Remove(attachment);
                }
            }

        }
    }

    /// <summary>
    /// Wraps a BugTypes value so the choices can be listed and selected as objects. SendBugReport
    /// copies BugTypeName into BugReport.BugType.
    /// </summary>
    public class BugReportType
    {
        public BugTypes BugTypeName { get; set; }
    }
}
