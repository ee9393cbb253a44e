// Stand-in for the EWS Managed API: items, appointments and their ids. Saving, binding, updating and deleting need the server and refuse.
using System;

namespace Microsoft.Exchange.WebServices.Data
{
    public class ItemId
    {
        public ItemId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        public string UniqueId { get; }

        public static implicit operator ItemId(string uniqueId)
        {
            return new ItemId(uniqueId);
        }

        public override string ToString()
        {
            return UniqueId;
        }
    }

    public class MessageBody
    {
        public MessageBody(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public static implicit operator MessageBody(string text)
        {
            return new MessageBody(text);
        }

        public static implicit operator string(MessageBody body)
        {
            return body?.Text;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class Item
    {
        protected Item(ExchangeService service)
        {
            Service = service;
        }

        public ExchangeService Service { get; }

        public ItemId Id { get; protected set; }

        public string Subject { get; set; }

        public MessageBody Body { get; set; }

        /// <summary>
        /// Bind, Update and Delete, like Appointment's Bind and Save, throw the exception that
        /// Refuse builds without contacting any server. The EWS API sends each of these calls to
        /// Exchange.
        /// </summary>
        public static Item Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            throw service.Refuse("Bind " + id);
        }

        public void Update(ConflictResolutionMode conflictResolutionMode)
        {
            throw Service.Refuse("Update " + Id);
        }

        public void Delete(DeleteMode deleteMode)
        {
            throw Service.Refuse("Delete " + Id);
        }
    }

    public class Appointment : Item
    {
        public Appointment(ExchangeService service) : base(service)
        {
        }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public string Location { get; set; }

        public static new Appointment Bind(ExchangeService service, ItemId id)
        {
            return Bind(service, id, PropertySet.FirstClassProperties);
        }

        public static new Appointment Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            throw service.Refuse("Bind " + id);
        }

        public void Save(SendInvitationsMode sendInvitationsMode)
        {
            throw Service.Refuse("Save appointment");
        }
    }
}
