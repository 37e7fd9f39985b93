/*
 * Contract for logging errors, returning a path, and emailing recipients with a path, returning a
 * bool.
 */
using System.Collections.Generic;

namespace TORRERIO.Core.Interface
{
    public interface IErrorLog
    {
        void LogError(string errorMessage);
        string GetPath();
        bool SendEmail(string subject, string body, List<string> recipients, string path);
    }
}
