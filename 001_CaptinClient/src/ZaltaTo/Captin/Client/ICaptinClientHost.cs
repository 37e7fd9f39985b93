/*
 * Declares a host check for network availability and a connection manager that exposes its cookie,
 * hub connection, base URL and HTTP repository, alongside async login, authentication and
 * connection close.
 */
using System.Net;
using Microsoft.AspNetCore.SignalR.Client;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Client.Services.Interface;
using System.Threading.Tasks;

namespace ZaltaTo.Captin.Client
{
    public interface ICaptinClientHost
    {
        bool IsNetworkConnected();
    }

    public interface ICaptinConnectionManager
    {
        /// <summary>
        /// Every property has a setter, so any holder of the interface can swap these after setup.
        /// </summary>
        Cookie AuthenticationCookie { get; set; }
        HubConnection Connection { get; set; }
        string BaseURL { get; set; }
        IHttpRepository HttpRepository { get; set; }
        Task CloseConnectionAsync();
        Task<UserInfo> LoginAsync(string username, string password);
        Task<UserInfo> AuthenticateUserAsync(string username, string password);
    }
}
