// Stand-in for the EWS Managed API: service binding and credentials. No Exchange server can be had here, so each call to one refuses.
using System;

namespace Microsoft.Exchange.WebServices.Data
{
    public class ExchangeService
    {
        public bool UseDefaultCredentials { get; set; }

        public ExchangeCredentials Credentials { get; set; }

        public Uri Url { get; set; }

        /// <summary>Every request to the server ends here: there is no Exchange server to answer.</summary>
        internal ServiceRequestException Refuse(string operation)
        {
            return new ServiceRequestException($"The request failed. {operation}: no Exchange server is reachable at {Url?.ToString() ?? "(no URL)"}.");
        }
    }

    public abstract class ExchangeCredentials
    {
    }

    public sealed class WebCredentials : ExchangeCredentials
    {
        public WebCredentials(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; }

        public string Password { get; }
    }

    public class ServiceRequestException : Exception
    {
        public ServiceRequestException(string message) : base(message)
        {
        }
    }

    public enum SendInvitationsMode
    {
        SendToNone,
        SendOnlyToAll,
        SendToAllAndSaveCopy,
    }

    public enum ConflictResolutionMode
    {
        NeverOverwrite,
        AutoResolve,
        AlwaysOverwrite,
    }

    public enum DeleteMode
    {
        HardDelete,
        SoftDelete,
        MoveToDeletedItems,
    }
}
