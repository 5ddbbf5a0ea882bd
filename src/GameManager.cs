/*
 * Runs a board game session as a scene singleton in three modes: local play against AI, tutorial,
 * and networked Photon rooms. It owns the card decks and the traveler pools. In online play the
 * master client shuffles the decks and broadcasts card ids, collections, scores and positions, and
 * every client rebuilds them from allcards by category and id. An online start follows a fixed
 * order: join and fill the room, deal two travelers per player, create player objects as each
 * character is chosen, then order, colour and place players and show the map. Other managers are
 * reached through their static instances, and every scene change goes through StartAnotherScene.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon;
using UnityEngine.Audio;

/// <summary>
/// Inherits from Photon.PunBehaviour, which supplies photonView and the room callbacks overridden
/// near the end. Each method tagged PunRPC is called by its name as a string through
/// photonView.RPC, so renaming one breaks every caller that sends that string.
/// </summary>
public class GameManager : Photon.PunBehaviour
{
    /// <summary>
    /// Static access point that other scripts use as GameManager.gm. Awake assigns it, so the last
    /// instance to wake replaces any earlier one.
    /// </summary>
    public static GameManager gm;
    public GameObject audioManager;
    public NetworkView networkView;

    /// <summary>
    /// This is the 1-based id of the local player. OnJoinedRoom sets it from the room's player
    /// count at the moment of joining and also writes it into PhotonNetwork.playerName as a decimal
    /// string. OnPhotonPlayerDisconnected later parses that name back into an id. For example, the
    /// third client to join gets id 3 and playerName "3".
    /// </summary>
    public int yourPlayerIdOnNetwork;

    /// <summary>
    /// Awake sizes this array to 6. SendNicknameToOthers uses a player id directly as the index and
    /// accepts only 0 through 5, so 1-based ids up to 5 can store a nickname.
    /// </summary>
    public string[] photonPlayerID;
    /// <summary>
    /// Holds the last id received through SendMasterClientIDToPlayers.
    /// </summary>
    public int masterClientID;

    /// <summary>
    /// Set only in Awake, from the isOnline preference. Nearly every network branch below checks
    /// this flag before sending RPCs.
    /// </summary>
    public bool onlineGame;
    public bool offlineGame;
    public bool isTutorial;

    public string currentLanguage;

    /// <summary>
    /// Full card catalogue. Every deck and collection holds references to these objects. The RPC
    /// receivers find cards here by matching both the category name and the id, so the same numeric
    /// id can appear in different categories.
    /// </summary>
    public List<CardClass> allcards = new List<CardClass>();
    /// <summary>
    /// The decks are drawn from index 0, which counts as the top. RemettreCarteEnDessousDeLaPioche
    /// appends to the end, which counts as the bottom.
    /// </summary>
    public List<CardClass> rencontres = new List<CardClass>();
    public List<CardClass> sourceschaudes = new List<CardClass>();
    public List<CardClass> souvenirs = new List<CardClass>();
    public List<CardClass> repas = new List<CardClass>();
    public List<CardClass> panorama = new List<CardClass>();
    public List<CardClass> accomplissements = new List<CardClass>();
    /// <summary>
    /// allvoyageurs is the complete traveler roster. voyageurs is the draw pool that the dealing
    /// code removes from. RemettreToutesLesCartesDansLesPaquets refills the pool from the first ten
    /// roster entries, while TirerAuSortUnVoyageur refills it from the whole roster.
    /// </summary>
    public List<CharacterClass> allvoyageurs = new List<CharacterClass>();
    public List<CharacterClass> voyageurs = new List<CharacterClass>();
    public CharacterClass voyageurneutre;
    /// <summary>
    /// Collects every card drawn through PiocherUneCarteAuDessus until ResetSelectedCards clears
    /// it. AfficherSelectedCards prints this list.
    /// </summary>
    public List<CardClass> selectedCards = new List<CardClass>();
    /// <summary>
    /// Holds the meal cards drawn through PiocherUnRepas. UpdateRepasCards replaces its whole
    /// content from a list of ids.
    /// </summary>
    public List<CardClass> savedRepas = new List<CardClass>();

    /// <summary>
    /// gameLaunched becomes true in ShowMiniMap or ShowGameView. It turns off the waiting-room
    /// refresh in Update and selects the full-resync branch when a connection is restored.
    /// SendCharacterToPlayer sets isSelectingTraveler.
    /// </summary>
    public bool isPlaying;
    public bool isSelectingTraveler;
    public bool isGameOver;
    public bool isMyTurn;
    public bool isAidoToTokyo;
    public bool gameLaunched;
    public bool isKicked;

    /// <summary>
    /// SendSetTimer passes this value together with secondeTimer to TimerScript, and only on the
    /// client whose player currently goes first.
    /// </summary>
    public int minuteTimer; // to start timer at : e.g.  3 min....    
    public int secondeTimer;

    public List<CharacterClass> memoryCharactersToSelect;

    public GameObject audioAmbianceGenerale;

    /// <summary>
    /// StartAnotherScene stores the current scene-load operation here and polls it every frame
    /// until loading finishes.
    /// </summary>
    public AsyncOperation async;
    public GameObject loadingPanel;
    public GameObject loadingBar;
    public RectTransform loadingbarImage;

    /// <summary>
    /// Being active acts as the reconnecting flag. OnConnectionFail shows the panel, Update retries
    /// the connection each frame while it is visible, and Update hides it once the client is back
    /// in the room.
    /// </summary>
    public GameObject reconnectingToServerPanel;
    public GameObject someoneIsDisconnected;

    /// <summary>
    /// Stored on create and on join so that Update can call ReJoinRoom with this name after a
    /// dropped connection.
    /// </summary>
    public string roomName;

    public AudioMixer audioMixer;

    /// <summary>
    /// Set just before ReJoinRoom so that OnJoinedRoom skips the fresh-join steps. Without it, a
    /// returning client would take a new id from the current player count.
    /// </summary>
    private bool rejoin = false;

    /// <summary>
    /// SendCharacterToPlayer appends two names on every client for each dealt player. Because
    /// StartOnlineGame deals players 1 to n in order, entries 2*(id-1) and 2*(id-1)+1 hold the pair
    /// offered to that player. The disconnect handler relies on this layout.
    /// </summary>
    public List<string> voyageursToAvoid;

    void Awake()
    {
        gm = this;
        isAidoToTokyo = false;
        photonPlayerID = new string[6];

        // A stored isOnline value of 1 turns online mode on. Any other value, or a missing key,
        // leaves it off. The second test then clears offlineGame on both of its branches, so
        // offlineGame is false after Awake whatever is stored.
        if (PlayerPrefs.HasKey("isOnline") && PlayerPrefs.GetInt("isOnline") == 1)
        {
            onlineGame = true;
            offlineGame = false;
        }
        else
        {
            onlineGame = false;
        }

        if (PlayerPrefs.HasKey("isOnline") && PlayerPrefs.GetInt("isOnline") == 0)
        {
            offlineGame = false;
            onlineGame = false;
        }
        else
        {
            offlineGame = false;
        }

        // Time.timeScale carries over between scene loads, so this undoes any speed set through
        // AccelerateGame. The frame rate is capped at 30.
        Time.timeScale = 1.0f;
        Application.targetFrameRate = 30;
        // Reapplies the saved language before any UI reads a localized string.
        ChangeLanguageGame(PlayerPrefs.GetString("Language"));
        // Fades the mixer to the TravelerChoice snapshot over one second.
        audioMixer.FindSnapshot("TravelerChoice").TransitionTo(1f);
    }


    // Use this for initialization
    void Start()
    {
        // Forces a garbage collection and unloads assets that the scene just left no longer
        // references.
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape only opens the quit confirmation panel. The application quits only when
        // QuitApplication is called.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.uim.quitApplicationPanel.SetActive(true);
        }

        // Refreshes the lobby panels every frame while online, before launch, with the start panel
        // visible and a room joined. While the room is below capacity, the master sees "waiting"
        // plus a count such as "2 / 4", with the Start button hidden and a spinner shown. Joiners
        // see the same count on their own panel.
        if (onlineGame && !gameLaunched && UIManager.uim.startgame_Panel.activeSelf && PhotonNetwork.room != null)
        {           
            if (PhotonNetwork.room.playerCount < PhotonNetwork.room.maxPlayers)
            {                
                if (PhotonNetwork.isMasterClient)
                {                                    
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel").gameObject.SetActive(true);
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.StartGamePanel.Waiting") + PhotonNetwork.room.playerCount + " / " + PhotonNetwork.room.maxPlayers;

                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Button_Start").gameObject.SetActive(false);
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Loading_Connect_Image").gameObject.SetActive(true);

                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel").gameObject.SetActive(false);
                }
                else
                {                    
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel").gameObject.SetActive(true);
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.StartGamePanel.Waiting") + PhotonNetwork.room.playerCount + " / " + PhotonNetwork.room.maxPlayers;
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Loading_Connect_Image").gameObject.SetActive(true);
                }
            }
            else if (PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers)
            {                
                PhotonNetwork.room.open = false;

                if (PhotonNetwork.isMasterClient)
                {
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Text").GetComponent<Text>().text = "";
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Button_Start").gameObject.SetActive(true);
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Loading_Connect_Image").gameObject.SetActive(false);

                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel").gameObject.SetActive(false);
                }
                else
                {
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.MainScene.WaitForHost");
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Loading_Connect_Image").gameObject.SetActive(false);
                }
            }
        }

        // Handles the character-selection waiting scene after the start panel closes. Once as many
        // player objects exist as the room allows, everyone sees Waiting_Text and only the master
        // gets the button. Until then everyone sees Waiting_Text2 and nobody gets the button.
        if (onlineGame && !gameLaunched && !UIManager.uim.startgame_Panel.activeSelf && PhotonNetwork.room != null)
        {
            Transform waitingScene = UIManager.uim.sceneChoixPersonnage.transform.FindChild("WaitingChoix");

            if (PlayerManager.pmscript.players.Count == PhotonNetwork.room.maxPlayers)
            {
                waitingScene.FindChild("WaitingWorldCanvas/Waiting_Text").gameObject.SetActive(true);
                waitingScene.FindChild("WaitingWorldCanvas/Waiting_Text2").gameObject.SetActive(false);
                if (PhotonNetwork.isMasterClient)
                {                  
                    waitingScene.FindChild("WaitingWorldCanvas/Button").gameObject.SetActive(true);
                }
                else
                {                   
                    waitingScene.FindChild("WaitingWorldCanvas/Button").gameObject.SetActive(false);
                }
            }
            else
            {
                waitingScene.FindChild("WaitingWorldCanvas/Waiting_Text").gameObject.SetActive(false);
                waitingScene.FindChild("WaitingWorldCanvas/Waiting_Text2").gameObject.SetActive(true);
                waitingScene.FindChild("WaitingWorldCanvas/Button").gameObject.SetActive(false);
            }
        }


        // Reconnect to game
        if (onlineGame && reconnectingToServerPanel.activeSelf)
        {            
            if (PhotonNetwork.connected)
            {                
                if (PhotonNetwork.inRoom)
                {                   
                    // Stops every coroutine on this component. That includes the 60-second
                    // WaitingToReconnect timeout, which would otherwise send the player to the
                    // menu.
                    StopAllCoroutines();

                    reconnectingToServerPanel.SetActive(false);


                    // For a running game, this unpauses the timer and asks the master for decks,
                    // then collections, then positions. The master's handlers broadcast each of
                    // these to the other clients.
                    if (gameLaunched)
                    {             
                        TimerScript.tm.SetPauseTimer(false);

                        Debug.Log("Debut de synchronization.");

                        photonView.RPC("UpdateCardsDecks", PhotonTargets.MasterClient);
                        photonView.RPC("UpdateCollectionsClients", PhotonTargets.MasterClient);
                        photonView.RPC("UpdatePlayersPosition", PhotonTargets.MasterClient);

                        Debug.Log("Fin de synchronization.");
                    }
                    else if (!isSelectingTraveler)
                    {
                        foreach (GameObject player in PlayerManager.pmscript.players)
                        {
                            if (player.GetComponent<PlayerClass>().id == yourPlayerIdOnNetwork)
                            {
                                // Writes the player id back into playerName, because disconnect
                                // handling on other clients parses that name to find the id.
                                PhotonNetwork.playerName = "" + yourPlayerIdOnNetwork;                                

                                photonView.RPC("AddPlayersCharacter", PhotonTargets.Others, yourPlayerIdOnNetwork, player.GetComponent<PlayerClass>().personnage.nom.ToString());
                            }
                        }

                        photonView.RPC("AskForPlayersCharacters", PhotonTargets.MasterClient);
                    }
                    else
                    {                   
                        photonView.RPC("AskForPlayersCharacters", PhotonTargets.MasterClient);
                    }
                }
                else
                {                  
                    rejoin = true;
                    PhotonNetwork.ReJoinRoom(roomName);
                }
            }
            else
            {                
                PhotonNetwork.Reconnect();
            }
        }
    }


    #region GameManagement

    public void QuitApplication()
    {
        Application.Quit();
    }


    /// <summary>
    /// Removes existing player objects, then loads the mainLocal scene through the fading loader.
    /// </summary>
    public void LaunchGame()
    {
        PlayerManager.pmscript.DeletePlayers();
        StartCoroutine(StartAnotherScene("mainLocal"));
    }

    /// <summary>
    /// Builds a local game from saved preferences. After Awake offlineGame is false, so the guard
    /// reduces to not being online. The player total is humans plus AI: for example nbJoueurs 2 and
    /// nbIA 1 gives 3 players, one of them AI.
    /// </summary>
    public void StartGame()
    {
        ResetGame();

        if (!onlineGame && !offlineGame)
        {
            PlayerManager.pmscript.howManyPlayers = PlayerPrefs.GetInt("nbJoueurs") + PlayerPrefs.GetInt("nbIA");
            PlayerManager.pmscript.howManyIAPlayers = PlayerPrefs.GetInt("nbIA");

            PlayerManager.pmscript.GeneratePlayers(PlayerPrefs.GetInt("nbJoueurs"), PlayerPrefs.GetInt("nbIA"));

            ShuffleAllCards();

            // WhoIsFirst runs only when GeneratePlayers produced at least one player.
            if (PlayerManager.pmscript.players.Count > 0)
            {
                PlayerManager.pmscript.WhoIsFirst();
            }

            UIManager.uim.CloseStartGamePanel();
        }
    }

    /// <summary>
    /// Runs on the master and only when the room is full. The journey direction is broadcast first
    /// so that every client's board matches. The traveler pool is then reset to ten, all decks are
    /// shuffled (online this also sends their order), and each player is dealt two travelers.
    /// </summary>
    public void StartOnlineGame()
    {      
        if (PhotonNetwork.room.playerCount >= PhotonNetwork.room.maxPlayers)
        {
            PhotonNetwork.room.open = false; // Close the game, no one can come in.

            UIManager.uim.startgame_Panel.SetActive(false);

            //Send rpc au démarage du jeu pour que les journey reste synchronisé
            photonView.RPC("SetParcoursSens_Online", PhotonTargets.Others, isAidoToTokyo);

            //Générer le bon nombre de joueur
            PlayerManager.pmscript.howManyPlayers = PhotonNetwork.room.maxPlayers;

            CameraNewControlsScript.ccs.ActivateCamera(GameObject.Find("Main Camera"));
            CameraNewControlsScript.ccs.isScripted = false;
            CameraNewControlsScript.ccs.InitializeCamera();

            RemettreToutesLesCartesDansLesPaquets();
            ShuffleAllCards();

            //Envoyer les personnages aux joueurs
            for (int i = 0; i < PlayerManager.pmscript.howManyPlayers; i++)
            {               
                CharacterClass characterOne = PlayerManager.pmscript.RandomCharacter();
                voyageurs.Remove(characterOne);

                CharacterClass characterTwo = PlayerManager.pmscript.RandomCharacter();
                voyageurs.Remove(characterTwo);


                // Targets All, so the master runs the handler too. Every client therefore appends
                // the same names to voyageursToAvoid in the same order. The player ids sent are
                // 1-based, i + 1.
                photonView.RPC("SendCharacterToPlayer", PhotonTargets.All, i + 1, characterOne.nom.ToString(), characterTwo.nom.ToString());
            }
        }
        else
        {            
            Debug.Log("Vous devez attendre que tous les joueurs rejoignent la partie.");
        }
    }

    /// <summary>
    /// Same setup as StartGame without the mode check, and it builds players with
    /// GeneratePlayersTutorial instead.
    /// </summary>
    public void StartTutorialGame()
    {
        ResetGame();

        PlayerManager.pmscript.howManyPlayers = PlayerPrefs.GetInt("nbJoueurs") + PlayerPrefs.GetInt("nbIA");
        PlayerManager.pmscript.howManyIAPlayers = PlayerPrefs.GetInt("nbIA");

        PlayerManager.pmscript.GeneratePlayersTutorial(PlayerPrefs.GetInt("nbJoueurs"), PlayerPrefs.GetInt("nbIA"));

        ShuffleAllCards();

        if (PlayerManager.pmscript.players.Count > 0)
        {
            PlayerManager.pmscript.WhoIsFirst();
        }

        UIManager.uim.CloseStartGamePanel();
    }

    /// <summary>
    /// Clears game state in a fixed order. It clears the game-over flag, hides result panels,
    /// refills the traveler pool, deletes players, resets stations, and shows the map points panel
    /// again.
    /// </summary>
    public void ResetGame()
    {
        isGameOver = false;

        UIManager.uim.MaskActionPanel();
        UIManager.uim.CloseClassementPanel();

        RemettreToutesLesCartesDansLesPaquets();

        PlayerManager.pmscript.DeletePlayers();

        PlateauManager.pm.ResetStations();
        UIManager.uim.map_Panel.transform.FindChild("Points_Panel").gameObject.SetActive(true);
    }

    /// <summary>
    /// Toggles the menu panel only. Time.timeScale is not changed, so the game keeps running under
    /// the menu.
    /// </summary>
    public void PauseGame()
    {
        if (!UIManager.uim.menu_Panel.activeSelf)
        {
            UIManager.uim.menu_Panel.SetActive(true);
        }
        else
        {
            UIManager.uim.menu_Panel.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the engine time scale to the given integer. For example, 2 doubles game speed and 0
    /// freezes time-based updates. Awake restores 1 on the next scene load.
    /// </summary>
    public void AccelerateGame(int speed)
    {
        Time.timeScale = speed;
    }

    public void ResumeGame()
    {
        UIManager.uim.menu_Panel.SetActive(false);
    }

    /// <summary>
    /// Maps the dropdown index to a culture code. Indices 0 to 7 cover the listed cultures, and any
    /// other index keeps the default "en".
    /// </summary>
    public void ChangeLanguageGame(Dropdown liste)
    {
        string langue = "en";

        switch (liste.value)
        {
            case 0:
                langue = "en"; //en
                break;

            case 1:
                langue = "fr"; //fr
                break;

            case 2:
                langue = "de";
                break;

            case 3:
                langue = "es-ES";
                break;

            case 4:
                langue = "it";
                break;

            case 5:
                langue = "pt-BR";
                break;
           

            case 6:
                langue = "en-US";
                break;

            case 7:
                langue = "fr-CA";
                break;
        }

        LanguageManager.Instance.ChangeLanguage(langue);

        // The preference stores the code the library actually loaded, read back from
        // CurrentlyLoadedCulture, rather than the requested string.
        currentLanguage = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
        PlayerPrefs.SetString("Language", currentLanguage);
    }

    /// <summary>
    /// Called by Awake with the saved preference. It applies the language and stores the loaded
    /// culture code the same way as the dropdown overload.
    /// </summary>
    public void ChangeLanguageGame(string lang)
    {
        LanguageManager.Instance.ChangeLanguage(lang);

        currentLanguage = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
        PlayerPrefs.SetString("Language", currentLanguage);
    }

    public void CloseGame()
    {

        // Marks the first game as played only for a tutorial, and only when the FirstGame key
        // already exists with value 0. It then returns to the menu scene.
        if (isTutorial && PlayerPrefs.HasKey("FirstGame") && PlayerPrefs.GetInt("FirstGame") == 0)
        {
            PlayerPrefs.SetInt("FirstGame", 1);
        }

        StartCoroutine(StartAnotherScene("menu"));
    }
    #endregion

    #region FonctionsDeJeu

    /// <summary>
    /// Flips the journey direction on this client only. In online play StartOnlineGame later sends
    /// the value to the others through SetParcoursSens_Online.
    /// </summary>
    public void SetParcoursSens()
    {
        if (!isAidoToTokyo)
        {
            isAidoToTokyo = true;
        }
        else
        {
            isAidoToTokyo = false;
        }
    }

    public void SetTutorial()
    {
        if (isTutorial)
        {
            isTutorial = false;
        }
        else
        {
            isTutorial = true;
        }

    }

    /// <summary>
    /// Silences every station ambience. It visits each direct child of Ambiance_Station and then
    /// each of that child's own children. Every grandchild must have both an AudioSource and a
    /// ShuffleFXAmbScript. Setting isPlaying to true goes with stopping the sound, the same pairing
    /// StopAmbianceGeneraleSound uses, and the mixer then fades to the General snapshot.
    /// </summary>
    public void MuteAudioStationAmbiance()
    {

        foreach (Transform ambiance_station in audioManager.transform.FindChild("Ambiance_Station"))
        {
            ambiance_station.GetComponent<AudioSource>().Stop();

            if (ambiance_station.GetComponent<AmbianceRandomFXScript>())
            {
                ambiance_station.GetComponent<AmbianceRandomFXScript>().isPlaying = true;
            }

            foreach (Transform ambiance_random in ambiance_station)
            {
                ambiance_random.GetComponent<AudioSource>().Stop();
                ambiance_random.GetComponent<ShuffleFXAmbScript>().StopAllCoroutines();
                ambiance_random.GetComponent<ShuffleFXAmbScript>().isPlaying = true;
                ambiance_random.GetComponent<ShuffleFXAmbScript>().ResetPlaylist();
            }
        }

        audioMixer.FindSnapshot("General").TransitionTo(1f);
    }

    /// <summary>
    /// The other clients receive the master's direction, overwrite their local value, and
    /// re-initialise the camera for that direction.
    /// </summary>
    [PunRPC]
    void SetParcoursSens_Online(bool etat)
    {
        isAidoToTokyo = etat;
        CameraNewControlsScript.ccs.InitializeCamera();
    }


    /// <summary>
    /// Shuffles the meal, encounter, hot-spring and souvenir decks. The achievements and panorama
    /// lists are left alone. Online, the deck contents are then sent to every other client, from
    /// whichever client ran this.
    /// </summary>
    public void ShuffleAllCards()
    {
        repas.Shuffle();
        rencontres.Shuffle();
        sourceschaudes.Shuffle();
        souvenirs.Shuffle();

        if (onlineGame)
        {
            UpdateCardsDecks();
        }
    }

    /// <summary>
    /// Replaces the meal deck with the card order sent by the master. For each received id in turn,
    /// it scans allcards for a card whose category name and id both match. For example, ids [4, 1]
    /// with category "Relais" produce repas = [Relais#4, Relais#1]. An id with no match is skipped.
    /// </summary>
    [PunRPC]
    public void SendShuffledRepasCardsToClients(int[] cards_id, string categorie)
    {
        repas.Clear();
        // TrimExcess releases the old capacity after Clear. The list is then refilled with Add.
        repas.TrimExcess();
              
        for (int i = 0; i < cards_id.Length; i++)
        {           
            foreach (CardClass card in allcards)
            {               
                if (card.categorie.ToString() == categorie && card.id == cards_id[i])
                {
                    repas.Add(card);                   
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild as the meal deck, applied to souvenirs, which use the Echoppe category sent by
    /// UpdateCardsDecks.
    /// </summary>
    [PunRPC]
    public void SendShuffledSouvenirCardsToClients(int[] cards_id, string categorie)
    {
        souvenirs.Clear();
        souvenirs.TrimExcess();
       
        for (int i = 0; i < cards_id.Length; i++)
        {            
            foreach (CardClass card in allcards)
            {               
                if (card.categorie.ToString() == categorie && card.id == cards_id[i])
                {                 
                     souvenirs.Add(card);                    
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild, applied to the encounter deck. The order of the ids array becomes the draw
    /// order, with index 0 on top.
    /// </summary>
    [PunRPC]
    public void SendShuffledRencontreCardsToClients(int[] cards_id, string categorie)
    {
        rencontres.Clear();
        rencontres.TrimExcess();
          
        for (int i = 0; i < cards_id.Length; i++)
        {           
            foreach (CardClass card in allcards)
            {               
                if (card.categorie.ToString() == categorie && card.id == cards_id[i])
                {                    
                    rencontres.Add(card);                    
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild, applied to the hot-spring deck.
    /// </summary>
    [PunRPC]
    public void SendShuffledSourceChaudeCardsToClients(int[] cards_id, string categorie)
    {
        sourceschaudes.Clear();
        sourceschaudes.TrimExcess();
              
        for (int i = 0; i < cards_id.Length; i++)
        {            
            foreach (CardClass card in allcards)
            {               
                if (card.categorie.ToString() == categorie && card.id == cards_id[i])
                {                   
                    sourceschaudes.Add(card);                   
                }
            }
        }
    }

    /// <summary>
    /// Same rebuild, applied to the achievements list, which ShuffleAllCards does not shuffle but
    /// UpdateCardsDecks still sends.
    /// </summary>
    [PunRPC]
    public void SendAccomplissementCardsToClients(int[] cards_id, string categorie)
    {
        accomplissements.Clear();
        accomplissements.TrimExcess();
              
        for (int i = 0; i < cards_id.Length; i++)
        {            
            foreach (CardClass card in allcards)
            {               
                if (card.categorie.ToString() == categorie && card.id == cards_id[i])
                {                   
                    accomplissements.Add(card);                    
                }
            }
        }
    }

    /// <summary>
    /// Sends the five decks as arrays of card ids plus a category name. Each receiver resolves
    /// these against its own allcards. It is also a PunRPC so that reconnecting clients can ask the
    /// master to run it. The arrays are built even offline, but nothing is sent then.
    /// </summary>
    [PunRPC]
    public void UpdateCardsDecks()
    {
        int[] tmpIds = new int[repas.Count];
        for (int i = 0; i < repas.Count; i++)
        {
            tmpIds[i] = repas[i].id;
        }
       

        if (onlineGame)
        {
            photonView.RPC("SendShuffledRepasCardsToClients", PhotonTargets.Others, tmpIds, CardClass.Categories.Relais.ToString());
        }
      

        tmpIds = new int[souvenirs.Count];
        for (int i = 0; i < souvenirs.Count; i++)
        {
            tmpIds[i] = souvenirs[i].id;
        }
            
        if (onlineGame)
        {
            photonView.RPC("SendShuffledSouvenirCardsToClients", PhotonTargets.Others, tmpIds, CardClass.Categories.Echoppe.ToString());
        }
      

        tmpIds = new int[rencontres.Count];
        for (int i = 0; i < rencontres.Count; i++)
        {
            tmpIds[i] = rencontres[i].id;
        }

        if (onlineGame)
        {
            photonView.RPC("SendShuffledRencontreCardsToClients", PhotonTargets.Others, tmpIds, CardClass.Categories.Rencontre.ToString());
        }

        tmpIds = new int[sourceschaudes.Count];
        for (int i = 0; i < sourceschaudes.Count; i++)
        {
            tmpIds[i] = sourceschaudes[i].id;
        }

        if (onlineGame)
        {
            photonView.RPC("SendShuffledSourceChaudeCardsToClients", PhotonTargets.Others, tmpIds, CardClass.Categories.SourceChaude.ToString());
        }

        tmpIds = new int[accomplissements.Count];
        for (int i = 0; i < accomplissements.Count; i++)
        {
            tmpIds[i] = accomplissements[i].id;
        }

        if (onlineGame)
        {
            photonView.RPC("SendAccomplissementCardsToClients", PhotonTargets.Others, tmpIds, CardClass.Categories.Accomplissements.ToString());
        }
    }

    /// <summary>
    /// Sends each player's state as a sequence of five RPCs that must be handled in this order.
    /// Clean zeroes the collection, points and coins. SendCollection re-adds the cards and their
    /// bonus points. SendDonations restores coins and adds the donation on top of the cleaned
    /// points. Panorama levels and the map medallion follow.
    /// </summary>
    [PunRPC]
    public void UpdateCollectionsClients()
    {
        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            PlayerClass pc = player.GetComponent<PlayerClass>();

            int[] tmpCardsIds = new int[pc.collection.Count];
            string[] tmpCategoriesIds = new string[pc.collection.Count];
            for (int i = 0; i < pc.collection.Count; i++)
            {
                tmpCardsIds[i] = pc.collection[i].id;
                tmpCategoriesIds[i] = pc.collection[i].categorie.ToString();
            }

            if (onlineGame)
            {
                Debug.Log("Updating Collection for players" + pc.id + ". With " + tmpCardsIds.Length + " cards.");
                photonView.RPC("CleanCollectionBeforeUpdate", PhotonTargets.Others, pc.id);

                photonView.RPC("SendCollectionToClients", PhotonTargets.Others, tmpCardsIds, tmpCategoriesIds, pc.id);

                photonView.RPC("SendDonationsAndCoinsToClients", PhotonTargets.Others, pc.offrandeTemple, pc.piece, pc.id);

                photonView.RPC("SendPanoramaToClients", PhotonTargets.Others, pc.niveauPanoramaRiziere, pc.niveauPanoramaMontagne, pc.niveauPanoramaMer, pc.id);

                photonView.RPC("RefreshMedaillonsPlayers", PhotonTargets.Others, pc.id);
            }
        }
    }

    /// <summary>
    /// Moves this player's medallion on the map to their current station for the current journey
    /// day.
    /// </summary>
    [PunRPC]
    public void RefreshMedaillonsPlayers(int idplayer)
    {        
        PlayerClass pc = PlayerManager.pmscript.Joueur(idplayer);
        UIManager.uim.MoveMedaillonOnMap(pc.stationActuelle.GetComponent<StationClass>(), PlayerManager.pmscript.idJourney, pc.gameObject);
    }

	/// <summary>
	/// Finds the player by id, where the last match wins, and ignores unknown ids. The donation is
	/// added to the non-collection points rather than set. This relies on
	/// CleanCollectionBeforeUpdate having zeroed them: for example, a donation of 3 after a clean
	/// leaves 3 points.
	/// </summary>
	[PunRPC]
	public void SendDonationsAndCoinsToClients(int donation, int coins, int idplayer)
	{
        PlayerClass pc = null;

        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == idplayer)
            {
                pc = player.GetComponent<PlayerClass>();
            }
        }

        if (pc == null)
        {
            return;
        }

        pc.offrandeTemple = donation;
        pc.piece = coins;
        pc.pointDeVictoireNonCollection += donation;
    }

    /// <summary>
    /// Overwrites the three panorama levels of the matching player. An unknown id is ignored.
    /// </summary>
    [PunRPC]
    public void SendPanoramaToClients(int riz, int mont, int mer, int idplayer)
    {
        PlayerClass pc = null;

        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == idplayer)
            {
                pc = player.GetComponent<PlayerClass>();
            }
        }

        if (pc == null)
        {
            return;
        }

        pc.niveauPanoramaRiziere = riz;
        pc.niveauPanoramaMontagne = mont;
        pc.niveauPanoramaMer = mer;    
    }

    /// <summary>
    /// Resets the collection, both point totals and the coins. Temple donations and panorama levels
    /// are not touched here because the following RPCs overwrite them.
    /// </summary>
    [PunRPC]
    public void CleanCollectionBeforeUpdate(int idplayer){
        PlayerClass pc = null;

        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == idplayer)
            {
                pc = player.GetComponent<PlayerClass>();
            }
        }

        if (pc == null)
        {
            return;
        }

        pc.collection.Clear();
        pc.collection.TrimExcess();
        pc.pointDeVictoireCollection = 0;
        pc.pointDeVictoireNonCollection = 0;
        pc.piece = 0;
    }
    /// <summary>
    /// Rebuilds a collection from parallel id and category arrays. A null array, a length mismatch
    /// or an unknown player ends the call with no change. For every matched card it recomputes the
    /// collection points, refreshes the HUD, and then applies the bonuses.
    /// </summary>
    [PunRPC]
    public void SendCollectionToClients(int[] cards_id, string[] categoriecard_id, int idplayer)
    {
        PlayerClass pc = null;

        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == idplayer)
            {
                pc = player.GetComponent<PlayerClass>();
            }
        }

        if (pc == null || cards_id == null || categoriecard_id == null || categoriecard_id.Length != cards_id.Length)
        {
            return;
        }

        for (int i = 0; i < cards_id.Length; i++)
        {
            foreach (CardClass card in allcards)
            {
                if (card.categorie.ToString() == categoriecard_id[i] && card.id == cards_id[i])
                {
                    pc.collection.Add(card);
                    PlayerManager.pmscript.UpdateCollectionPoints(pc);

                    UIManager.uim.RefreshPlayersInfos();

                    // The bonuses add up per card. Mitsukuni gains 1 for each hot spring and 1 for
                    // each achievement. Umegae gains 1 for each achievement. A Samurai encounter
                    // gives 3. Every hot spring also adds its valeurVictoire. For example,
                    // Mitsukuni receiving a hot spring worth 2 gains 1 + 2 = 3 points.
                    if (pc.personnage.nom == CharacterClass.CharacterName.Mitsukuni && card.categorie == CardClass.Categories.SourceChaude)
                    {
                        pc.pointDeVictoireNonCollection++;
                    }

                    if (pc.personnage.nom == CharacterClass.CharacterName.Mitsukuni && card.categorie == CardClass.Categories.Accomplissements)
                    {
                        pc.pointDeVictoireNonCollection++;
                    }

                    if (pc.personnage.nom == CharacterClass.CharacterName.Umegae && card.categorie == CardClass.Categories.Accomplissements)
                    {
                        pc.pointDeVictoireNonCollection++;
                    }

                    if (card.categorie == CardClass.Categories.Rencontre && card.rencontreNom == CardClass.Rencontres.Samurai)
                    {
                        pc.pointDeVictoireNonCollection += 3;
                    }

                    if (card.categorie == CardClass.Categories.SourceChaude)
                    {
                        pc.pointDeVictoireNonCollection += card.valeurVictoire;
                    }

                }
            }
        }
    }

    /// <summary>
    /// The master sends the journey day first, so clients rebuild the board before receiving
    /// positions. It then sends each player's target world position and station id, and finally
    /// asks everyone to refresh the first-player marker.
    /// </summary>
    [PunRPC]
    public void UpdatePlayersPosition()
    {
        photonView.RPC("SendPlateauJourneyToClients", PhotonTargets.Others, PlayerManager.pmscript.idJourney);

        foreach (GameObject playerObject in PlayerManager.pmscript.players)
        {
            PlayerClass pc = playerObject.GetComponent<PlayerClass>();

            if (onlineGame)
            {
                // Stays at Vector3.zero when no station matches the player's idStationOccupied, or
                // when the branch below sets nothing.
                Vector3 placeVector = Vector3.zero;

                foreach (GameObject s in PlateauManager.pm.stations)
                {
                    StationClass sc = s.GetComponent<StationClass>();

                    if (sc.id == pc.idStationOccupied)
                    {
                        // At a relay the slot is the player's ordre, so player order 3 uses
                        // Place3. At other stations, rooms for fewer than 4 players only set
                        // Place1, and only for the last player to arrive. Rooms for 4 or more send
                        // the last arrival to Place2 and everyone else to Place1.
                        if (sc.type == StationClass.Stations.Relais)
                        {
                            placeVector = sc.transform.FindChild("Emplacement/Place" + pc.ordre + "/Place_Position").position;
                        }
                        else
                        {
                            if (PhotonNetwork.room.maxPlayers < 4)
                            {
                                if (pc.isLastArrived)
                                {
                                    placeVector = sc.transform.FindChild("Emplacement/Place1/Place_Position").position;
                                }
                            }
                            else
                            {
                                if (pc.isLastArrived)
                                {
                                    placeVector = sc.transform.FindChild("Emplacement/Place2/Place_Position").position;
                                }
                                else
                                {
                                    placeVector = sc.transform.FindChild("Emplacement/Place1/Place_Position").position;
                                }
                            }
                        }
                    }
                }

                photonView.RPC("SendPlayerPositionToClients", PhotonTargets.Others, placeVector.x, placeVector.y, placeVector.z, pc.id, pc.idStationOccupied);
            }
        }
        photonView.RPC("RefreshFirstPlayerForAll", PhotonTargets.Others);
    }

    /// <summary>
    /// Works in two passes. The first pass removes the player from every occupied station and
    /// re-centres that station's map logo. The second pass attaches the player to the received
    /// station, aims the nav agent at their ordre slot there, and places them at the received
    /// coordinates.
    /// </summary>
    [PunRPC]
    public void SendPlayerPositionToClients(float pX, float pY, float pZ, int idplayer, int idstation)
    {

        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == idplayer)
            {
                foreach (GameObject station in PlateauManager.pm.stations)
                {
                    if (station.GetComponent<StationClass>().occupants.Count > 0)
                    {
                        //Arranger la logo de la map
                        if (station.GetComponent<StationClass>().type != StationClass.Stations.Relais)
                        {

                            // On non-relay stations the logo rises to y 42 when the map point has
                            // an Emplacement2_Point child and there are more than 3 players, and
                            // otherwise sits at 22. The start relay point always uses 22. This
                            // runs for every occupied station, not only the one the player leaves.
                            GameObject pointMap = UIManager.uim.map_Panel.transform.FindChild("Points_Panel/Journee" + PlayerManager.pmscript.idJourney + "_Panel/Station_" + station.GetComponent<StationClass>().id + "_Point").gameObject;

                            bool enable2thPosition = false;

                            foreach (Transform child in pointMap.transform)
                            {
                                if (child.name == "Emplacement2_Point" && PlayerManager.pmscript.howManyPlayers > 3)
                                {
                                    enable2thPosition = true;
                                }
                            }

                            if (!enable2thPosition)
                            {
                                pointMap.transform.FindChild("logo").GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 22.0f);
                            }
                            else
                            {
                                pointMap.transform.FindChild("logo").GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 42.0f);
                            }
                        }
                        else
                        {
                            GameObject pointMap = UIManager.uim.map_Panel.transform.FindChild("Points_Panel/Relais_Start_Point").gameObject;

                            pointMap.transform.FindChild("logo").GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 22.0f);
                        }

                        if (station.GetComponent<StationClass>().occupants.Contains(player))
                        {
                            station.GetComponent<StationClass>().occupants.Remove(player);
                        }
                    }
                }
            }
        }

        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == idplayer)
            {

                foreach (GameObject station in PlateauManager.pm.stations)
                {
                    if (station.GetComponent<StationClass>().id == idstation)
                    {
                        player.GetComponent<PlayerClass>().stationActuelle = station;
                        station.GetComponent<StationClass>().occupants.Add(player);

                        // The nav target is always the Place slot matching ordre, even at
                        // non-relay stations, where the position set just below may come from
                        // Place1 or Place2 instead.
                        player.GetComponent<PlayerClass>().targetToMove = station.transform.Find("Emplacement/Place" + player.GetComponent<PlayerClass>().ordre + "/Place_Position").gameObject;
                        player.GetComponent<PlayerClass>().SetNavMeshGoal(player.GetComponent<PlayerClass>().targetToMove);
                    }
                }

                player.transform.position = new Vector3(pX, pY, pZ);
                player.GetComponent<PlayerClass>().idStationOccupied = idstation;
            }
        }

        UIManager.uim.RefreshPlayersInfos();

    }

    /// <summary>
    /// Replaces savedRepas with the Relais cards matching the given ids, kept in the given order.
    /// </summary>
    [PunRPC]
    public void UpdateRepasCards(int[] cards_id)
    {
        savedRepas.Clear();
        savedRepas.TrimExcess();

        for (int i = 0; i < cards_id.Length; i++)
        {
            foreach (CardClass card in allcards)
            {
                if (card.categorie == CardClass.Categories.Relais && card.id == cards_id[i])
                {
                    savedRepas.Add(card);
                }
            }
        }
    }
    
    /// <summary>
    /// Calls SetPlateau only when the day actually changed, so repeated resyncs do not rebuild the
    /// board each time.
    /// </summary>
    [PunRPC]
    public void SendPlateauJourneyToClients(int idjourney)
    {
        if (PlayerManager.pmscript.idJourney != idjourney)
        {
            PlayerManager.pmscript.idJourney = idjourney;
            PlateauManager.pm.SetPlateau();
        }
    }

    [PunRPC]
    public void ResetSavedRepasCards()
    {
        savedRepas.Clear();
        savedRepas.TrimExcess();
    }

    /// <summary>
    /// These single-deck shuffles act locally and, unlike ShuffleAllCards, send nothing to other
    /// clients.
    /// </summary>
    public void ShuffleSouvenirsCards()
    {
        souvenirs.Shuffle();
    }

    public void ShuffleRencontresCards()
    {
        rencontres.Shuffle();
    }

    public void ShuffleRepasCards()
    {
        repas.Shuffle();
    }

    public void ShuffleSourcesChaudesCards()
    {
        sourceschaudes.Shuffle();
    }

    /// <summary>
    /// Picks a uniform index from 0 to Count - 1, since the integer Random.Range excludes its upper
    /// bound. It removes that card and returns it. An empty deck returns null.
    /// </summary>
    public CardClass PiocherUneCarteRandom(List<CardClass> paquet)
    {
        if (paquet.Count > 0)
        {
            int alea = UnityEngine.Random.Range(0, paquet.Count);
            CardClass cardPicked = paquet[alea];
            paquet.Remove(paquet[alea]);
            return cardPicked;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Takes the card at index 0, removes it, and also records it in selectedCards. An empty deck
    /// logs a message and returns null.
    /// </summary>
    public CardClass PiocherUneCarteAuDessus(List<CardClass> paquet)
    {
        CardClass cardPicked = null;

        if (paquet.Count > 0)
        {
            cardPicked = paquet[0];
            paquet.Remove(paquet[0]);
            selectedCards.Add(cardPicked);
        }
        else
        {
            Debug.Log("Il n'y a plus de carte dans le paquet.");
        }

        return cardPicked;
    }


    /// <summary>
    /// Same top draw, but the card is recorded in savedRepas instead of selectedCards.
    /// </summary>
    public CardClass PiocherUnRepas(List<CardClass> paquet)
    {
        CardClass cardPicked = null;

        if (paquet.Count > 0)
        {
            cardPicked = paquet[0];
            paquet.Remove(paquet[0]);
            savedRepas.Add(cardPicked);
        }
        else
        {
            Debug.Log("Il n'y a plus de carte dans le paquet.");
        }

        return cardPicked;
    }

    /// <summary>
    /// Applies the effect of the first panorama card whose nom matches. Setting i to Count ends the
    /// loop after that card. When no name matches, nothing happens.
    /// </summary>
    public void PiocherUnPanorama(PlayerClass p, string nom)
    {
        for (int i = 0; i < panorama.Count; i++)
        {
            if (panorama[i].nom == nom)
            {
                panorama[i].EffetPanorama(p, panorama[i]);
                i = panorama.Count;
            }
        }
    }

    /// <summary>
    /// Starts the camera panorama transition while the level is below that panorama's cap: Mer 5,
    /// Montagne 4, Riziere 3. Online, it plays only on the client of the player concerned. Any
    /// other name does nothing.
    /// </summary>
    [PunRPC]
    public void AddPanorama(int id, string nom)
    {
        PlayerClass pc = null;

        foreach (GameObject p in PlayerManager.pmscript.players)
        {
            if (p.GetComponent<PlayerClass>().id == id)
            {
                pc = p.GetComponent<PlayerClass>();
                // continue does not end the search, so when several players share an id the last
                // one found is used.
                continue;
            }
        }

        switch (nom)
        {
            case "Mer":
                if (pc.niveauPanoramaMer < 5)
                {
                    if (!onlineGame || yourPlayerIdOnNetwork == pc.id)
                    {
                        StartCoroutine(CameraNewControlsScript.ccs.LaunchCameraPanoramaTransition(nom, pc.niveauPanoramaMer));
                    }
                }
                else
                {
                    Debug.Log("Vous avez déjà compléter ce panorama!");
                }

                break;

            case "Montagne":

                if (pc.niveauPanoramaMontagne < 4)
                {
                    if (!onlineGame || yourPlayerIdOnNetwork == pc.id)
                    {
                        StartCoroutine(CameraNewControlsScript.ccs.LaunchCameraPanoramaTransition(nom, pc.niveauPanoramaMontagne));
                    }
                }
                else
                {
                    Debug.Log("Vous avez déjà compléter ce panorama!");
                }
                break;
            case "Riziere":

                if (pc.niveauPanoramaRiziere < 3)
                {
                    if (!onlineGame || yourPlayerIdOnNetwork == pc.id)
                    {
                        StartCoroutine(CameraNewControlsScript.ccs.LaunchCameraPanoramaTransition(nom, pc.niveauPanoramaRiziere));
                    }
                }
                else
                {
                    Debug.Log("Vous avez déjà compléter ce panorama!");
                }
                break;
        }
    }

    /// <summary>
    /// The local list hides the selectedCards field. ResetSelectedCards clears the field, then
    /// three top draws fill both the field and this returned list. For example, with 2 souvenirs
    /// left the return value is [c1, c2, null] while the field holds only [c1, c2].
    /// </summary>
    public List<CardClass> PiocherSouvenirsEchoppe()
    {
        List<CardClass> selectedCards = new List<CardClass>();

        ResetSelectedCards();

        for (int i = 0; i < 3; i++)
        {
            selectedCards.Add(PiocherUneCarteAuDessus(souvenirs));
        }

        return selectedCards;
    }


    /// <summary>
    /// Appending puts the card at the bottom, because draws take index 0.
    /// </summary>
    public void RemettreCarteEnDessousDeLaPioche(CardClass c, List<CardClass> pioche)
    {
        pioche.Add(c);
    }

    /// <summary>
    /// Rebuilds the traveler pool from exactly the first ten roster entries. allvoyageurs must
    /// therefore hold at least ten characters.
    /// </summary>
    public void RemettreToutesLesCartesDansLesPaquets()
    {
        voyageurs.Clear();
        voyageurs.TrimExcess();

        for (int i = 0; i < 10; i++)
        {
            voyageurs.Add(allvoyageurs[i]);
        }
    }

    public void ResetSelectedCards()
    {
        selectedCards.Clear();
        selectedCards.TrimExcess();
    }

    public void ResetSavedRepas()
    {
        savedRepas.Clear();
        savedRepas.TrimExcess();
    }

    /// <summary>
    /// Writes one numbered line per selected card into the Text named Informations, in the form "1)
    /// nom - Coûts: … - Famille: …". It searches for the object once per card.
    /// </summary>
    public void AfficherSelectedCards()
    {
        if (GameObject.Find("Informations"))
        {
            GameObject.Find("Informations").GetComponent<Text>().text = "";

            int countCardSelected = 0;
            foreach (CardClass c in selectedCards)
            {
                countCardSelected++;
                GameObject.Find("Informations").GetComponent<Text>().text += countCardSelected + ") " + c.nom + " - Coûts: " + c.cout + " - Famille: " + c.echoppeFamille + "\n";
            }
        }
        else
        {
            Debug.Log("Script: GameManager Ligne: 284. GameObject Informations manquant.");
        }
    }

    /// <summary>
    /// Removes each unavailable character from the pool. It returns the pool list itself, so later
    /// changes by the caller affect voyageurs.
    /// </summary>
    public List<CharacterClass> RetirerDesVoyageursDeLaPile(List<CharacterClass> unavailable)
    {
        foreach (CharacterClass c in unavailable)
        {
            this.voyageurs.Remove(c);
        }

        return this.voyageurs;
    }

    // Players chose character
    public CharacterClass TirerAuSortUnVoyageur()
    {
        // An empty pool is refilled from the whole roster, not only the first ten, before one
        // character is picked uniformly at random and removed.
        if (voyageurs.Count == 0)
        {
            for (int i = 0; i < allvoyageurs.Count; i++)
            {
                voyageurs.Add(allvoyageurs[i]);
            }
        }

        int alea = UnityEngine.Random.Range(0, voyageurs.Count);
        CharacterClass perso = voyageurs[alea];

        voyageurs.Remove(voyageurs[alea]);

        return perso;
    }

    /// <summary>
    /// Appends the line to the on-screen Text named Console, if that object exists.
    /// </summary>
    public void DebugLogInGame(string txt)
    {
        if (GameObject.Find("Console"))
        {
            GameObject.Find("Console").GetComponent<Text>().text += txt + "\n";
        }
    }

    /// <summary>
    /// The order matters: the day is set to 1 before SetPlateau builds the board, and the start and
    /// end relays come from the board matching the travel direction. Player objects are created by
    /// 0-based index.
    /// </summary>
    private void StartGameOffline()
    {
        //Ne plus afficher le panel des joueurs en attente
        UIManager.uim.playerwaitingroom_Panel.SetActive(false);

        //le panel principal du jeu
        UIManager.uim.map_Panel.transform.FindChild("Points_Panel").gameObject.SetActive(true);

        //On commence la première journée
        PlayerManager.pmscript.idJourney = 1;
        //La station de départ en fonction du parcours
        PlateauManager.pm.SetPlateau();

        //Sélection des relais de départ et de fin en fonction du sens du parcours
        if (!isAidoToTokyo)
        {
            PlayerManager.pmscript.startRelais = PlateauManager.pm.startRelais;
            PlayerManager.pmscript.endRelais = PlateauManager.pm.endRelais;
        }
        else
        {
            PlayerManager.pmscript.startRelais = PlateauManager.pm.startRelais_AidoTokyo;
            PlayerManager.pmscript.endRelais = PlateauManager.pm.endRelais_AidoTokyo;
        }

        //Initialisation du gameObject player et rajout dans la liste
        for (int i = 0; i < PlayerManager.pmscript.howManyPlayers; i++)
        {
            GameObject player = PlayerManager.pmscript.InitialiserJoueur(i);
            PlayerManager.pmscript.players.Add(player);
        }

        //si 2 joueurs, on rajoute le voyageur neutre.
        if (PlayerManager.pmscript.howManyPlayers == 2)
        {
            PlayerManager.pmscript.players.Add(PlayerManager.pmscript.AddVoyageurNeutre());
        }
    }

    void SetHowManyPlayers(int nb)
    {
        PlayerManager.pmscript.howManyPlayers = nb;
    }

    void SetPlayerIdOnNetWork(int id)
    {
        yourPlayerIdOnNetwork = id;

        //Assigner le nom du joueur pour trouver le bon id
        if (onlineGame)
        {
            PhotonNetwork.playerName = "" + yourPlayerIdOnNetwork;
        }
    }

    /// <summary>
    /// Matches by list position i, not by PlayerClass.id. Each target player must have a Mesh
    /// child.
    /// </summary>
    void SendPlayersColors(int id, float r, float g, float b)
    {
        Color col = new Color(r, g, b, 1.0f);

        for (int i = 0; i < PlayerManager.pmscript.players.Count; i++)
        {
            if (i == id)
            {
                PlayerClass pc = PlayerManager.pmscript.players[i].GetComponent<PlayerClass>();
                pc.couleur = col;

                if (pc.transform.FindChild("Mesh").gameObject.GetComponent<Renderer>())
                {
                    pc.transform.FindChild("Mesh").gameObject.GetComponent<Renderer>().material.color = col;
                }
            }
        }
    }

    /// <summary>
    /// Stores the order, then reshuffles every deck and recomputes who is first on every call.
    /// Calling it once per player therefore shuffles that many times.
    /// </summary>
    void SendPlayersOrder(int id, int order)
    {
        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == id)
            {
                player.GetComponent<PlayerClass>().ordre = order;
            }
        }

        //Shuffle Cards
        ShuffleAllCards();

        if (PlayerManager.pmscript.players.Count > 0)
        {
            PlayerManager.pmscript.WhoIsFirst();
        }
    }

    void PlacePlayers()
    {
        PlayerManager.pmscript.PlacePlayersOnStart();
    }

    void AfficherLesInfosDesJoueurs()
    {
        //Afficher les infos de chaque joueurs sur la map
        foreach (GameObject joueur in PlayerManager.pmscript.players)
        {
            //Si il n'y a pas de voyageur neutre
            if (!joueur.GetComponent<PlayerClass>().isNeutre)
            {
                PlayerManager.pmscript.AfficherInfosPlayer(joueur);
            }
        }

        UIManager.uim.SetSizeMedaillonPlayer();
    }

    /// <summary>
    /// Returns one pair of characters per player, indexed from 0 in player position order. Each
    /// drawn character is removed from voyageurs.
    /// </summary>
    public List<List<CharacterClass>> TirerAuSortVoyageurs()
    {

        //Random Traveler One and Two for player n.

        List<List<CharacterClass>> overallDraw = new List<List<CharacterClass>>();

        for (int i = 0; i < PlayerManager.pmscript.howManyPlayers; i++)
        {
            overallDraw.Add(new List<CharacterClass>());

            CharacterClass characterPlayerNumber = PlayerManager.pmscript.RandomCharacter();
            overallDraw[i].Add(characterPlayerNumber);
            voyageurs.Remove(characterPlayerNumber);

            CharacterClass characterPlayerNumber2 = PlayerManager.pmscript.RandomCharacter();
            overallDraw[i].Add(characterPlayerNumber2);
            voyageurs.Remove(characterPlayerNumber2);
        }

        return overallDraw;
    }

    private void EnvoyerChoixVoyageur(int id, string v1, string v2)
    {
        // The id here is 0-based: for example, id 0 looks up the object named Player1. The local
        // network id is set to id + 1 below.
        UIManager.uim.currentPlayerVoyageurSelection = GameObject.Find("Player" + (id + 1));

        foreach (CharacterClass c in allvoyageurs)
        {
            if (c.nom.ToString() == v1 || c.nom.ToString() == v2)
            {
                Transform image = null;

                image.GetComponent<Image>().sprite = c.image;
                image.FindChild("Name").GetComponent<Text>().text = c.name;
                image.parent.FindChild("Coin_Text").GetComponent<Text>().text = c.pieces.ToString();
                image.parent.parent.FindChild("Text").GetComponent<Text>().text = c.pouvoirDescription;
            }
        }

        yourPlayerIdOnNetwork = id + 1;

        if (onlineGame)
        {
            PhotonNetwork.playerName = "" + yourPlayerIdOnNetwork;
        }
    }

    /// <summary>
    /// Only other players are updated, so a match on the local id is skipped. The matching player
    /// receives the named character, its mesh, and a coin grant equal to the character's pieces.
    /// </summary>
    private void ApplyVoyageurSelection(int id, string characterName)
    {
        //On ajoute au player en question le nouveau personnage.
        PlayerClass player = null;

        foreach (GameObject p in PlayerManager.pmscript.players)
        {
            player = p.GetComponent<PlayerClass>();   

            if (player.id == id && id != yourPlayerIdOnNetwork)
            {
                foreach (CharacterClass c in allvoyageurs)
                {
                    if (c.nom.ToString() == characterName)
                    {                        
                        player.personnage = c;
                        UIManager.uim.SetMeshCharacter(p);
                        PlayerManager.pmscript.AddCoins(player, c.pieces);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles the direction flag locally, the same as SetParcoursSens.
    /// </summary>
    void SetParcoursSensToAll()
    {
        if (!isAidoToTokyo)
        {
            isAidoToTokyo = true;
        }
        else
        {
            isAidoToTokyo = false;
        }
    }

    /// <summary>
    /// Creates the player object for 1-based id by passing id - 1 to InitialiserJoueur. Starting
    /// coins equal the character's pieces. A remote player takes the first empty display slot from
    /// 2 to howManyPlayers. The local player always takes slot 1 and shows the account name.
    /// </summary>
    public void CreatePlayerGameObjectOnline(int id, string name)
    {
        GameObject player = PlayerManager.pmscript.InitialiserJoueur(id - 1);
        PlayerClass pc = player.GetComponent<PlayerClass>();
        pc.personnage = UIManager.uim.FindVoyageurWithName(name);
        pc.piece = pc.personnage.pieces;
        PlayerManager.pmscript.players.Add(player);


        Transform sceneChoix_waitingchoix = UIManager.uim.sceneChoixPersonnage.transform.FindChild("WaitingChoix");
        Transform sceneChoix_choixdroite = UIManager.uim.sceneChoixPersonnage.transform.FindChild("ChoixDroite");
        Transform sceneChoix_choixgauche = UIManager.uim.sceneChoixPersonnage.transform.FindChild("ChoixGauche");
        Transform sceneChoix_choixia = UIManager.uim.sceneChoixPersonnage.transform.FindChild("ChoixIA");

        UIManager.uim.SetMeshCharacter(player);

        //Print les personnages et nom des joueurs        
        if (id != yourPlayerIdOnNetwork)
        {
            for (int i = 2; i <= PlayerManager.pmscript.howManyPlayers; i++)
            {
                // A slot counts as free while its sprite is null. The mesh turns 150 degrees about
                // Y, and the label shows the numeric id until SendNicknameToOthers finds that text
                // and replaces it.
                if (sceneChoix_waitingchoix.FindChild("Personnage_Images/Personnage_Image" + i).GetComponent<SpriteRenderer>().sprite == null)
                {
                    sceneChoix_waitingchoix.FindChild("Personnage_Images/Personnage_Image" + i).GetComponent<SpriteRenderer>().sprite = pc.personnage.image;

                    GameObject mesh = (GameObject)Instantiate(pc.personnage.prefab, transform.position, transform.rotation);
                    mesh.transform.SetParent(sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh" + i));
                    mesh.name = "MeshJoueur";
                    mesh.transform.localPosition = Vector3.zero;
                    mesh.transform.rotation *= Quaternion.Euler(0f, 150f, 0f);

                    sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh" + i + "/shadow").gameObject.SetActive(true);
                    sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh" + i + "/shadow/Canvas").gameObject.SetActive(true);
                    sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh" + i + "/shadow/Canvas/PlayerName_Text").GetComponent<Text>().text = id.ToString();

                    i = PlayerManager.pmscript.howManyPlayers + 1; //Pour sortir de la boucle.
                }
            }
        }
        else
        {
            // For the local player, the choice views are hidden and the waiting view is shown.
            // Online, the start button appears only when every player object exists.
            sceneChoix_choixdroite.gameObject.SetActive(false);
            sceneChoix_choixgauche.gameObject.SetActive(false);
            sceneChoix_choixia.gameObject.SetActive(false);
            sceneChoix_waitingchoix.gameObject.SetActive(true);

            if (onlineGame)
            {
                sceneChoix_waitingchoix.FindChild("WaitingWorldCanvas/Button").gameObject.SetActive(false);

                if (PlayerManager.pmscript.players.Count == PhotonNetwork.room.maxPlayers)
                {
                    sceneChoix_waitingchoix.FindChild("WaitingWorldCanvas/Waiting_Text").gameObject.SetActive(true);
                    sceneChoix_waitingchoix.FindChild("WaitingWorldCanvas/Waiting_Text2").gameObject.SetActive(false);
                    sceneChoix_waitingchoix.FindChild("WaitingWorldCanvas/Button").gameObject.SetActive(true);
                }
                else
                {
                    sceneChoix_waitingchoix.FindChild("WaitingWorldCanvas/Waiting_Text").gameObject.SetActive(false);
                    sceneChoix_waitingchoix.FindChild("WaitingWorldCanvas/Waiting_Text2").gameObject.SetActive(true);
                }

            }
            else
            {
                sceneChoix_waitingchoix.FindChild("WaitingWorldCanvas/Waiting_Text").gameObject.SetActive(true);
                sceneChoix_waitingchoix.FindChild("WaitingWorldCanvas/Waiting_Text2").gameObject.SetActive(false);
            }

            sceneChoix_waitingchoix.FindChild("Personnage_Images/Personnage_Image1").GetComponent<SpriteRenderer>().sprite = pc.personnage.image;

            GameObject mesh2 = (GameObject)Instantiate(pc.personnage.prefab, transform.position, transform.rotation);
            mesh2.transform.SetParent(sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh1"));
            mesh2.name = "MeshJoueur";
            mesh2.transform.localPosition = Vector3.zero;
            mesh2.transform.rotation *= Quaternion.Euler(0f, 150f, 0f);

            sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh1/shadow").gameObject.SetActive(true);
            sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh1/shadow/Canvas").gameObject.SetActive(true);
            sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh1/shadow/Canvas/PlayerName_Text").GetComponent<Text>().text = PlayerPrefs.GetString("AccountName");
        }
    }

    /// <summary>
    /// Runs on every client. The chooser's selection panels close, the player object is created
    /// everywhere, and the master then broadcasts the id.
    /// </summary>
    [PunRPC]
    void ChoseCharacter(int idplayer, string charactername)
    {
        Transform sceneChoix_choixdroite = UIManager.uim.sceneChoixPersonnage.transform.FindChild("fond/SelectionWorldCanvas/SelectionDroite");
        Transform sceneChoix_choixgauche = UIManager.uim.sceneChoixPersonnage.transform.FindChild("fond/SelectionWorldCanvas/SelectionGauche");
        Transform sceneChoix_choixia = UIManager.uim.sceneChoixPersonnage.transform.FindChild("fond/SelectionWorldCanvas/SelectionIA");

        if (idplayer == yourPlayerIdOnNetwork)
        {
            sceneChoix_choixdroite.gameObject.SetActive(false);
            sceneChoix_choixgauche.gameObject.SetActive(false);
            sceneChoix_choixia.gameObject.SetActive(false);
        }

        CreatePlayerGameObjectOnline(idplayer, charactername);

        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("SendMasterClientIDToPlayers", PhotonTargets.All, idplayer);
        }
    }

    /// <summary>
    /// Waits 0.2 seconds, so ShowMiniMap is sent after the placement RPCs that the callers issue
    /// just before starting this.
    /// </summary>
    IEnumerator ShowMapAndBoard()
    {
        yield return new WaitForSeconds(0.2f);
        photonView.RPC("ShowMiniMap", PhotonTargets.All);
    }

    /// <summary>
    /// HUD entries are added in turn order from 1 to n. The first player is then chosen and
    /// announced to all clients. Setting gameLaunched at the end stops Update's waiting-room
    /// refresh.
    /// </summary>
    [PunRPC]
    void ShowMiniMap()
    {
        UIManager.uim.sceneChoixPersonnage.SetActive(false);
        UIManager.uim.canvas_UI.SetActive(true);

        //Montrer les medailes des personnages sur la minimap        
        UIManager.uim.SetMedaillonMap();

        //Montrer les infos des joueurs dans le HUD

        for (int i = 1; i <= PlayerManager.pmscript.howManyPlayers; i++)
        {
            foreach (GameObject player in PlayerManager.pmscript.players)
            {
                if (player.GetComponent<PlayerClass>().ordre == i)
                {
                    PlayerManager.pmscript.AfficherInfosPlayer(player);
                }
            }
        }

        CameraNewControlsScript.ccs.ActivateCamera(GameObject.Find("Main Camera"));
        PlayerManager.pmscript.SupprimerInfosPlayer();

        GameObject firstPlayer = PlayerManager.pmscript.WhoIsFirst();

        PlayerManager.pmscript.IndicateWhoIsFirst(firstPlayer, false);
        PlayerManager.pmscript.photonView.RPC("ShowTurnToFirstPlayer", PhotonTargets.All, firstPlayer.GetComponent<PlayerClass>().id);

        UIManager.uim.map_Panel.GetComponent<Animator>().SetBool("isShow", true);
        CameraNewControlsScript.ccs.MoveToPathJourney(PlayerManager.pmscript.idJourney);
        gameLaunched = true;
    }

    public IEnumerator ShowGameViewWithDelay()
    {
        // Waits 0.1 seconds online and a full second offline before switching views.
        if (onlineGame) yield return new WaitForSeconds(0.1f);
        else yield return new WaitForSeconds(1.0f);

        ShowGameView();
    }

    public void ShowGameView()
    {
        // The offline path closes the selection scene and sets the medallion portraits. It marks
        // the first player, moves the camera to the current day and starts the general ambience.
        if (!onlineGame)
        {
            UIManager.uim.sceneChoixPersonnage.transform.FindChild("CameraSceneChoixPersonnage").GetComponent<Camera>().enabled = false;
            UIManager.uim.sceneChoixPersonnage.SetActive(false);
            UIManager.uim.canvas_UI.SetActive(true);

            if (PlayerPrefs.GetInt("isTutorial") == 1)
            {
                UIManager.uim.guideFirstInn_Panel.SetActive(true);
            }

            CameraNewControlsScript.ccs.ActivateCamera(GameObject.Find("Main Camera"));

            UIManager.uim.SetMedaillonMap();

            foreach (GameObject joueur in PlayerManager.pmscript.players)
            {
                GameObject playerinfos = GameObject.Find(joueur.name + "_Infos");
                if (playerinfos)
                {
                    playerinfos.transform.FindChild("Medaillon").GetComponent<Image>().sprite = joueur.GetComponent<PlayerClass>().personnage.portrait;
                }
            }

            PlayerManager.pmscript.SupprimerInfosPlayer();

            GameObject firstPlayer = PlayerManager.pmscript.WhoIsFirst();

            PlayerManager.pmscript.IndicateWhoIsFirst(firstPlayer, true);

            UIManager.uim.map_Panel.GetComponent<Animator>().SetBool("isShow", true);
            CameraNewControlsScript.ccs.MoveToPathJourney(PlayerManager.pmscript.idJourney);
            gameLaunched = true;

            //Ambiance Générale
            StartAmbianceGeneraleSound();

            audioMixer.FindSnapshot("General").TransitionTo(1f);
        }
        else
        {
            // The online path continues only once every player object exists. Two players get the
            // neutral traveler on every client. The master orders and colours players, all clients
            // place them, and the map opens.
            if (PlayerManager.pmscript.players.Count == PlayerManager.pmscript.howManyPlayers)
            {
                if (PlayerManager.pmscript.players.Count == 2)
                    PlayerManager.pmscript.photonView.RPC("AddVoyageurNeutreOnline", PhotonTargets.All);

                photonView.RPC("SetOrderPlayersOnline", PhotonTargets.MasterClient);
                photonView.RPC("SetColorPlayersOnline", PhotonTargets.MasterClient);

                photonView.RPC("PlacerPlayersOnline", PhotonTargets.All);
                StartCoroutine(ShowMapAndBoard());
            }
        }
    }

    /// <summary>
    /// Both branches do the same thing: after the delay, the AI game starts only on journey day 1.
    /// </summary>
    public IEnumerator WaitUntillaunchGame(float time)
    {
        yield return new WaitForSeconds(time);

        if (isTutorial)
        {
            if (PlayerManager.pmscript.idJourney == 1)
            {
                CameraNewControlsScript.ccs.StartIAGame();
            }
        }
        else
        {
            if (PlayerManager.pmscript.idJourney == 1)
            {
                CameraNewControlsScript.ccs.StartIAGame();
            }
        }
    }


    /// <summary>
    /// Setting isPlaying to false goes with playing every source under Ambiance_Generale. The mixer
    /// then fades to the General snapshot.
    /// </summary>
    public void StartAmbianceGeneraleSound()
    {
        if (audioAmbianceGenerale != null)
        {
            audioAmbianceGenerale.GetComponent<AmbianceRandomFXScript>().isPlaying = false;

            foreach (Transform ambiance_random in audioManager.transform.FindChild("Ambiance_Generale"))
            {
                ambiance_random.GetComponent<AudioSource>().Play();
            }
        }

        audioMixer.FindSnapshot("General").TransitionTo(1f);
    }

    public void StopAmbianceGeneraleSound()
    {
        if (audioAmbianceGenerale != null)
        {
            audioAmbianceGenerale.GetComponent<AmbianceRandomFXScript>().isPlaying = true;

            foreach (Transform ambiance_random in audioManager.transform.FindChild("Ambiance_Generale"))
            {
                ambiance_random.GetComponent<AudioSource>().Stop();
            }
        }

        // The Main Camera must exist with an Ambiance_Generale child, because its sources are
        // stopped whether or not audioAmbianceGenerale is set.
        foreach (Transform ambiance_random in GameObject.Find("Main Camera").transform.FindChild("Ambiance_Generale"))
        {
            ambiance_random.GetComponent<AudioSource>().Stop();
        }
        audioMixer.FindSnapshot("Station").TransitionTo(1f);
    }


    /// <summary>
    /// The master answers with every player that has a character. The implicit bool test skips a
    /// missing character. Sending to All lets the asking client create any player objects it lacks.
    /// </summary>
    [PunRPC]
    void AskForPlayersCharacters() //Demander la liste des personnages des joueurs une fois que le jeu est lancé
    {
        foreach (GameObject p in PlayerManager.pmscript.players)
        {
            if (p.GetComponent<PlayerClass>().personnage)
            {
                photonView.RPC("AddPlayersCharacter", PhotonTargets.All, p.GetComponent<PlayerClass>().id, p.GetComponent<PlayerClass>().personnage.nom.ToString());
            }
        }
    }

    /// <summary>
    /// Creates the player only if no object has this id yet, so repeated announcements after a
    /// reconnect are harmless.
    /// </summary>
    [PunRPC]
    void AddPlayersCharacter(int id, string nom)
    {
        bool playerAlreadyInGame = false;

        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == id)
            {
                playerAlreadyInGame = true;
            }
        }

        //Si ce joueur n'est pas encore dans le jeux, on l'ajoute.
        if (!playerAlreadyInGame)
        {
            CreatePlayerGameObjectOnline(id, nom);
        }

        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("SendMasterClientIDToPlayers", PhotonTargets.All, id);

            // When the room is complete before launch, the master runs the order, colour, place
            // and show sequence. After launch, which happens on a rejoin, it resends every colour
            // and order and places players again without reopening the map.
            if (PlayerManager.pmscript.players.Count == PlayerManager.pmscript.howManyPlayers)
            {
                if (!gameLaunched)
                {
                    photonView.RPC("SetOrderPlayersOnline", PhotonTargets.MasterClient);
                    photonView.RPC("SetColorPlayersOnline", PhotonTargets.MasterClient);

                    photonView.RPC("PlacerPlayersOnline", PhotonTargets.All);
                    StartCoroutine(ShowMapAndBoard());
                }
                else
                {
                    for (int i = 0; i < PlayerManager.pmscript.howManyPlayers; i++)
                    {
                        Color couleurPlayer = PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().couleur;
                        photonView.RPC("SendPlayerColor", PhotonTargets.All, PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().id, couleurPlayer.r, couleurPlayer.g, couleurPlayer.b);
                        photonView.RPC("SendPlayerOrder", PhotonTargets.All, PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().id, PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().ordre);
                    }
                    photonView.RPC("PlacerPlayersOnline", PhotonTargets.All);
                }
            }
        }
        else
        {
            // A non-master client with every player present opens the map and schedules a resync
            // with the master.
            if (PlayerManager.pmscript.players.Count == PhotonNetwork.room.maxPlayers && UIManager.uim.sceneChoixPersonnage)
            {
                StartCoroutine(ShowMapAndBoard());
                StartCoroutine(SynchronisationAvecMasterClient());
            }
        }

    }

    /// <summary>
    /// Although tagged PunRPC, it is started here as a coroutine. After 3 seconds it unpauses the
    /// timer and requests decks, collections and positions, in that order.
    /// </summary>
    [PunRPC]
    IEnumerator SynchronisationAvecMasterClient()
    {
        Debug.Log("Debut de synchronization.");

        yield return new WaitForSeconds(3.0f);
        TimerScript.tm.SetPauseTimer(false);

        photonView.RPC("UpdateCardsDecks", PhotonTargets.MasterClient);
        photonView.RPC("UpdateCollectionsClients", PhotonTargets.MasterClient);
        photonView.RPC("UpdatePlayersPosition", PhotonTargets.MasterClient);

        Debug.Log("Fin de synchronization.");
    }

    [PunRPC]
    void SetOrderPlayersOnline()
    {
        // The master check repeats even though callers target MasterClient. The master draws the
        // order and then sends each player's value to everyone.
        if (PhotonNetwork.isMasterClient)
        {
            PlayerManager.pmscript.PlayerOrder();

            for (int i = 0; i < PlayerManager.pmscript.players.Count; i++)
            {
                photonView.RPC("SendPlayerOrder", PhotonTargets.All, PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().id, PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().ordre);
            }
        }
    }

    [PunRPC]
    void PlacerPlayersOnline()
    {
        // Places players from highest ordre down. Only players with a positive ordre, not yet on
        // the start relay and with idStationOccupied 0 move to slot Place{ordre}. allPlayersRelais
        // is set once occupants equal emplacements: for example, with 3 slots, the third placed
        // player sets it.
        foreach (GameObject p in PlayerManager.pmscript.players.OrderByDescending(j => j.GetComponent<PlayerClass>().ordre))
        {
            PlayerClass pc = p.GetComponent<PlayerClass>();

            if (pc.ordre > 0 && !(PlayerManager.pmscript.startRelais.GetComponent<StationClass>().occupants.Contains(p)) && p.GetComponent<PlayerClass>().idStationOccupied == 0)
            {
                p.transform.position = PlayerManager.pmscript.startRelais.transform.FindChild("Emplacement/Place" + pc.ordre + "/Place_Position").transform.position;
                p.transform.rotation = PlayerManager.pmscript.startRelais.transform.FindChild("Emplacement/Place" + pc.ordre + "/Place_Position").transform.rotation;
                PlayerManager.pmscript.startRelais.GetComponent<StationClass>().occupants.Add(p);

                if (PlayerManager.pmscript.startRelais.GetComponent<StationClass>().occupants.Count == PlayerManager.pmscript.startRelais.GetComponent<StationClass>().emplacements)
                {
                    PlayerManager.pmscript.allPlayersRelais = true;
                }

                // The nav agent is enabled only after the player object is moved onto the slot.
                pc.agent.enabled = true;
            }

        }
    }


    [PunRPC]
    void SetColorPlayersOnline()
    {
        // The master picks random colours, then sends one per list entry from 0 to howManyPlayers
        // - 1 as separate r, g and b floats.
        if (PhotonNetwork.isMasterClient)
        {
            PlayerManager.pmscript.RandomColorPlayer();

            for (int i = 0; i < PlayerManager.pmscript.howManyPlayers; i++)
            {
                Color col1 = PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().couleur;
                photonView.RPC("SendPlayerColor", PhotonTargets.All, PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().id, col1.r, col1.g, col1.b);
            }
        }
    }

    [PunRPC]
    void SendPlayerOrder(int id, int order)
    {
        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            if (player.GetComponent<PlayerClass>().id == id)
            {
                player.GetComponent<PlayerClass>().ordre = order;
            }
        }
    }

    /// <summary>
    /// Every client stores the colour. Only the local player's own icons are tinted. Online, the
    /// reflection icon is shown just long enough to set its material colour, and it ends hidden on
    /// both paths.
    /// </summary>
    [PunRPC]
    void SendPlayerColor(int id, float r, float g, float b)
    {
        for (int i = 0; i < PlayerManager.pmscript.players.Count; i++)
        {
            if (id == PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().id)
            {
                PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().couleur = new Color(r, g, b, 1f);
                if (yourPlayerIdOnNetwork == PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().id)
                {
                    PlayerManager.pmscript.players[i].transform.FindChild("IconJoueur/Icon_Couleur1").GetComponent<SpriteRenderer>().color = PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().couleur;
                    PlayerManager.pmscript.players[i].transform.FindChild("IconJoueur/Icon_Couleur2").GetComponent<SpriteRenderer>().color = PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().couleur;

                    if (onlineGame)
                    {
                        PlayerManager.pmscript.players[i].transform.FindChild("Reflexion_Icon").gameObject.SetActive(true);
                        PlayerManager.pmscript.players[i].transform.FindChild("Reflexion_Icon/Icon").GetComponent<MeshRenderer>().materials[0].SetColor("_Color", PlayerManager.pmscript.players[i].GetComponent<PlayerClass>().couleur);
                        PlayerManager.pmscript.players[i].transform.FindChild("Reflexion_Icon").gameObject.SetActive(false);
                    }
                    else
                    {
                        PlayerManager.pmscript.players[i].transform.FindChild("Reflexion_Icon").gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Every client records both offered names. The recipient sets day 1 and the player count,
    /// builds the board and relays, and switches to the selection scene with its pair. Other
    /// clients resolve the names to roster entries, or to null when nothing matches, and keep them
    /// in saveCharacter.
    /// </summary>
    [PunRPC]
    void SendCharacterToPlayer(int id, string character_one, string character_two)
    {
        isSelectingTraveler = true;

        voyageursToAvoid.Add(character_one);
        voyageursToAvoid.Add(character_two);

        if (id == yourPlayerIdOnNetwork)
        {
            PhotonNetwork.playerName = "" + yourPlayerIdOnNetwork;

            //On commence la première journée
            PlayerManager.pmscript.idJourney = 1;
            //On indique le nombre de joueur
            PlayerManager.pmscript.howManyPlayers = PhotonNetwork.room.maxPlayers;
            //La station de départ en fonction du parcours
            PlateauManager.pm.SetPlateau();

            //Sélection des relais de départ et de fin en fonction du sens du parcours
            if (!isAidoToTokyo)
            {
                PlayerManager.pmscript.startRelais = PlateauManager.pm.startRelais;
                PlayerManager.pmscript.endRelais = PlateauManager.pm.endRelais;
            }
            else
            {
                PlayerManager.pmscript.startRelais = PlateauManager.pm.startRelais_AidoTokyo;
                PlayerManager.pmscript.endRelais = PlateauManager.pm.endRelais_AidoTokyo;
            }

            // Close panel            
            UIManager.uim.startgame_Panel.SetActive(false);

            CameraNewControlsScript.ccs.ActivateCamera(GameObject.Find("Main Camera"));
            UIManager.uim.canvas_UI.SetActive(false);

            GameObject.Find("Main Camera").GetComponent<Camera>().enabled = false;

            UIManager.uim.sceneChoixPersonnage.SetActive(true);
            UIManager.uim.SetVoyageurPanel_Online(character_one, character_two);
            //Set SELECTION
            Animator ta = UIManager.uim.sceneChoixPersonnage.transform.FindChild("CanvasSceneChoixPersonnage/TransitionChoixPersonnage_Layer").GetComponent<Animator>();
            ta.SetBool("isTransition", true);
        }
        else
        {
            CharacterClass character_one_class = null;
            CharacterClass character_two_class = null;

            for (int i = 0; i < allvoyageurs.Count; i++)
            {
                if (allvoyageurs[i].nom.ToString() == character_one)
                {
                    character_one_class = allvoyageurs[i];
                }

                if (allvoyageurs[i].nom.ToString() == character_two)
                {
                    character_two_class = allvoyageurs[i];
                }
            }

            UIManager.uim.saveCharacter.Add(character_one_class);
            UIManager.uim.saveCharacter.Add(character_two_class);

        }
    }

    [PunRPC]
    void SendFinDeTourToPlayers()
    {
        // Every client runs this and, online, sends its own deck order to the others.
        UpdateCardsDecks(); //Update card for everyone every end of turn for each player.        

        if (!isGameOver)
        {
            UIManager.uim.CloseActionPanel();
            GameObject firstPlayer = PlayerManager.pmscript.WhoIsFirst();
            PlayerManager.pmscript.IndicateWhoIsFirst(firstPlayer, false); //For everyone
        }
    }

    [PunRPC]
    void RefreshFirstPlayerForAll()
    {
        // Recomputes and marks the first player on this client.
        GameObject firstPlayer = PlayerManager.pmscript.WhoIsFirst();
        PlayerManager.pmscript.IndicateWhoIsFirst(firstPlayer, false); //For everyone
    }

    [PunRPC]
    void SendSetTimer()
    {
        // SetTimer
        if (!isGameOver)
        {
            // The turn timer starts only on the first player's client, and only if it is not
            // already running.
            GameObject firstPlayer = PlayerManager.pmscript.WhoIsFirst();

            //If startTurnTimer not set, set him up
            if (!TimerScript.tm.startTurnTimer)
            {
                if (firstPlayer.GetComponent<PlayerClass>().id == yourPlayerIdOnNetwork)
                {
                    TimerScript.tm.SetTurnTimer(minuteTimer, secondeTimer);
                }
            }
        }
    }

    [PunRPC]
    void SendFinDeTourIAonRelais()
    {
        // Rebuilds the current day's stations and moves the camera along that day's path, unless
        // the game is over.
        if (!isGameOver)
        {
            PlateauManager.pm.SetStationsJourney();
            CameraNewControlsScript.ccs.MoveToPathJourney(PlayerManager.pmscript.idJourney);
        }
    }


    [PunRPC]
    void SendMasterClientIDToPlayers(int id)
    {
        masterClientID = id;
    }

    [PunRPC]
    void SendFinDuGameToPlayers()
    {
        // The temple result is computed before the final ranking, then the local player's score is
        // read. Offline achievements update only when AI players exist, while online ones always
        // update. The score is submitted even when no player matches the local id, in which case
        // it stays 0.
        PlayerManager.pmscript.ResultatTemple();
        PlayerManager.pmscript.ClassementFinal();

        int score = 0;

        foreach (GameObject p in PlayerManager.pmscript.players)
        {
            if (p.GetComponent<PlayerClass>().id == yourPlayerIdOnNetwork)
            {
                score = p.GetComponent<PlayerClass>().pointDeVictoire;

                if (!onlineGame)
                {
                    if (PlayerManager.pmscript.howManyIAPlayers > 0)
                    {
                        GooglePlayFonctionnalitesScript.gpf.UpdateTravelerAchievement();
                    }
                }
                else
                {
                    GooglePlayFonctionnalitesScript.gpf.UpdateAventurierAchievement();
                }
            }
        }

        DatabaseServerAPI.api.GetAndSendScoreToDB(score);
    }

    [PunRPC]
    void EndGameBeforeItStarts()
    {
        PhotonNetwork.LeaveRoom();
        UIManager.uim.masterClientQuit_Panel.SetActive(true);
    }

    /// <summary>
    /// The panel text is set to a fixed English sentence rather than a localized one.
    /// </summary>
    [PunRPC]
    void EndGameTwoPlayers()
    {
        PhotonNetwork.LeaveRoom();
        UIManager.uim.masterClientQuit_Panel.SetActive(true);
        UIManager.uim.masterClientQuit_Panel.transform.FindChild("Panel/Text").GetComponent<Text>().text = "Your opponent left the game. The journey has ended.";
    }


    /// <summary>
    /// A null room name lets Photon generate one. The room is public and sized from the nbJoueurs
    /// preference.
    /// </summary>
    public void CreateNewGameTest()
    {
        int nbplayer = PlayerPrefs.GetInt("nbJoueurs");

        if (PhotonNetwork.connected)
        {
            CreateGame(null, true, nbplayer);
        }
    }

    public void JoinWaitingRoom()
    {
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.JoinRandomRoom();
        }
    }

    /// <summary>
    /// Acts only when in a room and not yet selecting travelers. Once the start panel is hidden,
    /// the client just leaves. While it is visible, the master ends the lobby for everyone, and a
    /// joiner leaves and loads the menu.
    /// </summary>
    public void QuitWaitingRoom()
    {
        if (onlineGame)
        {
            if (PhotonNetwork.connected && PhotonNetwork.inRoom && !isSelectingTraveler)
            {

                if (!UIManager.uim.startgame_Panel.activeSelf)
                {
                    PhotonNetwork.LeaveRoom();
                }
                else
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        photonView.RPC("EndGameBeforeItStarts", PhotonTargets.All);
                    }
                    else
                    {
                        PhotonNetwork.LeaveRoom();
                        StartCoroutine(StartAnotherScene("menu"));
                    }
                }
            }
        }
    }

    public void QuitLiveGame()
    {
        if (onlineGame)
        {
            PhotonNetwork.LeaveRoom();
        }

        if (PlayerPrefs.GetInt("isTutorial") == 1 && PlayerPrefs.HasKey("FirstGame") && PlayerPrefs.GetInt("FirstGame") == 0)
        {
            PlayerPrefs.SetInt("FirstGame", 1);
        }

        StartCoroutine(StartAnotherScene("menu"));
    }

    /// <summary>
    /// PlayerTtl is in milliseconds, so 60000 keeps a dropped player's slot for 60 seconds. That is
    /// the same window WaitingToReconnect waits before giving up. The byte cast wraps values above
    /// 255.
    /// </summary>
    private void CreateGame(string roomName, bool isPublic, int nb)
    {
        //If there is some reconnection, the player will be back to these settings
        RoomOptions ro = new RoomOptions() { isVisible = isPublic, maxPlayers = (byte)nb, isOpen = true, PlayerTtl = 60000 };

        PhotonNetwork.CreateRoom(roomName, ro, TypedLobby.Default);
    }

    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();
        // Keeps the generated or requested name for a later ReJoinRoom.
        roomName = PhotonNetwork.room.name;

        Debug.Log("OnJoinedRoom() called by PUN: " + PhotonNetwork.room.name);
    }


    public override void OnJoinedRoom()
    {        
        roomName = PhotonNetwork.room.name;

        Debug.Log("Detecting a (re) connection to room.");
      
        // Only a fresh join assigns an id, equal to the player count at that moment: for example,
        // the creator gets 1 and the third joiner gets 3. A rejoin, or any join after launch,
        // keeps the existing id.
        if (!gameLaunched && !rejoin)
        {        
            if (PhotonNetwork.room.playerCount < PhotonNetwork.room.maxPlayers)
            {
                yourPlayerIdOnNetwork = PhotonNetwork.room.playerCount;                

                //Assigner le nom du joueur pour trouver le bon id
                PhotonNetwork.playerName = "" + yourPlayerIdOnNetwork;

                if (PhotonNetwork.isMasterClient)
                {
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel").gameObject.SetActive(true);
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.StartGamePanel.Waiting") + PhotonNetwork.room.playerCount + " / " + PhotonNetwork.room.maxPlayers;

                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Button_Start").gameObject.SetActive(false);
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Loading_Connect_Image").gameObject.SetActive(true);
                }
                else
                {                   
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel").gameObject.SetActive(true);
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.StartGamePanel.Waiting") + PhotonNetwork.room.playerCount + " / " + PhotonNetwork.room.maxPlayers;
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Loading_Connect_Image").gameObject.SetActive(true);
                }
            }
            else if (PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers)
            {                
                yourPlayerIdOnNetwork = PhotonNetwork.room.playerCount;

                //Assigner le nom du joueur pour trouver le bon id
                PhotonNetwork.playerName = "" + yourPlayerIdOnNetwork;

                PhotonNetwork.room.open = false;

                if (PhotonNetwork.isMasterClient)
                {            
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.Z.RoomFull");
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Loading_Connect_Image").gameObject.SetActive(false);
                    UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Button_Start").gameObject.SetActive(true);
                }                
                else
                {
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.MainScene.WaitForHost");
                    UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Loading_Connect_Image").gameObject.SetActive(false);
                }
            }
            else
            {
            }
        }
    }

    public override void OnLeftRoom()
    {
        Debug.Log("Player left Room.");
        base.OnLeftRoom();

        // && binds tighter than ||. The kick panel therefore shows only after launch when isKicked
        // is set, and only if there are more than two players or two in the player list, with no
        // neutral traveler either way.
        if (PlayerManager.pmscript.howManyPlayers > 2 && !PlayerManager.pmscript.anyNeutrePlayer || PhotonNetwork.playerList.Length == 2 && !PlayerManager.pmscript.anyNeutrePlayer)
        {
            if (gameLaunched)
            {
                if (isKicked == false)
                {
                }
                else
                {
                    UIManager.uim.kick_Panel.SetActive(true);
                }
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Refreshes the count text on the lobby panel that belongs to this client's role.
    /// </summary>
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        base.OnPhotonPlayerConnected(newPlayer);

        if (PhotonNetwork.isMasterClient)
        {
            UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.StartGamePanel.Waiting") + PhotonNetwork.room.playerCount + " / " + PhotonNetwork.room.maxPlayers;
        }
        else
        {
            UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.StartGamePanel.Waiting") + PhotonNetwork.room.playerCount + " / " + PhotonNetwork.room.maxPlayers;
        }
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        base.OnPhotonPlayerDisconnected(otherPlayer);

        Debug.Log("Player lost connexion with Room.");

        if (PhotonNetwork.isMasterClient)
        {
            UIManager.uim.startgame_Panel.transform.FindChild("WaitingRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.StartGamePanel.Waiting") + PhotonNetwork.room.playerCount + " / " + PhotonNetwork.room.maxPlayers;
        }
        else
        {
            UIManager.uim.startgame_Panel.transform.FindChild("JoiningRoom_Panel/Panel/Text").GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("SmartLocalization.StartGamePanel.Waiting") + PhotonNetwork.room.playerCount + " / " + PhotonNetwork.room.maxPlayers;
        }

        //A deux, le voyage s'arrête quand l'adversaire part.
        if (PlayerManager.pmscript.howManyPlayers == 2 && !isGameOver)
        {
            photonView.RPC("EndGameTwoPlayers", PhotonTargets.All);
            return;
        }

        // Outside character selection, the master replaces the leaver with an AI on every client.
        // The leaver's id comes from int.Parse on their playerName.
        if (!UIManager.uim.sceneChoixPersonnage.activeSelf)
        {
            if (PhotonNetwork.isMasterClient)
            {
                Debug.Log("I AM MASTERCLIENT!");
                //Le destroy doit aussi se faire sur les clients qui reste.
                PlayerManager.pmscript.photonView.RPC("ChangePlayerWithIA", PhotonTargets.All, int.Parse(otherPlayer.name));
            }
        }
        else
        {
            Debug.Log("Name of leaver: " + otherPlayer.name);

            if (PhotonNetwork.isMasterClient)
            {                
                bool playerAlreadyChoseAChara = false;

                //Regarder si le voyageur est déjà reçu les personnages.
                foreach (GameObject player in PlayerManager.pmscript.players)
                {
                    if (player.GetComponent<PlayerClass>().id == int.Parse(otherPlayer.name))
                    {
                        playerAlreadyChoseAChara = true;
                        break;
                    }
                }
                
                //Si il n'a pas déjà choisi de personnage
                if (!playerAlreadyChoseAChara)
                {
                    string characterChoice = "";

                    foreach (CharacterClass c in allvoyageurs)
                    {
                        bool alreadySelected = false;

                        foreach (string s in voyageursToAvoid)
                        {
                            if (c.nom.ToString() == s)
                            {
                                alreadySelected = true;
                            }
                        }

                        if (!alreadySelected)
                        {
                            characterChoice = c.nom.ToString();
                            break;
                        }
                    }

                    //Tous les voyageurs sont distribués: il garde le premier des deux qu'il a reçus.
                    if (characterChoice == "")
                    {
                        characterChoice = voyageursToAvoid[2 * (int.Parse(otherPlayer.name) - 1)];
                    }
                    voyageursToAvoid.Add(characterChoice);

                    photonView.RPC("ChoseCharacter", PhotonTargets.All, int.Parse(otherPlayer.name), characterChoice);
                } 

                //Le destroy doit aussi se faire sur les clients qui reste.
                PlayerManager.pmscript.photonView.RPC("ChangePlayerWithIA", PhotonTargets.All, int.Parse(otherPlayer.name));

                //Check if everyone chose a character
                if (PlayerManager.pmscript.players.Count == PlayerManager.pmscript.howManyPlayers)
                {
                    photonView.RPC("SendMasterClientIDToPlayers", PhotonTargets.All, int.Parse(PhotonNetwork.player.name));

                    photonView.RPC("SetOrderPlayersOnline", PhotonTargets.MasterClient);
                    photonView.RPC("SetColorPlayersOnline", PhotonTargets.MasterClient);

                    photonView.RPC("PlacerPlayersOnline", PhotonTargets.All);

                    StartCoroutine(ShowMapAndBoard());
                }
            }
        }
    }

    /// <summary>
    /// Online, this shows the reconnect panel and pauses the timer. It starts a 60-second timeout,
    /// while Update carries out the actual reconnect steps.
    /// </summary>
    public override void OnConnectionFail(DisconnectCause cause)
    {
        if (onlineGame)
        {
            //Attendre une reconnection et sinon quit...

            someoneIsDisconnected.SetActive(false);

            reconnectingToServerPanel.SetActive(true);
            TimerScript.tm.SetPauseTimer(true);

            StartCoroutine(WaitingToReconnect(60.0f));
        }
    }

    /// <summary>
    /// When the timeout runs out, both panels are hidden and the menu loads. A successful rejoin
    /// cancels this through StopAllCoroutines in Update.
    /// </summary>
    IEnumerator WaitingToReconnect(float time)
    {
        yield return new WaitForSeconds(time);

        someoneIsDisconnected.SetActive(false);

        reconnectingToServerPanel.SetActive(false);

        StartCoroutine(StartAnotherScene("menu"));
    }

    /// <summary>
    /// Pauses the timer and shows the disconnection notice only if it is not already visible, so
    /// repeated calls do nothing more.
    /// </summary>
    [PunRPC]
    public void IfPlayerConnectionFailed()
    {
        //player disconnected
        if (!someoneIsDisconnected.activeSelf)
        {
            TimerScript.tm.SetPauseTimer(true);
            someoneIsDisconnected.SetActive(true);
        }
    }

    /// <summary>
    /// Clears both connection panels and resumes the timer.
    /// </summary>
    [PunRPC]
    public void IfPlayerReconnectedInTime()
    {
        someoneIsDisconnected.SetActive(false);
        reconnectingToServerPanel.SetActive(false);
        TimerScript.tm.SetPauseTimer(false);
    }


    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
    #endregion

    #region Traveler Feedback

    public void ShowFeedbackForm()
    {
    }

    #endregion

    #region Custom FONCTION

    /// <summary>
    /// Fades the mixer to AllMute over 1.5 seconds, shows the loading panel and frees memory. It
    /// waits for the fade before starting the asynchronous load.
    /// </summary>
    public IEnumerator StartAnotherScene(string sceneName)
    {
        audioMixer.FindSnapshot("AllMute").TransitionTo(1.5f);
        loadingPanel.SetActive(true);
        GC.Collect();
        Resources.UnloadUnusedAssets();
        yield return new WaitForSeconds(1.5f);
        async = SceneManager.LoadSceneAsync(sceneName);

        // Yielding a bool waits one frame. Activation is allowed once progress reaches 0.9.
        // Otherwise the bar width becomes progress * 100 + 10: for example, progress 0.5 gives 60.
        while (!async.isDone)
        {
            yield return async.isDone;

            if (async.progress >= 0.9f && !async.allowSceneActivation)
            {
                async.allowSceneActivation = true;
            }
            else
            {
                loadingBar.transform.localScale = new Vector3(async.progress * 100 + 10, 1, 1);
            }
        }
    }

    public void DestroyGameObject(GameObject gb)
    {
        Destroy(gb);
    }
    #endregion

    [PunRPC]
    public void SendNicknameToOthers(int id, string nom)
    {
        foreach (GameObject player in PlayerManager.pmscript.players)
        {
            // Accepts only ids from 0 to 5, matching the array size set in Awake. It stores the
            // nickname and swaps it into any waiting slot from 2 to n whose label still shows the
            // numeric id written by CreatePlayerGameObjectOnline.
            if (player.GetComponent<PlayerClass>().id == id && id >= 0 && id < this.photonPlayerID.Length)
            {
                this.photonPlayerID[id] = nom;

                Transform sceneChoix_waitingchoix = UIManager.uim.sceneChoixPersonnage.transform.FindChild("WaitingChoix");

                for (int i = 2; i <= PlayerManager.pmscript.howManyPlayers; i++)
                {
                    if (sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh" + i + "/shadow/Canvas/PlayerName_Text").GetComponent<Text>().text == id.ToString())
                    {
                        sceneChoix_waitingchoix.FindChild("Personnage_Meshs/Personnage_Mesh" + i + "/shadow/Canvas/PlayerName_Text").GetComponent<Text>().text = this.photonPlayerID[id];
                    }
                }
            }
        }
    }
}
