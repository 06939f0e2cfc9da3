using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;


namespace Torronix.ApciPlus.Architecture.Conditions
{
    /// <summary>
    /// Context in which expressions are evaluated.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "This is taken from code probably written by Sam Example")]
    internal class Context : ICloneable, IDisposable, IEvaluationContext
    {
        /// <summary>
        /// Keyed by variable name. Set to null by Dispose, so any use after disposal throws
        /// NullReferenceException.
        /// </summary>
        private Dictionary<string, ContextVariable> variables;

        #region Constructors

        /// <summary>
        /// Creates a new instance of the Context class.
        /// </summary>
        public Context()
        {
            this.variables = new Dictionary<string, ContextVariable>();
        }

        /// <summary>
        /// Creates a new instance of the Context class.
        /// </summary>
        /// <param name="variables">Variables defining the initial context.</param>
        public Context(IEnumerable<ContextVariable> variables)
        {
            this.variables = new Dictionary<string, ContextVariable>();

            // Dictionary.Add throws ArgumentException on a repeated name, so the initial list must
            // not hold two variables with the same name.
            foreach (ContextVariable variable in variables)
            {
                this.variables.Add(variable.Name, variable);
            }
        }

        #endregion Constructors

        #region Properties

        public Context ParentContext { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Defaults to persisting, so the variable is also stored in every ancestor context.
        /// </summary>
        public void Add(IContextVariable var)
        {
            Add(var, true);
        }

        /// <summary>
        /// Adds a variable to the context.
        /// </summary>
        /// <param name="var">The variable to add.</param>
        public void Add(IContextVariable var, bool persistInParent)
        {
            // Only ContextVariable instances can be stored. Any other IContextVariable is ignored
            // without error.
            ContextVariable? v = var as ContextVariable;
            if (v == null)
            {
                return;
            }

            // A name that already exists is replaced, not rejected. This differs from the
            // constructor, which throws on duplicates.
            if (variables.ContainsKey(v.Name))
            {
                variables[v.Name] = v;
            }
            else
            {
                variables.Add(var.Name, v);
            }

            // The parent gets the same instance with persistInParent still true, so the variable
            // travels up the whole parent chain.
            if (persistInParent && (this.ParentContext != null))
            {
                this.ParentContext.Add(var, persistInParent);
            }
        }

        /// <summary>
        /// Deletes a variable from the context.
        /// </summary>
        /// <param name="var">The variable to delete.</param>
        public void Delete(ContextVariable var)
        {
            Delete(var.Name);
        }

        /// <summary>
        /// Deletes a variable from the context.
        /// </summary>
        /// <param name="variable">The variable to delete.</param>
        public void Delete(string variable)
        {
            // Removes the name from this context only. Parents keep their copy, and an unknown
            // name is ignored.
            variables.Remove(variable);
        }

        /// <summary>
        /// Deletes all variables from the context.
        /// </summary>
        public void Clear()
        {
            variables.Clear();
        }

        /// <summary>
        /// Gets the value of a variable in the context.
        /// </summary>
        /// <param name="variable">The variable to get the value for.</param>
        /// <returns>The value of a variable in the context, or null
        /// if the variable is not found.</returns>
        private object this[string variable]
        {
            // Lookup uses this context's own dictionary only; ParentContext is not consulted, and
            // an unknown root name gives null. The text is split at the first dot, so "a.b.c"
            // gives root "a" and path "b.c". The remaining dots are handled by
            // BoundContextVariable.
            get
            {
                // Handle variables with dot notation.
                string name = variable;
                string? rest = null;
                if (variable.IndexOf('.') != -1)
                {
                    name = variable.Substring(0, variable.IndexOf('.'));
                    rest = variable.Substring(variable.IndexOf('.') + 1);
                }

                // Get the variable.
                ContextVariable v;
                if (variables.TryGetValue(name, out v))
                {
                    object value = v.Value;
                    if (rest != null)
                    {
                        // The path is read from the root's current value through reflection, with
                        // the value's runtime type as the variable type.
                        BoundContextVariable bc = new BoundContextVariable("", value.GetType(), rest, value);
                        return bc.Value;
                    }
                    else
                    {
                        return value;
                    }
                }

                return null;
            }
        }

        public object GetValue(string variable)
        {
            return this[variable];
        }

        /// <summary>
        /// Sets the value for a variable in the context.
        /// </summary>
        /// <param name="variable">The variable to set a new value for.</param>
        /// <param name="value">The new value for the variable.</param>
        /// <returns>True if the variable was found in the context and the value
        /// was changed, false otherwise.</returns>
        public bool SetValue(string variable, object value)
        {
            // Handle variables with dot notation.
            string name = variable;
            string? rest = null;
            // Split at the first dot, the same way as the read path.
            if (variable.IndexOf('.') != -1)
            {
                name = variable.Substring(0, variable.IndexOf('.'));
                rest = variable.Substring(variable.IndexOf('.') + 1);
            }

            // Set the variable.
            if (variables.ContainsKey(name))
            {
                if (rest != null)
                {
                    object v = variables[name].Value;
                    // The write goes into the object held by the root variable, not into the
                    // dictionary entry.
                    BoundContextVariable bc = new BoundContextVariable("", v.GetType(), rest, v);
                    bc.Value = value;
                }
                else
                {
                    variables[name].Value = value;
                }
                return true;
            }

            return false;
        }

        #endregion Methods

        #region Implementation of ICloneable

        /// <summary>
        /// Creates a copy of the context.
        /// </summary>
        /// <returns>A copy of the context.</returns>
        public object Clone()
        {
            // The clone gets its own dictionary but shares the ContextVariable instances and the
            // parent. Add and Delete on one context do not affect the other, but SetValue on a
            // shared variable changes both.
            return new Context(this.variables.Values)
			{
				ParentContext = this.ParentContext
			};
        }

        #endregion Implementation of ICloneable

        #region Implementation of IDisposable

        /// <summary>
        /// Releases the resources used by the object.
        /// </summary>
        public void Dispose()
        {
            // Clearing also empties a clone's view only if it shares this dictionary, which clones
            // do not. Only this instance is affected.
            this.variables.Clear();
            this.variables = null!;
        }

        #endregion Implementation of IDisposable
    }

