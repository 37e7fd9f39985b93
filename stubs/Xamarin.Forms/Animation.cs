// Stand-in for Xamarin.Forms (not served here): Easing and the view animation extensions used (they jump to the end value).
using System;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Easing
    {
        public Easing(Func<double, double> easingFunc)
        {
            if (easingFunc == null)
                throw new ArgumentNullException(nameof(easingFunc));
        }

        public static readonly Easing Linear = new Easing(x => x);

        public static implicit operator Easing(Func<double, double> func) => func != null ? new Easing(func) : null;
    }

    public static class ViewExtensions
    {
        // Nothing is drawn, so an animation is its end state, reached after its duration.
        public static async Task<bool> RelRotateTo(this VisualElement view, double drotation, uint length = 250, Easing easing = null)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));
            double target = view.Rotation + drotation;
            await Task.Delay((int)length);
            view.Rotation = target;
            return true;
        }
    }
}
