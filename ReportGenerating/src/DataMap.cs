/*
 * Turns one data record into a grid of text pieces, indexed by template column index and then by
 * sub-row, so that one record can span several sheet rows. Fill builds the array that RowsCount,
 * GetValue and GetLastNotEmptyCellRowIndex read, so it must be called first. A DateTime column is
 * formatted as dd.MM.yyyy and DBNull becomes an empty string. With splitting on, each value is cut
 * at the splitter marker and each part is word-wrapped to the maximum length; each resulting piece
 * is one sub-row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;

namespace ReportGenerating
{
    /// <summary>
    /// Таблица значений для записи текущей строки в отчет.
    /// </summary>
    public class DataMap
    {
        bool splitLongTextCells;
        int maxSplitLength;
        string newCellSplitter;
        /// <summary>
        /// Indexed by the template cell's column index, with one piece array per column; slots for
        /// columns not passed to Fill stay null.
        /// </summary>
        string[][] values;

        public DataMap(bool splitLongTextCells, int maxSplitLength, string newCellSplitter)
        {
            this.splitLongTextCells = splitLongTextCells;
            this.maxSplitLength = maxSplitLength;
            this.newCellSplitter = newCellSplitter;
        }

        public void Fill(DataRowView dataRow, ICollection<Column> columns)
        {
            var maxCellIndex = -1;
            foreach (var column in columns)
            {
                if (column.Cell.ColumnIndex > maxCellIndex)
                    maxCellIndex = column.Cell.ColumnIndex;
            }

            // The array is sized by the largest column index, not by the number of columns, so a
            // lone column at index 5 gives six slots with five of them null. An empty column
            // collection gives a zero-length array.
            values = new string[maxCellIndex + 1][];
            foreach (var column in columns)
            {
                var value = dataRow[column.DataColumnName];
                string stringValue = string.Empty;
                if (value != System.DBNull.Value)
                {
                    if (dataRow.Row.Table.Columns[column.DataColumnName].DataType == typeof(DateTime))
                        stringValue = ((DateTime)value).ToString("dd.MM.yyyy");
                    else
                        stringValue = value.ToString();
                }

                values[column.Cell.ColumnIndex] = GetSplittedValues(stringValue);
            }
        }

        private string[] GetSplittedValues(string stringValue)
        {
            if (splitLongTextCells)
            {
                var newSplittedValues = new List<string>();
                // Empty parts are dropped, so an empty value gives zero pieces, and that column
                // then adds no sub-rows.
                var splittedValues = stringValue.Split(new string[] { newCellSplitter }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in splittedValues)
                {
                    newSplittedValues.AddRange(GetSplittedWords(item));
                }

                return newSplittedValues.ToArray();
            }
            else
                return new string[] { stringValue };
        }

        private string[] GetSplittedWords(string item)
        {
            var result = new List<string>();
            var splittedByWords = item.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            var sb = new StringBuilder();
            foreach (var word in splittedByWords)
            {
                // The wrap is greedy. A word starts a new piece only if the current piece is not
                // empty and the piece plus the word plus a space would exceed the limit, so a word
                // longer than the limit stays whole. Each piece keeps a trailing space. With a
                // limit of 10, "aaaa bbbb cc" gives "aaaa bbbb " (5+4+1=10, not over) and then "cc
                // ".
                if (sb.Length > 0 && sb.Length + word.Length + 1 > maxSplitLength)
                {
                    result.Add(sb.ToString());
                    sb = new StringBuilder(word + " ");
                }
                else
                    sb.Append(word + " ");
            }

            // The last piece is always added, so a part that holds only spaces yields a single
            // empty string.
            result.Add(sb.ToString());

            return result.ToArray();
        }

        public int RowsCount
        {
            get
            {
                var rowsCount = -1;
                foreach (var valuesInColumn in values)
                {
                    if (valuesInColumn == null)
                        continue;

                    if (rowsCount < valuesInColumn.Length)
                        rowsCount = valuesInColumn.Length;
                }

                // The column with the most pieces decides the count. If no column has any pieces
                // the result is 0, and the caller writes no rows for that record.
                return rowsCount > 0 ? rowsCount : 0;
            }
        }

        public string GetValue(int rowIndex, int colIndex)
        {
            if (colIndex >= values.Length)
                return string.Empty;
            else if (values[colIndex] == null || rowIndex >= values[colIndex].Length)
                return string.Empty;

            // A column outside the array, a null slot or a row past the column's end all read as
            // an empty string.
            return values[colIndex][rowIndex];
        }

        public int GetLastNotEmptyCellRowIndex(int colIndex)
        {
            // Returns 0 both for a column with no pieces and for one whose only non-empty piece is
            // the first. The caller adds this value as the offset where a merge starts.
            var lastIndex = 0;
            if (colIndex >= values.Length || values[colIndex] == null)
                return lastIndex;

            for (int i = 0; i < values[colIndex].Length; i++)
            {
                if (!string.IsNullOrEmpty(values[colIndex][i]))
                    lastIndex = i;
            }

            return lastIndex;
        }
    }
}
