/*
 * Lists the .jpg files directly inside the app's MyDocuments folder as Photo items for a picker,
 * and returns the user's choice over MessagingCenter. Loading is queued on the main thread from
 * the constructor. Validate toggles a toolbar item by selection count, and OkCommand sends
 * SelectedPhotos under a private-chat or group-chat message name, then pops the page.
 */
using GarviTec.Commands;
using GarviTec.Models;
using GarviTec.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TORRERIO.Core.ViewModels
{
    [Preserve(AllMembers = true)]
    public class PhotoPickerViewModel : BaseViewModel
    {
        private ObservableCollection<Photo> photos;
        private ObservableCollection<object> selectedPhotos;
        private bool isPhotosExists;
        private bool isPrivateChat;

        /// <summary>
        /// Initialises a new instance of the <see cref="PhotoPickerViewModel"/> class.
        /// </summary>
        public PhotoPickerViewModel(bool isPrivateChat)
        {
            this.isPrivateChat = isPrivateChat;
            SelectedPhotos = new ObservableCollection<object>();
            OkCommand = new DelegateCommand(PickPhoto);
            // Because loading is queued, Photos is still null when the constructor returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                GetPhotos();
            });
        }

        public DelegateCommand OkCommand { get; set; }

        public ObservableCollection<Photo> Photos
        {
            get
            {
                return photos;
            }

            set
            {
                photos = value;
                OnPropertyChanged("Photos");
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        public ObservableCollection<object> SelectedPhotos
        {
            get
            {
                return selectedPhotos;
            }

            set
            {
                selectedPhotos = value;
            }
        }

        public bool IsPhotosExists
        {
            get
            {
                return isPhotosExists;
            }

            set
            {
                isPhotosExists = value;
                OnPropertyChanged("IsPhotosExists");
            }
        }

        /// <summary>
        /// Gets the photos.
        /// </summary>
        private void GetPhotos()
        {
            IsBusy = true;
            Photos = new ObservableCollection<Photo>();
            string dir = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            // If the folder is missing, IsPhotosExists keeps its earlier value and Photos stays
            // empty.
            if (Directory.Exists(dir))
            {
                // Only the top level of the folder is searched; subfolders are skipped.
                var files = Directory.GetFiles(dir, "*.jpg", System.IO.SearchOption.TopDirectoryOnly);
                if (files != null && files.Length > 0)
                {
                    IsPhotosExists = true;
                    foreach (string file in files)
                    {
                        Photo photo = new Photo();
                        photo.PhotoImageSource = ImageSource.FromFile(file);
                        photo.Path = file;
                        Photos.Add(photo);
                    }
                }
                else
                {
                    IsPhotosExists = false;
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Picks the photo.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void PickPhoto(object obj)
        {
            // With nothing selected the tap does nothing and the page stays open.
            if (SelectedPhotos.Count > 0)
            {
                if (isPrivateChat == true)
                {
                    // isPrivateChat picks the message name, and subscribers receive this same
                    // collection instance.
                    MessagingCenter.Send<object, ObservableCollection<object>>(this, "SelectedPhotos", SelectedPhotos);
                }
                else
                {
                    MessagingCenter.Send<object, ObservableCollection<object>>(this, "GroupChatSelectedPhotos", SelectedPhotos);
                }
                Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Validates the selected count.
        /// </summary>
        public void Validate()
        {
            // Example: selecting a first photo sends AddToolBarItem, and clearing the last one
            // sends RemoveToolBarItem.
            if (SelectedPhotos.Count > 0)
            {
                MessagingCenter.Send<object>(this, "AddToolBarItem");
            }
            else
            {
                MessagingCenter.Send<object>(this, "RemoveToolBarItem");
            }
        }
    }
}
