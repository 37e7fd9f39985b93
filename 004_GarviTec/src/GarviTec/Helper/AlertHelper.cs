/*
 * Shows a Xamarin.Forms alert on a given page but refuses to stack a second one: a static flag
 * marks an alert as open and is cleared when it closes, including when DisplayAlert throws.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GarviTec.Helper
{
    public static class  AlertHelper
    {
        private static bool IsAlertDisplayed;

        /// <summary>
        /// Returns false when another alert is already showing, the same value as choosing cancel.
        /// A one-button alert (cancel null) returns true once it is dismissed.
        /// </summary>
        public static async Task<bool> ShowAlert(Page page, string title, string message, string accept, string cancel = null)
        {
            if (IsAlertDisplayed)
            {
                return false;
            }

            IsAlertDisplayed = true;

            try
            {
                var result = await Task.FromResult(true);

                if (cancel == null)
                {
                    await page.DisplayAlert(title, message, accept);
                }
                else
                {
                    result = await page.DisplayAlert(title, message, accept, cancel);
                }

                IsAlertDisplayed = false;

                return result;
            }
            catch (System.Exception)
            {
                IsAlertDisplayed = false;
                throw;
            }
        }
    }
}
