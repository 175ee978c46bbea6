/*
 * A typed list of controls that mirrors every add, insert, replace, remove and clear into the
 * owning control's Controls collection, so the items also render as that control's children.
 * IndexOf, Contains, Count, CopyTo and enumeration read only the private list, while writes change
 * both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

namespace Privobex.Web.Controls
{
    public class ControlCollection<T> : IList<T> where T : Control
    {
        /// <summary>
        /// Holds only the items added through this wrapper. The parent's Controls can also hold
        /// controls added by other means.
        /// </summary>
        private List<T> innerList;

        private Control parent;

        public ControlCollection(Control parent)
        {
            // A parent is required because every write is forwarded to its Controls collection.
            if (parent == null)
                throw new ArgumentNullException("parent");

            this.parent = parent;
            this.innerList = new List<T>();
        }

        public int IndexOf(T item)
        {
            return this.innerList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            // Both lists get the same index. Positions match only while the parent's Controls
            // holds nothing besides these items ahead of that index.
            this.innerList.Insert(index, item);
            parent.Controls.AddAt(index, item);
        }

        public void RemoveAt(int index)
        {
            this.innerList.RemoveAt(index);
            parent.Controls.RemoveAt(index);
        }

        public T this[int index]
        {
            get { return this.innerList[index]; }
            set
            {
                // The parent's child is replaced by removing it and then adding the new value at
                // the same index, so the new value keeps the old slot.
                this.innerList[index] = value;
                parent.Controls.RemoveAt(index);
                parent.Controls.AddAt(index, value);
            }
        }

        public void Add(T item)
        {
            this.innerList.Add(item);
            parent.Controls.Add(item);
        }

        public void Clear()
        {
            // Clears the parent's entire Controls collection, including children that were not
            // added through this wrapper.
            this.innerList.Clear();
            this.parent.Controls.Clear();
        }

        public bool Contains(T item)
        {
            return this.innerList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.innerList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.innerList.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            // The control is removed from the parent first. The returned bool reflects only the
            // private list.
            this.parent.Controls.Remove(item);
            return this.innerList.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }
    }
}
