/*
 * Six affiliation kinds, numbered from Friend as zero through Others as five in declaration order.
 */
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Models.Lead
{
    [Preserve(AllMembers = true)]
    public enum AffiliationType
    {
        Friend,
        Relative,
        Neighbor,
        Witness,
        LawEnforcement,
        Others
    }
}
