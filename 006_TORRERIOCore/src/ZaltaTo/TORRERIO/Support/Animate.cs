/*
 * Static async helper that turns a view one full rotation past its current angle over 1000 ms,
 * finishing when the animation ends.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace ZaltaTo.TORRERIO.Support
{
    [Preserve(AllMembers = true)]
    class Animate
    {
        public static async Task DoAnimation(View view, int Top, int reduce, int time)
        {
            await view.RelRotateTo(360, 1000);
        }
    }
}
