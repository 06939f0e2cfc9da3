using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Architecture
{
    /// <summary>
    /// Base class of all filter expression classes. Can be used to Create new filter expressions.
    /// </summary>
    /// <typeparam name="I">The type of filter that this expression will be promoted to.</typeparam>
    public abstract class FilterExpression<I> where I : IFilter
    {
        /// <summary>
        /// Denotes how the new filter expression is to chain its preceding filters, use static methods
        /// <see cref="Or(I, I)"/>, <see cref="Or(FilterExpression{I}, I)"/>,
        /// <see cref="Or(I, FilterExpression{I})"/>, <see cref="Or(FilterExpression{I}, FilterExpression{I})"/>,
        /// <see cref="And(FilterExpression{I}, I)"/>, <see cref="And(I, FilterExpression{I})"/>,
        /// <see cref="And(I, I)"/>, <see cref="And(FilterExpression{I}, FilterExpression{I})"/>, <see cref="Not(FilterExpression{I})"/>
        /// to create new filter expressions.
        /// </summary>
        public enum Operation
        {
            /// <summary>
            /// These numeric values are set explicitly, so the mapping stays fixed if members are
            /// reordered. OpType of a node reports one of them.
            /// </summary>
            False = 0,
            True = 1,
            And = 2,
            Or = 3,
            Filter = 4,
            Not = 5
        };

        /// <summary>
        /// One logger is created per closed generic type, because static fields in a generic class
        /// exist once for each I.
        /// </summary>
        internal static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(FilterExpression<I>)));

        /// <summary>
        /// Sets the <see cref="Operation"/> for the new filter expression.
        /// </summary>
        public Operation OpType
        {
            get;
            // The setter is protected, so only the constructors of derived nodes set OpType.
            // BinaryExpression and UnaryExpression take whatever operation they are handed,
            // without checking it.
            protected set;
        }

        /// <summary>
        /// Retrieves the <see cref="System.Type"/> of the filter that this expression was built from.
        /// </summary>
        public System.Type FilterType => typeof(I);

        /// <summary>
        /// Accept a <see cref="IExpressionVisitior{I}"/> use the optional parameter of said visitor allows for the visitor
        /// ton return a new filter expression.
        /// </summary>
        /// <param name="visitor">The <see cref="IExpressionVisitior{I}"/> that will perform actions on this filter.</param>
        public abstract void Accept(IExpressionVisitior<I> visitor);

        /// <summary>
        /// Perform a deep clone of this filter.
        /// </summary>
        /// <returns>A copy of a filter expression.</returns>
        public abstract FilterExpression<I> Clone();

        /// <summary>
        /// Format this filter expression as a string.
        /// </summary>
        /// <returns>String representation of this filter expression.</returns>
        public abstract override string ToString();

        /// <summary>
        /// Examines whether the expression contains a filter of a certain type.
        /// </summary>
        /// <param name="t">The <see cref="System.Type"/> of the filter to look for.</param>
        /// <returns>True if the expression contains a filter of this type. False if not.</returns>
        public bool Contains([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.Interfaces)] System.Type t)
        {
            if (!IsValidType(t))
            {
                return false;
            }
            return ContainsRecursive(t, this);
        }

        /// <summary>
        /// The tree is searched depth first. A node matches only when the filter's runtime type
        /// equals T exactly, so a filter of a subclass of T is not found. Constant nodes and
        /// unknown nodes count as no match.
        /// </summary>
        private static bool ContainsRecursive(System.Type T, FilterExpression<I> expression)
        {
            SingleExpression<I> single = expression as SingleExpression<I>;
            if (single != null)
            {
                if (single.FilterObject.GetType().Equals(T))
                {
                    return true;
                }
            }
            else
            {
                UnaryExpression<I> unary = expression as UnaryExpression<I>;
                if (unary != null)
                {
                    return ContainsRecursive(T, unary.Child);
                }
                else
                {
                    BinaryExpression<I> binary = expression as BinaryExpression<I>;
                    if (binary != null)
                    {
                        if (ContainsRecursive(T, binary.Left))
                        {
                            return true;
                        }
                        // The right branch is searched only when the left branch did not match, so
                        // the search stops at the first hit.
                        if (ContainsRecursive(T, binary.Right))
                        {
                            return true;
                        }
                    }
                }
            }
            // A SingleExpression whose filter type differs from T also ends here.
            return false;
        }

        /// <summary>
        /// Retrieves all filters of a certain type in the filter expression.
        /// </summary>
        /// <typeparam name="F">The <see cref="System.Type"/> of the filters.</typeparam>
        /// <returns>A list of all filters in the expression of type <typeparamref name="F"/>.</returns>
        public List<F> GetFilters<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.Interfaces)] F>() where F : I
        {
            // When F is not a valid type, an empty list is returned, never null.
            List<F> result = new List<F>();
            if (IsValidType(typeof(F)))
            {
                GetFilterRecursive(this, result);
            }
            return result;
        }

        private static void GetFilterRecursive<F>(FilterExpression<I> expression, List<F> result) where F : I
        {
            SingleExpression<I> single = expression as SingleExpression<I>;
            if (single != null)
            {
                // The exact runtime type is compared, as in ContainsRecursive, so subclasses of F
                // are left out even though the cast to F would succeed.
                if (single.FilterObject.GetType().Equals(typeof(F)))
                {
                    result.Add((F)single.FilterObject);
                }
            }
            else
            {
                UnaryExpression<I> unary = expression as UnaryExpression<I>;
                if (unary != null)
                {
                    GetFilterRecursive(unary.Child, result);
                }
                else
                {
                    BinaryExpression<I> binary = expression as BinaryExpression<I>;
                    if (binary != null)
                    {
                        // Results are gathered left to right, so the list follows the order in
                        // which the filters appear in the expression.
                        GetFilterRecursive(binary.Left, result);
                        GetFilterRecursive(binary.Right, result);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetFilters, this uses "is F", so subclasses and interface implementers count. A
        /// tree made only of True or False constants returns true.
        /// </summary>
        internal static bool ContainsOnly<F>(FilterExpression<I> expression) where F : IFilter
        {
            SingleExpression<I> single = expression as SingleExpression<I>;
            if (single != null)
            {
                if (single.FilterObject is F)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            {
                // This block runs only for non-Single nodes, because the Single branch has already
                // returned on both of its paths.
                UnaryExpression<I> unary = expression as UnaryExpression<I>;
                if (unary != null)
                {
                    return ContainsOnly<F>(unary.Child);
                }
                else
                {
                    BinaryExpression<I> binary = expression as BinaryExpression<I>;
                    if (binary != null)
                    {
                        return ContainsOnly<F>(binary.Left) && ContainsOnly<F>(binary.Right);
                    }
                }
            }
            // Constant nodes fall through to true, so they never make the check fail. A null
            // expression also ends here.
            return true;
        }

        internal static bool IsValidType([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.Interfaces)] System.Type type)
        {
            // Interfaces are matched by simple Name, without the namespace. A same-named interface
            // from another namespace therefore also passes. BinaryExpression<I> is accepted
            // explicitly even though it is not a filter type.
            return (type == typeof(BinaryExpression<I>) ||
                type.GetInterface(typeof(I).Name) != null ||
                type.IsSubclassOf(typeof(I)));
        }

        /// <summary>
        /// Create a <see cref="TrueConstant{I}"/> that will always evaluate as <see langword="true"/>.
        /// </summary>
        /// <returns>A <see cref="TrueConstant{I}"/> that will always evaluate as <see langword="true"/>.</returns>
        public static TrueConstant<I> True()
        {
            return new TrueConstant<I>();
        }

        /// <summary>
        /// Create a <see cref="FalseConstant{I}"/> that will always evaluate as <see langword="false"/>.
        /// </summary>
        /// <returns>A <see cref="FalseConstant{I}"/> that will always evaluate as <see langword="false"/>.</returns>
        public static FalseConstant<I> False()
        {
            return new FalseConstant<I>();
        }

        /// <summary>
        /// Create a <see cref="BinaryExpression{I}"/> derived from two filters joined by the "Or" <see cref="Operation"/>.
        /// </summary>
        /// <param name="left">Left filter to join.</param>
        /// <param name="right">Right filter to join.</param>
        /// <returns>A <see cref="BinaryExpression{I}"/> of the two filters joined with "Or".</returns>
        public static BinaryExpression<I> Or(I left, I right)
        {
            // Each raw filter is wrapped in a SingleExpression, whose constructor throws
            // ArgumentNullException for a null filter.
            return Or(new SingleExpression<I>(left), new SingleExpression<I>(right));
        }

        /// <summary>
        /// Create a <see cref="BinaryExpression{I}"/> derived from a filter and a filter expression joined by the "Or"
        /// <see cref="Operation"/>.
        /// </summary>
        /// <param name="left">Left filter to join.</param>
        /// <param name="right">Right filter expression to join.</param>
        /// <returns>A <see cref="BinaryExpression{I}"/> of the filter and the expression joined with "Or".</returns>
        public static BinaryExpression<I> Or(I left, FilterExpression<I> right)
        {
            return Or(new SingleExpression<I>(left), right);
        }

        /// <summary>
        /// Create a <see cref="BinaryExpression{I}"/> derived from a filter expression and a filter joined by the "Or"
        /// <see cref="Operation"/>.
        /// </summary>
        /// <param name="left">Left filter expression to join.</param>
        /// <param name="right">Right filter to join.</param>
        /// <returns>A <see cref="BinaryExpression{I}"/> of the expression and the filter joined with "Or".</returns>
        public static BinaryExpression<I> Or(FilterExpression<I> left, I right)
        {
            return Or(left, new SingleExpression<I>(right));
        }

        /// <summary>
        /// Create a <see cref="BinaryExpression{I}"/> derived from two filter expressions joined by the "Or"
        /// <see cref="Operation"/>.
        /// </summary>
        /// <param name="left">Left filter expression to join.</param>
        /// <param name="right">Right filter to join.</param>
        /// <returns>A <see cref="BinaryExpression{I}"/> of the two expressions joined with "Or".</returns>
        public static BinaryExpression<I> Or(FilterExpression<I> left, FilterExpression<I> right)
        {
            // The expression nodes are linked, not copied. The new node shares left and right with
            // the caller, so later Replace calls on either of them are visible through it.
            return new BinaryExpression<I>(Operation.Or, left, right);
        }

        /// <summary>
        /// Create a <see cref="BinaryExpression{I}"/> derived from a filter expression and a filter joined by the "And"
        /// <see cref="Operation"/>.
        /// </summary>
        /// <param name="left">Left filter expression to join.</param>
        /// <param name="right">Right filter to join.</param>
        /// <returns>A <see cref="BinaryExpression{I}"/> of the expression and the filter joined with "And".</returns>
        public static BinaryExpression<I> And(FilterExpression<I> left, I right)
        {
            return And(left, new SingleExpression<I>(right));
        }

        /// <summary>
        /// Create a <see cref="BinaryExpression{I}"/> derived from a filter and a filter expression joined by the "And"
        /// <see cref="Operation"/>.
        /// </summary>
        /// <param name="left">Left filter to join.</param>
        /// <param name="right">Right filter expression to join.</param>
        /// <returns>A <see cref="BinaryExpression{I}"/> of the filter and the expression joined with "And"</returns>
        public static BinaryExpression<I> And(I left, FilterExpression<I> right)
        {
            return And(new SingleExpression<I>(left), right);
        }

        /// <summary>
        /// Create a <see cref="BinaryExpression{I}"/> derived from two filters joined by the "And" <see cref="Operation"/>.
        /// </summary>
        /// <param name="left">Left filter to join.</param>
        /// <param name="right">Right filter to join.</param>
        /// <returns>A <see cref="BinaryExpression{I}"/> of the two filters joined with "And".</returns>
        public static BinaryExpression<I> And(I left, I right)
        {
            return And(new SingleExpression<I>(left), new SingleExpression<I>(right));
        }

        /// <summary>
        /// Create a <see cref="BinaryExpression{I}"/> derived from two filter expressions joined by the "And"
        /// <see cref="Operation"/>.
        /// </summary>
        /// <param name="left">Left filter expression to join.</param>
        /// <param name="right">Right filter to join.</param>
        /// <returns>A <see cref="BinaryExpression{I}"/> of the two expressions joined with "And".</returns>
        public static BinaryExpression<I> And(FilterExpression<I> left, FilterExpression<I> right)
        {
            // Null children are not checked here. A null left or right only fails later, in
            // Accept, Clone or ContainsOnly.
            return new BinaryExpression<I>(Operation.And, left, right);
        }

        /// <summary>
        /// Creates a new filter expression with the "Not" <see cref="Operation"/>.
        /// </summary>
        /// <param name="child">The filter expression to negate.</param>
        /// <returns>A <see cref="UnaryExpression{I}"/> of the child expression negated by the "Not" operator.</returns>
        public static UnaryExpression<I> Not(FilterExpression<I> child)
        {
            // The child is shared rather than copied, so call Clone first when the original must
            // stay independent.
            return new UnaryExpression<I>(Operation.Not, child);
        }
    }

    /// <summary>
    /// Represents an atomic filter expression that contains a single filter.
    /// </summary>
    /// <typeparam name="I">The type of the filter.</typeparam>
    public class SingleExpression<I> : FilterExpression<I> where I : IFilter
    {
        /// <summary>
        /// The filter that this expression represents.
        /// </summary>
        public I FilterObject
        {
            get;
        }

        /// <summary>
        /// Creates a new expression containing <paramref name="filter"/>
        /// </summary>
        /// <param name="filter">The filter to place in this expression</param>
        public SingleExpression(I filter)
        {
            // This throws ArgumentNullException through the shared FilterExpression log. A
            // SingleExpression never holds a null filter.
            Check.NotNull.Require(log, filter, "filter");
            FilterObject = filter;
            OpType = Operation.Filter;
        }

        /// <summary>
        /// Accept an <see cref="IExpressionVisitior{I}"/> use the optional parameter of said visitor allows for the visitor
        /// ton return a new filter expression.
        /// </summary>
        /// <param name="visitor">The <see cref="IExpressionVisitior{I}"/> that will perform actions on this filter.</param>
        public override void Accept(IExpressionVisitior<I> visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Perform a deep clone of this filter.
        /// </summary>
        /// <returns>A copy of a filter expression.</returns>
        public override FilterExpression<I> Clone()
        {
            return new SingleExpression<I>((I)FilterObject.Clone());
        }

        /// <summary>
        /// Format this filter expression as a string.
        /// </summary>
        /// <returns>String representation of this filter expression.</returns>
        public override string ToString()
        {
            // The output is the filter's ToString, or an empty string if that returns null.
            return String.Format("{0}", FilterObject);
        }
    }

    /// <summary>
    /// Represents a filter expression that will evaluate as <see langword="false"/> for all values.
    /// </summary>
    /// <typeparam name="I">The type of filter.</typeparam>
    public class FalseConstant<I> : FilterExpression<I> where I : IFilter
    {
        /// <summary>
        /// Creates a new <see cref="FalseConstant{I}"/>that will always evaluate as <see langword="false"/>.
        /// </summary>
        public FalseConstant()
        {
            this.OpType = Operation.False;
        }

        /// <summary>
        /// Accept an <see cref="IExpressionVisitior{I}"/> use the optional parameter of said visitor allows for the visitor
        /// ton return a new filter expression.
        /// </summary>
        /// <param name="visitor">The <see cref="IExpressionVisitior{I}"/> that will perform actions on this filter.</param>
        public override void Accept (IExpressionVisitior<I> visitor) 
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Perform a deep clone of this filter.
        /// </summary>
        /// <returns>A copy of a filter expression.</returns>
        public override FilterExpression<I> Clone()
        {
            // Constants carry no state, so the clone is simply a fresh instance.
            return new FalseConstant<I>();
        }

        /// <summary>
        /// Format this filter expression as a string.
        /// </summary>
        /// <returns>String representation of this filter expression.</returns>
        public override string ToString()
        {
            return "False";
        }
    }

    /// <summary>
    /// Represents a filter expression that will evaluate as <see langword="true"/> for all values.
    /// </summary>
    /// <typeparam name="I">The type of filter.</typeparam>
    public class TrueConstant<I> : FilterExpression<I> where I : IFilter
    {
        /// <summary>
        /// Creates a new <see cref="TrueConstant{I}"/> that will always evaluate as <see langword="true"/>.
        /// </summary>
        public TrueConstant()
        {
            this.OpType = Operation.True;
        }

        /// <summary>
        /// Accept an <see cref="IExpressionVisitior{I}"/> use the optional parameter of said visitor allows for the visitor
        /// ton return a new filter expression.
        /// </summary>
        /// <param name="visitor">The <see cref="IExpressionVisitior{I}"/> that will perform actions on this filter.</param>
        public override void Accept(IExpressionVisitior<I> visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Perform a deep clone of this filter.
        /// </summary>
        /// <returns>A copy of a filter expression.</returns>
        public override FilterExpression<I> Clone()
        {
            return new TrueConstant<I>();
        }

        /// <summary>
        /// Format this filter expression as a string.
        /// </summary>
        /// <returns>String representation of this filter expression.</returns>
        public override string ToString()
        {
            return "True";
        }
    }

    /// <summary>
    /// Represents a filter expression that is a Boolean operation of two other filter expressions.
    /// </summary>
    /// <typeparam name="I">The type of filter.</typeparam>
    public class BinaryExpression<I> : FilterExpression<I> where I : IFilter
    {
        /// <summary>
        /// The filter expression to the left of the binary Boolean operator.
        /// </summary>
        public FilterExpression<I> Left
        {
            get; 
            private set;
        }

        /// <summary>
        /// The filter expression to the right of the binary Boolean operator.
        /// </summary>
        public FilterExpression<I> Right
        {
            get;
            private set;
        }

        /// <summary>
        /// The constructor is internal, so outside the assembly binary nodes come only from the And
        /// and Or factories. The children are stored as given, including null.
        /// </summary>
        internal BinaryExpression(Operation opType, FilterExpression<I> left, FilterExpression<I> right)
        {
            this.Left = left;
            this.OpType = opType;
            this.Right = right;
        }

        /// <summary>
        /// Replace the left child of this BinaryExpression with <paramref name="newLeft"/>.
        /// </summary>
        /// <param name="newLeft">The new left child.</param>
        public void ReplaceLeft(FilterExpression<I> newLeft)
        {
            // The tree is changed in place. Every expression that shares this node sees the new
            // child.
            this.Left = newLeft;
        }

        /// <summary>
        /// Replace the right child of this BinaryExpression with <paramref name="newRight"/>.
        /// </summary>
        /// <param name="newRight">The new right child.</param>
        public void ReplaceRight(FilterExpression<I> newRight)
        {
            this.Right = newRight;
        }

        /// <summary>
        /// Accept an <see cref="IExpressionVisitior{I}"/> use the optional parameter of said visitor allows for the visitor
        /// ton return a new filter expression.
        /// </summary>
        /// <param name="visitor">The <see cref="IExpressionVisitior{I}"/> that will perform actions on this filter.</param>
        public override void Accept(IExpressionVisitior<I> visitor)
        {
            // Visitors get the nodes in pre-order, with EndVisit after both children. Visit on
            // this node runs before either child is visited, so a visitor that replaces children
            // during Visit will walk the new ones.
            visitor.Visit(this);
            Left.Accept(visitor);
            Right.Accept(visitor);
            visitor.EndVisit(this);
        }

        /// <summary>
        /// Perform a deep clone of this filter.
        /// </summary>
        /// <returns>A copy of a filter expression.</returns>
        public override FilterExpression<I> Clone()
        {
            // Both children are cloned recursively, so the copy shares no nodes with the original.
            return new BinaryExpression<I>(OpType, Left.Clone(), Right.Clone());
        }

        /// <summary>
        /// Format this filter expression as a string.
        /// </summary>
        /// <returns>String representation of this filter expression.</returns>
        public override string ToString()
        {
            // For example, And over filters a and b gives "And[a, b]". Nesting repeats this
            // pattern.
            return string.Format("{0}[{1}, {2}]", this.OpType, Left, Right);
        }
    }

    /// <summary>
    /// Represents a filter expression that is a unary Boolean operation on another filter expression.
    /// </summary>
    /// <typeparam name="I">The type of filter.</typeparam>
    public class UnaryExpression<I> : FilterExpression<I> where I : IFilter
    {
        /// <summary>
        /// Creates a new expression applying <paramref name="operation"/> to <paramref name="child"/>.
        /// </summary>
        /// <param name="operation">The operation to apply to <paramref name="child"/>.</param>
        /// <param name="child">The filter expression to apply <paramref name="operation"/> to.</param>
        public UnaryExpression(Operation operation, FilterExpression<I> child)
        {
            // The child is not checked for null, so a null child fails in Accept, Clone or the
            // tree searches.
            Child = child;
            OpType = operation;
        }

        /// <summary>
        /// Accept an <see cref="IExpressionVisitior{I}"/> use the optional parameter of said visitor allows for the visitor
        /// ton return a new filter expression.
        /// </summary>
        /// <param name="visitor">The <see cref="IExpressionVisitior{I}"/> that will perform actions on this filter.</param>
        public override void Accept(IExpressionVisitior<I> visitor)
        {
            // The order matches BinaryExpression: Visit, then the child, then EndVisit.
            visitor.Visit(this);
            this.Child.Accept(visitor);
            visitor.EndVisit(this);
        }

        /// <summary>
        /// The child of this expression which will have the unary operation applied to it.
        /// </summary>
        public FilterExpression<I> Child
        {
            get;

            // This setter is internal, while Replace is public. Both overwrite the child in place.
            internal set;
        }

        /// <summary>
        /// Perform a deep clone of this filter.
        /// </summary>
        /// <returns>A copy of a filter expression.</returns>
        public override FilterExpression<I> Clone()
        {
            return new UnaryExpression<I>(OpType, Child.Clone());
        }

        /// <summary>
        /// Replace the child of this Unary expression with <paramref name="expression"/>.
        /// </summary>
        /// <param name="expression">The new child.</param>
        public void Replace(FilterExpression<I> expression)
        {
            Child = expression;
        }

        /// <summary>
        /// Format this filter expression as a string.
        /// </summary>
        /// <returns>String representation of this filter expression.</returns>
        public override string ToString()
        {
            return string.Format("{0}[{1}]", this.OpType, Child);
        }
    }
}
