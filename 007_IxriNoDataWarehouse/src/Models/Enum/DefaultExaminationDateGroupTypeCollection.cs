namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Collection of all default enumerations for <see cref="ExaminationDateGroupType"/>.
    /// </summary>
    public class DefaultExaminationDateGroupTypeCollection : StaticTranslatableEnumCollection<ExaminationDateGroupType>
    {
        /// <summary>
        /// Setups this instance.
        /// </summary>
        public static void Setup()
        {
            // Stored examination date group types are cast to int and matched against the three
            // values registered below.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(ExaminationDateGroupType), (numericValue) => GetObject((int)numericValue));

            // Register all static objects
            RegisterObject(ExaminationDateGroupType.Article);
            // No Undefined entry exists, so any value outside these three has no match.
            RegisterObject(ExaminationDateGroupType.Person);
            RegisterObject(ExaminationDateGroupType.Transport);
        }
    }
}
