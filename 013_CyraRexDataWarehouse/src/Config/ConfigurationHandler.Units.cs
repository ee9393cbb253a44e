/*
 * Makes sure the configuration's unit collection holds a fixed set of length, mass and currency
 * units, and refreshes their display names from the configuration's translations. Each unit is
 * looked up by its UnitDefinition key. If the lookup returns null, a new Unit is appended with a
 * translated name, a symbol and the key. Otherwise only the existing unit's Name is overwritten.
 * Names are read from TranslationCollection at the moment of the call, so translations loaded
 * later only reach the units if this runs again.
 */
using System;
using CyraRex.DataWarehouse.Units;

namespace CyraRex.DataWarehouse.Config
{
    public partial class ConfigurationHandler
    {

        /// <summary>
        /// The attribute is set without its error flag, so calls still build but raise a warning. A
        /// null configuration throws NullReferenceException at the first collection access.
        /// </summary>
        [Obsolete("Alt. Bei Gelegenheit rausschmeissen.")]
        public static void InitilizeUnits(Configuration configuration)
        {
            #region Units
            // The UNDEFINED entry gets an empty name and symbol. It is only ever added, never
            // renamed, so an existing entry keeps whatever name it already has.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.UNDEFINED) == null)
                configuration.UnitCollection.Units.Add(new Unit("", "", UnitDefinition.UNDEFINED));

            // Every later block follows this add-or-rename pattern, calling GetUnit up to twice
            // per key. Running the method again does not duplicate entries, provided GetUnit finds
            // a unit by the key it was added with.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.MILLIMETER) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("Millimeter"), "mm", UnitDefinition.MILLIMETER));
            else configuration.UnitCollection.GetUnit(UnitDefinition.MILLIMETER).Name = configuration.TranslationCollection.GetTranslation("Millimeter");

            // An existing unit keeps its own symbol. For example, a stored CENTIMETER with symbol
            // "CM" stays "CM", and only its Name is replaced by the translation of "Centimeter".
            if (configuration.UnitCollection.GetUnit(UnitDefinition.CENTIMETER) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("Centimeter"), "cm", UnitDefinition.CENTIMETER));
            else configuration.UnitCollection.GetUnit(UnitDefinition.CENTIMETER).Name = configuration.TranslationCollection.GetTranslation("Centimeter");

            // The translation key for each length unit is its English name, while the symbol
            // passed to new units is the short form.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.METER) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("Meter"), "m", UnitDefinition.METER));
            else configuration.UnitCollection.GetUnit(UnitDefinition.METER).Name = configuration.TranslationCollection.GetTranslation("Meter");

            // The mass units follow with the same pattern: GRAM, KILOGRAM and TON use the keys
            // "Gram", "Kilogram" and "Ton".
            if (configuration.UnitCollection.GetUnit(UnitDefinition.GRAM) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("Gram"), "g", UnitDefinition.GRAM));
            else configuration.UnitCollection.GetUnit(UnitDefinition.GRAM).Name = configuration.TranslationCollection.GetTranslation("Gram");

            // Keys are independent of each other, so KILOGRAM is added or renamed whether or not
            // GRAM was already present.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.KILOGRAM) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("Kilogram"), "kg", UnitDefinition.KILOGRAM));
            else configuration.UnitCollection.GetUnit(UnitDefinition.KILOGRAM).Name = configuration.TranslationCollection.GetTranslation("Kilogram");

            // TON is the last non-currency unit; the currency blocks that follow use the
            // three-letter code itself as the translation key.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.TON) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("Ton"), "t", UnitDefinition.TON));
            else configuration.UnitCollection.GetUnit(UnitDefinition.TON).Name = configuration.TranslationCollection.GetTranslation("Ton");

