using UnityEngine;

#if UNITY_IPHONE
#endif

public enum DeviceType
{
	Android,                        // Android Device
	iPhone,                         // iPhone
	iPhone3G,                       // iPhone 3G
	iPodTouch1Gen,                  // iPod Touch 1st Generation
	iPodTouch2Gen,                  // iPod Touch 2nd Generation
	iPhone3GS,                      // iPhone 3GS
	iPodTouch3Gen,                  // iPod Touch 3rd Generation
	iPodTouch4Gen,                  // iPod Touch 4th Generation
	iPad1Gen,                       // iPad 1st Generation
	iPodTouch5Gen,                  // iPod Touch 5th Generation
	iPodTouchUnknown,								// unknown iPod Touch (later)
	iPhone4,                        // iPhone 4
	iPhone4S,                       // iPhone 4S
	iPad2Gen,                       // iPad 2nd Generation
	iPadMini1Gen,                   // iPad mini 1st Generation
	iPadMini2Gen,                   // iPad mini 2nd Generation
	iPad3Gen,                       // iPad 3rd Generation
	iPad4Gen,                       // iPad 4th Generation
	iPadAir1,                       // iPad Air
	iPadUnknown,										// unknown iPad (later)
	iPhone5,                        // iPhone5
	iPhone5s,												// iPhone5S
	iPhone5c,                       // iPhone5C
	iPhone6,                        // iPhone6
	iPhone6Plus,										// iPhone6Plus
	iPodTouch6Gen,                  // iPod Touch 6th Generation
	iPadMini3Gen,										// iPad mini 3rd Generation
	iPhoneUnknown,									// unknown Iphone (later)
	AppleTV,
    iPad5Gen,                      // iPad 5th Generation
    iPadAir2,                       // iPad Air 2
    iPadMini4Gen,                    // iPad mini 4th Generation
    iPhone6S,
    iPhone6SPlus,
    iPhone7,
    iPhone8,
    iPhoneSE1Gen,
    iPadPro10Inch1Gen,
    iPhone7Plus,
    iPhone8Plus,
    iPhoneX,
    iPadPro10Inch2Gen,
    iPadPro1Gen,
    iPadPro2Gen,
    iOSUnknown,										// unknown Apple iOS device (later)
	Other            // Other (ie Windows, Mac, etc)
}
