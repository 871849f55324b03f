/*
 * Reads the local Steam user's ID, account ID, persona name and large avatar, returning 0, empty
 * or null when Steam isn't initialized. GetLargeAvatarAsync converts the avatar at once if Steam
 * already has it; otherwise it parks the callback until the AvatarImageLoaded callback for this
 * user arrives and delivers the texture.
 */
using System;
using UnityEngine;
using Steamworks;

/// <summary>
/// Steam 사용자 정보(ID, 닉네임, 큰 아바타) 조회.
/// </summary>
public static class SteamUserService
{
    private static Callback<AvatarImageLoaded_t> _cbAvatarLoaded;
    private static bool _avatarCallbackRegistered;

    /// <summary>Steam이 초기화되지 않은 환경이면 조회하지 않습니다.</summary>
    public static bool IsReady => SteamManager.Initialized;

    public static ulong GetSteamId64()
    {
        if (!IsReady)
            return 0;

        return SteamUser.GetSteamID().m_SteamID;
    }

    public static uint GetAccountId()
    {
        if (!IsReady)
            return 0;

        return SteamUser.GetSteamID().GetAccountID().m_AccountID;
    }

    public static string GetPersonaName()
    {
        if (!IsReady)
            return string.Empty;

        return SteamFriends.GetPersonaName();
    }

    /// <summary>
    /// 해상도가 높은 프로필 사진(최대 184×184)을 비동기로 받습니다.
    /// onDone은 성공 시 텍스처, 실패 시 null.
    /// </summary>
    public static void GetLargeAvatarAsync(Action<Texture2D> onDone)
    {
        if (!IsReady)
        {
            onDone?.Invoke(null);
            return;
        }

        // Registers the loaded callback once, on first use, and keeps it in a static field.
        if (!_avatarCallbackRegistered)
        {
            _cbAvatarLoaded = Callback<AvatarImageLoaded_t>.Create(OnAvatarImageLoaded);
            _avatarCallbackRegistered = true;
        }

        int imageId = SteamFriends.GetLargeFriendAvatar(SteamUser.GetSteamID());
        // -1 means the image is still loading; a later call replaces any earlier parked callback.
        if (imageId == -1)
        {
            _pendingAvatarRequest = onDone;
            return;
        }

        onDone?.Invoke(ImageIdToTexture(imageId));
    }

    private static Action<Texture2D> _pendingAvatarRequest;

    private static void OnAvatarImageLoaded(AvatarImageLoaded_t p)
    {
        if (!IsReady)
            return;

        CSteamID mine = SteamUser.GetSteamID();
        // Ignores avatar loads for other users.
        if (p.m_steamID.m_SteamID != mine.m_SteamID)
            return;

        if (_pendingAvatarRequest != null)
        {
            var cb = _pendingAvatarRequest;
            cb(ImageIdToTexture(p.m_iImage));
            _pendingAvatarRequest = null;
        }
    }

    private static Texture2D ImageIdToTexture(int imageId)
    {
        if (imageId <= 0)
            return null;

        if (!SteamUtils.GetImageSize(imageId, out uint w, out uint h) || w == 0 || h == 0)
            return null;

        // Four bytes per pixel; a 184×184 avatar needs 135,424 bytes.
        int size = (int)(w * h) * 4;
        byte[] rgba = new byte[size];
        if (!SteamUtils.GetImageRGBA(imageId, rgba, size))
            return null;

        var tex = new Texture2D((int)w, (int)h, TextureFormat.RGBA32, mipChain: false);
        tex.LoadRawTextureData(rgba);
        // Uploads to the GPU without mipmaps and leaves the texture readable.
        tex.Apply(updateMipmaps: false, makeNoLongerReadable: false);
        return tex;
    }
}
