using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// The player's resources, one Resource per type; a type never held reads as 0. Saved inside
    /// PlayerState. The delta since the last ResetDelta is kept per type for the HUD animations and
    /// is not saved.
    /// </summary>
    public class Inventory
    {
        public Dictionary<ResourceType, Resource> ResByType = new Dictionary<ResourceType, Resource>();

        private readonly Dictionary<ResourceType, int> _deltaByType = new Dictionary<ResourceType, int>();

        public Inventory()
        {
        }

        /// <summary>
        /// Copies every resource, so the copy shares no Resource with the source. The delta starts
        /// empty.
        /// </summary>
        public Inventory(Inventory other)
        {
            foreach (var pair in other.ResByType)
            {
                ResByType[pair.Key] = new Resource(pair.Value);
            }
        }

        /// <summary>
        /// Inventories are not added up: the newer state's inventory is copied, as for the other
        /// timestamped fields of PlayerState.MergeStates (a tie counts as theirs newer).
        /// </summary>
        public static Inventory Merge(PlayerState myState, PlayerState theirState)
        {
            PlayerState newer = myState.TimeStamp > theirState.TimeStamp ? myState : theirState;
            return new Inventory(newer.Inventory);
        }

        public int GetAmount(ResourceType type)
        {
            Resource resource;
            if (ResByType.TryGetValue(type, out resource))
            {
                return resource.amount;
            }
            return 0;
        }

        public bool HasEnough(ResourceType type, int amount)
        {
            return GetAmount(type) >= amount;
        }

        public void Add(Resource resource)
        {
            SetAmount(resource.type, GetAmount(resource.type) + resource.amount);
            AddDelta(resource.type, resource.amount);
        }

        /// <summary>
        /// Takes nothing and returns false when the amount held is too small.
        /// </summary>
        public bool Remove(Resource resource)
        {
            if (!HasEnough(resource.type, resource.amount))
            {
                return false;
            }

            SetAmount(resource.type, GetAmount(resource.type) - resource.amount);
            AddDelta(resource.type, -resource.amount);
            return true;
        }

        /// <summary>
        /// Sets the amount of the type to 0.
        /// </summary>
        public void Reset(ResourceType type)
        {
            AddDelta(type, -GetAmount(type));
            SetAmount(type, 0);
        }

        public void ResetDelta()
        {
            _deltaByType.Clear();
        }

        public int GetAmountDelta(ResourceType type)
        {
            int delta;
            _deltaByType.TryGetValue(type, out delta);
            return delta;
        }

        private void SetAmount(ResourceType type, int amount)
        {
            Resource resource;
            if (ResByType.TryGetValue(type, out resource))
            {
                resource.amount = amount;
            }
            else
            {
                ResByType[type] = new Resource(type, amount);
            }
        }

        private void AddDelta(ResourceType type, int amount)
        {
            _deltaByType[type] = GetAmountDelta(type) + amount;
        }
    }
}
