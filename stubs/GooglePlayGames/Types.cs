// Stand-in for the Google Play Games plug-in types that the plug-in files in src/GooglePlayGames
// name but that are not in src/ (they are never used beyond being named).
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { Success, Timeout, NotAuthorized, InternalError }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public interface INearbyConnectionClient { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}
