using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace ExcelEarly
{
    /// <summary>
    /// Wraps an Excel Comments object.
    /// </summary>
    /// 
    /// Represents a collection of comments in a Microsoft Excel worksheet
    public class Comments : ExcelWrapperInterfaces.Comments, IEnumerable
    {
        private object comments;
        private Type commentsType;

        public Comments(object comments)
        {
            this.comments = comments;
            commentsType = comments.GetType();
        }

        /// <summary>
        /// Returns a count of the number of objects in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return (int)commentsType.InvokeMember("Count", BindingFlags.GetProperty, null, comments, null);
            }
        }

        /// <summary>
        /// Returns an individual Comment object from the comments collections. 
        /// </summary>
        /// <param name="i">The index number of the comment to return.</param>
        /// <returns>An ExcelEarly.Comment object.</returns>
        public ExcelWrapperInterfaces.Comment Item(int i)
        {
            object com = commentsType.InvokeMember("Item", BindingFlags.InvokeMethod, null, comments, new object[] { i });

            if (com != null)
            {
                return new ExcelEarly.Comment(com);
            }

            return null;
        }

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return new CommentsEarlyEnumerator(this);
        }

        #endregion

        #region Nested types: CommentsEarlyEnumerator
        private class CommentsEarlyEnumerator : IEnumerator
        {
            Comments parent;
            int index;

            public CommentsEarlyEnumerator(Comments parent)
            {
                this.parent = parent;
                index = 0;
            }

            #region IEnumerator Members

            public bool MoveNext()
            {
                index++;

                if (index > parent.Count)
                {
                    return false;
                }

                return true;
            }

            public void Reset()
            {
                index = 0;
            }

            public object Current
            {
                get
                {
                    return parent.Item(index);
                }
            }
            #endregion
        }
        #endregion
    }
}
