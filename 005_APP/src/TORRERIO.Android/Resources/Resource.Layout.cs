// Resource.Layout: the layout ids MainActivity names (Tabbar, Toolbar), as the Android build generates them from Resources/layout (aapt ids, type 0x0b).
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

            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Layout()
            {
            }
        }
    }
}
