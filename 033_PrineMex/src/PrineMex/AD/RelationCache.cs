/*
 * Stores pairs of comparable ids as relations in two sorted maps: one from the first id to its set
 * of second ids, and one in the reverse direction. Add and Remove keep both maps in step, so a
 * relation can be looked up from either end. GetRelations collects a given id's relations from
 * both maps, Contains checks only the first-to-last map, and duplicate adds are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrineMex.AD
{
    public class RelationCache<T>
        where T : IComparable
    {
        /// <summary>
        /// Despite its name, this is keyed by the first id (Add passes the child first), and each
        /// value holds that id's second ids; the inner SortedList is used as a sorted set, with
        /// each key mapped to itself.
        /// </summary>
        readonly SortedList<T, SortedList<T, T>> _parentChild = new SortedList<T, SortedList<T, T>>();
        /// <summary>
        /// The reverse index: keyed by the second id, listing every first id paired with it.
        /// </summary>
        readonly SortedList<T, SortedList<T, T>> _childParent = new SortedList<T, SortedList<T, T>>();

        /// <summary>
        /// Returns relations where id is the first element and then those where it is the second;
        /// an id in neither map gives an empty list, and a pair of equal ids appears twice.
        /// </summary>
        public IEnumerable<Relation<T>> GetRelations(T id)
        {
            var result = new List<Relation<T>>();
            // Child to parent
            if (
                _parentChild.ContainsKey(id)
                )
            {
                result.AddRange(
                    _parentChild[id]
                        .Select(kvp => new Relation<T>(id, kvp.Key))
                );
            }
            // Parent to child
            if (
                _childParent.ContainsKey(id)
                )
            {
                result.AddRange(
                    _childParent[id]
                        .Select(kvp => new Relation<T>(kvp.Key, id))
                );
            }
            return result;
        }

        public void Add(Relation<T> relation)
        {
            Add(relation.Child, relation.Parent);
        }

        /// <summary>
        /// Each side is added only if missing, so adding the same pair twice leaves both maps
        /// unchanged.
        /// </summary>
        public void Add(T first, T last)
        {
            // Child to parent
            if (!_parentChild.ContainsKey(first))
            {
                _parentChild.Add(first, new SortedList<T, T> { { last, last } });
            }
            else if (!_parentChild[first].ContainsKey(last))
            {
                _parentChild[first].Add(last, last);
            }
            // Parent to child
            if (!_childParent.ContainsKey(last))
            {
                _childParent.Add(last, new SortedList<T, T> { { first, first } });
            }
            else if (!_childParent[last].ContainsKey(first))
            {
                _childParent[last].Add(first, first);
            }
        }

        public void Remove(Relation<T> relation)
        {
            Remove(relation.Child, relation.Parent);
        }

        /// <summary>
        /// Removing an absent pair does nothing; an outer key stays even when its inner list
        /// becomes empty, so GetRelations then just returns nothing for it.
        /// </summary>
        public void Remove(T first, T last)
        {
            if (_parentChild.ContainsKey(first) && _parentChild[first].ContainsKey(last))
            {
                _parentChild[first].Remove(last);
            }
            if (_childParent.ContainsKey(last) && _childParent[last].ContainsKey(first))
            {
                _childParent[last].Remove(first);
            }
        }

        public bool Contains(Relation<T> relation)
        {
            return Contains(relation.Child, relation.Parent);
        }

        /// <summary>
        /// Only the first-to-last map is checked, and Add and Remove keep it in step with the
        /// reverse map.
        /// </summary>
        public bool Contains(T first, T last)
        {
            return _parentChild.ContainsKey(first) && _parentChild[first].ContainsKey(last);
        }
    }
}
