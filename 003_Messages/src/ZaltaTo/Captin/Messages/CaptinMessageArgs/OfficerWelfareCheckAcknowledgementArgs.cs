/*
 * Acknowledges a welfare check using only the inherited base message fields.
 */
namespace ZaltaTo.Captin.Messages.CaptinMessageArgs
{
public class OfficerWelfareCheckAcknowledgementArgs : CaptinMessageArgsBase
    {
    }
}
