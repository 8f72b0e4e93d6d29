/*
 * Abstract builder: subclasses collect a header and rows, and GetReport returns the finished text.
 */
using System.Collections.Generic;


namespace IUTLib
{
    public abstract class ReportBuilder
    {
        public abstract void BuildHeader(IEnumerable<string> columns);
        public abstract void BuildRow(IEnumerable<string> cells);
        public abstract string GetReport();
    }
}
