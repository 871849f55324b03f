// Stand-in for Steamworks.NET (Steamworks): no Steam client runs here, so Init fails and every call reports failure or nothing.
namespace Steamworks
{
    /// <summary>
    /// There are no members here, unlike Steamworks.NET's EResult, which lists Steam's result codes
    /// such as k_EResultOK.
    /// </summary>
    public enum EResult
    {
    }

    public struct AccountID_t
    {
        public uint m_AccountID;
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public AccountID_t GetAccountID() => new AccountID_t { m_AccountID = (uint)(m_SteamID & 0xFFFFFFFF) };
    }

    public struct UserStatsStored_t
    {
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct AvatarImageLoaded_t
    {
        public CSteamID m_steamID;
        public int m_iImage;
    }

    /// A registration for Steam's callback of type T; with no client none is ever dispatched.
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        public static Callback<T> Create(DispatchDelegate func) => new Callback<T>();
    }

    public static class SteamAPI
    {
        /// Fails: there is no Steam client to connect to.
        public static bool Init() => false;
    }

    public static class SteamUser
    {
        /// <summary>
        /// Gives the default id, unlike Steamworks.NET, which returns the logged-on user's id;
        /// GetAccountID of this id is 0.
        /// </summary>
        public static CSteamID GetSteamID() => default;
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => "";
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend) => 0;
    }

    public static class SteamUtils
    {
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = pnHeight = 0;
            return false;
        }

        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) => false;
    }

    public static class SteamUserStats
    {
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName) => false;
        public static bool ClearAchievement(string pchName) => false;
        public static bool StoreStats() => false;

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            return false;
        }

        public static bool SetStat(string pchName, int nData) => false;
        public static bool SetStat(string pchName, float fData) => false;
    }

    public static class SteamRemoteStorage
    {
        public static bool IsCloudEnabledForAccount() => false;
        public static bool IsCloudEnabledForApp() => false;
        public static bool FileWrite(string pchFile, byte[] pvData, int cubData) => false;
        public static bool FileExists(string pchFile) => false;
        public static int GetFileSize(string pchFile) => 0;
        public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead) => 0;
        public static bool FileDelete(string pchFile) => false;
        public static int GetFileCount() => 0;

        public static bool GetQuota(out ulong pnTotalBytes, out ulong puAvailableBytes)
        {
            pnTotalBytes = puAvailableBytes = 0;
            return false;
        }

        public static string GetFileNameAndSize(int iFile, out int pnFileSizeInBytes)
        {
            pnFileSizeInBytes = 0;
            return "";
        }
    }
}
