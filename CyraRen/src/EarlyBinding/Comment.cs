/*
 * Wraps an early-bound Excel cell comment so callers read its owner and text through the layer's
 * Comment interface.
 */
using System;
using Microsoft.Office.Interop.Excel;
using CyraRen.ExcelInteropLayerInterfaces;

namespace CyraRen.EarlyBinding
{
    public class Comment : ExcelInteropLayerInterfaces.Comment
    {
        Microsoft.Office.Interop.Excel.Comment comment;

        public Comment(Microsoft.Office.Interop.Excel.Comment comment)
        {
            this.comment = comment;
        }

        public object Parent
        {
            get 
            {
                object parent = comment.Parent;
                // Parent is typed as object, so it is cast to the interop Range and rewrapped; a
                // parent of any other type would throw InvalidCastException here.
                return (parent == null) ? null : new Range((Microsoft.Office.Interop.Excel.Range)parent);
            }
        }

        public string Text(object text, object start, object overwrite)
        {
            // The three arguments are passed through unchanged, so callers can pass Missing values
            // to read the text.
            return comment.Text(text, start, overwrite);
        }
    }
}
