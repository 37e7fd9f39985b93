/*
 * Edits a chat group's name and profile image, saves both through the client, and returns to the
 * previous page. The constructor seeds GroupName, GroupProfileImage and GroupImage from the given
 * Chat. PickGroupProfileImage replaces the image path with a picked file, and on UWP also stores
 * its bytes in DataArray. SaveChanges uploads the image to Azure storage and sends the new name
 * and uploaded path. On success it writes them back into the shared Chat object and broadcasts it
 * as "UpdateProfile". Two flags keep repeated taps from starting a second save or picker while one
 * is still awaiting.
 */
using ZaltaTo.Captin.Client;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure;
using ZaltaTo.Captin.Infrastructure.AzureKeyVault;
using ZaltaTo.Captin.Infrastructure.Helper;
using ZaltaTo.Captin.Messages.CaptinMessageArgs;
using ZaltaTo.Captin.Models.Resources;
using System;
using System.IO;
using System.Threading;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GarviTec.DependencyInjection;
using Syncfusion.SfChat.XForms;
using Plugin.Media;
using GarviTec.Models;
using GarviTec.Commands;
using Plugin.FilePicker;
using System.Windows.Input;

namespace GarviTec.ViewModels.Communications
{
    [Preserve(AllMembers = true)]
    public class EditGroupNameViewModel : BaseViewModel
    {
        #region Fields
        private string groupName;

        /// <summary>
        /// What the page displays; GroupImage below holds the path that SaveChanges uploads and
        /// sends, so the picker sets both together.
        /// </summary>
        private ImageSource groupProfileImage;
        private string groupImage;

        /// <summary>
        /// The caller's Chat instance itself; a successful save changes its Name and ProfileImage
        /// in place.
        /// </summary>
        private Chat chat;

        private INavigation Navigation;
        /// <summary>
        /// Created once per view model and passed to the update call; the failure popup is skipped
        /// when cancellation has been requested on it.
        /// </summary>
        private CancellationTokenSource cancelToken;
        /// <summary>
        /// Reentrancy guards: each handler clears its flag on entry and restores it in finally, so
        /// a tap arriving during an await is ignored.
        /// </summary>
        bool canSaveGroup=true,canPickImage=true;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EditGroupNameViewModel"/> class.
        /// </summary>
        public EditGroupNameViewModel(Chat chat, INavigation navigation)
        {
            Navigation = navigation;
            Chat = chat;

            this.GroupName = this.Chat.Name;
            if (!string.IsNullOrEmpty(Chat.ProfileImage))
            {
                // Only a non-empty stored image becomes a URI source; a malformed string makes new
                // Uri throw and the constructor fail.
                this.GroupProfileImage = ImageSource.FromUri(new Uri(Chat.ProfileImage));
            }
            // Starts as the existing image URL, so SaveChanges sends this value to
            // UploadFileInAzure even when no new image was picked.
            this.GroupImage = chat.ProfileImage;
            cancelToken = new CancellationTokenSource();
            this.SaveCommand = new DelegateCommand(this.SaveChanges);
            this.CancelCommand = new DelegateCommand(this.CancelChanges);
            this.GroupImageCommand = new Command(this.PickGroupProfileImage);
        }
        #endregion

        #region Property Collection
        public DelegateCommand SaveCommand { get; set; }

        public DelegateCommand CancelCommand { get; set; }
        public ICommand GroupImageCommand { get; set; }
        /// <summary>
        /// Gets or sets the group name.
        /// </summary>
        public string GroupName
        {
            get
            {
                return this.groupName;
            }

            set
            {
                this.groupName = value;
                this.OnPropertyChanged("GroupName");
            }
        }
        /// <summary>
        /// Gets or sets the group profile image
        /// </summary>
        /// <value>The group profile image.</value>
        public ImageSource GroupProfileImage
        {
            get
            {
                return this.groupProfileImage;
            }

            set
            {
                this.groupProfileImage = value;
                this.OnPropertyChanged("GroupProfileImage");
            }
        }

        public string GroupImage
        {
            get
            {
                return this.groupImage;
            }
            set
            {
                this.groupImage = value;
                this.OnPropertyChanged("GroupImage");
            }
        }
        public Chat Chat
        {
            get
            {
                return this.chat;
            }
            set
            {
                this.chat = value;
                this.OnPropertyChanged("Chat");
            }
        }
        /// <summary>
        /// Raw image bytes, filled only by the UWP picker; on other platforms it stays null and the
        /// upload gets only srcPath.
        /// </summary>
        public byte[] DataArray { get; set; }
        #endregion

