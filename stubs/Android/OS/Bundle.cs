// Stand-in for Xamarin.Android (not served here): Android.OS.Bundle, the saved-state bag handed to OnCreate and the Init members.
namespace Android.OS
{
    public class Bundle
    {
    }
}
