/*
 * A filter starts from an always-true lambda, and further conditions are joined to it with a
 * short-circuit AND, so a BuildWhere can add one clause per supplied parameter and still return a
 * valid filter when none applies.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Infra.Factory
{
    /// <summary>
    /// Composes the filters that the repositories' BuildWhere methods build.
    /// </summary>
    public static class PredicateBuilder
    {
        public static Expression<Func<T, bool>> True<T>() { return x => true; }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // The right lambda has its own parameter; it is rewritten to the left one, because an
            // unbound parameter in the joined body makes the lambda fail when compiled or
            // translated.
            var body = new ParameterRebinder(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left.Body, body), left.Parameters);
        }

        private class ParameterRebinder : ExpressionVisitor
        {
            private readonly ParameterExpression from, to;
            public ParameterRebinder(ParameterExpression from, ParameterExpression to) { this.from = from; this.to = to; }
            protected override Expression VisitParameter(ParameterExpression node) { return node == from ? to : base.VisitParameter(node); }
        }
    }
}
