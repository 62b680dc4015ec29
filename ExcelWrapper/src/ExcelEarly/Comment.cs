using System;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel Comment object.
    /// </summary>
    /// 
    /// Represents a comment associated with a cell in a Microsoft Excel workbook.
    public class Comment : ExcelWrapperInterfaces.Comment
    {
        private object comment;
        private Type commentType;

        public Comment(object comment)
        {
            this.comment = comment;
            commentType = comment.GetType();
        }

        /// <summary>
        /// True if the comment is visible. Read/write Boolean.
        /// </summary>
        public bool Visible
        {
            get
            {
                object vis = commentType.InvokeMember("Visible", BindingFlags.GetProperty, null, comment, null);
                return (bool)vis;
            }
            set
            {
                commentType.InvokeMember("Visible", BindingFlags.SetProperty, null, comment, new object[] { value });
            }
        }

        /// <summary>
        /// Returns or sets the text for the comment or the marked cell.
        /// </summary>
        /// <param name="text">Text that will replace or be appended to the existing text for the text box.
        /// If you omit this argument, the existing text will be returned.</param>
        /// <param name="start">The starting character position. If this value is included, text is inserted in the text box at the specified character position.
        /// If you omit [start] and [overwrite], the object containing this method is cleared of all text. If you omit 
        /// this argument and use [overwrite], the object containing this method is cleared of all text.</param>
        /// <param name="overwrite">true if text replaces existing contents, either from the beginning or at the
        /// specified starting character position. false if text is inserted at [start] or appended to
        /// the end of the text box object. The default value is false.</param>
        /// <returns>The object's resulting text.</returns>
        public string Text(object text, object start, object overwrite)
        {
            object txt = commentType.InvokeMember("Text", BindingFlags.InvokeMethod, null, comment, new object[] { text, start, overwrite });
            return (string)txt;
        }


        /// <summary>
        /// Deletes the comment
        /// </summary>
        public void Delete()
        {
            commentType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, comment, null);
        }

        /// <summary>
        /// Returns the comment's parent range.
        /// </summary>
        public object Parent
        {
            get
            {
                object parent = commentType.InvokeMember("Parent", BindingFlags.GetProperty, null, comment, null);

                if (parent != null)
                {
                    return new ExcelEarly.Range(parent);
                }

                return null;
            }
        }
    }
}
