/*
 * Holds one grapple buff parsed from JSON. It reads the id and a description key at construction
 * and returns the description localized each time it is requested.
 */
using UnityEngine;

namespace Base
{
    public class GrappleBuffConfig
    {
        private int buffId;
        private string buffDesc;

        public GrappleBuffConfig(JsonValue json)
        {
            buffId = json.Get("id").GetInt();
            buffDesc = json.Get("desc").GetString();
        }

        public int GetBuffId()
        {
            return buffId;
        }

        public string GetBuffDesc()
        {
            return LanguageManager.GetInstance().GetText(buffDesc);
        }

    }
}
