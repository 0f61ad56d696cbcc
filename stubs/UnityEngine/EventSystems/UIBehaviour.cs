// Stand-in for UnityEngine.EventSystems.UIBehaviour: the MonoBehaviour base of the UI and event-system components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
