/*
 * Exception whose message always states that a token is required.
 */
using System;

namespace RenreTra.LocalData.Exceptions
{
    public class LoginTokenRequiredException : Exception
    {
        public LoginTokenRequiredException() : base("A token is required for this method") { }
    }
}
