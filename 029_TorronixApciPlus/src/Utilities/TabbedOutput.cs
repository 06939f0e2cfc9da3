/*
 * Builds a plain-text table. Plain, delimiter and tabbed rows are collected, and enumeration
 * formats each row against one shared column layout. Each added tabbed row widens every column to
 * its longest value so far, so widths are final only at enumeration, and delimiter rows span the
 * full table width. The first column is left-aligned and the rest right-aligned, with ColumnSpace
 * spaces between columns (3 by default).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Utilities
{
    internal class TabbedRowFormat
    {
        public TabbedRowFormat(ColumnFormat[] columnFormat, int columnSpace)
        {
            Columns = columnFormat;
            SpaceBetweenColumns = columnSpace;
        }

        /// <summary>
        /// Column widths plus the gaps between them. Widths 5, 8 and 4 with spacing 3 give 17 + 6 =
        /// 23.
        /// </summary>
        public int TotalWidth { get { return Columns.Sum(c => c.Width) + ((Columns.Length - 1) * SpaceBetweenColumns); } }

        public ColumnFormat[] Columns { get; private set; }
        public int SpaceBetweenColumns { get; private set; }

    }

    internal class PlainRow : IRow
    {
        private readonly string value;

        public PlainRow(string value)
        {
            this.value = value;
        }

        public string Format(object format)
        {
            return value;
        }
    }

    internal class DelimiterRow : IRow
    {
        private readonly char character;

        public DelimiterRow(char character)
        {
            this.character = character;
        }

        public string Format(object format)
        {
            return Format(format as TabbedRowFormat);
        }
        public string Format(TabbedRowFormat format)
        {
            if (format == null)
                throw new ArgumentNullException("format");

            var result = new System.Text.StringBuilder();
            result.Append(character, format.TotalWidth);
            return result.ToString();
        }
    }

    internal class TabbedRow : IRow
    {
        public TabbedRow(params string[] values)
        {
            Values = values;
        }

        public int NumberOfColumns
        {
            get { return Values.Length; }
        }

        public string[] Values { get; private set; }

        public string Format(object format)
        {
            return Format(format as TabbedRowFormat);
        }

        public string Format(TabbedRowFormat format)
        {
            if (format == null)
                throw new ArgumentNullException("format");

            var result = new System.Text.StringBuilder();

            for (int i = 0; i < Values.Length; i++)
            {
                if (i > 0)
                    result.Append(' ', format.SpaceBetweenColumns);

                // Padding up to the column width. A row with more values than columns makes
                // format.Columns[i] throw, and a row with fewer simply ends early.
                int spaceRequired = format.Columns[i].Width - Values[i].Length;

                if (format.Columns[i].TextAlign == TextAlign.Right)
                    result.Append(' ', spaceRequired);

                result.Append(Values[i]);

                if (format.Columns[i].TextAlign == TextAlign.Left)
                    result.Append(' ', spaceRequired);
            }

            return result.ToString();
        }
    }

    internal class TabbedOutput : IEnumerable<string>
    {
        readonly TabbedRow columnHeadings;
        readonly List<IRow> rows = new List<IRow>();
        /// <summary>
        /// Widths start at zero and only grow as rows are added.
        /// </summary>
        ColumnFormat[] columnFormats;

        public TabbedOutput(params string[] columnHeadings)
        {
            ColumnSpace = 3;

            this.columnHeadings = new TabbedRow(columnHeadings);
            this.columnFormats = new ColumnFormat[columnHeadings.Length];

            // The first column is left-aligned and all others right-aligned.
            for (int i = 0; i < columnHeadings.Length; i++)
                columnFormats[i].TextAlign = i == 0 ? TextAlign.Left : TextAlign.Right;
        }

        void UpdateColumnWidths(string[] values)
        {
            // Values beyond the heading count do not affect widths.
            for (int i = 0; i < Math.Min(columnHeadings.NumberOfColumns, values.Length); i++)
                if (values[i].Length > columnFormats[i].Width)
                    columnFormats[i].Width = values[i].Length;
        }

        public int ColumnSpace { get; set; }

        public void AddDelimiterRow(char character)
        {
            rows.Add(new DelimiterRow(character));
        }

        public void AddPlainRow(string value)
        {
            rows.Add(new PlainRow(value));
        }

        public void AddTabbedRow(params string[] values)
        {
            rows.Add(new TabbedRow(values));
            UpdateColumnWidths(values);
        }

        /// <summary>
        /// Headings become an ordinary tabbed row at the point where this is called. Heading text
        /// widens the columns only if this method is called.
        /// </summary>
        public void AddColumnHeadings()
        {
            AddTabbedRow(columnHeadings.Values);
        }

        /// <summary>
        /// Formats every row into a list using the widths at this moment. Rows added later appear
        /// only in a new enumeration.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            var format = new TabbedRowFormat(columnFormats, ColumnSpace);
            var formattedRows = new List<string>();

            foreach (var row in rows)
                formattedRows.Add(row.Format(format));

            return formattedRows.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
