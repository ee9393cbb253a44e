// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
using System.Data;
using System.Data.Common;

namespace Devart.Data.MySql
{
    /// <summary>
    /// Named value of a command; copied into a MySqlConnector parameter when the command runs.
    /// </summary>
    public class MySqlParameter : DbParameter
    {
        private DbType? _dbType;

        public MySqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        /// <summary>
        /// Unless set, MySqlConnector infers the type from the value.
        /// </summary>
        public override DbType DbType
        {
            get => _dbType ?? DbType.Object;
            set => _dbType = value;
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            _dbType = null;
        }

        internal MySqlConnector.MySqlParameter ToMySqlConnector()
        {
            var parameter = new MySqlConnector.MySqlParameter(ParameterName, Value)
            {
                Direction = Direction,
                IsNullable = IsNullable,
                Size = Size,
                SourceColumn = SourceColumn,
                SourceColumnNullMapping = SourceColumnNullMapping,
            };
            if (_dbType.HasValue)
            {
                parameter.DbType = _dbType.Value;
            }
            return parameter;
        }
    }
}
