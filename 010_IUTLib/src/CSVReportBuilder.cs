using System.Collections.Generic;
      
namespace IUTLib
{
    /// <summary>
    /// Represents a report builder that stores the report in CSV format.
    /// </summary>
    public sealed class CSVReportBuilder : ReportBuilder
    {
        /// <summary>
        /// Writes into a CsvFile owned by the caller; GetReport closes it.
        /// </summary>
        private CsvFile _file = null;

        /// <summary>
        /// Initializes a new instance of <see cref="CSVReportBuilder">CSVReportBuilder</see> class based on the specified file.
        /// </summary>
        /// <param name="file">The <see cref="CsvFile">CsvFile</see> for storing the report.</param>
        public CSVReportBuilder(CsvFile file)
        {
            _file = file;
        }
        
        /// <summary>
        /// Builds the header of the report in CSV file.
        /// </summary>
        /// <param name="columns">The columns names.</param>
        public override void BuildHeader(IEnumerable<string> columns)
        {
            // Each column becomes one cell, and the header ends with a line break like any row.
            foreach (string column in columns)
            {
                _file.AppendValue(column);
            }

            _file.InsertNewLine();
        }

        /// <summary>
        /// Builds a row of the report in CSV file.
        /// </summary>
        /// <param name="cells">The cell values</param>
        public override void BuildRow(IEnumerable<string> cells)
        {
            foreach (string cell in cells)
            {
                _file.AppendValue(cell);
            }

            _file.InsertNewLine();
        }

        /// <summary>
        /// Gets the report file.
        /// </summary>
        /// <returns>The report file.</returns>
        public override string GetReport()
        {
            _file.CloseWriter();
            return _file.FileName;
        }
    }
}
