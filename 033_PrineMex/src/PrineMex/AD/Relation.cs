/*
 * Pairs a child value with its parent value and orders pairs by child first, then by parent, so
 * sorted collections of relations group each child's entries together.
 */
using System;
using System.Diagnostics;

namespace PrineMex.AD
{
    /// <summary>
    /// Class to contain relationship between child DN and parent DN.
    /// </summary>
    public class Relation<T> : IComparable where T : IComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T child;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T parent;

        /// <summary>
        /// The pair's Key becomes the child and its Value becomes the parent.
        /// </summary>
        public Relation(System.Collections.Generic.KeyValuePair<T, T> kvp)
        {
            this.child = kvp.Key;
            this.parent = kvp.Value;
        }

        public Relation(T child, T parent)
        {
            this.child = child;
            this.parent = parent;
        }

        public T Child
        {
            get
            {
                return this.child;
            }
        }

        public T Parent
        {
            get
            {
                return this.parent;
            }
        }
        
        /// <summary>
        /// The argument must be a Relation&lt;T&gt;, since other types fail the cast. Ties on child
        /// fall through to parent, so (a,b) sorts before (a,c) and both before (b,a).
        /// </summary>
        public int CompareTo(object o)
        {
            Relation<T> rel = (Relation<T>)o;
            int result = this.Child.CompareTo(rel.Child);
            if (result == 0)
            {
                result = this.Parent.CompareTo(rel.Parent);
            }
            return result;
        }

        public override string ToString()
        {
            // Renders as "child - parent".
            return string.Format("{0} - {1}", this.Child, this.Parent);
        }
    }
}
