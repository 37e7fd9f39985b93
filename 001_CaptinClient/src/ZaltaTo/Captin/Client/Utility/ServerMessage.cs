/*
 * Fixed user-facing texts that RestClient assigns to a result's Message for 401, 400 and 500
 * responses and for lost connectivity.
 */
namespace ZaltaTo.Captin.Client.Utility
{
    public static class ServerMessage
    {
        public static string ServerErrorMessage = "Server problem, please contact admin";

        public static string TokenExpiredMessage = "Token has expired or invalid, please try to login again";

        public static string BadRequestMessage = "Your API request is in the wrong format, and couldn't be parsed";

        public static string NoInternetConnectionMessage = "Please check your internet connection";
    }
}
