/*
 * Shared helpers: event delivery, PlayerPrefs by key, the save data's cipher, captions'
 * language, prefab paths, store and achievement codes, character sprites and screen sizes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class NJUtil
{
    /// <summary>
    /// This is fixed when the class is initialised. GetTime adds real elapsed seconds to it, so
    /// GetTime advances with realtimeSinceStartup rather than the wall clock.
    /// </summary>
    private static readonly DateTime startTime = DateTime.Now;

    // SendGameEvent(type, null) takes this form too: no values, no callback.
    [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
    public static void SendGameEvent(GameEventType type, Action callback, params object[] args)
    {
        GameEvent ge = new GameEvent(type);
        ge.SetValues(args);
        Deliver(ge);
        // The callback runs only after every receiver has handled the event.
        if (callback != null)
        {
            callback();
        }
    }

    public static void SendGameEvent(GameEventType type, params object[] args)
    {
        SendGameEvent(type, (Action)null, args);
    }

    public static void SendGameEvent_Class<T>(GameEventType type, T data)
    {
        // The JSON round trip hands receivers a separate copy, so their changes never reach the
        // sender's object. T must serialise and deserialise with Newtonsoft.Json.
        T copy = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(data));
        SendGameEvent(type, (Action)null, copy);
    }

    private static void Deliver(GameEvent ge)
    {
        List<GameEventHandler> list = GameEventHandler.GetReceivers(ge.event_type);
        if (list == null)
        {
            return;
        }
        // Delivery iterates a copy, so receivers can register or unregister while an event is
        // being delivered. The Contains check skips a receiver that an earlier one removed during
        // this same event. A receiver added during delivery waits for the next event.
        GameEventHandler[] snapshot = list.ToArray();
        for (int i = 0; i < snapshot.Length; i++)
        {
            if (snapshot[i] != null && list.Contains(snapshot[i]))
            {
                // Each receiver starts reading from the first value, whatever the previous
                // receiver read.
                ge.Rewind();
                snapshot[i].HandleGameEvent(ge);
            }
        }
    }

    public static string PlayerPrefs_Get(PlayerPrefsKey key, string defaultValue)
    {
        return PlayerPrefs.GetString(key.ToString(), defaultValue);
    }

    public static bool PlayerPrefs_Get(PlayerPrefsKey key, bool defaultValue)
    {
        // Booleans are stored as 1 or 0. Any other stored int reads as false.
        return PlayerPrefs.GetInt(key.ToString(), defaultValue ? 1 : 0) == 1;
    }

    public static void PlayerPrefs_Set(PlayerPrefsKey key, string value)
    {
        PlayerPrefs.SetString(key.ToString(), value);
        PlayerPrefs.Save();
    }

    public static void PlayerPrefs_Set(PlayerPrefsKey key, bool value)
    {
        // A bool is written through the int overload, so it is saved immediately too.
        PlayerPrefs_Set(key, value ? 1 : 0);
    }

    public static void PlayerPrefs_Set(PlayerPrefsKey key, int value)
    {
        PlayerPrefs.SetInt(key.ToString(), value);
        PlayerPrefs.Save();
    }

    public static bool PlayerPrefs_HasKey(PlayerPrefsKey key)
    {
        return PlayerPrefs.HasKey(key.ToString());
    }

    private static Aes CreateCipher(string pw)
    {
        Aes aes = Aes.Create();
        using (SHA256 sha = SHA256.Create())
        {
            // The key is the SHA-256 of the UTF-8 password, 32 bytes, which gives AES-256. The IV
            // is its MD5, 16 bytes, one AES block. The same password therefore always rebuilds the
            // same cipher, which lets DecryptString undo EncryptString.
            aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(pw));
        }
        using (MD5 md5 = MD5.Create())
        {
            aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(pw));
        }
        return aes;
    }

    public static string EncryptString(string text, string pw)
    {
        using (Aes aes = CreateCipher(pw))
        {
            byte[] plain = Encoding.UTF8.GetBytes(text);
            // The result is Base64 text, so it can be stored as a PlayerPrefs string.
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    public static string DecryptString(string text, string pw)
    {
        using (Aes aes = CreateCipher(pw))
        {
            // Convert.FromBase64String throws FormatException on text that is not Base64.
            byte[] cipher = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
        }
    }

    public static DateTime GetTime()
    {
        return startTime.AddSeconds(Time.realtimeSinceStartup);
    }

    public static SystemLanguage GetCaptionLanguage()
    {
        // Only Korean, Portuguese, Spanish and French are passed through. Every other system
        // language, Japanese for example, gets English captions.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
            case SystemLanguage.Portuguese:
            case SystemLanguage.Spanish:
            case SystemLanguage.French:
                return Application.systemLanguage;
            default:
                return SystemLanguage.English;
        }
    }

    public static string GetPrefab_Path(PrefabName name)
    {
        // For example, PrefabName.Item_Foothold gives "Prefabs/Item_Foothold".
        return string.Format("Prefabs/{0}", name);
    }

    public static string GetINAPPCode(TableContext_Data.InAPP_Node node)
    {
        // Only IPhonePlayer gets ios_code. Every other platform, including the editor and desktop,
        // gets aos_code. GetAchievementCode below splits the same way.
        return Application.platform == RuntimePlatform.IPhonePlayer ? node.ios_code : node.aos_code;
    }

    public static string GetAchievementCode(TableContext_Data.Achievement_Node node)
    {
        return Application.platform == RuntimePlatform.IPhonePlayer ? node.ios_code : node.android_code;
    }

    public static void ChangeSprite(UISprite sprite, TableContext_Data.Character_Node data, CharacterSpriteName spriteName)
    {
        if (sprite == null || data == null)
        {
            return;
        }
        // The atlas is replaced only when BackGroundManager finds one by that name; otherwise the
        // sprite keeps its current atlas and only its name changes. This needs a live
        // BackGroundManager.
        UIAtlas atlas = EventSingleton<BackGroundManager>.Instance.GetAtlas(data.char_atlas_name);
        if (atlas != null)
        {
            sprite.atlas = atlas;
        }
        sprite.spriteName = string.Format("{0}_{1}", data.char_image_type, spriteName);
    }

    public static void SetText(ref UILabel label, string text)
    {
        label.text = text;
    }

    public static bool CompareTag(Collider other, TagNames tag)
    {
        return other.CompareTag(tag.ToString());
    }

    public static Vector3 GetPosWorld(Transform target)
    {
        return target.position;
    }

    public static float GetScreenHeight()
    {
        // The height is the larger of the base height and 720 divided by the camera's aspect. At
        // 9:19.5 the aspect is about 0.4615, giving about 1560, which is used only if it exceeds
        // BASE_SCREEN_HEIGHT.
        return Mathf.Max(CommonInfo.BASE_SCREEN_HEIGHT, 720f / UICamera.mainCamera.aspect);
    }

    public static void Resize3vs4(Transform target)
    {
        // Only 3:4 screens change the scale. Other resolutions leave it as it was, without
        // resetting it to 1.
        if (GameManager.Instance.currentResolution == ResolutionType.resolution_3v4)
        {
            target.localScale = Vector3.one * 0.75f;
        }
    }
}
