// Stand-in for the Facebook SDK's HideUnityDelegate: FB.Init takes it; the stand-in never hides the game, so never calls it.
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
