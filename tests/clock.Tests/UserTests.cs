/*
 * Checks that User.Update copies every field from another User and resets all fields to empty
 * strings and zero when given null, and that User.Create returns null for null input.
 */
using Plugin.UI.ViewModels;
using Xunit;

namespace clock.Tests
{
    public class UserTests
    {
        [Fact]
        public void UpdateCopiesAUserAndBlanksEveryFieldForNull()
        {
            var user = new User();
            user.Update(new User("7", "张三", "13800000000", "a.png", "token", "refresh", 3600));

            Assert.Equal(("7", "张三", "13800000000", "a.png", "token", "refresh", 3600),
                (user.Id, user.Name, user.PhoneNumber, user.Avatar, user.Token, user.RefreshToken, user.Expire));

            user.Update(null);

            Assert.Equal(("", "", "", "", "", "", 0),
                (user.Id, user.Name, user.PhoneNumber, user.Avatar, user.Token, user.RefreshToken, user.Expire));
        }

        [Fact]
        public void CreateReturnsNullForNull()
        {
            Assert.Null(User.Create(null));
        }
    }
}
