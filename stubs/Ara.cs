// Stands in for the Ara plug-in: only its namespace, so the scripts' `using Ara;` lines compile.
namespace Ara
{
    // A namespace needs a type to be seen from another assembly.
    internal static class NamespaceMarker { }
}
