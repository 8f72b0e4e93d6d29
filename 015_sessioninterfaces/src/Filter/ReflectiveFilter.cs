using System;
using System.Collections.Generic;
using System.Reflection;

namespace sessioninterfaces.Filter
{
    /// <summary>
    /// How a clause joins the clauses added before it.
    /// </summary>
    public enum FilterClause
    {
        AND
    }

    /// <summary>
    /// How a property value is compared with the clause value.
    /// </summary>
    public enum FilterOperand
    {
        EQUAL
    }

    /// <summary>
    /// Filters a collection by public property values read through reflection.
    /// </summary>
    public class ReflectiveFilter<T, TCollection> where TCollection : ICollection<T>, new()
    {
        private class Clause
        {
            public string Property;
            public IComparable Value;
            public FilterClause Join;
            public FilterOperand Operand;
        }

        private readonly List<Clause> clauses = new List<Clause>();

        public void AddFilter(string property, IComparable obj, FilterClause fc, FilterOperand fo)
        {
            clauses.Add(new Clause { Property = property, Value = obj, Join = fc, Operand = fo });
        }

        public void AddFilter(string property, IComparable obj, FilterClause fc)
        {
            AddFilter(property, obj, fc, FilterOperand.EQUAL);
        }

        /// <summary>
        /// Returns a new collection with the items that meet every clause, in their order.
        /// </summary>
        public TCollection Filter(TCollection collection)
        {
            TCollection result = new TCollection();
            foreach (T item in (IEnumerable<T>)collection)
            {
                if (Matches(item))
                    result.Add(item);
            }
            return result;
        }

        private bool Matches(T item)
        {
            foreach (Clause clause in clauses)
            {
                PropertyInfo pi = item.GetType().GetProperty(clause.Property, BindingFlags.Public | BindingFlags.Instance);
                if (pi == null)
                    throw new ArgumentException(string.Format("Property {0} not found in {1}", clause.Property, item.GetType()));
                object value = pi.GetValue(item, null);
                bool match = clause.Value == null ? value == null : value != null && clause.Value.CompareTo(value) == 0;
                if (!match)
                    return false;
            }
            return true;
        }
    }
}
