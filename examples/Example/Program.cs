/*
 * Parses the command-line words, or a sample line when there are none, as a list of numbers, then
 * prints them, their positive members doubled, and the rows of a new worksheet filled with them.
 * During Run the grammar's action fills the shared Values object; if there is no match the program
 * prints an error and returns 1, otherwise 0.
 */
using System;
using System.Collections.Generic;
using Bribevo.Excel;
using Bribevo.Iteration;
using Bribevo.Spiritual;

namespace Example
{
    /// <summary>
    /// What the grammar's actions collect.
    /// </summary>
    class Values
    {
        public readonly List<double> Numbers = new List<double>();
    }

    /// <summary>
    /// Numbers separated by commas or white space.
    /// </summary>
    class NumberList : CharGrammer<Values>
    {
        public NumberList()
        {
            // Each number the rule reads is appended to the Values object given to Run, so Numbers
            // keeps input order.
            var number = Double[(a, v) => a.Numbers.Add(v)];
            Rule = number % (Eq(',').ZeroOrOne() % number).ZeroOrMore() % EndOfSource;
            Skipper = SkipIf(char.IsWhiteSpace);
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            // The arguments are joined with spaces, so the words "1," and "2" become "1, 2" before
            // parsing.
            var line = args.Length > 0 ? string.Join(" ", args) : "3, 1.5, -2, 10, 7.25";
            var values = new Values();
            if (!new NumberList().Run(line.AsIterable(), values).Match)
            {
                Console.Error.WriteLine("not a list of numbers: " + line);
                return 1;
            }
            Console.WriteLine("parsed: " + string.Join(", ", values.Numbers));

            var positive = LinqToIterable.Where(values.Numbers.AsIterable(), x => x > 0);
            var doubled = LinqToIterable.Select(positive, x => x * 2);
            Console.WriteLine("positive, doubled: " + string.Join(", ", Iterable.ToArray(doubled.Begin(), doubled.End())));

            using (var app = new XApplication())
            {
                var sheet = app.Workbooks.CreateNew().Worksheets[0];
                // Each number takes one row, with its position from 1 in the first column and the
                // number in the second; the loop below prints these as row.A and row.B.
                for (int i = 0; i < values.Numbers.Count; i++)
                {
                    sheet[i, 0].Value = i + 1;
                    sheet[i, 1].Value = values.Numbers[i];
                }
                var table = sheet.Range(sheet[0, 0], sheet[values.Numbers.Count - 1, 1]);
                foreach (dynamic row in table.ToDynamicRows())
                {
                    Console.WriteLine("{0} row {1}: {2}", sheet.Name, row.A, row.B);
                }
            }
            return 0;
        }
    }
}
