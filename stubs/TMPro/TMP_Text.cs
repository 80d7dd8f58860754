// Stand-in for TextMeshPro (TMPro): text components keep their text, colour and size; a
// dropdown keeps its options and value and fires onValueChanged. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        // The label showing the chosen option, if the dropdown has one.
        public TMP_Text captionText;
        private int current;

        // Clamped to the options; a change fires onValueChanged. Ignored while there are none.
        public int value
        {
            get { return current; }
            set
            {
                if (options.Count == 0)
                {
                    return;
                }
                int clamped = Math.Clamp(value, 0, options.Count - 1);
                if (clamped != current)
                {
                    current = clamped;
                    RefreshShownValue();
                    onValueChanged.Invoke(current);
                }
            }
        }

        public void SetValueWithoutNotify(int input)
        {
            current = options.Count == 0 ? 0 : Math.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            current = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<string> optionTexts)
        {
            foreach (string option in optionTexts)
            {
                options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = current < options.Count ? options[current].text : "";
            }
        }
    }
}
