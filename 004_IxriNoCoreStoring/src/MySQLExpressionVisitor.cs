using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace IxriNo.Core.Storing
{
    public class MySQLExpressionVisitor<T> : ExpressionVisitor
    {
        private StringBuilder _stringBuilder = new StringBuilder();

        /// <summary>
        /// Each binary node is wrapped in parentheses so C# precedence survives in the SQL text.
        /// Operators not listed, such as arithmetic ones, emit no operator text.
        /// </summary>
        protected override Expression VisitBinary(BinaryExpression node)
        {
            // Handle binary expressions (==, !=, &&, ||, <, >, etc.)
            _stringBuilder.Append("(");
            Visit(node.Left);

            switch (node.NodeType)
            {
                case ExpressionType.Equal:
                    _stringBuilder.Append(" = ");
                    break;
                case ExpressionType.NotEqual:
                    _stringBuilder.Append(" <> ");
                    break;
                case ExpressionType.AndAlso:
                    _stringBuilder.Append(" AND ");
                    break;
                case ExpressionType.And:
                    _stringBuilder.Append(" & ");
                    break;
                case ExpressionType.OrElse:
                    _stringBuilder.Append(" OR ");
                    break;
                case ExpressionType.Or:
                    _stringBuilder.Append(" | ");
                    break;
                case ExpressionType.LessThan:
                    _stringBuilder.Append(" < ");
                    break;
                case ExpressionType.LessThanOrEqual:
                    _stringBuilder.Append(" <= ");
                    break;
                case ExpressionType.GreaterThan:
                    _stringBuilder.Append(" > ");
                    break;
                case ExpressionType.GreaterThanOrEqual:
                    _stringBuilder.Append(" >= ");
                    break;
            }

            Visit(node.Right);
            _stringBuilder.Append(")");

            return node;
        }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            // A constant becomes a literal as Literal describes; null gives ''.
            _stringBuilder.Append(Literal(node.Value));
            return node;
        }

        protected override Expression VisitUnary(UnaryExpression node)
        {
            // A negation (!x.Flag) is kept; conversions pass through to their operand.
            if (node.NodeType == ExpressionType.Not)
            {
                _stringBuilder.Append("NOT ");
            }
            Visit(node.Operand);
            return node;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            return node;
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            // Members of the lambda's parameter (declared on T or a base) become backtick-quoted
            // column names; other members are read as captured values.
            if (node.Expression is ParameterExpression)
            {
                // Find corresponding property in T
                var propertyInfo = typeof(T).GetProperty(node.Member.Name);
                if (propertyInfo != null)
                {
                    // Get StorableProperty attribute
                    var spAttribute = propertyInfo.GetCustomAttribute<StorableProperty>();
                    // Throws if the property has no StorableProperty attribute, since spAttribute
                    // is then null.
                    spAttribute.Type = GenericStorableUtils.GetTypeForProperty(propertyInfo);

                    _stringBuilder.Append($"`{GenericStorableUtils.GetPropertyColumnName(propertyInfo, spAttribute)}`");
                }
            }
            else
            {
                // Handle constants (e.g., local variables)
                _stringBuilder.Append(Literal(Expression.Lambda(node).Compile().DynamicInvoke()));
            }

            return node;
        }

        public string GetFilterText()
        {
            return _stringBuilder.ToString();
        }

        /// <summary>
        /// A bool becomes 1 or 0 (MySQL reads a quoted 'True' as 0), a storable its identifier,
        /// an enum its number (as stored), a date MySQL's form; the rest a quoted string written
        /// without the culture's separators.
        /// </summary>
        private static string Literal(object value)
        {
            if (value is bool b)
                return b ? "1" : "0";
            if (value != null && GenericStorableUtils.GetReferencableClass(value) is ReferencableClass rc)
                value = value.GetPropertyByPath(rc.Identifier);
            if (value is Enum)
                value = Convert.ToInt64(value);
            if (value is DateTime d)
                value = d.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            return $"'{EscapeLiteral(Convert.ToString(value, CultureInfo.InvariantCulture))}'";
        }

        private static string EscapeLiteral(string value)
        {
            // Backslashes are doubled first so escapes added for quotes are not doubled again,
            // e.g. a'b\ becomes a''b\\.
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
