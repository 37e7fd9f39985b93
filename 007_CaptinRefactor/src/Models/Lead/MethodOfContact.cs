/*
 * Eight channels for contacting someone, from InPerson as zero to Others as seven.
 */
using Xamarin.Forms.Internals;

namespace Models.Lead
{
    [Preserve(AllMembers = true)]
    public enum MethodOfContact
    {
        InPerson,
        Observation,
        Written,
        Telephone,
        Text,
        Email,
        SocialMedia,
        Others
    }
}