    /// <summary>
    /// Variable in a context.
    /// </summary>
    internal abstract class ContextVariable : IContextVariable
    {
        /// <summary>
        /// The name of the variable.
        /// </summary>
        protected string name;

        /// <summary>
        /// The type of the variable value.
        /// </summary>
        protected Type type;

        /// <summary>
        /// Creates a new instance of the ContextVariable class.
        /// </summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="type">The type of the variable value.</param>
        protected ContextVariable(string name, Type type)
        {
            // Type is fixed here and is never updated when Value is later set.
            this.name = name;
            this.type = type;
        }

        #region Implementation of IContextVariable

        /// <summary>
        /// Gets the name of the variable.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        public Type Type
        {
            get { return type; }
        }

        /// <summary>
        /// Gets ir sets the value of the variable.
        /// </summary>
        public abstract object Value { get; set; }

        #endregion Implementation of IContextVariable
    }

    /// <summary>
    /// Constant variable in a context.
    /// </summary>
    internal sealed class ConstantContextVariable : ContextVariable
    {
        /// <summary>
        /// The value of the variable.
        /// </summary>
        private object value;

        /// <summary>
        /// Creates a new instance of the ConstantContextVariable class.
        /// </summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="value">The value of the variable.</param>
        public ConstantContextVariable(string name, object value)
            : base(name, value.GetType())
        {
            // The base call reads value.GetType(), so a null value throws at construction, and
            // Type keeps the type of the first value.
            this.value = value;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the value of the variable.
        /// </summary>
        public override object Value
        {
            get
            {
                // Enum values are returned as Int64, for example an enum member with underlying
                // value 3 reads as 3L. This matches BoundContextVariable and PrimitiveExpression,
                // so enums compare with integer literals.
                if (value != null && value.GetType().IsEnum)
                {
                    return Convert.ToInt64(value);
                }

                return value;
            }
            set
            {
                this.value = value;
            }
        }

        #endregion Properties
    }

