/*
 * Keeps an ordered list of TagLabel objects that has no null entries and no entry equal to one
 * already present. It offers lookup by exact X/Y point, read-only index access and in-place
 * sorting by either coordinate. The copy constructor fills the new list with the results of
 * TagLabel.Clone rather than the source's own label objects.
 */
using System;
using System.Collections.Generic;
using DORDANOR.visualize.helpers;
using System.Collections;

namespace DORDANOR.forms.components.labels
{
    public class LabelTagCollection : IEnumerable<TagLabel>
    {        
        private List<TagLabel> labels;

        public LabelTagCollection()
        {
            labels = new List<TagLabel>();
        }

        public LabelTagCollection(LabelTagCollection collection)
            : this()
        {
            foreach (TagLabel label in collection)
            {
                labels.Add(label.Clone());
            }
        }

        public void Add(TagLabel label)
        {
            // Equality is whatever TagLabel.Equals decides, through List.Contains. A null or
            // already present label is dropped silently, so Add never reports a failure.
            if (label != null && labels.Contains(label) == false)
                labels.Add(label);
        }

        public Boolean Remove(TagLabel label)
        {
            return labels.Remove(label);
        }

        public Boolean Contains(TagLabel label)
        {
            return labels.Contains(label);
        }

        public Boolean Contains(int x, int y)
        {
            TagLabel d = Get(x, y);
            if (d != null)
                return true;

            return false;
        }

        /// <summary>
        /// A linear scan that returns the first label whose X and Y both match exactly, or null
        /// when none does; Contains(x, y) only tests this result for null.
        /// </summary>
        public TagLabel Get(int x, int y)
        {
            foreach (TagLabel r in labels)
                if (r.X == x && r.Y == y)
                    return r;

            return null;
        }

        public int IndexOf(TagLabel label)
        {
            return labels.IndexOf(label);
        }

        public int Count()
        {
            return labels.Count;
        }

        public void Clear()
        {
            labels.Clear();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return labels.GetEnumerator();
        }


        public IEnumerator<TagLabel> GetEnumerator()
        {
            return labels.GetEnumerator();
        }

        public TagLabel this[int idx]
        {
            get { return labels[idx]; }
        }        

        public void SortByX()
        {
            // List.Sort is not stable, so labels with equal X may change their relative order; the
            // same holds for Y in SortByY.
            labels.Sort(delegate(TagLabel l1, TagLabel l2) {
                return l1.X.CompareTo(l2.X);
            });
        }        

        public void SortByY()
        {
            labels.Sort(delegate(TagLabel l1, TagLabel l2)
            {
                return l1.Y.CompareTo(l2.Y);
            });
        }        
    }
}
