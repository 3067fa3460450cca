using System.Collections.Generic;
using Alsanor.Services.ConfigService;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// Debug-panel row for one AB test: its name and a dropdown of its groups, preset to the group
    /// currently pinned at the test's position in the pinning string.
    /// </summary>
    public class UIABTestDropdown : MonoBehaviour
    {
        public TextMeshProUGUI TestName;
        public Dropdown Dropdown;

        /// <summary>
        /// Index of this test's character in the AB test groups string.
        /// </summary>
        public int Position { get; private set; }

        private List<string> _keys = new List<string>();

        public void Setup(SbsAbTestConfig abTest, string pinnings)
        {
            Position = abTest.position;
            TestName.text = abTest.name;

            _keys = new List<string>(abTest.groups);
            Dropdown.ClearOptions();
            Dropdown.AddOptions(_keys);

            // Without a pinned group at this position the first group is preselected.
            int selected = 0;
            if (pinnings != null && Position >= 0 && Position < pinnings.Length)
            {
                selected = Mathf.Max(_keys.IndexOf(pinnings[Position].ToString()), 0);
            }
            Dropdown.value = selected;
        }

        /// <summary>
        /// The selected group key, or an empty string when the test has no groups.
        /// </summary>
        public string GetSelectedKey()
        {
            if (Dropdown.value < 0 || Dropdown.value >= _keys.Count)
            {
                return string.Empty;
            }
            return _keys[Dropdown.value];
        }
    }
}
