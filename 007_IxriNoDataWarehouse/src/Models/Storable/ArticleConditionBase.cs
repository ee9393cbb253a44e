/*
 * Stores condition templates in the articleconditiontemplates table. Each template holds four
 * free-text fields, an ordered list of child ArticleConditionProperty records and in-memory image
 * lists. Clone copies a template into another instance, ArticleCondition included, and builds new
 * unsaved property objects that point at the target. InfoBlock joins the filled fields and the
 * properties into a translated multi-line summary. The storing hooks register the properties in
 * the shared DataCollection and write history of type ArticleConditionTemplate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "articleconditiontemplates",
                   CreatedDateFlag = "DateCreated",
                   ChangedDateFlag = "DateChanged",
                   DeletedFlag = "Deleted")]
    public class ArticleConditionBase : StorableBase, ICloneable<ArticleConditionBase>, IExportable, IStoringEventListener
    {
        private string _name;
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }

        private string _accessories;
        [StorableProperty]
        public string Accessories
        {
            get { return _accessories; }
            set { SetPropertyField(ref _accessories, value, "Accessories"); }
        }

        private string _condition;
        [StorableProperty]
        public string Condition
        {
            get { return _condition; }
            set { SetPropertyField(ref _condition, value, "Condition"); }
        }

        private string _packaging;
        [StorableProperty]
        public string Packaging
        {
            get { return _packaging; }
            set { SetPropertyField(ref _packaging, value, "Packaging"); }
        }

        private string _flaws;
        [StorableProperty]
        public string Flaws
        {
            get { return _flaws; }
            set { SetPropertyField(ref _flaws, value, "Flaws"); }
        }

        private List<ArticleConditionProperty> _articleConditionProperties;
        /// <summary>
        /// Child records are linked through their ArticleConditionHashcode column. The
        /// DeleteChildren and DeleteRemovedChildren flags are passed to the storing layer along
        /// with the collection.
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.Storable, ColumnOverrideName = "ArticleConditionHashcode", DeleteChildren = true, DeleteRemovedChildren = true)]
        public List<ArticleConditionProperty> ArticleConditionProperties
        {
            get { return _articleConditionProperties; }
            set { SetPropertyField(ref _articleConditionProperties, value, "ArticleConditionProperties"); }
        }

        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get { return base.Created; }
            set { base.Created = value; }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        /// <summary>
        /// Starts all three lists empty, so that a newly built object can be cloned, summarised or
        /// saved without null checks; later setters can still assign null.
        /// </summary>
        public ArticleConditionBase()
        {
            ArticleConditionProperties = new List<ArticleConditionProperty>();
            Images = new List<Image>();
            RemovedImages = new List<Image>();
        }

        /// <summary>
        /// Images and RemovedImages carry no StorableProperty attribute, so they are not written
        /// with this row; subclasses load and save them on their own.
        /// </summary>
        private List<Image> _images;
        public List<Image> Images
        {
            get
            {
                return _images;
            }
            set { SetPropertyField(ref _images, value, "Images"); }
        }

        private List<Image> _removedImages;
        /// <summary>
        /// Holds images the user has taken off this record, kept until the next save marks them
        /// deleted.
        /// </summary>
        public List<Image> RemovedImages
        {
            get
            {
                return _removedImages;
            }
            set { SetPropertyField(ref _removedImages, value, "RemovedImages"); }
        }

        /// <summary>
        /// Overwrites the target's fields with this object's values. Hashcode, IsDeleted and the
        /// image lists are left unchanged on the target.
        /// </summary>
        public void Clone(ref ArticleConditionBase articleCondition)
        {
            articleCondition.Name = Name;
            articleCondition.Accessories = Accessories;
            articleCondition.Condition = Condition;
            articleCondition.Packaging = Packaging;
            articleCondition.Flaws = Flaws;
            articleCondition.Created = Created;
            articleCondition.CreatedByHashcode = CreatedByHashcode;
            articleCondition.Changed = Changed;
            articleCondition.LastModifiedByHashcode = LastModifiedByHashcode;
            // When this object has no properties, the target keeps whatever property list it
            // already had; it is not emptied.
            if (ArticleConditionProperties.Count > 0)
            {
                List<ArticleConditionProperty> articleConditionProperties = new List<ArticleConditionProperty>();
                for (int i = 0; i < ArticleConditionProperties.Count; i++)
                {
                    ArticleConditionProperty articleConditionProperty = new ArticleConditionProperty();
                    // The property Clone copies owner, Name and Value; the owner is set to the
                    // clone target on the next line.
                    ArticleConditionProperties[i].Clone(ref articleConditionProperty);
                    // Setting ArticleConditionBase also sets ArticleConditionHashcode to the
                    // target's Hashcode, so the copy belongs to the target and not to this source.
                    articleConditionProperty.ArticleConditionBase = articleCondition;
                    // Marked as loaded but not stored and unchanged, so that the storing layer
                    // treats the copy as a new record to insert rather than as an update of the
                    // source's row.
                    articleConditionProperty.IsLoaded = true;
                    articleConditionProperty.IsStored = false;
                    articleConditionProperty.HasChanged = false;
                    articleConditionProperties.Add(articleConditionProperty);
                }
                articleCondition.ArticleConditionProperties = articleConditionProperties;
            }

        }


        public string ExportName => "ArticleConditionTemplate";

        /// <summary>
        /// Reflection getter: an unknown key leads to an exception that is logged and rethrown,
        /// never to a null result.
        /// </summary>
        public object GetProperty(string key)
        {
            object result = null;

            try
            {
                result = GetType().GetProperty(key).GetGetMethod(true).Invoke(this, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, null, null);

            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }


            return result;
        }

        /// <summary>
        /// Returns an empty string for every key; the exportables list is not read.
        /// </summary>
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {


            return string.Empty;
        }

        /// <summary>
        /// Example: Condition "Good", the other text fields empty, and one property with Name
        /// "Color" and Value "Red". The result is the FormCondition translation followed by "
        /// Good", a line break, and then "Color: Red". With nothing filled in, the result is an
        /// empty string.
        /// </summary>
        public string InfoBlock
        {
            get
            {
                StringBuilder refBuilder = new StringBuilder();

                if (!string.IsNullOrEmpty(Condition))
                {
                    refBuilder.AppendLine(DataCollection.CurrentInstance.GetTranslation("FormCondition") + " " + Condition);
                }
                if (!string.IsNullOrEmpty(Packaging))
                {
                    refBuilder.AppendLine(DataCollection.CurrentInstance.GetTranslation("FormPackaging") + " " + Packaging);
                }
                if (!string.IsNullOrEmpty(Accessories))
                {
                    refBuilder.AppendLine(DataCollection.CurrentInstance.GetTranslation("FormAccessories") + " " + Accessories);
                }
                if (!string.IsNullOrEmpty(Flaws))
                {
                    refBuilder.AppendLine(DataCollection.CurrentInstance.GetTranslation("FormFlaws") + " " + Flaws);
                }
                if (ArticleConditionProperties != null)
                {
                    // Properties are listed by ascending Order; OrderBy is stable, so properties
                    // with equal Order keep their list order.
                    foreach (var property in ArticleConditionProperties.OrderBy(p => p.Order))
                    {

                        refBuilder.AppendLine($"{property.FormName} {property.Value}");
                    }

                }
                // AppendLine leaves a line break after the last entry; trimming it keeps the block
                // free of a trailing empty line.
                return refBuilder.ToString().TrimEnd('\r', '\n');
            }
        }

        public void OnBeforeObjectStored(StorableEventArgs args)
        {
        }

        public void OnObjectStored(StorableEventArgs args)
        {
            // Properties are registered in the shared collection before the CREATED history entry
            // is written.
            SaveDependentObjects();
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "CREATED", HistoryParticipatorType.ArticleConditionTemplate,
                                                       this);

        }

        public void OnBeforeObjectUpdated(StorableEventArgs args)
        {

        }

        public void OnObjectUpdated(StorableEventArgs args)
        {
            SaveDependentObjects();
            HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance,
                                                         HistoryParticipatorType.ArticleConditionTemplate, this);

        }

        public void OnObjectDeleted(StorableEventArgs args)
        {
            // Takes this template's properties out of the shared in-memory
            // ArticleConditionProperties collection after a delete.
            DataCollection.CurrentInstance.ArticleConditionProperties.Remove(ArticleConditionProperties);
            HistoryHandlerController.CreateHistory(DataCollection.CurrentInstance, "DELETED", HistoryParticipatorType.ArticleConditionTemplate,
                                                       this);
        }

        public void OnObjectLoaded(StorableEventArgs args)
        {


        }

        private void SaveDependentObjects()
        {
            // AddUniqueRange keeps repeated saves from adding the same property objects to the
            // shared collection twice.
            DataCollection.CurrentInstance.ArticleConditionProperties.AddUniqueRange(ArticleConditionProperties);
        }
    }
}
