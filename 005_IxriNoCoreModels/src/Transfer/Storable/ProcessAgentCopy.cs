/*
 * Stores a snapshot of an agent, taken from Person, in the "process_agentcopies" table with the
 * ForceAll property mode. It adds SourceHashcode and re-declares inherited name, hashcode and
 * timestamp members only to mark them storable.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "process_agentcopies", PropertyMode = StorableClass.GetPropertyMode.ForceAll)]
    public class ProcessAgentCopy : Person
    {
        private string _sourceHashcode;
        [StorableProperty]
        public string SourceHashcode { get => _sourceHashcode; set => SetPropertyField(ref _sourceHashcode, value); }

        [StorableProperty]
        public new string Firstname { get => base.Firstname; set => base.Firstname = value; }

        [StorableProperty]
        public new string Lastname { get => base.Lastname; set => base.Lastname = value; }

        /// <summary>
        /// Hashcode is overridden rather than hidden, so calls through a Person reference also
        /// reach this marked member.
        /// </summary>
        [StorableProperty]
        public override string Hashcode { get => base.Hashcode; set => base.Hashcode = value; }

        [StorableProperty]
        public new System.DateTime Created { get => base.Created; set => base.Created = value; }

        [StorableProperty]
        public new System.DateTime Changed { get => base.Changed; set => base.Changed = value; }

        /// <summary>
        /// IsDeleted is marked storable here without a column override, unlike the hidden members
        /// in Process.
        /// </summary>
        [StorableProperty]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
    }
}
