/*
 * Holds this build's target store and device class as inspector settings. Other managers compare
 * TARGET_PLATFORM to switch behaviour that depends on the store.
 */
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
    public enum PLATFORMS
    {
        FACEBOOK,
        WEB,
        AMAZON,
        PLAY_STORE,
        APP_STORE,
        WINDOWS_10
    }

    public enum PLATFORM_TYPES
    {
        MOBILE,
        DESKTOP
    }

    public PLATFORM_TYPES PLATFORM_TYPE;

    public PLATFORMS TARGET_PLATFORM = PLATFORMS.PLAY_STORE;
}
