// Stand-in for ICSharpCode.AvalonEdit.Document (TextDocument, DocumentLine): a text split into
// numbered lines, each with its start and end offset (line delimiters left out).
using System;
using System.Collections.Generic;

namespace ICSharpCode.AvalonEdit.Document
{
    public class TextDocument
    {
        private string text = string.Empty;
        private List<DocumentLine> lines;

        public TextDocument()
        {
            lines = Split(text);
        }

        public string Text
        {
            get => text;
            set
            {
                // In this stub a null value becomes empty text, whereas AvalonEdit throws
                // ArgumentNullException.
                text = value ?? string.Empty;
                lines = Split(text);
            }
        }

        public int LineCount => lines.Count;

        public string GetText(int offset, int length)
        {
            return text.Substring(offset, length);
        }

        /// <summary>Line at a 1-based number.</summary>
        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1 || number > lines.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(number), number, "Value must be between 1 and " + lines.Count);
            }
            return lines[number - 1];
        }

        /// <summary>Line holding an offset; an offset inside a line's delimiter belongs to that line.</summary>
        public DocumentLine GetLineByOffset(int offset)
        {
            if (offset < 0 || offset > text.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "Value must be between 0 and " + text.Length);
            }
            int lo = 0, hi = lines.Count - 1;
            while (lo < hi)
            {
                int mid = (lo + hi + 1) / 2;
                if (lines[mid].Offset <= offset)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid - 1;
                }
            }
            return lines[lo];
        }

        private static List<DocumentLine> Split(string text)
        {
            var result = new List<DocumentLine>();
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\r' || c == '\n')
                {
                    int delimiter = (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ? 2 : 1;
                    result.Add(new DocumentLine(result.Count + 1, start, i - start));
                    i += delimiter - 1;
                    start = i + 1;
                }
            }
            result.Add(new DocumentLine(result.Count + 1, start, text.Length - start));
            return result;
        }
    }

    public class DocumentLine
    {
        internal DocumentLine(int lineNumber, int offset, int length)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
        }

        public int LineNumber { get; }
        public int Offset { get; }
        /// <summary>Length without the line delimiter.</summary>
        public int Length { get; }
        public int EndOffset => Offset + Length;
    }
}
