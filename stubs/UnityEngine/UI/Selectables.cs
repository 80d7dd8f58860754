// Stand-in for UnityEngine.UI (Unity engine): Button, Toggle and Slider keep their state and fire
// their events; GraphicRaycaster reports the UI object the host has put the pointer on. Nothing is
// drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;

        // A pointer click counts only on an interactable control that is active and enabled.
        public bool IsInteractable()
        {
            return interactable && isActiveAndEnabled;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool on;

        // Setting a different value fires onValueChanged.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(on);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public SliderEvent onValueChanged = new SliderEvent();
        public bool wholeNumbers;
        private float min;
        private float max = 1f;
        private float current;

        // Changing a limit keeps the value inside the range without firing the event.
        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                current = Clamp(current);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                current = Clamp(current);
            }
        }

        // Clamped to the range (rounded when wholeNumbers); a change fires onValueChanged.
        public float value
        {
            get { return current; }
            set
            {
                float clamped = Clamp(value);
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged.Invoke(current);
                }
            }
        }

        public void SetValueWithoutNotify(float input)
        {
            current = Clamp(input);
        }

        private float Clamp(float input)
        {
            float clamped = Math.Clamp(input, Math.Min(min, max), Math.Max(min, max));
            return wholeNumbers ? (float)Math.Round(clamped) : clamped;
        }
    }

    // Finds UI under the pointer: the object the host has put the pointer on (see
    // EventSystem.SetPointerOver), when it lies under this raycaster's canvas.
    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            EventSystem system = eventData?.eventSystem != null ? eventData.eventSystem : EventSystem.current;
            GameObject hit = system != null ? system.pointerOverObject : null;
            if (hit == null || !isActiveAndEnabled)
            {
                return;
            }
            for (Transform t = hit.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    resultAppendList.Add(new RaycastResult { gameObject = hit, screenPosition = eventData != null ? eventData.position : default });
                    return;
                }
            }
        }
    }
}
