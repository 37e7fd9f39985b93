/*
 * Contact methods; InPerson is 0, so an unset value reads as InPerson.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum MethodOfContact
    {
        InPerson,
        Observation,
        Written,
        Telephone,
        Text,
        Email,
        SocialMedia,
        Others,
    }
}
