/*
 * Shape of an exception payload with message, type and stack trace, which nests further
 * ExceptionResponse objects through InnerException for chained exceptions.
 */
using System;
using Xamarin.Forms.Internals;

namespace ZaltaTo.Captin.Client.Services.Response
{
    [Preserve(AllMembers = true)]
    public class ExceptionResponse
    {
        public string Message { get; set; }
        public string ExceptionMessage { get; set; }
        public String ExceptionType { get; set; }
        public String StackTrace { get; set; }
        public ExceptionResponse InnerException { get; set; }
    }
}
