/*
 * Converts a list of strings held as one separated string, with Validate optionally bounding how
 * many pieces there are.
 */
namespace IxriNo.DataWarehouse.Models.STM.DynamicConfiguration
{
    public class StringArrayPropertyAttribute : PropertyMarshallerAttributeBase
    {
        public StringArrayPropertyAttribute(string label, char separator) : base(label)
        {
            this.Separator = separator;
        }

        /// <summary>
        /// A count of zero or less turns that bound off.
        /// </summary>
        public int MinValueCount { get; set; }
        public int MaxValueCount { get; set; }

        public char Separator { get; private set; }

        public override bool Validate(string configuration)
        {
            if (configuration == null)
                return false;

            bool valid = true;

            // Split always yields at least one piece: "" gives one empty value, and "a;b;c" with
            // ';' gives three.
            string[] values = configuration.Split(Separator);

            if (MinValueCount > 0)
                valid = valid && values.Length >= MinValueCount;

            if (MaxValueCount > 0)
                valid = valid && values.Length <= MaxValueCount;

            return valid;
        }

        public override object FromString(string configuration)
        {
            return configuration.Split(Separator);
        }

        public override string ToString(object property)
        {
            return string.Join<string>(Separator.ToString(), (string[])property);
        }
    }
}
