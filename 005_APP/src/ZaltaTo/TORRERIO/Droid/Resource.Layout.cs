// Resource.Layout and Resource.Mipmap: the layout ids MainActivity names (Tabbar, Toolbar) and the app icon the welfare-check notification shows, as the Android build generates them from Resources/layout and Resources/mipmap (aapt ids, types 0x0b and 0x0c).
namespace ZaltaTo.TORRERIO.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            // aapt:resource layout/Tabbar
            public const int Tabbar = 0x7f0b0000;

            // aapt:resource layout/Toolbar
            public const int Toolbar = 0x7f0b0001;

            /// <summary>
            /// The runtime's resource id update runs here once, when the class is first
            /// initialized.
            /// </summary>
            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            /// <summary>
            /// The private constructor keeps Layout from being instantiated outside the class; it
            /// only holds ids.
            /// </summary>
            private Layout()
            {
            }
        }

        public partial class Mipmap
        {
            // aapt:resource mipmap/icon
            public const int icon = 0x7f0c0000;

            /// <summary>
            /// Mipmap runs the same once-only id update as Layout.
            /// </summary>
            static Mipmap()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Mipmap()
            {
            }
        }
    }
}