        #region Methods
        private async void SaveChanges(object obj)
        {
            if (canSaveGroup)
            {
                canSaveGroup = false;
                try
                {
                    // A blank or whitespace name makes the save do nothing: no popup, no busy
                    // indicator and no server call.
                    if (!string.IsNullOrWhiteSpace(this.GroupName))
                    {
                        this.IsBusy = true;
                        if (!string.IsNullOrWhiteSpace(GroupImage))
                        {
                            string uploadFilePath = await UploadFileInAzure(new AzureOperationHelper() { srcPath = GroupImage, data = DataArray }, false);
                            // A null path means the upload failed, so the save stops before the
                            // server call and the group is never updated with a local path.
                            if (uploadFilePath == null)
                            {
                                IsBusy = false;
                                await ShowPopup("Alert", AppResource.AzureImageUploadErrorMessage, "Ok");
                                return;
                            }
                            // From here GroupImage holds the uploaded path rather than the local
                            // file, and that path is what the update request carries.
                            GroupImage = uploadFilePath;
                        }

                        var args = new CreateChatGroupArgs
                        {
                            GroupName = GroupName,
                            GroupImage = this.GroupImage,
                            Id = this.chat.Id
                        };
                        // The client is resolved from the container on each save and the call
                        // carries the current auth token.
                        var result = await (Bootstrap.container.GetService(typeof(CaptinClientXamarinForms)) as CaptinClientXamarinForms)
                            .UpdateChatGroupAsync(args, TorrerioData.AuthToken, cancelToken.Token);
                        // Success needs a non-null result with both Success and Data true; Success
                        // true with Data false is read as a name clash below.
                        if (result != null && result.Success && result.Data)
                        {
                            if (!string.IsNullOrEmpty(GroupImage))
                            {
                                // The in-memory Chat gets the uploaded path with an access
                                // signature from KeyVaultManager appended, while the server
                                // received the bare path.
                                string getfileSignature = KeyVaultManager.GetFileAccessSignature(GroupImage, false);
                                this.Chat.ProfileImage = GroupImage + getfileSignature;
                            }
                            this.Chat.Name = GroupName;
                            this.IsBusy = false;
                            // Subscribers receive the updated Chat before this page is popped.
                            MessagingCenter.Send<EditGroupNameViewModel, Chat>(this, "UpdateProfile", Chat);
                            await this.Navigation.PopAsync();
                        }
                        else
                        {
                            if (result.Success && !result.Data)
                            {
                                this.IsBusy = false;
                                await ShowPopup("Alert", AppResource.GroupNameExistMessage, "Ok");
                            }
                            else
                            {
                                this.IsBusy = false;
                                if (!cancelToken.IsCancellationRequested)
                                {
                                    await ShowPopup("Alert", result.Message, "Ok");
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    this.IsBusy = false;
                    // NullErrorMessage is chosen only when Chat is null; any other exception gets
                    // the generic message.
                    await ShowPopup("Alert", Chat == null ? BaseViewModel.NullErrorMessage : BaseViewModel.ErrorMessage, "Ok");
                }
                finally
                {
                    canSaveGroup = true;
                }
            }
        }
        private async void CancelChanges(object obj)
        {
            await this.Navigation.PopAsync();
        }
        private async void PickGroupProfileImage(object obj)
        {
            if (canPickImage)
            {
                canPickImage = false;
                try
                {
                    // Other platforms use the media plugin's photo picker; UWP uses the file
                    // picker restricted to .jpg and .png.
                    if (Device.RuntimePlatform != "UWP")
                    {
                        var selectedImage = await CrossMedia.Current.PickPhotoAsync();

                        if (selectedImage != null)
                        {
                            // A string assigned to an ImageSource converts implicitly to a file
                            // source, so the display and the upload share the same local path.
                            GroupProfileImage = selectedImage.Path;
                            GroupImage = selectedImage.Path;
                        }
                    }
                    else
                    {
                        //FOR UWP
                        string[] types = null;
                        types = new string[2] { ".jpg", ".png" };
                        var file = await CrossFilePicker.Current.PickFile(types);
                        var image = file;
                        if (image != null)
                        {
                            // The lambda reopens the picked file's stream whenever the image
                            // loads. DataArray keeps the bytes so the later upload has them as
                            // well as FilePath.
                            GroupProfileImage = ImageSource.FromStream(() => image.GetStream());
                            GroupImage = image.FilePath;
                            DataArray = image.DataArray;
                        }
                    }
                }
                catch (Exception)
                {
                    await ShowPopup("Alert", BaseViewModel.ErrorMessage, "Ok");
                }
                finally
                {
                    canPickImage = true;
                }
            }
        }
        #endregion
    }
}
