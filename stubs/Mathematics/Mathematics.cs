// Stand-in for Unity.Mathematics: src only imports the namespace, so it holds no API.
namespace Unity.Mathematics
{
    static class NamespaceMarker
    {
    }
}
