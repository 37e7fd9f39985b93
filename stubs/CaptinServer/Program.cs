// Stand-in for the Captin server (not in this repository): dotnet run --project stubs/CaptinServer --urls http://127.0.0.1:5080
namespace CaptinServer
{
    public static class Program
    {
        public static void Main(string[] args) => CaptinServerApp.Build(args).Run();
    }
}
