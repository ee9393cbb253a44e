/*
 * Maps rows of requireddocumentdefinitions, each holding an owner type, a pattern, a document type
 * and folder, a client and a set of templates. Templates live in a MultipleHashcodes collection
 * that is stored through the TemplateHashcodes string. The date and deletion properties are
 * redeclared so their columns match the flags given in StorableClass. Clone copies the descriptive
 * fields into an existing instance.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;

namespace IxriNo.DataWarehouse.Models.Storable
{
  [StorableClass(TableName = "requireddocumentdefinitions", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
  public class RequiredDocumentDefinition : StorableBaseNamed, ICloneable<RequiredDocumentDefinition>
  {
    private OwnerType _ownerType;
    private string _pattern;
    private DocumentType _documentType;
    private string _documentFolder;
    private MultipleHashcodes<Template> _templates;
    private Client _client;
    #region [ Properties ]

    [StorableProperty(ColumnOverrideName = "OwnerType")]
    public OwnerType OwnerType { get => _ownerType; set => SetPropertyField(ref _ownerType, value, "OwnerType"); }

    [StorableProperty]
    public string Pattern { get => _pattern; set => SetPropertyField(ref _pattern, value, "Pattern"); }

    [StorableProperty(ColumnOverrideName = "DocumentType")]
    public DocumentType DocumentType { get => _documentType; set => SetPropertyField(ref _documentType, value, "DocumentType"); }

    [StorableProperty]
    public string DocumentFolder { get => _documentFolder; set => SetPropertyField(ref _documentFolder, value, "DocumentFolder"); }

    /// <summary>
    /// The collection is created on first read and bound to this object under the name
    /// "TemplateHashcodes". Reading or writing TemplateHashcodes also creates it, and the stored
    /// column is the collection's comma-separated hashcode string.
    /// </summary>
    public MultipleHashcodes<Template> Templates { get { if (_templates == null) _templates = new MultipleHashcodes<Template>(this, "TemplateHashcodes"); return _templates; } }

    [StorableProperty]
    public string TemplateHashcodes { get { return Templates.CommaSeparatedHashcodes; } set { Templates.CommaSeparatedHashcodes = value; } }

    [StorableProperty]
    public Client Client { get => _client; set => SetPropertyField(ref _client, value, "Client"); }


    /// <summary>
    /// Hides the base member only to bind it to the DateCreated column. The value itself stays in
    /// the base class, which matches CreatedDateFlag above.
    /// </summary>
    [StorableProperty(ColumnOverrideName = "DateCreated")]
    public new DateTime Created { get => base.Created; set => base.Created = value; }

    [StorableProperty(ColumnOverrideName = "DateChanged")]
    public new DateTime Changed { get => base.Changed; set => base.Changed = value; }

    [StorableProperty(ColumnOverrideName = "Deleted")]
    public new bool IsDeleted { get => base.IsDeleted; set => base.IsDeleted = value; }
    #endregion

    #region [ Computed Properties ]
    /// <summary>
    /// Unlike the members above, it has no StorableProperty attribute, and Clone does not copy it.
    /// </summary>
    public Document Document { get; set; }
    #endregion

    #region [ Functions ]

    /// <summary>
    /// Copies Name, Pattern, OwnerType, DocumentFolder and DocumentType into the given instance,
    /// which must not be null. Templates, Client, Document and the date and deletion fields keep
    /// the target's own values.
    /// </summary>
    public void Clone(ref RequiredDocumentDefinition clonedObject)
    {
      clonedObject.Name = Name;
      clonedObject.Pattern = Pattern;
      clonedObject.OwnerType = OwnerType;
      clonedObject.DocumentFolder = DocumentFolder;
      clonedObject.DocumentType = DocumentType;
    }
    #endregion
  }
}
