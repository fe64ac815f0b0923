namespace CyreRel.Models
{
    /// <summary>
    /// row name from table names.
    /// </summary>
    public struct DBTableModel
    {
        /// <summary>
        /// As a struct, a copy carries its own counts; updating a copy leaves the original
        /// unchanged.
        /// </summary>
        public string Name;
        /// <summary>
        /// Is done search in the table, if column added form the server.
        /// </summary>
        public bool IsSearchPreformed;
        /// <summary>
        /// number of columns in DB.
        /// </summary>
        public int NumberOfColumns;
        /// <summary>
        /// current number of columns in DB.
        /// </summary>
        public int NumberOfColumnsInDb;
        /// <summary>
        /// IsAllColumnsPresent compares only the two counts, never these names.
        /// </summary>
        public string[] ColumnNames;

        /// <summary>
        /// Are all columns sucsessfuly saved in DB.
        /// </summary>
        public bool IsAllColumnsPresent => NumberOfColumns == NumberOfColumnsInDb;
    }
}
