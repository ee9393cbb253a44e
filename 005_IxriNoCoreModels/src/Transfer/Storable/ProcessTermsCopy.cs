/*
 * Stores a terms snapshot in process_termscopies by deriving from Terms. It redeclares Name, Text,
 * SourceHashcode, the bookkeeping dates, IsDeleted and Hashcode with StorableProperty, each
 * forwarding to the base member. TermsText translations are stored as children linked through
 * OwnerHashcode.
 */
using IxriNo.Core.Storing.Attributes;
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "process_termscopies", PropertyMode = StorableClass.GetPropertyMode.Overridden)]
    public class ProcessTermsCopy : Terms
    {
        /// <summary>
        /// The getter and setter pass straight through to base.Translations, so any handling of
        /// null or a replaced list is whatever Terms does.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.Storable, ChildColumnOverrideName = "OwnerHashcode", DeleteRemovedChildren = true, DeleteChildren = true, ColumnOverrideName = "OwnerHashcode")]
        public new List<TermsText> Translations
        {
            get => base.Translations;
            set => base.Translations = value;
        }

        [StorableProperty]
        public new string SourceHashcode
        {
            get => base.SourceHashcode;
            set => base.SourceHashcode = value;
        }

        [StorableProperty]
        public new String Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        [StorableProperty]
        public new String Text
        {
            get => base.Text;
            set => base.Text = value;
        }

        /// <summary>
        /// The only overridden member here; the others use new, so only Hashcode is reached
        /// virtually through a Terms reference.
        /// </summary>
        [StorableProperty]
        public override string Hashcode
        {
            get => base.Hashcode;
            set => base.Hashcode = value;
        }

        [StorableProperty]
        public new System.DateTime Created
        {
            get => base.Created;
            set => base.Created = value;
        }

        [StorableProperty]
        public new System.DateTime Changed
        {
            get => base.Changed;
            set => base.Changed = value;
        }

        [StorableProperty]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set => base.IsDeleted = value;
        }

    }
}
