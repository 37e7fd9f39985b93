/*
 * Four disposition values, each with a Description; only NotRequired's text differs from its name,
 * by an added space.
 */
using System.ComponentModel;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Lead
{
    public enum DispositionLeadType
    {
        [Description("Required")]
        Required,
        [Description("Not Required")]
        NotRequired,
        [Description("Open")]
        Open,
        [Description("Close")]
        Close,
    }
}
