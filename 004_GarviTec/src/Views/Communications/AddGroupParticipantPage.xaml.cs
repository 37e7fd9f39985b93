/*
 * Lets the user pick extra members for a chat group and, on leaving, writes the picks back into
 * the calling view model and announces them. OnAppearing loads candidates, which are agency
 * participants for business users and connection participants otherwise. It drops people already
 * in the group and the current user, then binds a view model seeded with what remains.
 * OnDisappearing reads the users added in that view model and appends their ids and names as
 * comma-joined text to the group held by the first constructor parameter, so it depends on the
 * view model OnAppearing built.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarviTec.ViewModels;
using Captin.Ag.Client;
using Captin.Messages;
using Captin.Messages.Communications;
using GarviTec.CommonMethods;

namespace GarviTec.Views.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class AddGroupParticipantPage : ContentPage
    {
        AddGroupParticipantViewModel _viewModel;
        List<string> _selectedList;
        object[] _parameters;
        List<ParticipantInfo> _getGroupParticipants;
        /// <summary>
        /// Keyed by UniqueId with the display name as value, as the business-branch query maps
        /// them.
        /// </summary>
        Dictionary<string, string> _myAgencyParticipants;
        public List<Captin.Messages.Communications.ParticipantInfo> PreParticipants { get; set; }
        /// <summary>
        /// selectedList holds the UniqueIds already in the group; parameters[0] is cast to
        /// ConnectionPageVm when the page disappears.
        /// </summary>
        public AddGroupParticipantPage(List<string> selectedList, object[] parameters)
        {
            InitializeComponent();
            _selectedList = selectedList;
            _parameters = parameters;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                IsBusy = true;
                MobileAgMethods am = new MobileAgMethods();
                if (App.IsBusiness)
                    _myAgencyParticipants = await am.GetMyAgencyParticipants();
                else
                    PreParticipants = (from p in await am.GetConnectionsList() select p.ParticipantInfo).ToList();
                _viewModel = new AddGroupParticipantViewModel(_myAgencyParticipants, PreParticipants, Navigation);
                IsBusy = false;
                // Connections are fetched even for business users; a null or empty result leaves
                // the page unbound and only shows a toast.
                var connections = await am.GetConnectionsList();
                if (connections != null && connections.Count > 0)
                {
                    List<long> memberIds = new List<long>();
                    // Both the token's user id and each candidate UniqueId are parsed as long, so
                    // a non-numeric id throws into the catch below. Example: token id "42",
                    // selected ["7"], agency {"7":"A","42":"B","9":"C"} leaves only 9/C.
                    memberIds.Add(long.Parse(Captin.Security.AgUtility.AgMethods.GetUserIdFromToken()));
                    _getGroupParticipants = App.IsBusiness ? (from m in _myAgencyParticipants where !(from s in _selectedList select s).ToList().Contains(m.Key) && !memberIds.Contains(long.Parse(m.Key)) select new ParticipantInfo { UniqueId = m.Key, Name = m.Value }).ToList() :
                        (from s in PreParticipants where !_selectedList.Contains(s.UniqueId) && !memberIds.Contains(long.Parse(s.UniqueId)) select new Captin.Messages.Communications.ParticipantInfo
                        {
                            Name = s.Name,
                            ProfileImage = s.ProfileImage,
                            ProfileImageUri = s.ProfileImageUri,
                            UniqueId = s.UniqueId
                        }).ToList();
                    // Both lists start as separate copies of the same candidates, so changing one
                    // leaves the other intact.
                    _viewModel.GroupParticipants = new List<ParticipantInfo>(_getGroupParticipants);
                    _viewModel.FullGroupParticipants = new List<ParticipantInfo>(_getGroupParticipants);
                    _viewModel.PreselectedUsers = _selectedList;
                    BindingContext = _viewModel;
                }
                else
                {
                    BindingContext = null;
                    Device.BeginInvokeOnMainThread(() => Comman.ToastSms("Sorry, there are no connections available for you to add as a group participant.    Circle of Trust can be managed by selecting  'Connections' from the hamburger menu and clicking on the settings(cog) icon.  Try inviting someone based on their email address."));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }


        }

        protected async override void OnDisappearing()
        {
            // Nothing is written back or published unless at least one connection was added.
            if (_viewModel != null && _viewModel.AddedConnections != null && _viewModel.AddedConnections.Count != 0)
            {
                ConnectionPageVm connpage = _parameters[0] as ConnectionPageVm;

                string id = _viewModel.UsersId.AsString(","),
                    name = _viewModel.UsersName.AsString(",");

                // Each field is either set to the new text or extended after a comma. For example,
                // UniqueId "3,5" plus ids "9,11" becomes "3,5,9,11".
                if (connpage.SelectedGroupMembers.UniqueId == null)
                    connpage.SelectedGroupMembers.UniqueId = id;
                else
                    connpage.SelectedGroupMembers.UniqueId = connpage.SelectedGroupMembers.UniqueId + "," + id;

                if (connpage.SelectedGroupMembers.Name == null)
                    connpage.SelectedGroupMembers.Name = name;
                else
                    connpage.SelectedGroupMembers.Name += "," + name;

                // LastMessage receives the added ids, built up the same way.
                if (connpage.SelectedGroupMembers.LastMessage == null)
                    connpage.SelectedGroupMembers.LastMessage = id;
                else
                    connpage.SelectedGroupMembers.LastMessage += "," + id;
                if (_viewModel.AddedConnections.Count > 0)
                {
                    MobileAgMethods am = new MobileAgMethods();
                    // The message uses the group's UniqueId and carries the added names as text,
                    // the added ids as peers, and IsMemberAdded set.
                    await am.PublishGroupConnectionMessage(new Captin.Messages.Communications.GroupConnectionMessage
                    {
                        Id = connpage.SelectedGroupData.UniqueId,
                        Message = _viewModel.UsersName.AsString(","),
                        PeerIds = _viewModel.UsersId,
                        Time = DateTime.Now,
                        FromUserName = (App.Current as App).CurrentDisplayName,
                        IsMemberAdded = true
                    });
                }
            }
            // Because of the await above, the base call runs only after publishing finishes.
            base.OnDisappearing();
        }
    }
}
