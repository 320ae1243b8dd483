// Stand-in for the spreadsheet application: its workbook collection and workbooks, in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public class Workbooks : IEnumerable
    {
        private readonly Application application;
        private readonly List<Workbook> books = new List<Workbook>();
        private int created;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>1-based, like the application.</summary>
        public Workbook this[int index] => books[index - 1];

        public Workbook this[string name] => books.First(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase));

        public int Count => books.Count;

        public Workbook Add()
        {
            return Register(new Workbook(application, "Book" + ++created, "Sheet1"));
        }

        /// <summary>
        /// Reads a CSV file, one line a row and comma separated, into a new workbook named after the file.
        /// </summary>
        public Workbook Open(string path)
        {
            var book = new Workbook(application, Path.GetFileName(path), Path.GetFileNameWithoutExtension(path));
            var sheet = book.Worksheets[1];
            var lines = File.ReadAllLines(path);
            for (int row = 0; row < lines.Length; row++)
            {
                var fields = lines[row].Split(',');
                for (int column = 0; column < fields.Length; column++)
                {
                    // a field is taken as if typed into the cell
                    sheet.Cells[row + 1, column + 1].Formula = fields[column];
                }
            }
            return Register(book);
        }

        internal List<Workbook> ToList() => books.ToList();

        internal void Remove(Workbook book)
        {
            if (books.Remove(book) && application.ActiveWorkbook == book)
            {
                application.ActiveWorkbook = books.LastOrDefault();
            }
        }

        private Workbook Register(Workbook book)
        {
            books.Add(book);
            application.ActiveWorkbook = book;
            return book;
        }

        public IEnumerator GetEnumerator() => books.ToList().GetEnumerator();
    }

    public class Workbook
    {
        private readonly Application application;

        internal Workbook(Application application, string name, string sheetName)
        {
            this.application = application;
            Name = name;
            Worksheets = new Worksheets(this, sheetName);
            ActiveSheet = Worksheets[1];
        }

        public string Name { get; }

        public Worksheets Worksheets { get; }

        internal Worksheet ActiveSheet { get; set; }

        internal void Activate(Worksheet sheet)
        {
            ActiveSheet = sheet;
            application.ActiveWorkbook = this;
        }

        /// <summary>
        /// Leaves the workbook collection; a closed book is not closed again.
        /// </summary>
        public void Close(bool SaveChanges = false)
        {
            application.Workbooks.Remove(this);
        }
    }
}
