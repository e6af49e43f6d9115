/*
 * Lets a class receive the app's focus, pause and quit notifications, each as a separate call.
 */
namespace EasyMobile.Internal
{
    public interface IAppLifecycleHandler
    {
        void OnApplicationFocus(bool isFocus);
        void OnApplicationPause(bool isPaused);
        void OnApplicationQuit();
    }
}
