// Stand-in for the Unity engine's AnimatorControllerParameter (UnityEngine): a parameter's name, type and defaults.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public AnimatorControllerParameter()
        {
        }

        public AnimatorControllerParameter(string name, AnimatorControllerParameterType type)
        {
            this.name = name;
            this.type = type;
        }

        public string name { get; set; } = "";

        public AnimatorControllerParameterType type { get; set; } = AnimatorControllerParameterType.Float;

        public float defaultFloat { get; set; }

        public int defaultInt { get; set; }

        public bool defaultBool { get; set; }

        internal AnimatorControllerParameter EngineCopy()
        {
            AnimatorControllerParameter p = new AnimatorControllerParameter(name, type);
            p.defaultFloat = defaultFloat;
            p.defaultInt = defaultInt;
            p.defaultBool = defaultBool;
            return p;
        }

        public override bool Equals(object o)
        {
            AnimatorControllerParameter other = o as AnimatorControllerParameter;
            return other != null && name == other.name && type == other.type && defaultFloat == other.defaultFloat
                && defaultInt == other.defaultInt && defaultBool == other.defaultBool;
        }

        public override int GetHashCode()
        {
            return (name ?? "").GetHashCode();
        }
    }
}
