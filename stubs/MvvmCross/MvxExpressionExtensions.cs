// Stand-in for MvvmCross's property-expression parsing (used by RaisePropertyChanged and the fluent bindings).
using System.Collections.Generic;
using System.Linq.Expressions;

namespace MvvmCross
{
    internal static class MvxExpressionExtensions
    {
        /// <summary>
        /// The dotted member path of a lambda body: "A.B" for x => x.A.B; members reached through a
        /// constant (a captured this or closure) end the path.
        /// </summary>
        public static string GetPropertyPath(this LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
                if (body is ConstantExpression)
                {
                    break;
                }
            }
            return string.Join(".", names);
        }
    }
}
