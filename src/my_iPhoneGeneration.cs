/// <summary>
/// iOS device generations, for LowEndDevice's list of low-end devices.
/// </summary>
public enum my_iPhoneGeneration {
    Unknown,
    iPhone3GS,
    iPhone4,
    iPhone4S,
    iPhone5,
    iPodTouch4Gen,
    iPodTouch5Gen,
    iPad1Gen,
    iPad2Gen,
    iPad3Gen,
    iPadMini1Gen
}
