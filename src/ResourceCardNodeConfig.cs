/*
 * Serializable data for a resource card node: a renew time and the resources the card demands and
 * supplies. Both lists start empty.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    [Serializable]
    public class ResourceCardNodeConfig : IValidatable
    {
        public int renewTime;
        public List<Resource> demandedResources = new List<Resource>();
        public List<Resource> suppliedResources = new List<Resource>();
    }
}
