// Stand-in for the Captin server (not in this repository): the log-in answer, same JSON shape as the client's ZaltaTo.Captin.Client.UserInfo (001).
namespace CaptinServer
{
    public class UserInfo
    {
        public string ConnectionId { get; set; }
        public string UserName { get; set; }
        public string AuthToken { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
