// Stand-in for the namespaces MalbersAnimations, CnControls and LogicReference: the game only imports them, so each just has to exist.
namespace MalbersAnimations
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace CnControls
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace LogicReference
{
    internal static class NamespacePlaceholder
    {
    }
}
