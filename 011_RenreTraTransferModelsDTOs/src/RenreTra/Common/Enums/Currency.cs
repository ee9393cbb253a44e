/*
 * Gives each currency code a fixed number; a Currency field left unset reads as Undefined, the
 * zero member.
 */
namespace RenreTra.Common.Enums
{
    /// <summary>
    /// Transfer form of the translatable Currency: each member carries its NumericValue.
    /// </summary>
    public enum Currency
    {
        Undefined = 0,
        Eur = 1,
        Usd = 2,
        Gbp = 3,
        Chf = 4,
        Cny = 5,
        Rub = 6,
        Ars = 7,
        Aud = 8,
        Brr = 9,
        Cad = 10,
        Clp = 11,
        Czk = 12,
        Dkk = 13,
        Hkd = 14,
        Huf = 15,
        Idr = 16,
        Ils = 17,
        Inr = 18,
        Jpy = 19,
        Krw = 20,
        Myr = 21,
        Nok = 22,
        Nzd = 23,
        Php = 24,
        Pkr = 25,
        Pln = 26,
        Sek = 27,
        Sgd = 28,
        Thb = 29,
        Try = 30,
        Twd = 31,
        Zar = 32,
        Btc = 33,
        Luv = 34,
        Aed = 35,
        Sar = 36,
        /// <summary>
        /// The numbers run without gaps up to 37, so a larger number from the service still casts
        /// but matches no named member.
        /// </summary>
        Qar = 37
    }
}
