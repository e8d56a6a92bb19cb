/*
 * An exception that carries an ExceptionCode; when no message is given, the code's name becomes
 * the message.
 */
using System;

namespace AldaVan.Onstage.Core.Exceptions
{
    public class AppException : Exception
    {
        public ExceptionCode Code { get; }

        public AppException(ExceptionCode code) : this(code, code.ToString())
        {
        }

        public AppException(ExceptionCode code, string message) : base(message)
        {
            Code = code;
        }
    }
}
