using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UserDataTests
    {
        [Fact]
        public void SaveThenLoadGivesBackWhatWasSaved()
        {
            PlayerPrefs.File = null;
            UserData.Load();
            UserData.coins = 1234;
            UserData.Save();
            UserData.coins = 0;
            UserData.Load();
            Assert.Equal(1234, UserData.coins);
        }
    }
}
