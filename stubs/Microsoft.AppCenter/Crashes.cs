// Stand-in for Microsoft.AppCenter.Crashes (not served here): Crashes.TrackError and ErrorAttachmentLog accept the report and send nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>
        /// Records and sends nothing in this stub; App Center keeps the error and its attachments
        /// for upload.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
        }
    }

    public class ErrorAttachmentLog
    {
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog();
    }
}
