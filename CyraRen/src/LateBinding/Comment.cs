/*
 * Wraps a late-bound Excel cell comment, reading its owner and text by name through reflection.
 */
using System;
using CyraRen.ExcelInteropLayerInterfaces;
using System.Reflection;

namespace CyraRen.LateBinding
{
    public class Comment : ExcelInteropLayerInterfaces.Comment
    {
        object comment;
        Type commentType;

        public Comment(object comment)
        {
            this.comment = comment;
            // The runtime type is cached once so both members reuse it.
            commentType = comment.GetType();
        }

        public object Parent
        {
            get 
            {
                object obj = commentType.InvokeMember("Parent", BindingFlags.GetProperty, null, comment, null);
                // The parent object is wrapped in this layer's late-bound Range without checking
                // its type; null stays null.
                return (obj == null) ? null : new Range(obj);
            }
        }

        public string Text(object text, object start, object overwrite)
        {
            // Text is a method on Excel's comment, so it is called with InvokeMethod, passing the
            // three arguments in order.
            object retVal = commentType.InvokeMember("Text", BindingFlags.InvokeMethod, null, comment, new object[] { text, start, overwrite });
            return (string)retVal;
        }
    }
}
