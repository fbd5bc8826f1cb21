// Namespaces the scripts import but take nothing from.
namespace Mogo.Util { }
namespace Mogo.GameData { }
namespace GameData { }
namespace CoreData { }
namespace CSInterface { }
namespace Puppet_Pet_Service { }
namespace AssemblyCSharp { }
// The engine's namespace, imported by CSActivityCode; an empty namespace does not cross assemblies.
namespace UnityEngine.SocialPlatforms { }
