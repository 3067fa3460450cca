using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Node states of one kind, by branch name and node index. Saved inside PlayerState.
    /// </summary>
    public class GenericNSContainer<T> where T : class, IMergeable<T>, ICloneable<T>
    {
        public Dictionary<string, Dictionary<int, T>> NodeStatesByBranch = new Dictionary<string, Dictionary<int, T>>();

        public GenericNSContainer()
        {
        }

        /// <summary>
        /// Deep copy: every state is cloned.
        /// </summary>
        public GenericNSContainer(GenericNSContainer<T> other)
        {
            foreach (var branch in other.NodeStatesByBranch)
            {
                foreach (var node in branch.Value)
                {
                    Add(branch.Key, node.Key, node.Value.Clone());
                }
            }
        }

        public void Add(string branchName, int index, T state)
        {
            Dictionary<int, T> states;
            if (!NodeStatesByBranch.TryGetValue(branchName, out states))
            {
                states = new Dictionary<int, T>();
                NodeStatesByBranch.Add(branchName, states);
            }
            states[index] = state;
        }

        public bool TryGetValue(string branchName, int index, out T state)
        {
            Dictionary<int, T> states;
            if (NodeStatesByBranch.TryGetValue(branchName, out states))
            {
                return states.TryGetValue(index, out state);
            }
            state = null;
            return false;
        }

        public int CountNodes()
        {
            int count = 0;
            foreach (var branch in NodeStatesByBranch.Values)
            {
                count += branch.Count;
            }
            return count;
        }

        /// <summary>
        /// The highest index in the branch added last; default when the container is empty.
        /// </summary>
        public NodePath LastNodePath()
        {
            NodePath result = default(NodePath);
            foreach (var branch in NodeStatesByBranch)
            {
                if (branch.Value.Count == 0)
                {
                    continue;
                }
                int highest = int.MinValue;
                foreach (int index in branch.Value.Keys)
                {
                    if (index > highest)
                    {
                        highest = index;
                    }
                }
                result = new NodePath(branch.Key, highest);
            }
            return result;
        }

        /// <summary>
        /// A new container with the states of both sides; a node on both sides is a clone of mine
        /// with theirs merged into it.
        /// </summary>
        public static GenericNSContainer<T> Merge(GenericNSContainer<T> my, GenericNSContainer<T> their, MergeByTimestamp mergeByTimestamp)
        {
            var merged = new GenericNSContainer<T>(my);
            foreach (var branch in their.NodeStatesByBranch)
            {
                foreach (var node in branch.Value)
                {
                    T mine;
                    if (merged.TryGetValue(branch.Key, node.Key, out mine))
                    {
                        mine.Merge(node.Value, mergeByTimestamp);
                    }
                    else
                    {
                        merged.Add(branch.Key, node.Key, node.Value.Clone());
                    }
                }
            }
            return merged;
        }
    }
}
