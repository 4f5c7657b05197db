/*
 * Returns the member name from a lambda like () => someField; a body that is not a member access
 * throws InvalidCastException.
 */
using System;
using System.Linq.Expressions;

namespace Assets.Scripts {
	class VariableInfo {
		public static string GetMemberName<T>(Expression<Func<T>> memberExpression) {
			MemberExpression expressionBody = (MemberExpression)memberExpression.Body;
			return expressionBody.Member.Name;
		}
	}
}
