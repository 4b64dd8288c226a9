/*
 * An exception type carrying only a message, with no extra data.
 */
using System;

namespace ZENDENIX.Mobile.Shared
{
    public class ForensicsException : Exception
    {
        public ForensicsException(string message) : base(message)
        {
        }
    }
}
