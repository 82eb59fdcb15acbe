// Stand-in for TinyLocalization's Localize component: there is no table, so the label shows its
// key with the parameters filled in ({name} or {index} in the key, else appended), written to the
// UI Text on the same GameObject.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TinyLocalization
{
    public class Localize : MonoBehaviour
    {
        public string key = string.Empty;
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public void SetStringParameter(string name, string value)
        {
            parameters[name] = value;
            Text label = GetComponent<Text>();
            if (label != null)
                label.text = getText();
        }

        public string getText()
        {
            string text = key;
            int index = 0;
            foreach (var pair in parameters)
            {
                string named = "{" + pair.Key + "}", numbered = "{" + index++ + "}";
                if (text.Contains(named))
                    text = text.Replace(named, pair.Value);
                else if (text.Contains(numbered))
                    text = text.Replace(numbered, pair.Value);
                else
                    text += " " + pair.Value;
            }
            return text;
        }
    }
}
