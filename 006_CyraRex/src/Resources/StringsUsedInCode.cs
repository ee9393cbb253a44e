namespace CyraRex.Resources
{
    /// <summary>
    /// The translation keys and restricted property names that the code takes through nameof,
    /// so that each of them is written once.
    /// </summary>
    public enum StringsUsedInCode
    {
        Built,
        FileInformationUserControl,
        FormBuilt,
        FormLastDGUV3Date,
        FormMileage,
        FormNextCheckup,
        FormNextCheckupDate,
        FormSchematicImage,
        Info,
        Info2,
        Info3,
        LastDGUV3Date,
        Mileage,
        MileageHours,
        NextCheckup,
        NextCheckupDate,
        SchematicImage
    }
}
