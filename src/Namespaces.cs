// Namespaces that files import but that hold none of the types they use. They are declared here,
// empty, so those imports resolve.

namespace Assets.Code.Extensions { }
namespace Assets.Code.Managers { }
namespace Assets.Code.Social { }
namespace Assets.Code.Tentacles2Touch.ToolBoxReplacements { }
namespace ElvaRen.Common { }
namespace ElvaRen.FFLogic.Actions { }
namespace ElvaRen.FFWD.GUI { }
namespace ElvaRen.Framework.Framework.Identity { }
namespace ElvaRen.Framework.Rewards { }
namespace ElvaRen.Framework.SaveLoadAndSettings.Settings { }
namespace ElvaRen.Framework.Social { }
namespace ElvaRen.Framework.Utility { }
namespace ElvaRen.Framework.Utils { }
namespace ElvaRen.LevelSignatures { }
namespace ElvaRen.Tentacles2Touch.Helpers { }
namespace ElvaRen.Tentacles2Touch.LevelSections { }
namespace ElvaRen.UIPrototype { }
namespace ElvaRen.Utils { }
namespace Lift.Infrastructure { }
namespace Tentacles2.PlayMaker.Actions { }
namespace Tentacles2Touch.Configs.Base { }
namespace Tentacles2Touch.Event { }
