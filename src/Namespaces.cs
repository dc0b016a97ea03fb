// Namespaces that files of src import with `using` but whose contents nothing in src needs: declared empty here,
// once, so that those using lines resolve.
namespace GameCmd { }
namespace Networks { }
namespace Geometry { }
namespace KXSGCodec { }
namespace MiniJSON { }
namespace ZNet { }
namespace ProtoBuf { }
namespace GameConfigure { }
