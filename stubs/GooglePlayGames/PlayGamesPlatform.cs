// Plain stand-in for the Google Play Games plug-in: activating it changes nothing; Social answers not signed in.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate() { }
    }
}
