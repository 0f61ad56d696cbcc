// Stand-in for the UnityEngine.EventSystems handler interfaces and ExecuteEvents (calls handlers on a GameObject's components).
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

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISelectHandler> selectHandler
        {
            get { return (h, d) => h.OnSelect(d); }
        }

        public static EventFunction<IDeselectHandler> deselectHandler
        {
            get { return (h, d) => h.OnDeselect(d); }
        }

        public static EventFunction<IMoveHandler> moveHandler
        {
            get { return (h, d) => h.OnMove((AxisEventData)d); }
        }

        public static EventFunction<ISubmitHandler> submitHandler
        {
            get { return (h, d) => h.OnSubmit(d); }
        }

        public static EventFunction<ICancelHandler> cancelHandler
        {
            get { return (h, d) => h.OnCancel(d); }
        }

        // Like Unity: every component of the object that implements T and is active and enabled gets the call.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            List<T> handlers = new List<T>();
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c is T && ShouldSendToComponent(c))
                {
                    handlers.Add((T)(object)c);
                }
            }
            foreach (T handler in handlers)
            {
                // An exception thrown by a handler propagates out of Execute and skips the
                // remaining handlers, unlike Unity, which catches it per handler, logs it with
                // Debug.LogException and carries on.
                functor(handler, eventData);
            }
            return handlers.Count > 0;
        }

        private static bool ShouldSendToComponent(Component c)
        {
            if (c == null || !c.gameObject.activeInHierarchy)
            {
                return false;
            }
            Behaviour b = c as Behaviour;
            return b == null || b.enabled;
        }
    }
}
