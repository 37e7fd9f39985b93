/*
 * Backs a screen for writing a text message with optional image attachments and sending it with
 * the current incident. Images picked from the gallery become DigitalArtifact entries holding
 * local file paths. On submit, each path is uploaded, replaced by the returned URL and sent along
 * with the trimmed comment through the client resolved from Bootstrap.container. The isCommentIC
 * flag, set through MessagingCenter by HomeTabbedView, decides whether finishing or cancelling
 * pops the navigation stack or sends "CloseCommentIC". The canSendMessage flag keeps one
 * submission running at a time.
 */
using GarviTec.Commands;
using GarviTec.DependencyInjection;
using GarviTec.Helper;
using GarviTec.ViewModels;
using GarviTec.ViewModels.Communications;
using TORRERIO.Core.Views;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.Captin.Models.Incidents;
using ZaltaTo.Captin.Models.Message;
using ZaltaTo.Captin.Models.Resources;
using ZaltaTo.TORRERIO;
using Syncfusion.XForms.RichTextEditor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using DigitalArtifact = Models.Brief.DigitalArtifact;
namespace TORRERIO.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class MessageICViewModel : BaseViewModel
    {
        /// <summary>
        /// Re-entry guard for SubmitComment: it is set false before uploads start and set back to
        /// true on upload failure, on send failure and after a successful send, so a second tap
        /// while busy does nothing.
        /// </summary>
        bool canSendMessage = true;

        /// <summary>
        /// isCommentIC specifies whether its the comment from briefing or commenting now
        /// </summary>
        public bool isCommentIC { get; set; }

        private double[] dataArray;
        private string comment;

        public MessageICViewModel()
        {
            // SubmitCommand is only created when the container exists, because sending resolves
            // the client from it; without a container SubmitCommand stays null.
            if (Bootstrap.container != null)
            {
                SubmitCommand = new DelegateCommand(SubmitComment);
               
            }
            CancelCommand = new DelegateCommand(CancelComment);
            SelectImageCommand = new Command(SelectImageFromGallery);
            RemoveAttachmentCommand = new Command<object>(RemoveAttachmentFromList);
            DataArray = new double[] { 3, 4 };
            DigitalArtifacts = new System.Collections.ObjectModel.ObservableCollection<DigitalArtifact>();
            MessagingCenter.Subscribe<HomeTabbedView, bool>(this, "CommentIC", (sender, args) =>
            {
                isCommentIC = args;
            });
        }

        /// <summary>
        /// essentially ICommand to call SubmitComment() method
        /// </summary>
        public DelegateCommand SubmitCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        public ICommand SelectImageCommand { get; set; }

        /// <summary>
        /// remove the image attachment from UX
        /// </summary>
        public ICommand RemoveAttachmentCommand { get; set; }

        public double[] DataArray { get => dataArray; set { dataArray = value; OnPropertyChanged("DataArray"); } }

        public string Comment { get => comment; set { comment = value; OnPropertyChanged("Comment"); } }

        private System.Collections.ObjectModel.ObservableCollection<DigitalArtifact> digitalArtifacts;
        /// <summary>
        /// Bound list of pending attachments; each item's Uri holds a local file path until
        /// SubmitComment overwrites it with the uploaded URL.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DigitalArtifact> DigitalArtifacts
        {
            get { return digitalArtifacts; }
            set
            {
                digitalArtifacts = value;
                OnPropertyChanged("DigitalArtifacts");
            }
        }

        /// <summary>
        /// this method will add the picked image to the attachment list
        /// </summary>
        private async void SelectImageFromGallery()
        {
            try
            {
                await CrossMedia.Current.Initialize();

                if (!Plugin.Media.CrossMedia.Current.IsPickPhotoSupported)
                {
                    await ShowPopup("Not supported", AppResource.DeviceNotPickImageSupportMessage, "Ok");
                    return;
                }
                PickMediaOptions options = new PickMediaOptions();
                options.PhotoSize = PhotoSize.Medium;

                Plugin.Permissions.Abstractions.PermissionStatus storageStatus = Plugin.Permissions.Abstractions.PermissionStatus.Denied;

                /* Read Images & Video permission changed in Android 13 (API level 33),  
                 * https://developer.android.com/develop/ui/views/photopicker#device-availability
                 * Until this (Android < 13), we must request the Photos permission in order to use the picker.
                 */
                if (DeviceInfo.Platform == DevicePlatform.Android &&
                    DeviceInfo.Version.Major >= 13)
                {
                    var readImagesVideoPermission = DependencyService.Get<IReadImagesVideoPermission>();
                    // confirm there is permission
                    var readVideoPermission = await readImagesVideoPermission.CheckStatusAsync();
                    if (readVideoPermission != Xamarin.Essentials.PermissionStatus.Granted)
                        readVideoPermission = await readImagesVideoPermission.RequestAsync();

                    storageStatus = readVideoPermission == Xamarin.Essentials.PermissionStatus.Granted ?
                        Plugin.Permissions.Abstractions.PermissionStatus.Granted : Plugin.Permissions.Abstractions.PermissionStatus.Denied;
                }
                else
                {
                    //Request photos and storage permissions for devices older than Android 13.
                    var PhotosStatus = await RequestandCheckPermission(Plugin.Permissions.Abstractions.Permission.Photos);
                    // A refused Photos permission only shows its status; whether picking goes
                    // ahead depends on the Storage result alone.
                    if (!PhotosStatus.Equals(Plugin.Permissions.Abstractions.PermissionStatus.Granted))
                    {
                        await ShowPopup("Alert", PhotosStatus.ToString(), "OK");
                    }

                    storageStatus = await RequestandCheckPermission(Plugin.Permissions.Abstractions.Permission.Storage);
                    if (!storageStatus.Equals(Plugin.Permissions.Abstractions.PermissionStatus.Granted))
                    {
                        await ShowPopup("Alert", storageStatus.ToString(), "OK");
                    }
                }

                if (storageStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    var result = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                    {
                        Title = "TORRERIO"
                    });
                    // A null result, for example when the picker is closed without a choice, shows
                    // an error and adds nothing.
                    if (result == null)
                    {
                        await ShowPopup("Error", AppResource.ImageGettingErrorMessage, "Ok");
                        return;
                    }
                    // Name and Caption both take the file name, so a picked "IMG_1.jpg" shows as
                    // "IMG_1.jpg" in both. Reading the size through FileInfo can throw for a
                    // missing path, which the catch below turns into an alert.
                    var digitalArtifact = new DigitalArtifact()
                    {
                        Id = Guid.NewGuid(),
                        CreatedUTC = DateTime.UtcNow,
                        Name = Path.GetFileName(result.FullPath),
                        Caption = Path.GetFileName(result.FullPath),
                        Size = new FileInfo(result.FullPath).Length,
                        Uri = result.FullPath
                    };
                    DigitalArtifacts.Add(digitalArtifact);
                }
                else
                {
                    await ShowPopup("Alert", AppResource.RequiredStoragePermissionMessage, "OK");
                }
            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
                return;
            }
        }

        /// <summary>
        /// remove the attachment from digital artifact collection for show the changes in UX
        /// </summary>
        /// <param name="obj"></param>
        private void RemoveAttachmentFromList(object obj)
        {
            // Parameters that are not a DigitalArtifact are ignored; removing an item that is not
            // in the collection leaves it unchanged.
            if (obj is DigitalArtifact)
            {
                var DigitalArtifact = (DigitalArtifact)obj;
                if (DigitalArtifacts.Count > 0 && DigitalArtifact != null)
                {
                    DigitalArtifacts.Remove(DigitalArtifact);
                }
            }
        }

        /// <summary>
        /// this method will upload the attachments and call the method to send the message
        /// </summary>
        private async void SubmitComment(object obj)
        {
            // When a submission is already in progress the call returns at once without any
            // message.
            if(canSendMessage)
            {
                if (!Permissions.CanMessageIC)
                {
                    await ShowPopup("Alert", CheckOfficerRole.ErrorMessage, "Ok");
                    return;
                }

                // Checks the backing field, so whitespace-only text such as "   " is refused
                // before the busy state is set.
                if (string.IsNullOrEmpty(comment) || string.IsNullOrWhiteSpace(comment))
                {
                    await ShowPopup("Alert", AppResource.MessageShouldNotBeEmptyMessage, "Ok");
                    return;
                }
                canSendMessage = false;
                IsBusy = true;
                var blobImagepaths = new List<string>();

                // Uploads run one after another in collection order; the first null URL stops the
                // whole send, clears the busy state and leaves every artifact still pointing at
                // its local path.
                foreach (var item in DigitalArtifacts)
                {
                    var BlobUrl = await UploadFileInAzure(new AzureOperationHelper() { srcPath = item.Uri });
                    if (BlobUrl == null)
                    {
                        IsBusy = false;
                        canSendMessage = true;
                        await ShowPopup("Alert", AppResource.AzureImageUploadErrorMessage, "Ok");
                        return;
                    }
                    else
                    {
                        blobImagepaths.Add(BlobUrl);
                    }
                }

                // URLs were added in the same order as DigitalArtifacts, so index i matches: with
                // two attachments, blobImagepaths[0] replaces the first Uri and blobImagepaths[1]
                // the second.
                int i = 0;
                foreach (var item in blobImagepaths)
                {
                    DigitalArtifacts[i].Uri = item;
                    i++;
                }
                // True only when the server reports success; on false the text and attachments
                // stay, though the attachment Uris now hold uploaded URLs.
                bool commentSent = await SendCommentToIC();
                IsBusy = false;
                if (!commentSent)
                {
                    canSendMessage = true;
                    return;
                }
                // The command parameter may be the editor control; it is unfocused only in the
                // isCommentIC mode, where the view stays open.
                if (obj != null)
                {
                    var richText = obj as SfRichTextEditor;
                    if (richText != null && isCommentIC == true)
                    {
                        UnfocusEditor(richText);
                    }
                }
                Comment = string.Empty;
                DigitalArtifacts.Clear();

                // In the default mode the page was pushed onto the main page's navigation stack
                // and is popped; otherwise the hosting view is told to close the comment panel.
                if (isCommentIC == false)
                {
                    var homePage = Xamarin.Forms.Application.Current.MainPage;
                    await homePage.Navigation.PopAsync();
                }
                else
                {
                    MessagingCenter.Send(this, "CloseCommentIC", false);

                }
                canSendMessage = true;

            }
        }

        /// <summary>
        /// Returns true only on a successful response; a default IncidentId, blank text, an
        /// unsuccessful response or an exception all show an alert and return false.
        /// </summary>
        private async Task<bool> SendCommentToIC()
        {
            try
            {
                // An empty Guid means there is no current incident, reported as the
                // incident-closed alert before falling through to the final return false.
                if (App.IncidentId != default(Guid))
                {
                    if (!string.IsNullOrWhiteSpace(comment))
                    {
                        // A new token source is made for each call, and nothing here cancels it,
                        // so the request runs until the client returns.
                        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                        // The client is resolved from the container on every send; it receives the
                        // trimmed text and a list copy of DigitalArtifacts whose Uris were already
                        // replaced by uploaded URLs.
                        ApiResult<List<PrivateMessage>> response = await
                           (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms).AddMessageToIncidentCommander
                           (App.AgentId, App.IncidentId, Comment.Trim(), App.AuthToken, cancellationTokenSource.Token, DigitalArtifacts.ToList());

                        if (response.Success)
                        {
                            await ShowPopup("Alert", AppResource.MessageSentSuccessMessage, "OK");
                            return true;
                        }

                        if (!response.Success)
                        {
                            // Any unsuccessful response is reported with the same message-length
                            // alert, whatever the server returned.
                            await ShowPopup("Alert", AppResource.MessageLengthExceededMessage, "Ok");
                            return false;
                        }
                    }
                    else
                    {
                        await ShowPopup("Alert", AppResource.MessageShouldNotBeEmptyMessage, "Ok");
                        return false;
                    }
                }
                else
                {
                    await ShowPopup("Alert", AppResource.IncidentClosedAlertMessage, "Ok");
                }

            }
            catch (Exception ex)
            {
                await ShowPopup("Alert", ex.Message, "Ok");
                return false;
            }

            return false;
        }

        /// <summary>
        /// this will clear the message from editor
        /// </summary>
        private async void CancelComment(object obj)
        {
            if (obj != null)
            {
                var richTextEditor = obj as SfRichTextEditor;
                if (richTextEditor != null)
                {
                    UnfocusEditor(richTextEditor);
                }

            }
            else
            {
                if (obj == null)
                {
                    MessagingCenter.Send(this, "UnfocusEditor", true);
                }
            }

            Comment = string.Empty;
            // Uses the same isCommentIC rule as SubmitComment to decide between popping the page
            // and sending "CloseCommentIC".
            if (isCommentIC == false)
            {
                var homePage = Xamarin.Forms.Application.Current.MainPage;
                await homePage.Navigation.PopAsync();
            }
            else
            {
                MessagingCenter.Send(this, "CloseCommentIC", false);
            }
        }

        private void UnfocusEditor(SfRichTextEditor sfRichTextEditor)
        {
            sfRichTextEditor.Unfocus();
        }
    }
}
