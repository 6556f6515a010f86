/*
 * Keeps an ordered list of diagram elements that belong to one parent element. Every item put into
 * the list is bound to that parent with BindToDiagramElement, and every item taken out is released
 * with Unbind. Reads, searches and enumeration pass straight to the inner List<T>.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq.Expressions;
using System.Linq;

namespace OnlinePlots.Diagrams
{
    public class DiagramElementCollection<T> : IList<T> where T:DiagramElement
    {
        private DiagramElement parentElement;
        private List<T> items = new List<T>();

        /// <summary>
        /// The constructor is internal, so only code in this assembly creates these collections,
        /// each fixed to one parent.
        /// </summary>
        internal DiagramElementCollection(DiagramElement parentElement)
        {
            this.parentElement = parentElement;
        }

        #region IList<T> Members

        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            item.BindToDiagramElement(parentElement);
            items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            // An index at or past Count is ignored silently, while a negative index still throws
            // from the list.
            if (index < items.Count)
            {
                var item = items[index];
                item.Unbind();
                items.RemoveAt(index);
            }
        }

        public T this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                // The old item is unbound before the new one is stored and then bound, so the slot
                // ends up holding a bound element.
                var item = items[index];
                item.Unbind();

                items[index] = value;

                value.BindToDiagramElement(parentElement);
            }
        }


        #endregion

        #region ICollection<T> Members

        public void Add(T item)
        {
            // Duplicates are not checked, so the same item can be added, and bound, more than
            // once.
            item.BindToDiagramElement(parentElement);
            items.Add(item);
        }

        public void Clear()
        {
            foreach (var item in items)
            {
                item.Unbind();
            }
            items.Clear();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            // Only an item that was in the collection is unbound.
            if (items.Remove(item))
            {
                item.Unbind();
                return true;
            }
            else return false;
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion
    }
}
