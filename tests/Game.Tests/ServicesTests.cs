using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void J5_TheCarAdPaysCashAndTheDroneThatFliesInLaterPaysGems()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "NameChangeMenu.ExitMenu", "wait 1");
            Assert.Contains("AdCar/_cashAmountText: 200$", game.Screen());
            game.Run("AdCarScript.OnButtonPressed", "AdDialogMenu.OnYesButtonPressed", "wait 2");
            Assert.Equal(1200, GameDataHandler.Instance.PlayerData.Cash);
            Assert.DoesNotContain("AdCar/", game.Screen());

            Animator drone = MapMenu.Instance._adDroneAnimator;
            Assert.False(drone.GetBool(Animator.StringToHash("FlyIn")));
            game.Run("wait 45");
            Assert.True(drone.GetBool(Animator.StringToHash("FlyIn")));
            game.Run("AdCarScript.OnButtonPressed", "AdDialogMenu.OnYesButtonPressed", "wait 2");
            Assert.Equal(10, GameDataHandler.Instance.PlayerData.Gems);
            Assert.True(drone.GetBool(Animator.StringToHash("InstantOut")));
        }
    }

    [Fact]
    public void J26_RenamingSavesTheNameRenamesTheServerUserAndUsesUpTheChanges()
    {
        using (var game = new GameRun())
        {
            game.Run("wait 12", "TMP_InputField.set_text \"\"", "NameChangeMenu.ConfirmButtonClicked", "wait 1");
            Assert.Equal(2, GameDataHandler.Instance.NameChangesLeft);
            Assert.Contains("NameChangeMenu(Clone)", game.Screen());

            game.Run("TMP_InputField.set_text Neo", "NameChangeMenu.ConfirmButtonClicked", "wait 3");
            Assert.Equal("Neo", GameDataHandler.Instance.PlayerData.Name);
            Assert.Equal(1, GameDataHandler.Instance.NameChangesLeft);
            Assert.Contains("Neo", LeaderboardServer.Nicks);

            game.Run("SettingsMenu.Show", "wait 1", "SettingsMenu.OnNameChangeButtonPressed", "wait 1",
                "TMP_InputField.set_text Trinity", "NameChangeMenu.ConfirmButtonClicked", "wait 3");
            Assert.Equal(0, GameDataHandler.Instance.NameChangesLeft);
            Assert.Contains("Trinity", LeaderboardServer.Nicks);
            Assert.Contains("nameChangeButton (off)", game.Screen());
            Assert.Contains("\"Name\": \"Trinity\"", game.Saved("PlayerData"));
        }
    }
}
