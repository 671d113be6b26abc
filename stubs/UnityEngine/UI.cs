// Stand-in for Unity's UI and TextMesh Pro, not their code: the fields that the scripts read and write. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class InputField : Behaviour
    {
        string value = "";

        // As in Unity, null reads back as "".
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class Dropdown : Behaviour
    {
        /// <summary>
        /// Unlike Unity's, setting value neither clamps nor notifies.
        /// </summary>
        public int value;
        public List<OptionData> options = new List<OptionData>();

        public class OptionData
        {
            public string text;

            public OptionData(string text) => this.text = text;
        }
    }

    public class Image : Behaviour
    {
        public float fillAmount;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }
}
