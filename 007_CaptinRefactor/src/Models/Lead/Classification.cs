/*
 * Lists four classification levels, numbered zero (Secret) to three (Unclassified) in declaration
 * order.
 */
using Xamarin.Forms.Internals;

namespace Models.Lead
{
    [Preserve(AllMembers = true)]
    public enum Classification
    {
        Secret,
        Confidential,
        Sensitive,
        Unclassified
    }
}
