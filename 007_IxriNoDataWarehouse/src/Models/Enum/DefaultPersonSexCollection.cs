namespace IxriNo.DataWarehouse.Models.Enum
{
    /// <summary>
    /// Translated sexes of a person, set up from code and resolvable from stored numbers.
    /// </summary>
    public class DefaultPersonSexCollection : StaticTranslatableEnumCollection<PersonSex>
    {
        // Method for initializing collection of PersonSex directly from code without using the database
        public static void Setup()
        {
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(PersonSex), delegate (object numericValue)
            {
                // A boxed value that is not an int throws at this cast.
                return GetObject((int)numericValue);
            });

            RegisterObject(PersonSex.Undefined);
            RegisterObject(PersonSex.Female);
            RegisterObject(PersonSex.Male);
        }
    }
}
