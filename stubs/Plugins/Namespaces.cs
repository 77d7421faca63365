// Stand-in for the empty plugin namespaces the scripts import (VoxelBusters native plugins, HOTween).
namespace VoxelBusters.NativePlugins { internal static class Placeholder { } }
namespace VoxelBusters.Utility { internal static class Placeholder { } }
namespace Holoville.HOTween { internal static class Placeholder { } }
namespace Holoville.HOTween.Core { internal static class Placeholder { } }
namespace Holoville.HOTween.Plugins { internal static class Placeholder { } }
