/*
 * Checks language loading. An unknown or empty code keeps the loaded language, and a language
 * given at start is loaded and saved. Choosing one in the pause menu redraws the waiting-room
 * text.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LangueTests
{
    [Fact]
    public void LaLangueChoisieEstChargeeEtUnCodeInconnuLaGarde()
    {
        Partie.Nouvelle(1, 0);
        // Both "xx" and "" are expected to leave English loaded and stored in PlayerPrefs.
        GameManager.gm.ChangeLanguageGame("xx");
        GameManager.gm.ChangeLanguageGame("");
        Assert.Equal("en", PlayerPrefs.GetString("Language"));
        Assert.Equal("The room is full.", LanguageManager.Instance.GetTextValue("SmartLocalization.Z.RoomFull"));

        Partie.Nouvelle(2, 0, enLigne: true, langue: "fr");
        Assert.Equal("fr", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("fr", PlayerPrefs.GetString("Language"));
        Partie.Cliquer("GameManager CreateNewGameTest");
        Assert.Equal("En attente des joueurs... 1 / 2", UIManager.uim.startgame_Panel.transform.Find("WaitingRoom_Panel/Panel/Text").GetComponent<Text>().text);

        Partie.Cliquer("GameManager PauseGame");
        // Picking German in the dropdown is expected to translate the waiting-room text at once.
        Partie.Cliquer("select Langue_Dropdown de");
        Assert.Equal("de", GameManager.gm.currentLanguage);
        Assert.Equal("Warten auf Spieler... 1 / 2", UIManager.uim.startgame_Panel.transform.Find("WaitingRoom_Panel/Panel/Text").GetComponent<Text>().text);
    }
}
