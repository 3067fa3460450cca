using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// A row of resource containers: resources fill the containers in order and containers
    /// without a resource are hidden. Resources beyond the containers are not shown.
    /// </summary>
    public class UIResourceList : MonoBehaviour
    {
        public List<UIResourceContainer> Containers;

        public void Setup(Resource resource)
        {
            Setup(new List<Resource> { resource }, null);
        }

        /// <summary>
        /// The resource with a large image in place of its icon.
        /// </summary>
        public void Setup(Resource resource, Image image)
        {
            Setup(resource);
            if (Containers.Count > 0)
            {
                Containers[0].ResourceIcon.sprite = image.sprite;
            }
        }

        public void Setup(List<Resource> resources)
        {
            Setup(resources, null);
        }

        /// <summary>
        /// bonusByType may be null. A bonus for a resource's type is added to its shown amount.
        /// </summary>
        public void Setup(List<Resource> resources, Dictionary<ResourceType, Resource> bonusByType)
        {
            for (int i = 0; i < Containers.Count; i++)
            {
                if (i < resources.Count)
                {
                    Containers[i].Setup(WithBonus(resources[i], bonusByType));
                    Containers[i].gameObject.SetActive(true);
                }
                else
                {
                    Containers[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Pulses the shown containers.
        /// </summary>
        public void Pulse()
        {
            foreach (UIResourceContainer container in Containers)
            {
                if (container.gameObject.activeSelf)
                {
                    container.Pulse();
                }
            }
        }

        private Resource WithBonus(Resource resource, Dictionary<ResourceType, Resource> bonusByType)
        {
            Resource bonus;
            if (bonusByType == null || !bonusByType.TryGetValue(resource.type, out bonus))
            {
                return resource;
            }

            return new Resource(resource.type, resource.amount + bonus.amount, resource.currencyIconName);
        }
    }
}
