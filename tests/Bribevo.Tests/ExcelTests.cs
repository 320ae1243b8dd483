/*
 * Exercises the spreadsheet object model, in which an XApplication owns workbooks, workbooks own
 * worksheets, and worksheets hand out cell and range objects addressed by zero-based row and
 * column. Each fact builds its own application, mostly inside a using block, writes cells and then
 * asserts on values, addresses, iteration order, events and exceptions. PriceList seeds the small
 * name-and-price grid shared by the dynamic-row and model facts. The last fact checks COM object
 * creation and how disposal spreads from the application to its workbooks and sheets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Bribevo.Automation;
using Bribevo.Excel;
using Bribevo.Excel.Dynamic;
using Bribevo.Excel.Iteration;
using Bribevo.Iteration;
using Bribevo.Messages;
using Microsoft.CSharp.RuntimeBinder;
using Xunit;

namespace Bribevo.Tests
{
    public class ExcelTests
    {
        /// <summary>
        /// Fills the first sheet of a new workbook with two rows: names in column A and prices in
        /// column B. The caller owns the application and disposes it.
        /// </summary>
        static XWorksheet PriceList(XApplication app)
        {
            var sheet = app.Workbooks.CreateNew().Worksheets[0];
            sheet[0, 0].Value = "tea";
            sheet[0, 1].Value = 2.5;
            sheet[1, 0].Value = "cake";
            sheet[1, 1].Value = 4;
            return sheet;
        }

        [Fact]
        public void E1_ApplicationAndWorkbooks()
        {
            // A unique name under the temp folder keeps parallel runs apart. The name without its
            // extension is later expected as the opened sheet's name.
            var path = Path.Combine(Path.GetTempPath(), "bribevo-" + Guid.NewGuid().ToString("N") + ".csv");
            // The header line lands in row 0, so the first data row is read back at row 1, and the
            // numeric text 2.5 comes back as a double.
            File.WriteAllLines(path, new[] { "name,price", "tea,2.5", "cake,4" });
            try
            {
                // No using block here, because the fact disposes the application midway and then
                // checks its disposed state.
                var app = new XApplication();
                bool disposed = false;
                app.Disposed += (s, e) => disposed = true;
                app.Visible = true;
                Assert.True(app.Visible);
                app.CutCopyMode = false;
                Assert.False(app.CutCopyMode);

                var book = app.Workbooks.CreateNew();
                // After the file opens, its sheet is the active one, as the next asserts read the
                // CSV contents through app.ActiveSheet.
                var opened = app.Workbooks.Open(path);
                Assert.Equal(2, app.Workbooks.Count);
                Assert.Equal("tea", app.ActiveSheet[1, 0].Value);
                Assert.Equal(2.5, app.ActiveSheet[1, 1].Value);
                var name = Path.GetFileNameWithoutExtension(path);
                // Workbooks can be looked up by file name with its extension, while the sheet
                // inside takes the file name without it.
                Assert.Equal(name, app.Workbooks[Path.GetFileName(path)].Worksheets[0].Name);
                // Integer index 1 on Workbooks gives the workbook created first, which is also
                // first in enumeration order, while Worksheets is indexed from 0.
                Assert.Equal("Sheet1", app.Workbooks[1].Worksheets[0].Name);
                Assert.Equal(new[] { "Sheet1", name }, app.Workbooks.Select(b => b.Worksheets.Single().Name));
                // An XWorkbook constructed straight over the application sees the CSV sheet, which
                // is the active one at this point.
                Assert.Equal(name, new XWorkbook(app).Worksheets[0].Name);

                // Disposing one workbook drops it from the collection and leaves the created
                // workbook's sheet active. Any further use of the disposed workbook throws
                // ObjectDisposedException.
                opened.Dispose();
                Assert.Equal(1, app.Workbooks.Count);
                Assert.Equal("Sheet1", app.ActiveSheet.Name);
                Assert.Throws<ObjectDisposedException>(() => opened.Worksheets);
                // The exception message is the library's Error constant, not the path that was
                // passed in.
                Assert.Equal(Error.E_FILE_NOT_FOUND, Assert.Throws<FileNotFoundException>(() => app.Workbooks.Open(path + ".missing")).Message);
                Assert.Throws<ArgumentNullException>(() => app.Workbooks.Open(null));

                // Disposing the application raises Disposed and also ends the workbooks it
                // created, so book, which was never disposed on its own, now throws too.
                app.Dispose();
                Assert.True(disposed);
                Assert.Throws<ObjectDisposedException>(() => app.Workbooks);
                Assert.Throws<ObjectDisposedException>(() => app.Visible);
                Assert.Throws<ObjectDisposedException>(() => book.Worksheets);
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary CSV is removed.
                File.Delete(path);
            }
        }

        [Fact]
        public void E2_SheetsAndCells()
        {
            using (var app = new XApplication())
            {
                var book = app.Workbooks.CreateNew();
                var sheet = book.Worksheets[0];
                sheet.Name = "Data";
                Assert.Equal(new[] { "Data" }, book.Worksheets.Select(s => s.Name));
                // A cell can be reached by row and column number, by row plus column letter, or by
                // an A1 string through Cells. Numbers read back as doubles, so 1 becomes 1.0.
                sheet[0, 0].Value = 1;
                sheet[0, "B"].Value = 2;
                sheet.Cells["C1"].Formula = "=A1+B1";
                Assert.Equal(1.0, sheet.Cells[0, 0].Value);
                Assert.Equal("=A1+B1", sheet.Cells["C1"].Formula);
                // Formula on a plain value returns the value as text, here the 2 written through
                // column letter B.
                Assert.Equal("2", sheet[0, 1].Formula);

                var c1 = sheet.Cells["C1"];
                // Address is absolute by default. GetAddress(false, false) drops both dollar
                // signs, and FullAddress adds the workbook and sheet names in front.
                Assert.Equal("$C$1", c1.Address);
                Assert.Equal("C1", c1.GetAddress(false, false));
                Assert.Equal("[Book1]Data!$C$1", c1.FullAddress);
                // Row and Column are zero-based: C1 is row 0, column 2.
                Assert.Equal(0, c1.Row);
                Assert.Equal(2, c1.Column);

                // Corners at rows 0..1 and columns 0..2 give a block of 2 x 3 = 6 cells.
                var block = sheet.Range(sheet[0, 0], sheet[1, 2]);
                Assert.Equal("$A$1:$C$2", block.Address);
                Assert.Equal(6, block.Count);
                Assert.Equal(2, block.Rows.Count);
                Assert.Equal(3, block.Columns.Count);
                // Enumeration is row-major, left to right within each row, and the integer indexer
                // follows the same order: index 4 is row 1, column 1, which is B2.
                Assert.Equal(new[] { "$A$1", "$B$1", "$C$1", "$A$2", "$B$2", "$C$2" }, block.Select(r => r.Address));
                Assert.Equal(new[] { "$A$1:$C$1", "$A$2:$C$2" }, block.Rows.Select(r => r.Address));
                Assert.Equal(new[] { "$A$1:$A$2", "$B$1:$B$2", "$C$1:$C$2" }, block.Columns.Select(r => r.Address));
                Assert.Equal("$B$2", block[4].Address);
                Assert.Equal("$B$2", block["B2"].Address);
                Assert.Equal("$B$1:$C$2", block["B1", "C2"].Address);
                // String addresses inside a range are relative to its top-left cell, so B1 within
                // a range starting at B2 is one column right of it, giving C2.
                Assert.Equal("$C$2", sheet.Range(sheet[1, 1], sheet[2, 2])["B1"].Address);
                // Rightward, ToEnd stops at C1, the last filled cell of the row. Downward from A1
                // it runs over the empty cells below to the sheet's last row, 1048576.
                Assert.Equal("$A$1:$C$1", sheet[0, 0].ToEnd(XDirection.ToRight).Address);
                Assert.Equal("$A$1:$A$1048576", sheet[0, 0].ToEnd(XDirection.Down).Address);
                Assert.Equal("$B$1:$C$1", sheet[0, 1].To(sheet[0, 2]).Address);
                // A whole sheet reports 1048576 rows and 16384 columns, and enumerating the sheet
                // starts at A1 and moves right.
                Assert.Equal(1048576, sheet.Rows.Count);
                Assert.Equal(16384, sheet.Columns.Count);
                Assert.Equal(new[] { "$A$1", "$B$1", "$C$1" }, sheet.Take(3).Select(r => r.Address));

                // Cells compare equal by sheet and position, so two lookups of B1 on one sheet
                // match, but B1 on another workbook's sheet does not.
                Assert.Equal(sheet.Cells["B1"], sheet[0, 1]);
                var other = app.Workbooks.CreateNew().Worksheets[0];
                Assert.NotEqual(sheet.Cells["B1"], other.Cells["B1"]);
                // The most recently created workbook's sheet is active until a cell on Data is
                // selected, which makes Data active.
                Assert.Equal("Sheet1", app.ActiveSheet.Name);
                sheet.Cells["B2"].DoSelect();
                Assert.Equal("Data", app.ActiveSheet.Name);

                // A negative row, a null column letter, an empty address, a negative sheet index
                // and a null range corner each throw their own exception type.
                Assert.Throws<ArgumentOutOfRangeException>(() => sheet[-1, 0]);
                Assert.Throws<ArgumentNullException>(() => sheet[0, (string)null]);
                Assert.Throws<ArgumentException>(() => block[""]);
                Assert.Throws<IndexOutOfRangeException>(() => book.Worksheets[-1]);
                Assert.Throws<ArgumentNullException>(() => sheet.Range(null, c1));
            }
        }

        [Fact]
        public void E3_WalkingRanges()
        {
            using (var app = new XApplication())
            {
                var sheet = app.Workbooks.CreateNew().Worksheets[0];
                // Each cell gets r*10+c, so its value encodes its position: row 2, column 1 holds
                // 21.
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 3; c++)
                        sheet[r, c].Value = r * 10 + c;

                // A row iterable yields one range per row, spanning the source's columns; over a
                // whole sheet, each row runs to column XFD.
                var rows = sheet.Range(sheet[0, 0], sheet[2, 1]).GetRowsIterable();
                Assert.Equal(new[] { "$A$1:$B$1", "$A$2:$B$2", "$A$3:$B$3" }, rows.ToEnumerable().Select(r => r.Address));
                Assert.Equal(new[] { "$A$1:$XFD$1", "$A$2:$XFD$2" }, sheet.GetRowsIterable().ToEnumerable().Take(2).Select(r => r.Address));

                // The liner iterable walks from the start cell toward the end cell and stops
                // before the end cell: moving right along row 1 gives 10 and 11 but not 12, and
                // moving up from A3 gives 20 and 10 but not A1.
                var right = new XRangeLinerIterable(sheet[1, 0], sheet[1, 2], XDirection.ToRight);
                Assert.Equal(new object[] { 10.0, 11.0 }, right.ToEnumerable().Select(r => r.Value));
                var up = new XRangeLinerIterable(sheet[2, 0], sheet[0, 0], XDirection.Up);
                Assert.Equal(new object[] { 20.0, 10.0 }, up.ToEnumerable().Select(r => r.Value));
                var left = new XRangeLinerIterable(sheet[2, 2], sheet[2, 0], XDirection.ToLeft);
                // Iterable.ToArray over a Begin/End pair gives the same cells as ToEnumerable,
                // here C3 then B3 moving left.
                Assert.Equal(new[] { "$C$3", "$B$3" }, Iterable.ToArray(left.Begin(), left.End()).Select(r => r.Address));
                // Distance counts steps between iterators: Begin to its Next is 1, and Begin to
                // End for the A3-to-A1 walk is 2.
                var it = up.Begin();
                Assert.Equal(1, it.Distance(it.Next()));
                Assert.Equal(2, it.Distance(up.End()));

                Assert.True(XDirection.Up.IsVirtical());
                Assert.False(XDirection.ToLeft.IsVirtical());
                Assert.True(XDirection.ToLeft.IsHorizontal());
                // Direction Distance counts cells in the direction's own sense: A3 up to A1 is 2,
                // A1 right to B1 is 1.
                Assert.Equal(2, XDirection.Up.Distance(sheet[2, 0], sheet[0, 0]));
                Assert.Equal(2, XDirection.Down.Distance(sheet[0, 0], sheet[2, 0]));
                Assert.Equal(2, XDirection.ToLeft.Distance(sheet[0, 2], sheet[0, 0]));
                Assert.Equal(1, XDirection.ToRight.Distance(sheet[0, 0], sheet[0, 1]));

                // Reading Current once the iterator has moved past End throws
                // ArgumentOutOfRangeException.
                var past = up.End();
                past.MoveNext();
                Assert.Throws<ArgumentOutOfRangeException>(() => past.Current);
                // The overload that takes an integer as its second argument also rejects a null
                // start cell.
                Assert.Throws<ArgumentNullException>(() => new XRangeLinerIterable(null, 3, XDirection.Down));
            }
        }

        [Fact]
        public void E4_DynamicRows()
        {
            using (var app = new XApplication())
            {
                var sheet = PriceList(app);
                var grid = sheet.Range(sheet[0, 0], sheet[1, 1]);
                // ToDynamicRows yields one dynamic row per grid row, two here.
                var rows = grid.ToDynamicRows().ToList();
                Assert.Equal(2, rows.Count);
                dynamic first = rows[0];
                // A row's cell can be read as a member named by its column letter or by a
                // zero-based column index.
                Assert.Equal("tea", (string)first.A);
                Assert.Equal(2.5, (double)first[1]);
                Assert.Equal(false, (object)first[0, 1]);
                dynamic second = rows[1];
                // Writes through a dynamic row go straight to the sheet: B and index 0 on the
                // second row update B2 and A2, with 5 stored as 5.0.
                second.B = 5;
                second[0] = "pie";
                Assert.Equal(5.0, sheet[1, 1].Value);
                Assert.Equal("pie", sheet[1, 0].Value);
                // Copy gives a separate row cursor: moving the copy to row 0 reads tea, while the
                // original stays on row 1.
                dynamic copy = ((DynamicRow)second).Copy();
                copy.CurrentRow = 0;
                Assert.Equal("tea", (string)copy.A);
                Assert.Equal("pie", (string)second.A);
                Assert.Equal(new[] { "tea", "pie" }, grid.ToModels(r => (string)((dynamic)r).A));

                // DynamicXRange addresses the grid by A1 member names, by a (row, column) pair or
                // by a single index. It raises PropertyChanged with the A1 name of each written
                // cell.
                var range = new DynamicXRange(grid);
                var changed = new List<string>();
                range.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
                dynamic d = range;
                d.B1 = 3;
                d[1, 0] = "bun";
                Assert.Equal(new[] { "B1", "A2" }, changed);
                Assert.Equal(3.0, (double)d.B1);
                Assert.Equal("bun", (string)d["A2"]);
                // A single index follows row-major order, so 1 is B1, which holds 3.
                Assert.Equal(3.0, (double)d[1]);

                // A string index on a row and three indexes on a range both fail at bind time with
                // RuntimeBinderException.
                Assert.Throws<RuntimeBinderException>(() => second["x"] = 1);
                Assert.Throws<RuntimeBinderException>(() => d[1, 2, 3]);
                Assert.Throws<ArgumentNullException>(() => new DynamicXRange(null));
                Assert.Throws<ArgumentNullException>(() => XExtensions.ToDynamicRows(null));
            }
        }

        [Fact]
        public void E5_RangeChanged()
        {
            using (var app = new XApplication())
            {
                var sheet = app.Workbooks.CreateNew().Worksheets[0];
                var seen = new List<string>();
                // The handler gets one call per write, carrying the written range's address,
                // whether that is one cell or a whole multi-cell range.
                sheet.RangeChanged += r => seen.Add(r.Address);
                sheet[0, 0].Value = 1;
                sheet.Range(sheet[1, 0], sheet[1, 1]).Value = 2;
                // While EventsEnabled is false, the write to A3 raises nothing, so seen skips
                // $A$3.
                sheet.EventsEnabled = false;
                sheet[2, 0].Value = 3;
                sheet.EventsEnabled = true;
                // app.ActiveSheet is this same sheet, the only one open, so the formula write
                // still reaches the handler.
                app.ActiveSheet[3, 0].Formula = "=A1";
                Assert.Equal(new[] { "$A$1", "$A$2:$B$2", "$A$4" }, seen);

                // Once the sheet is disposed, its handler no longer fires and the count stays at
                // 3.
                sheet.Dispose();
                app.ActiveSheet[4, 0].Value = 5;
                Assert.Equal(3, seen.Count);
            }
        }

        /// <summary>
        /// Model over one sheet row. Each property marked with XRowToModelProperty reads and writes
        /// the zero-based column given, through GetValue and SetValue with a property expression.
        /// </summary>
        class Item : XRowToModelBase
        {
            public Item(XWorksheet sheet, DynamicRow row) : base(sheet, row) { }

            [XRowToModelProperty(0)]
            public string Name { get { return GetValue(() => Name); } set { SetValue(() => Name, value); } }

            [XRowToModelProperty(1)]
            public double Price { get { return GetValue(() => Price); } set { SetValue(() => Price, value); } }

            /// <summary>
            /// Reading Constant throws InvalidOperationException, as the last assertion shows,
            /// because GetValue is given a constant rather than a property.
            /// </summary>
            public int Constant { get { return GetValue(() => 5); } }
        }

        [Fact]
        public void E6_RowToModel()
        {
            using (var app = new XApplication())
            {
                var sheet = PriceList(app);
                sheet[2, 0].Value = "bun";
                // Builds one Item per row 0..2, so the empty B3 cell reads as a Price of 0.0.
                var items = sheet.Range(sheet[0, 0], sheet[2, 1]).ToModels(r => new Item(sheet, (DynamicRow)r)).ToList();
                Assert.Equal(new[] { "tea", "cake", "bun" }, items.Select(i => i.Name));
                Assert.Equal(4.0, items[1].Price);
                Assert.Equal(0.0, items[2].Price);

                var changes = new List<string>();
                // The B2 write raises Price first, and the later writes raise Name twice. The
                // model's Name setter also writes through to A2.
                items[1].PropertyChanged += (s, e) => changes.Add(e.PropertyName);
                sheet[1, 1].Value = 4.5;
                sheet[0, 1].Value = 9;
                sheet[1, 2].Value = "x";
                items[1].Name = "pie";
                Assert.Equal(new[] { "Price", "Name", "Name" }, changes);
                Assert.Equal("pie", sheet[1, 0].Value);
                Assert.Equal(4.5, items[1].Price);
                Assert.Throws<InvalidOperationException>(() => items[0].Constant);
            }
        }

        [Fact]
        public void B20_ComAutomation()
        {
            // ComObjectFactory turns the name "Excel.Application" into an interop Application
            // object.
            Assert.IsType<Microsoft.Office.Interop.Excel.Application>(ComObjectFactory.CreateObject("Excel.Application"));
            // An AppContext entry maps a name to an assembly-qualified type, and CreateObject
            // follows it. For Nullable<int>, creation fails with ObjectCreationException, whose
            // message is E_CREATE_INSTANCE plus the type name.
            AppContext.SetData("Bribevo.Tests.Nothing", typeof(int?).AssemblyQualifiedName);
            Assert.Equal(Error.E_CREATE_INSTANCE + " -- Nullable`1",
                Assert.Throws<ObjectCreationException>(() => ComObjectFactory.CreateObject("Bribevo.Tests.Nothing")).Message);
            // An unknown name throws PlatformNotSupportedException, and an empty name throws
            // ArgumentException.
            Assert.Throws<PlatformNotSupportedException>(() => ComObjectFactory.CreateObject("No.Such.Application"));
            Assert.Throws<ArgumentException>(() => ComObjectFactory.CreateObject(""));

            // Disposed by hand, so the state after disposal can be checked.
            var app = new XApplication();
            var book = app.Workbooks.CreateNew();
            // Each new workbook is a component in the application's Container and leaves it when
            // disposed.
            Assert.Contains(book, app.Container.Components.Cast<IComponent>());
            int disposed = 0;
            book.Disposed += (s, e) => disposed++;
            book.VerifyNotDisposed();
            book.Dispose();
            // A second Dispose does nothing more: the Disposed event has fired once.
            book.Dispose();
            Assert.Equal(1, disposed);
            Assert.DoesNotContain(book, app.Container.Components.Cast<IComponent>());
            Assert.Throws<ObjectDisposedException>(() => book.VerifyNotDisposed());
            Assert.Equal(0, app.Workbooks.Count);

            var sheet = app.Workbooks.CreateNew().Worksheets[0];
            // Disposing the application also ends sheets of workbooks created after the earlier
            // dispose.
            app.Dispose();
            Assert.Throws<ObjectDisposedException>(() => sheet.VerifyNotDisposed());
        }
    }
}
