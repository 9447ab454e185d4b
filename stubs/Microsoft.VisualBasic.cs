// STAND-IN for the parts of Microsoft.VisualBasic.dll that Bulk User Delete uses.
// Debian's Mono has no Microsoft.VisualBasic.dll, so the CSV reader that Page4_SelectUsers
// imports users with (TextFieldParser, FieldType, MalformedLineException) and the
// DesignerGenerated attribute of pages 2 and 3 are written here, with only the members called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.VisualBasic.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DesignerGeneratedAttribute : Attribute
    {
    }
}

namespace Microsoft.VisualBasic.FileIO
{
    /// <summary>
    /// This stub's FieldType has only Delimited, unlike the library's enum, which also has
    /// FixedWidth, so a parser here can only read delimited fields.
    /// </summary>
    public enum FieldType
    {
        Delimited
    }

    public class MalformedLineException : Exception
    {
        public MalformedLineException(string message) : base(message)
        {
        }
    }

    // Reads a delimited text file one record at a time; blank lines are skipped, fields are trimmed,
    // and a field enclosed in quotes may hold delimiters, doubled quotes and line breaks.
    public class TextFieldParser : IDisposable
    {
        private readonly TextReader _reader;
        private string[] _delimiters = { "," };
        private long _lineNumber;

        public TextFieldParser(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            _reader = new StreamReader(path, Encoding.UTF8, true);
        }

        public FieldType TextFieldType { get; set; } = FieldType.Delimited;

        public bool HasFieldsEnclosedInQuotes { get; set; } = true;

        // the text of the record that raised the last MalformedLineException
        public string ErrorLine { get; private set; } = "";

        /// <summary>
        /// This stub stores the delimiters unchecked, unlike the library, which throws an
        /// ArgumentException for a null or empty delimiter.
        /// </summary>
        public void SetDelimiters(params string[] delimiters)
        {
            _delimiters = delimiters;
        }

        public bool EndOfData
        {
            get
            {
                int next;
                while ((next = _reader.Peek()) == '\r' || next == '\n')
                {
                    if (_reader.Read() == '\n')
                    {
                        _lineNumber++;
                    }
                }
                return next == -1;
            }
        }

        public string[] ReadFields()
        {
            if (EndOfData)
            {
                return null;
            }

            _lineNumber++;
            long startLine = _lineNumber;
            string line = _reader.ReadLine();
            string record = line;
            var fields = new List<string>();
            var field = new StringBuilder();
            int i = 0;
            while (true)
            {
                while (field.Length == 0 && i < line.Length && (line[i] == ' ' || line[i] == '\t'))
                {
                    i++;
                }
                if (HasFieldsEnclosedInQuotes && field.Length == 0 && i < line.Length && line[i] == '"')
                {
                    // quoted field: runs to the closing quote, over line breaks if need be
                    i++;
                    while (true)
                    {
                        if (i >= line.Length)
                        {
                            string nextLine = _reader.ReadLine();
                            if (nextLine == null)
                            {
                                ErrorLine = record;
                                throw new MalformedLineException("Line " + startLine + " has an unclosed quoted field.");
                            }
                            _lineNumber++;
                            record += "\n" + nextLine;
                            field.Append('\n');
                            line = nextLine;
                            i = 0;
                            continue;
                        }
                        if (line[i] == '"')
                        {
                            if (i + 1 < line.Length && line[i + 1] == '"')
                            {
                                field.Append('"');
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        field.Append(line[i++]);
                    }
                    while (i < line.Length && (line[i] == ' ' || line[i] == '\t'))
                    {
                        i++;
                    }
                    if (i < line.Length && DelimiterAt(line, i) == null)
                    {
                        ErrorLine = record;
                        throw new MalformedLineException("Line " + startLine + " has text after a closing quote.");
                    }
                }

                string delimiter = DelimiterAt(line, i);
                if (delimiter != null)
                {
                    fields.Add(field.ToString().Trim());
                    field.Clear();
                    i += delimiter.Length;
                    continue;
                }
                if (i >= line.Length)
                {
                    fields.Add(field.ToString().Trim());
                    return fields.ToArray();
                }
                field.Append(line[i++]);
            }
        }

        private string DelimiterAt(string line, int index)
        {
            foreach (string delimiter in _delimiters)
            {
                if (string.CompareOrdinal(line, index, delimiter, 0, delimiter.Length) == 0 && index + delimiter.Length <= line.Length)
                {
                    return delimiter;
                }
            }
            return null;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
