/*
 * Maps each manifest key to a list of file entries, each carrying a version, a key, metadata
 * strings and a download URL.
 */
using System.Collections.Generic;

namespace DorlaRia
{
    // Result of json-parsing the CDN manifest.
    public class CdnManifest : Dictionary<string, List<CdnManifest.CdnFileInfo>>
    {

        public class CdnFileInfo
        {
            public int fileVersion{ get; set; }
            public string key{ get; set; }
            public Dictionary<string, string> metadata{ get; set; }
            public string url{ get; set; }
        }
    }
}
