/*
 * Static build flags; iOS and paid are derived by negating the Android and free flags.
 */
using UnityEngine;

public class TGConfig {
    public static bool isFree = true;
    public static bool isAndroid = true;
    public static bool isAmazon = false;  
    public static bool isSamsung = false;  


    public static bool isIOS () {
        return !isAndroid;
    }

    public static bool isPaid () {
        return !isFree;
    }

}
