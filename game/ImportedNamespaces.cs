// Stand-in for namespaces of outside libraries that the project imports with `using` but takes no type from
// (UnityEngine.UI: UIPack.cs; UnityEngine.Networking: FPI.cs, PABM.cs, TestUsePABM.cs; htmlflash: MainCharStateGlide.cs,
// MainCharStateHoneyPot.cs; Achievement and com.ootii.Messages: FPM.cs; PlayFab.Sample: Master.cs).
// An empty namespace is not visible across assemblies, so they are declared here, in the game's own compilation,
// rather than in stubs/.
namespace UnityEngine.UI
{
}

namespace UnityEngine.Networking
{
}

namespace htmlflash
{
}

namespace Achievement
{
}

namespace com.ootii.Messages
{
}

namespace PlayFab.Sample
{
}
