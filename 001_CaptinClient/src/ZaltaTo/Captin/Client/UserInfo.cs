/*
 * Defines the user record returned by login and a thread-safe in-memory map of online users keyed
 * by name, where each add replaces any earlier entry for that name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client
{
    [Preserve(AllMembers = true)]
    public class UserInfo
    {
        public string ConnectionId { get; set; }
        public string UserName { get; set; }
        public string AuthToken { get; set; }        
        public string Message { get; set; }
        public bool Success { get; set; }

    }

    [Preserve(AllMembers = true)]
    public class UserInfoInMemory
    {
        ConcurrentDictionary<string, UserInfo> _onlineUser { get; set; } = new ConcurrentDictionary<string, UserInfo>();

        /// <summary>
        /// Returns whether the name was already present before the write; either way, the entry now
        /// holds the new connection id.
        /// </summary>
        public Boolean AddUpdate(string name, string connectionId)
        {
            var exist = _onlineUser.ContainsKey(name);
            var userInfo = new UserInfo() { UserName = name, ConnectionId = connectionId };
            _onlineUser.AddOrUpdate(name, userInfo, (key, value) => userInfo);

            return exist;
        }

        public void Remove(string name)
        {
            UserInfo removeUser;
            _onlineUser.TryRemove(name, out removeUser);
        }

        public IEnumerable<UserInfo> GetAllUsersExceptThis(string username)
        {
            // Values is a snapshot of the dictionary, and the filter runs lazily when the result
            // is enumerated.
            return _onlineUser.Values.Where(item => item.UserName != username);
        }

        public UserInfo GetUserInfo(string username)
        {
            UserInfo info;
            // Returns null when the name is not present.
            _onlineUser.TryGetValue(username, out info);
            return info;
        }

    }
}
