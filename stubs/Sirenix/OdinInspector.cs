// Stand-in for Odin Inspector (Sirenix.OdinInspector): src only imports the namespace, so it holds no API.
namespace Sirenix.OdinInspector
{
    static class NamespaceMarker
    {
    }
}
