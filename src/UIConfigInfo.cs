using UnityEngine;
using TMPro;
using Versioning;

namespace DorlaRia
{
    public class UIConfigInfo : MonoBehaviour
    {
        private string _appVersion;
        private string AppVersion
        {
            get 
            {
                if(string.IsNullOrEmpty(_appVersion))
                {
                    var version = Version.Load();
                    _appVersion = version.ToString();
                }
                return _appVersion;
            }
        }

        public TextMeshProUGUI DebugInfo;

        private void OnValidate()
        {
#if UNITY_EDITOR
            if(DebugInfo != null)
            {
                DebugInfo.SetTag("label_version");
            }
#endif
        }

        void OnEnable()
        {
            DebugInfo.text = string.Format("UserID: {0}  v{1}", GetUserID(), AppVersion);
        }

        string GetUserID()
        {
            string userId = ServiceLocator.Get<ISBSCoreService>().UserID;
            return (!string.IsNullOrEmpty(userId)) ? userId : "N/A";
        }
    }
}
