/*
 * Classification levels; Secret is 0, so an unset value reads as Secret.
 */
namespace ZaltaTo.Captin.Domain
{
    public enum Classification
    {
        Secret,
        Confidential,
        Sensitive,
        Unclassified,
    }
}
