namespace RenreTra.TransferModels.Enum
{
    /// <summary>
    /// Filter operators for searches. The members carry no explicit numbers, so reordering or
    /// inserting changes the stored integer values; append new operators at the end.
    /// </summary>
    public enum SearchOperator
    {
        /// <summary>
        /// <para>Equal</para>
        /// <para>var.equal(str)</para>
        /// </summary>
        Equals,

        /// <summary>
        /// <para>Not Equal</para>
        /// <para>var.notEqual(str)</para>
        /// </summary>
        NotEqual,

        /// <summary>
        /// <para>Greater than</para>
        /// <para>var.greaterThan(str)</para>
        /// </summary>
        GreaterThan,

        /// <summary>
        /// <para>Less than</para>
        /// <para>var.lessThan(str)</para>
        /// </summary>
        LessThan,

        /// <summary>
        /// <para>Greater or equal to</para>
        /// <para>var.greaterThanOrEqual(str)</para>
        /// </summary>
        GreaterThanOrEquals,

        /// <summary>
        /// <para>Less or equal to</para>
        /// <para>var.lessThanOrEqual(str)</para>
        /// </summary>
        LessThanOrEqual,

        /// <summary>
        /// <para>Like (%%)</para>
        /// <para>var.like(str)</para>
        /// </summary>
        Like,

        /// <summary>
        /// <para>Not Like (%%)</para>
        /// <para>var.notLike(str)</para>
        /// </summary>
        NotLike,

        /// <summary>
        /// <para>In</para>
        /// <para>var.in in array / string.split() / list</para>
        /// </summary>
        IsInList,

        /// <summary>
        /// <para>Is null</para>
        /// <para>var.isNull()</para>
        /// </summary>
        IsNull,

        /// <summary>
        /// <para>Using between</para>
        /// </summary>
        Between
    }
}
