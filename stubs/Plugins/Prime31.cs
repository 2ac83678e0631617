// Stand-in for the Prime31 namespaces the game imports without using anything from them (P31, P31RestKit) and the unused Badge import: a namespace only exists in an assembly through a type, so each holds an internal placeholder.
namespace P31 { internal class Placeholder {} }
namespace P31RestKit { internal class Placeholder {} }
namespace Badge { internal class Placeholder {} }
