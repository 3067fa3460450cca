/*
 * Accepts a fetched config blob only if it has a "config" child node containing every required
 * key; the first missing key rejects it. An empty key list passes as soon as the node exists.
 */
using Alsanor.Foundation.Json;
using System.Collections.Generic;

namespace DorlaRia
{
    public static class RuntimeConfigValidator
    {
        public static bool Validate(JSONNode configs, IEnumerable<string> requiredKeys)
        {
            var configNode = configs.GetNode("config", null);
            if (configNode == null)
            {
                return false;
            }
            foreach (var key in requiredKeys)
            {
                if (!configNode.HasKey(key))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
