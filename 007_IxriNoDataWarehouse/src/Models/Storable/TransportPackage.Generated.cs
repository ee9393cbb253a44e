/*
 * Extends TransportPackageTemplate into a stored transport package with numbering, an identifier,
 * validation states, packer data, positions and images. Several derived values combine the
 * inherited dimensions and limits with the positions. Volume adds up the position volumes, and the
 * OK checks compare buffered volume and weight against the template's MaxVolume and MaxWeight,
 * using buffers from the current settings instance. StatusOK and TransportStatusOK read as true
 * only for ThreeStateBool.True.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable;

// ;-Merge - Keep class member 
namespace IxriNo.DataWarehouse.Models.Storable 
{ 
	/// <summary>
	/// TransportPackage
	/// </summary>
	[IxriNo.Core.Storing.Attributes.StorableClass(TableName = "transportpackages")]
	public class TransportPackage : IxriNo.DataWarehouse.Models.Storable.TransportPackageTemplate, IxriNo.DataWarehouse.Models.Export.IExportable, IxriNo.DataWarehouse.Interfaces.IIdentifiable
	{ 
		private bool _isAnonymous;
		/// <summary>
		/// Together with _packageNumberTotal this feeds PackageNumber: Self 3 and Total 5 give
		/// "3/5".
		/// </summary>
		private int _packageNumberSelf;
		private int _packageNumberTotal;
		private string _identifier;
		private IxriNo.DataWarehouse.Models.Enum.ThreeStateBool _validationStatus;
		private IxriNo.DataWarehouse.Models.Enum.ThreeStateBool _transportValidationStatus;
		private IxriNo.DataWarehouse.Models.Storable.Process _sourceProcess;
		private IxriNo.DataWarehouse.Models.Enum.TransportPackageStatus _status;
		private IxriNo.DataWarehouse.Models.Storable.PersonUser _packedBy;
		private DateTime? _packedByDate;
		private TransportPackageTemplate _template;


		#region Generated Properties
		/// <summary>
		/// IsAnonymous
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public bool IsAnonymous { get { return _isAnonymous; } set { SetPropertyField<bool>(ref _isAnonymous, value, "IsAnonymous"); } } 
		/// <summary>
		/// The consecutive number of this package within the shipment
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public int PackageNumberSelf { get { return _packageNumberSelf; } set { SetPropertyField<int>(ref _packageNumberSelf, value, "PackageNumberSelf"); } } 
		/// <summary>
		/// The total number of packages of the shipment
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public int PackageNumberTotal { get { return _packageNumberTotal; } set { SetPropertyField<int>(ref _packageNumberTotal, value, "PackageNumberTotal"); } } 
		/// <summary>
		/// The identifier can defined by the packager. <br/><br/>If it is set it will normally override the default behaviour to derive the identifier from the shipping list or packing list.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public string Identifier { get { return _identifier; } set { SetPropertyField<string>(ref _identifier, value, "Identifier"); } } 
		/// <summary>
		/// An empty Positions list gives 0, so VolumeIsOK then holds whenever MaxVolume is 0 or
		/// more.
		/// </summary>
		public decimal Volume { get { return Positions.Sum(p => p.Volume); } }
		/// <summary>
		/// Volume is scaled by 1 + buffer/100 before it is compared with the inherited MaxVolume.
		/// For a buffer value of 10 that keeps its fraction in the division, the factor is 1.10, so
		/// Volume 2 passes only if MaxVolume is at least 2.2.
		/// </summary>
		public bool VolumeIsOK { get { return Volume * (1 + DataCollection.CurrentInstance.IxriNoSettings.TransportPackageVolumeBuffer / 100) <= MaxVolume; } }
		/// <summary>
		/// Uses the stored Weight from the template base, not a sum over positions, and applies the
		/// weight buffer the same way as the volume check.
		/// </summary>
		public bool WeightIsOK { get { return Weight * (1 + DataCollection.CurrentInstance.IxriNoSettings.TransportPackageWeightBuffer / 100) <= MaxWeight; } }
		/// <summary>
		/// The validation status of the transport package
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "ValidationStatusHashcode")]
		public IxriNo.DataWarehouse.Models.Enum.ThreeStateBool ValidationStatus { get { return _validationStatus; } set { SetPropertyField<IxriNo.DataWarehouse.Models.Enum.ThreeStateBool>(ref _validationStatus, value, "ValidationStatus"); } } 
		/// <summary>
		/// False, and every other ThreeStateBool value besides True, give false. The setter is
		/// empty, so values assigned here are dropped.
		/// </summary>
		public bool StatusOK 
		{
			get 
			{
				return this.ValidationStatus == IxriNo.DataWarehouse.Models.Enum.ThreeStateBool.True;
			}
			set
			{

			}
		}
		/// <summary>
		/// TransportValidationStatus
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "TransportValidationStatusHashcode")]
		public IxriNo.DataWarehouse.Models.Enum.ThreeStateBool TransportValidationStatus { get { return _transportValidationStatus; } set { SetPropertyField<IxriNo.DataWarehouse.Models.Enum.ThreeStateBool>(ref _transportValidationStatus, value, "TransportValidationStatus"); } }
		/// <summary>
		/// Same rule as StatusOK, applied to TransportValidationStatus; assignments here are
		/// dropped as well.
		/// </summary>
		public bool TransportStatusOK 
		{
			get 
			{
				return this.TransportValidationStatus == IxriNo.DataWarehouse.Models.Enum.ThreeStateBool.True;
			}
			set
			{
				
			}
		}
		/// <summary>
		/// PackageNumber
		/// </summary>
		public string PackageNumber { get {return string.Format("{0}/{1}", PackageNumberSelf, PackageNumberTotal);} }
		/// <summary>
		/// Carries no StorableProperty attribute, unlike the stored members around it.
		/// </summary>
		public TransportShipment ParentShipment { get; set; } 
		/// <summary>
		/// SourceProcess
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public Process SourceProcess { get { return _sourceProcess; } set { SetPropertyField<Process>(ref _sourceProcess, value, "SourceProcess"); } } 
		/// <summary>
		/// Status
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(ColumnOverrideName = "StatusHashcode")]
		public IxriNo.DataWarehouse.Models.Enum.TransportPackageStatus Status { get { return _status; } set { SetPropertyField<IxriNo.DataWarehouse.Models.Enum.TransportPackageStatus>(ref _status, value, "Status"); } } 
		/// <summary>
		/// PackedBy
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public PersonUser PackedBy { get { return _packedBy; } set { SetPropertyField<PersonUser>(ref _packedBy, value, "PackedBy"); } } 
		/// <summary>
		/// PackedByDate
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public DateTime? PackedByDate { get { return _packedByDate; } set { SetPropertyField<DateTime?>(ref _packedByDate, value, "PackedByDate"); } } 
		/// <summary>
		/// Positions are stored as child objects in the transportpositions table; Volume and
		/// ContainedUNNumbers read from this list.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(CollectionType = Core.Storing.Attributes.StorableProperty.CollectionDataType.ListObject, TableName = "transportpositions")]
		public List<TransportPosition> Positions { get; set; } = new List<TransportPosition>();

		/// <summary>
		/// Images are linked through the transportpackageimages table.
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty(TableName = "transportpackageimages")]
		public List<Image> Images { get; set; } = new List<Image>();
		/// <summary>
		/// Template
		/// </summary>
		[IxriNo.Core.Storing.Attributes.StorableProperty]
		public TransportPackageTemplate Template { get { return _template; } set { SetPropertyField<TransportPackageTemplate>(ref _template, value, "Template"); } } 
		#endregion

		public string ExportName { get { return "TransportPackage"; } }
		public string ContainedUNNumbers
		{
			get
			{
				// Positions with no ArticleSummary produce null, which is removed after Distinct.
				// Numbers keep the order in which they first appear: numbers X, X and null give
				// "X", and no positions give "".
				var numbers = Positions.Select(tp => tp.ArticleSummary?.UNNumber).Distinct().Where(n => n != null);
				return string.Join(", ", numbers);
			}
		}
		public decimal LoadingMeter
		{
			get
			{
				// Arithmetic on the inherited Width and Length: Width 1.2 and Length 0.8 give 0.96
				// / 2.4 = 0.4.
				return Width * Length / 2.4m;
			}
		}

		/// <summary>
		/// Resolves a dotted path such as a child collection's member through the shared
		/// GetPropertyByPath extension.
		/// </summary>
		public object GetProperty(string key)
		{
			return Core.Storing.Controller.Extensions.GetPropertyByPath(this, key);
		}

		/// <summary>
		/// A null Identifier or Name joins as an empty string: Identifier null and Name "Box" give
		/// " Box".
		/// </summary>
		public override string ToString()
		{
			return Identifier + " " + Name;
		}

		/// <summary>
		/// Returns an empty string whatever the key or list.
		/// </summary>
		public string GetUniqueListStringProperty(string key, List<Export.IExportable> exportables)
		{
			return "";
		}
	}
} 

// ;+Merge - Keep all from here 
// ;+Merge - Keep all till here 
