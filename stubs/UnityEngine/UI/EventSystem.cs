// Stand-in for UnityEngine.EventSystems (Unity engine): the event system knows which UI object
// the host has put the pointer on, and sends pointer enter/exit to the handlers there.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
        public GameObject pointerEnter;
        private EventSystem system;

        public PointerEventData(EventSystem eventSystem)
        {
            system = eventSystem;
        }

        public EventSystem eventSystem
        {
            get { return system; }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }

    public class EventSystem : Behaviour
    {
        private static EventSystem currentSystem;

        [NonSerialized] private GameObject pointerOver;

        // The last one enabled in the scene; when that one is gone or off, the first active one.
        public static EventSystem current
        {
            get
            {
                if (currentSystem == null || !currentSystem.isActiveAndEnabled)
                {
                    currentSystem = null;
                    foreach (EventSystem system in Engine.ActiveComponents<EventSystem>())
                    {
                        if (system.enabled)
                        {
                            currentSystem = system;
                            break;
                        }
                    }
                }
                return currentSystem;
            }
            set { currentSystem = value; }
        }

        // The UI object under the pointer, while it is active.
        public GameObject pointerOverObject
        {
            get { return pointerOver != null && pointerOver.activeInHierarchy ? pointerOver : null; }
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverObject != null;
        }

        // Host: the pointer is now on `uiObject` (null: on no UI). As the engine does, objects
        // left (with their parents up to the one shared with the new object) get OnPointerExit
        // and the objects entered get OnPointerEnter.
        public void SetPointerOver(GameObject uiObject)
        {
            GameObject previous = pointerOverObject;
            pointerOver = uiObject;
            if (previous == uiObject)
            {
                return;
            }
            PointerEventData data = new PointerEventData(this) { position = PointerPosition(), pointerEnter = uiObject };
            List<GameObject> left = Chain(previous);
            List<GameObject> entered = Chain(uiObject);
            foreach (GameObject go in left)
            {
                if (!entered.Contains(go))
                {
                    Dispatch<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                }
            }
            foreach (GameObject go in entered)
            {
                if (!left.Contains(go))
                {
                    Dispatch<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
                }
            }
        }

        // Host: a click on `uiObject`, sent to its click handlers (a Button, a Toggle...).
        public void Click(GameObject uiObject)
        {
            PointerEventData data = new PointerEventData(this) { position = PointerPosition(), pointerEnter = uiObject };
            Dispatch<IPointerClickHandler>(uiObject, h => h.OnPointerClick(data));
        }

        private static Vector2 PointerPosition()
        {
            Vector3 mouse = Input.mousePosition;
            return new Vector2(mouse.x, mouse.y);
        }

        private static List<GameObject> Chain(GameObject go)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            return chain;
        }

        // Calls the handlers on one object; disabled behaviours are skipped and a handler's
        // exception is logged, as the engine's event dispatch does.
        private static void Dispatch<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (T handler in go.GetComponents<T>())
            {
                if (handler is Behaviour behaviour && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + handler.GetType().Name + ")");
                }
            }
        }
    }
}