            // Währungen
            if (configuration.UnitCollection.GetUnit(UnitDefinition.EUR) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("EUR"), "€", UnitDefinition.EUR));
            else configuration.UnitCollection.GetUnit(UnitDefinition.EUR).Name = configuration.TranslationCollection.GetTranslation("EUR");

            // The translation key for each currency is its ISO 4217 code, so GetTranslation
            // receives "GBP" here rather than a spelled-out name.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.GBP) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("GBP"), "£", UnitDefinition.GBP));
            else configuration.UnitCollection.GetUnit(UnitDefinition.GBP).Name = configuration.TranslationCollection.GetTranslation("GBP");

            // CHF is given "Fr" as its symbol on creation. Like every other symbol, it is never
            // changed once the unit exists.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.CHF) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("CHF"), "Fr", UnitDefinition.CHF));
            else configuration.UnitCollection.GetUnit(UnitDefinition.CHF).Name = configuration.TranslationCollection.GetTranslation("CHF");

            // "$" is the creation symbol for USD and also for AUD, COP, BRL and MXN. The symbol
            // alone cannot tell these units apart, so they are always found by their
            // UnitDefinition key.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.USD) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("USD"), "$", UnitDefinition.USD));
            else configuration.UnitCollection.GetUnit(UnitDefinition.USD).Name = configuration.TranslationCollection.GetTranslation("USD");

            // AUD shares "$" with USD, and its display name comes from the translation of "AUD".
            if (configuration.UnitCollection.GetUnit(UnitDefinition.AUD) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("AUD"), "$", UnitDefinition.AUD));
            else configuration.UnitCollection.GetUnit(UnitDefinition.AUD).Name = configuration.TranslationCollection.GetTranslation("AUD");

            // The PHP block is independent of the others, so it runs the same way whether or not
            // the earlier currencies exist.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.PHP) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("PHP"), "₱", UnitDefinition.PHP));
            else configuration.UnitCollection.GetUnit(UnitDefinition.PHP).Name = configuration.TranslationCollection.GetTranslation("PHP");

            // "kr" is the creation symbol for NOK, SEK and DKK alike. Only the translated name or
            // the key separates them.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.NOK) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("NOK"), "kr", UnitDefinition.NOK));
            else configuration.UnitCollection.GetUnit(UnitDefinition.NOK).Name = configuration.TranslationCollection.GetTranslation("NOK");

            // SEK reuses the "kr" symbol; its display name comes from the translation of "SEK".
            if (configuration.UnitCollection.GetUnit(UnitDefinition.SEK) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("SEK"), "kr", UnitDefinition.SEK));
            else configuration.UnitCollection.GetUnit(UnitDefinition.SEK).Name = configuration.TranslationCollection.GetTranslation("SEK");

            // DKK completes the three currencies that share "kr".
            if (configuration.UnitCollection.GetUnit(UnitDefinition.DKK) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("DKK"), "kr", UnitDefinition.DKK));
            else configuration.UnitCollection.GetUnit(UnitDefinition.DKK).Name = configuration.TranslationCollection.GetTranslation("DKK");

            // PLN is created with the symbol "zł", a non-ASCII string, so it depends on the file
            // being read with the right encoding, as do "€", "£", "₱" and "¥".
            if (configuration.UnitCollection.GetUnit(UnitDefinition.PLN) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("PLN"), "zł", UnitDefinition.PLN));
            else configuration.UnitCollection.GetUnit(UnitDefinition.PLN).Name = configuration.TranslationCollection.GetTranslation("PLN");

            // COP is another currency created with "$".
            if (configuration.UnitCollection.GetUnit(UnitDefinition.COP) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("COP"), "$", UnitDefinition.COP));
            else configuration.UnitCollection.GetUnit(UnitDefinition.COP).Name = configuration.TranslationCollection.GetTranslation("COP");

            // BRL is created with "$" as its symbol.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.BRL) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("BRL"), "$", UnitDefinition.BRL));
            else configuration.UnitCollection.GetUnit(UnitDefinition.BRL).Name = configuration.TranslationCollection.GetTranslation("BRL");

            // MXN is created with "$" and, like the others, is only renamed if it already exists.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.MXN) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("MXN"), "$", UnitDefinition.MXN));
            else configuration.UnitCollection.GetUnit(UnitDefinition.MXN).Name = configuration.TranslationCollection.GetTranslation("MXN");

            // JPY is the last unit handled. Units already in the collection under other keys are
            // left untouched by this method.
            if (configuration.UnitCollection.GetUnit(UnitDefinition.JPY) == null)
                configuration.UnitCollection.Units.Add(new Unit(configuration.TranslationCollection.GetTranslation("JPY"), "¥", UnitDefinition.JPY));
            else configuration.UnitCollection.GetUnit(UnitDefinition.JPY).Name = configuration.TranslationCollection.GetTranslation("JPY");

            #endregion
        }
    }
}
