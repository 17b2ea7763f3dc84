/*
 * Holds a user's profile fields and tokens as a bindable object. Name, PhoneNumber and Avatar
 * raise change notifications when set, while Id, Token, RefreshToken and Expire are plain
 * auto-properties. Update copies every field from another IUser in place, so views bound to one
 * instance refresh. Create builds a new copy.
 */
using Calabash.UI;
using Plugin.Abstract.Setting;
using System.Reflection;

namespace Plugin.UI.ViewModels
{
    public class User : ViewModel, IUser
    {
        private string name;
        private string avatar;
        private string phoneNumber;

        [Obfuscation(Exclude = true)]
        public string Name
        {
            get => name;
            set
            {
                name = value;
                TriggerPropertyChanged(nameof(Name));
            }
        }
        [Obfuscation(Exclude = true)]
        public string PhoneNumber
        {
            get => phoneNumber;
            set
            {
                phoneNumber = value;
                TriggerPropertyChanged(nameof(PhoneNumber));
            }
        }

        [Obfuscation(Exclude = true)]
        public string Id { get; set; }

        [Obfuscation(Exclude = true)]
        public string Token { get; set; }

        [Obfuscation(Exclude = true)]
        public int Expire { get; set; }
        [Obfuscation(Exclude = true)]
        public string RefreshToken { get; set; }
        [Obfuscation(Exclude = true)]
        public string Avatar
        {
            get => avatar;
            set
            {
                avatar = value;
                TriggerPropertyChanged(nameof(Avatar));
            }
        }

        /// <summary>
        /// Assigns backing fields directly, so construction raises no notifications. The freshToken
        /// argument becomes RefreshToken.
        /// </summary>
        public User(string userId, string userName, string phoneNumber, string avatar, string token, string freshToken, int expire)
        {
            this.phoneNumber = phoneNumber;
            this.name = userName;
            this.avatar = avatar;
            this.Id = userId;
            this.Token = token;
            this.RefreshToken = freshToken;
            this.Expire = expire;
        }

        public User()
        {

        }

        public void Update(IUser user)
        {
            // Copying through the properties notifies only for Name, PhoneNumber and Avatar.
            // Bindings to the other four see new values only when they are re-read.
            if (user != null)
            {
                this.Name = user.Name;
                this.PhoneNumber = user.PhoneNumber;
                this.Id = user.Id;
                this.Token = user.Token;
                this.RefreshToken = user.RefreshToken;
                this.Expire = user.Expire;
                this.Avatar = user.Avatar;
            }
            else
            {
                // A null user clears the profile to empty strings and an Expire of 0 rather than
                // keeping the old values.
                this.Name = "";
                this.PhoneNumber = "";
                this.Id = "";
                this.Token = "";
                this.RefreshToken = "";
                this.Expire = 0;
                this.Avatar = "";
            }

        }

        public static User Create(IUser user)
        {
            // A null input gives a null result, so callers must handle a missing user.
            if (user == null) return null;
            return new User(user.Id, user.Name, user.PhoneNumber, user.Avatar, user.Token, user.RefreshToken, user.Expire);
        }
    }
}
