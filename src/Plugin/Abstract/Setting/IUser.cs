/*
 * Declares the read-only account data a signed-in user exposes: profile fields plus Token,
 * RefreshToken and an int Expire.
 */
namespace Plugin.Abstract.Setting
{
    /// <summary>
    /// 用户
    /// </summary>
    public interface IUser
    {
        string Name { get; }

        string PhoneNumber { get; }

        string Id { get; }

        string Token { get; }

        int Expire { get; }

        string RefreshToken { get; }

        string Avatar { get; }
    }
}