    /// <summary>
    /// Variable bound to a property or field path of an object.
    /// </summary>
    internal sealed class BoundContextVariable : ContextVariable
    {
        /// <summary>
        /// After BuildPropertyHierarchy this holds only the first path segment, without any index.
        /// </summary>
        private string property;

        /// <summary>
        /// Null when the segment has no usable "[n]" suffix.
        /// </summary>
        private int? index;

        /// <summary>
        /// The object the segment is read from. For a child it is set only for the length of one
        /// read or write.
        /// </summary>
        private object context;

        /// <summary>
        /// The remaining path after the first dot, or null for the last segment.
        /// </summary>
        private BoundContextVariable? child;

        /// <summary>
        /// Creates a new instance of the BoundContextVariable class.
        /// </summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="type">The type of the variable value.</param>
        /// <param name="property">The property name.</param>
        /// <param name="context">The context for the variable.</param>
        public BoundContextVariable(string name, Type type, string property, object context)
            : base(name, type)
        {
            this.property = property;
            this.context = context;

            BuildPropertyHierarchy();
        }

        /// <summary>
        /// Example: "Items[0x1A].Name" leaves property "Items" with index 26, plus a child bound to
        /// "Name". The child is built with no type and no context; both come from the parent at
        /// access time.
        /// </summary>
        private void BuildPropertyHierarchy()
        {
            int i = property.IndexOf('.');
            if (i != -1)
            {
                child = new BoundContextVariable(
                    "",
                    null!,
                    property.Substring(i + 1),
                    null);
                property = property.Substring(0, i);
            }
            else
            {
                child = null;
            }

            // Runs after the dot split, so a '[' in a later segment belongs to the child. Only the
            // first '[' and the first ']' are considered, so each segment takes one index at most.
            i = property.IndexOf('[');
            if (i != -1)
            {
                int length = property.IndexOf(']') - i;
                // Empty brackets, a missing ']' or an unparsable number leave the brackets in the
                // property name. Lookup of that name finds nothing and reads null.
                if (length > 1)
                {
                    bool success = false;
                    int number = 0;

                    // Check for hex values.
                    if (property.Substring(i + 1).StartsWith("0x"))
                    {
                        // For "Items[0x1A]", '[' is at 5 and ']' at 10, so length is 5 and the
                        // substring (8, 2) is "1A", which gives 26.
                        success = int.TryParse(
                            property.Substring(i + 3, length - 3), NumberStyles.HexNumber, null, out number);
                    }
                    else
                    {
                        success = int.TryParse(property.Substring(i + 1, length - 1), out number);
                    }
                    if (success)
                    {
                        this.index = number;
                        this.property = property.Substring(0, i);
                        return;
                    }
                }
            }
            else
            {
                this.index = null;
            }
        }

        /// <summary>
        /// Gets the property name.
        /// </summary>
        public string Property
        {
            get { return this.property; }
        }

        public override object Value
        {
            [UnconditionalSuppressMessage("NativeAOT", "IL3051", Justification = "Condition expressions reach properties and types by name through reflection")]
            get
            {
                // Reads the segment from the current context, then the child from that result. A
                // null at any step ends the chain with null.
                object? value = null;
                if (this.index != null)
                {
                    value = GetPropertyValue(this.context, this.property, new object[] { this.index.Value });
                }
                else
                {
                    value = GetPropertyValue(this.context, this.property, null);
                }

                if (value != null && this.child != null)
                {
                    // The child's context is borrowed for this read and reset afterwards, so one
                    // child instance serves every read.
                    this.child.context = value;
                    value = this.child.Value;
                    this.child.context = null;
                }

                // Nested enum results are already Int64 from the child's own getter. This converts
                // an enum only at the last segment.
                if (value != null && value.GetType().IsEnum)
                {
                    value = Convert.ToInt64(value);
                }

                return value;
            }
            [UnconditionalSuppressMessage("NativeAOT", "IL3051", Justification = "Condition expressions reach properties and types by name through reflection")]
            set
            {
                // Intermediate segments are read, not assigned. Only the last segment is written,
                // into the object returned by the read before it. The write reaches the parent
                // only when that object is a reference type.
                object? inst = null;
                if (this.child != null)
                {
                    if (this.index != null)
                    {
                        inst = GetPropertyValue(this.context, this.property, new object[] { this.index.Value });
                    }
                    else
                    {
                        inst = GetPropertyValue(this.context, this.property, null);
                    }

                    // A null intermediate value drops the write without an error.
                    if (inst != null)
                    {
                        this.child.context = inst;
                        this.child.Value = value;
                        this.child.context = null;
                    }
                }
                else
                {
                    if (this.index != null)
                    {
                        SetPropertyValue(this.context, this.property, new object[] { this.index.Value }, value);
                    }
                    else
                    {
                        SetPropertyValue(this.context, this.property, null, value);
                    }
                }
            }
        }

