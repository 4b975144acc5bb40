/*
 * Checks whether the running Android app has the expected identity and returns the result as a
 * bool. ComPare reads three things through the Unity Java bridge from the current activity's
 * PackageManager: the package name, an MD5 hex digest of the first signing certificate, and
 * whether a given permission is declared. It returns true only when the digest equals a fixed hex
 * string, the package name equals a fixed name (both compared ignoring case) and the permission is
 * not declared. The helpers share no state, but each one needs an Android runtime with a current
 * activity.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class EndGame
{
    /// <summary>
    /// Fetches the app's own package info with the GET_PERMISSIONS flag and scans its
    /// requestedPermissions array, which lists permissions declared in the manifest, not ones
    /// granted at runtime. It returns true on the first case-insensitive match; a null or empty
    /// array gives false.
    /// </summary>
    private static bool hasPermission(string permissionStr)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        //PackageManager
        AndroidJavaClass pmClass = new AndroidJavaClass("android.content.pm.PackageManager");
        string pkgName = activity.Call<string>("getPackageName");
        int GET_PERMISSIONS = pmClass.GetStatic<int>("GET_PERMISSIONS");

        AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", pkgName, GET_PERMISSIONS);

        string[] permissions = packageInfo.Get<string[]>("requestedPermissions");
        if (permissions != null && permissions.Length > 0)
        {
            for (int i = 0; i < permissions.Length; i++)
            {
                if (permissionStr.ToLower().Equals(permissions[i].ToLower()))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private static string GetAndroidPackageName()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        //PackageManager
        AndroidJavaClass pmClass = new AndroidJavaClass("android.content.pm.PackageManager");
        string pkgName = activity.Call<string>("getPackageName");

        return pkgName;
    }
    /// <summary>
    /// Writes each MD5 byte as lowercase hex padded to two digits, so byte 0x0A becomes "a" and
    /// then "0a". The 16 bytes give 32 characters, so the final PadLeft changes nothing for a full
    /// digest.
    /// </summary>
    private static string Md5Func(byte[] data)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] md5Data = md5.ComputeHash(data, 0, data.Length);
        md5.Clear();

        string destString = "";
        for (int i = 0; i < md5Data.Length; i++)
        {
            destString += System.Convert.ToString(md5Data[i], 16).PadLeft(2, '0');
        }
        destString = destString.PadLeft(32, '0');

        return destString;
    }

    /// <summary>
    /// Asks for package info with GET_SIGNATURES and hashes only the first entry's toByteArray. A
    /// null or empty array returns null, and ComPare turns that into an empty string, which never
    /// matches.
    /// </summary>
    private static string GetSignatureMD5Hash()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass pmClass = new AndroidJavaClass("android.content.pm.PackageManager");
        string pkgName = activity.Call<string>("getPackageName");
        int GET_SIGNATURES = pmClass.GetStatic<int>("GET_SIGNATURES");

        AndroidJavaObject pms = activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject pkgInfo = pms.Call<AndroidJavaObject>("getPackageInfo", pkgName, GET_SIGNATURES);

        AndroidJavaObject[] sigs = pkgInfo.Get<AndroidJavaObject[]>("signatures");

        if (sigs != null && sigs.Length > 0)
        {
            byte[] sigData = sigs[0].Call<byte[]>("toByteArray");

            return Md5Func(sigData);
        }

        return null;
    }

    public static bool ComPare()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("com").Append(".freegame").Append(".idlefactoryinc");

        StringBuilder sb2 = new StringBuilder();
        sb2.Append("C3").Append("D3").Append("93").Append("DA").Append("04")
           .Append("19").Append("A5").Append("2B").Append("36").Append("1B")
           .Append("E9").Append("E3").Append("E5").Append("E1").Append("3E")
           .Append("71");

        string apn = GetAndroidPackageName();
        string gameSig = GetSignatureMD5Hash();
        bool hasPermission1 = hasPermission("android.permission.READ_PHONE_STATE");

        // The expected digest is held in upper case, so both sides are lowered before comparing.
        bool equalsSig = sb2.ToString().ToLower().Equals(gameSig == null ? "" : gameSig.ToLower());
        // The negation makes this flag true when the package name differs, so true here means
        // failure.
        bool equalsPackgeName = !sb.ToString().ToLower().Equals(apn == null ? "" : apn.ToLower());

        // Any one of three conditions fails the check: a different signature digest, a different
        // package name, or READ_PHONE_STATE declared in the manifest.
        if (!equalsSig || equalsPackgeName || hasPermission1)
        {
            Debug.LogError("GA Off");
            return false;
        }
        return true;
    }
}
