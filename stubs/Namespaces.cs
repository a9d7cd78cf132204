// Stand-in for two outside namespaces that game scripts import but take no types from:
// PROTOTYPE (a prototyping toolkit) and MHLab.PATCH.Utilities (a patcher's utilities).
// A namespace only exists for `using` once it holds a type, hence one empty placeholder in each.

namespace PROTOTYPE
{
    internal static class NamespacePlaceholder { }
}

namespace MHLab.PATCH.Utilities
{
    internal static class NamespacePlaceholder { }
}
