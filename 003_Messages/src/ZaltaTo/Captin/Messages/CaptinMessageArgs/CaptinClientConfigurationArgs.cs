/*
 * Carries string key/value options on top of the base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
using System.Collections.Generic;

    public class CaptinClientConfigurationArgs : CaptinMessageArgsBase
    {
        public CaptinClientConfigurationArgs()
        {
            // Starting with an empty dictionary lets callers add options at once; the public
            // setter can still replace it, including with null.
            this.Options = new Dictionary<string, string>();
        }
        public Dictionary<string, string> Options { get; set; }
    }
}
