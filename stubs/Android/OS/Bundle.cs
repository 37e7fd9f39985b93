// Stand-in for Xamarin.Android (not served here): Android.OS.Bundle, the saved-state bag handed to OnCreate and an intent's extras.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public ICollection<string> KeySet() => _values.Keys;

        public string[] GetStringArray(string key) => _values.TryGetValue(key, out object value) ? value as string[] : null;

        public void PutStringArray(string key, string[] value) => _values[key] = value;
    }
}
