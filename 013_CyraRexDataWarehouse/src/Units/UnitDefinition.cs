namespace CyraRex.DataWarehouse.Units
{
    /// <summary>
    /// What a unit measures; symbols repeat across currencies, so units are told apart by this.
    /// </summary>
    public enum UnitDefinition
    {
        UNDEFINED,
        MILLIMETER,
        CENTIMETER,
        METER,
        GRAM,
        KILOGRAM,
        TON,
        EUR,
        GBP,
        CHF,
        USD,
        AUD,
        PHP,
        NOK,
        SEK,
        DKK,
        PLN,
        COP,
        BRL,
        MXN,
        JPY
    }
}