        [UnconditionalSuppressMessage("NativeAOT", "IL2075", Justification = "Condition expressions reach properties and types by name through reflection")]
        private static object? GetPropertyValue(object obj, string prop, object[]? index)
        {
            // A null object is the normal end of a broken chain and reads as null.
            if (obj == null || prop == null)
            {
                return null;
            }

            // Any reflection failure, such as a bad index, an out-of-range position or an
            // ambiguous indexer, reads as null. It cannot be told apart from a null value.
            try
            {
                // Properties are tried before fields. Non-public and static members are included.
                PropertyInfo property = obj.GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (property != null)
                {
                    // Indexer arguments are converted to the getter's parameter types. For
                    // example, index 3 becomes "3" for a string-keyed indexer.
                    if (index != null && !property.PropertyType.IsArray)
                    {
                        for (int i = 0; i < index.Length; i++)
                        {
                            index[i] = Convert.ChangeType(index[i], property.GetGetMethod().GetParameters()[i].ParameterType);
                        }
                    }
                    // For an array-typed property, the index selects an element of the returned
                    // array rather than being passed to the property.
                    if (property.PropertyType.IsArray && index != null)
                    {
                        return ((Array)property.GetValue(obj, null)).GetValue((int)index[0]);
                    }
                    else
                    {
                        return property.GetValue(obj, index);
                    }
                }

                // A non-array field ignores the index and returns the whole field value.
                FieldInfo field = obj.GetType().GetField(prop, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (field != null)
                {
                    if (field.FieldType.IsArray && index != null)
                    {
                        return ((Array)field.GetValue(obj)).GetValue((int)index[0]);
                    }
                    else
                    {
                        return field.GetValue(obj);
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        [UnconditionalSuppressMessage("NativeAOT", "IL2075", Justification = "Condition expressions reach properties and types by name through reflection")]
        private static void SetPropertyValue(object obj, string prop, object[]? index, object value)
        {
            if (obj == null || prop == null)
            {
                return;
            }

            // Failures are swallowed, so the write simply has no effect.
            try
            {
                PropertyInfo property = obj.GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (property != null)
                {
                    if (index != null && !property.PropertyType.IsArray)
                    {
                        for (int i = 0; i < index.Length; i++)
                        {
                            index[i] = Convert.ChangeType(index[i], property.GetGetMethod().GetParameters()[i].ParameterType);
                        }
                    }
                    // For an array property with an index, the value is converted to the element
                    // type, not to the array type.
                    Type targetType = (property.PropertyType.IsArray && index != null) ? property.PropertyType.GetElementType() : property.PropertyType;
                    // Enum targets go through Enum.ToObject because Convert.ChangeType cannot
                    // produce an enum. This allows the Int64 read for an enum to be written back;
                    // writing 2L stores the member whose value is 2.
                    object target = targetType.IsEnum ? Enum.ToObject(targetType, value) : Convert.ChangeType(value, targetType);
                    if (property.PropertyType.IsArray && index != null)
                    {
                        ((Array)property.GetValue(obj, null)).SetValue(target, (int)index[0]);
                    }
                    else
                    {
                        property.SetValue(obj, target, index);
                    }
                }
                else
                {
                    // Fields get the value without conversion. It must already have the field's
                    // type (or element type), or the write fails silently.
                    FieldInfo field = obj.GetType().GetField(prop, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                    if (field != null)
                    {
                        if (field.FieldType.IsArray && index != null)
                        {
                            ((Array)field.GetValue(obj)).SetValue(value, (int)index[0]);
                        }
                        else
                        {
                            field.SetValue(obj, value);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
