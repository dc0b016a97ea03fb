// Namespaces that files of src import with `using` but whose contents nothing in src needs: declared empty here,
// once, so that those using lines resolve.
namespace KXSGCodec { }
namespace MiniJSON { }
namespace ProtoBuf { }
namespace GameConfigure { }
namespace Games.Item { }
namespace Games.GlobeDefine { }
