/*
 * Defines the stored tax copy that Position.TaxCopy points to, kept in the position_taxcopies
 * table. Since the class is marked OnlyStorable, every inherited Tax member that needs persisting
 * is redeclared with a StorableProperty attribute and forwards to the base. Unlike
 * PositionAccountTaxCopy, it also stores the tax translations as related children.
 */
using IxriNo.Core.Models.Enum;
using IxriNo.Core.Storing.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxriNo.Core.Models.Transfer.Storable
{
    [StorableClass(TableName = "position_taxcopies", PropertyMode = StorableClass.GetPropertyMode.OnlyStorable)]
    public class PositionTaxCopy : Tax
    {
        /// <summary>
        /// Translations are joined on TaxText.OwnerHashcode. The two delete flags are set here, and
        /// they are not set on Position.Translations.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.JsonRelated, ChildColumnOverrideName = nameof(TaxText.OwnerHashcode), ColumnOverrideName = nameof(TaxText.OwnerHashcode), DeleteChildren = true, DeleteRemovedChildren = true)]
        public new List<TaxText> Translations { get => base.Translations; set => base.Translations = value; }

        [StorableProperty]
        public new string SourceHashcode
        {
            get => base.SourceHashcode;
            set => base.SourceHashcode = value;
        }

        [StorableProperty]
        public new string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        [StorableProperty]
        public new string TaxKey
        {
            get { return base.TaxKey; }
            set { base.TaxKey = value; }
        }

        [StorableProperty]
        public new decimal Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        [StorableProperty]
        public new decimal? InternalValue
        {
            get { return base.InternalValue; }
            set { base.InternalValue = value; }
        }

        // RE: Forced overriding of an attribute doesnt work in derived classes https://stackoverflow.com/questions/6842576/forced-overriding-of-an-attribute-doesnt-work-in-derived-classes
        [StorableProperty]
        public override string Hashcode { get => base.Hashcode; set => base.Hashcode = value; }
        /// <summary>
        /// Created, Changed and IsDeleted use plain attributes with no column overrides, unlike the
        /// ones on Position and PositionArticle.
        /// </summary>
        [StorableProperty]
        public new DateTime Created { get => base.Created; set => base.Created = value; }
        [StorableProperty]
        public new DateTime Changed { get => base.Changed; set => base.Changed = value; }
        [StorableProperty]
        public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
    }
}
