// Stand-in for the diagram library, written from the project's calls: 004's files import this namespace and use nothing from it.
namespace Northwoods.Go.Layout {
  internal static class LayoutNamespace { }
}
