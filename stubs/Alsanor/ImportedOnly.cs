// Alsanor framework stand-in: namespaces that the game imports but calls nothing from. Each holds
// one empty internal type, only so that the namespace exists. Server parts among them stand for:
// experiments (none run), offers from the server (none come), lambda calls (offline, none made).
namespace Alsanor.Broker { internal static class BrokerNamespace { } }
namespace Alsanor.AsyncOperations { internal static class AsyncOperationsNamespace { } }
namespace Alsanor.Coroutines { internal static class CoroutinesNamespace { } }
namespace Alsanor.Lambda.Network { internal static class LambdaNetworkNamespace { } }
namespace Alsanor.Lambda.Storage { internal static class LambdaStorageNamespace { } }
namespace Alsanor.LambdaService { internal static class LambdaServiceNamespace { } }
namespace Alsanor.ScreenFlowService { internal static class ScreenFlowServiceNamespace { } }
namespace Alsanor.Services.Experiments { internal static class ExperimentsNamespace { } }
namespace Alsanor.Services.FacebookService { internal static class FacebookServiceNamespace { } }
namespace Alsanor.Services.OffersService { internal static class OffersServiceNamespace { } }
namespace Alsanor.Services.Saga { internal static class SagaNamespace { } }
namespace Alsanor.Social.Unity { internal static class SocialUnityNamespace { } }
namespace Alsanor.Unity { internal static class UnityNamespace { } }
namespace Alsanor.UnityFramework { internal static class UnityFrameworkNamespace { } }
