// Stand-in for Unity Visual Scripting (Unity.VisualScripting): src only imports the namespace, so it holds no API.
namespace Unity.VisualScripting
{
    static class NamespaceMarker
    {
    }
}
