/*
 * Wraps a reflective filter over sessions: each AddFilter overload passes a property condition
 * straight to it, and Filter hands a SessionCollection to it and returns the collection it
 * produces.
 */
using sessioninterfaces.Sessions;


namespace sessioninterfaces.Session
{
    public class SessionFilter<T> where T : ISession
    {
        /// <summary>
        /// Created once in the constructor and shared by every AddFilter and Filter call made on
        /// this object.
        /// </summary>
        private Filter.ReflectiveFilter<T, SessionCollection<T>> filter;

        public SessionFilter()
        {
            this.filter = new Filter.ReflectiveFilter<T, SessionCollection<T>>();
        }

        public void AddFilter(string property, System.IComparable obj, Filter.FilterClause fc, Filter.FilterOperand fo)
        {
            this.filter.AddFilter(property, obj, fc, fo);
        }

        public void AddFilter(string property, System.IComparable obj, Filter.FilterClause fc)
        {
            this.filter.AddFilter(property, obj, fc);
        }

        public SessionCollection<T> Filter(SessionCollection<T> collection)
        {
            return this.filter.Filter(collection);
        }
    }
}
