// Stand-in for ICSharpCode.AvalonEdit.TextEditor: a plain multi-line WPF text box (no syntax
// highlighting) whose text is also exposed as a line-indexed Document.
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        private readonly TextDocument document = new TextDocument();

        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = System.Windows.TextWrapping.NoWrap;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        /// <summary>The editor's text, split into lines; it follows every change of Text.</summary>
        public TextDocument Document => document;

        public int CaretOffset
        {
            get => CaretIndex;
            set => CaretIndex = value;
        }

        /// <summary>Number of lines in the document (a text box's own count needs a layout pass).</summary>
        public new int LineCount => document.LineCount;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            document.Text = Text;
            base.OnTextChanged(e);
        }
    }
}
