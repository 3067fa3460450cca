/*
 * Keeps registries for the map: node scripts keyed by branch name and then index, one friend
 * picture per Facebook user id, and a lazily created avatar for the main player. AreaView calls
 * Get to reuse nodes. Reset only empties all three without destroying any objects.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace DorlaRia
{
	public class MapNodeMonitor : MonoBehaviour
	{
		FacebookAvatar _facebookAvatar;

		public FacebookAvatar FacebookAvatar
		{
			get
			{
				// Created from a Resources prefab on first access; after Reset, the next access
				// creates a new instance.
				return _facebookAvatar ?? (_facebookAvatar = Instantiate(Resources.Load<FacebookAvatar>(ResourceLocator.MAP_PREFABS_FOLDER + "prefab_fb_avatar")));
			}
		}

		Dictionary<string, FBProfilePicture> _avatarByFacebookUserId = new Dictionary<string, FBProfilePicture>();

		public FBProfilePicture GetAvatar (string facebookUserId)
		{
			// Each user id gets one picture, created on first request and served from the cache
			// after that.
			if(_avatarByFacebookUserId.ContainsKey(facebookUserId))
            {
                return _avatarByFacebookUserId[facebookUserId];
            }

			FBProfilePicture avatar =  Instantiate<FBProfilePicture>(Resources.Load<FBProfilePicture>(ResourceLocator.MAP_PREFABS_FOLDER + "prefab_friend_avatar"));
			avatar.SetFacebookUserId(facebookUserId);
			_avatarByFacebookUserId[facebookUserId] = avatar;
			return avatar;
		}

		// Node pool of connections for reusability

		Dictionary<string, Dictionary<int, MapNodePrefabScript>> _nodesByBranch = new Dictionary<string, Dictionary<int, MapNodePrefabScript>>(); 

		public void Reset ()
		{
			_nodesByBranch.Clear();
			_facebookAvatar = null;
			_avatarByFacebookUserId.Clear();
		}

		public List<MapNodePrefabScript> AllRegisteredNodes
		{
			get
			{
				var nodes = new List<MapNodePrefabScript>();

				foreach (Dictionary<int, MapNodePrefabScript> dict in _nodesByBranch.Values)
				{
					// Flattens every branch into a new list on each access, in the dictionaries'
					// enumeration order.
					nodes.AddRange(dict.Values.Select(node => node));
				}

				return nodes;
			}
		}

		public void Register (string branch, int index, MapNodePrefabScript node)
		{
			if (!_nodesByBranch.ContainsKey(branch))
			{
				_nodesByBranch.Add(branch, new Dictionary<int, MapNodePrefabScript> ());
			}

			// Registering the same branch and index again replaces the earlier node.
			_nodesByBranch[branch][index] = node;
		}

		public void UnRegister (string branch, int index, MapNodePrefabScript node)
		{
			// The node argument is not compared: whatever sits at that branch and index is
			// removed, and unknown keys are ignored.
			if (_nodesByBranch.ContainsKey(branch))
			{
				if (_nodesByBranch[branch].ContainsKey(index))
				{
					_nodesByBranch[branch].Remove(index);
				}
			}
		}

		public Option<MapNodePrefabScript> Get (string branch, int index)
		{
			MapNodePrefabScript node;

			if (_nodesByBranch.ContainsKey(branch) && _nodesByBranch[branch].TryGetValue(index, out node))
			{
				return node;
			}

			// A missing branch or index yields Option.None rather than null.
			return Option.None;
		}
	}
}
