using IxriNo.Core.Storing.Attributes;
using System;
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
        /// Operators not listed, such as &lt; or &gt;, emit no operator text.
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
            }

            Visit(node.Right);
            _stringBuilder.Append(")");

            return node;
        }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            // Every constant becomes a quoted string literal, numbers and null included; null
            // gives ''.
            _stringBuilder.Append($"'{EscapeLiteral(node.Value?.ToString())}'");
            return node;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            return node;
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            // Members of T become backtick-quoted column names; members declared on other types
            // are read as captured values.
            if (node.Member.DeclaringType == typeof(T))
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
                _stringBuilder.Append($"'{EscapeLiteral((node.Member as FieldInfo).GetValue((node.Expression as ConstantExpression).Value)?.ToString())}'");
            }

            return node;
        }

        public string GetFilterText()
        {
            return _stringBuilder.ToString();
        }

        private static string EscapeLiteral(string value)
        {
            // Backslashes are doubled first so escapes added for quotes are not doubled again,
            // e.g. a'b\ becomes a''b\\.
            return value?.Replace("\\", "\\\\").Replace("'", "''");
        }
    }
}
