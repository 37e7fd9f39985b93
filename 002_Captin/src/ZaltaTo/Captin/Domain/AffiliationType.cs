/*
 * Affiliation categories; Friend is 0, so an unset value reads as Friend.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum AffiliationType
    {
        Friend,
        Relative,
        Neighbor,
        Witness,
        LawEnforcement,
        Others,
    }
}
